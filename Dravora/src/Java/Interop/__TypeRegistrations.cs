/*
 * Tells the Android runtime's TypeManager how to map Java class names in the packages
 * tv/dravora/console/api and tv/dravora/console/util to their managed binding types. The lookup
 * methods are private and are reached only through the delegates that RegisterPackages hands over,
 * paired with package prefixes by position. Each delegate builds its package's table of
 * "javaName:managedName" strings the first time it is asked, keeps it in a static field, and
 * passes it to Lookup. Lookup finds the managed name and resolves it to a Type.
 */
using System;
using Android.Runtime;

namespace Java.Interop {
	internal class __TypeRegistrations {

		static string[] package_tv_dravora_console_api_mappings;
		static string[] package_tv_dravora_console_util_mappings;

		public static void RegisterPackages ()
		{
			// The prefix at index 0 goes with the first delegate and index 1 with the second, so
			// both arrays must stay in the same order.
			var register_pkgs = new string [2] { "tv/dravora/console/api", "tv/dravora/console/util" };
			Converter <string, Type>[] lookups = {
				new Converter <string, Type> (lookup_tv_dravora_console_api_package),
				new Converter <string, Type> (lookup_tv_dravora_console_util_package)
			};
			TypeManager.RegisterPackages (register_pkgs, lookups);
		}

		private	static Type Lookup (string[] mappings, string javaType)
		{
			// For example, "tv/dravora/console/util/Encodings" matches entry 0 of the util table
			// and yields "Dravora.Console.Util.Encodings"; a Java name with no entry gives null.
			var t = TypeManager.LookupTypeMapping (mappings, javaType);
			if (t == null)
				return null;
			// Type.GetType resolves the managed name; nested classes use '/' in the table, as in
			// DravoraFacade/RequestPurchaseRunnable.
			return Type.GetType (t);
		}

		private static Type lookup_tv_dravora_console_api_package (string klass)
		{
			// Built once, and later calls reuse the stored table.
			if (package_tv_dravora_console_api_mappings == null) {
				// The array length, 19, must equal the number of entries assigned below: one more
				// entry would throw, and one fewer would leave a null slot.
				var mappings = new string [19];
				mappings [0] = "tv/dravora/console/api/CreditCardInfo:Dravora.Console.Api.CreditCardInfo";
				mappings [1] = "tv/dravora/console/api/GamerIdentity:Dravora.Console.Api.GamerIdentity";
				mappings [2] = "tv/dravora/console/api/JsonResponseListener:Dravora.Console.Api.JsonResponseListener";
				mappings [3] = "tv/dravora/console/api/DravoraAuthenticationHelper:Dravora.Console.Api.DravoraAuthenticationHelper";
				mappings [4] = "tv/dravora/console/api/DravoraController:Dravora.Console.Api.DravoraController";
				mappings [5] = "tv/dravora/console/api/DravoraEncryptionHelper:Dravora.Console.Api.DravoraEncryptionHelper";
				mappings [6] = "tv/dravora/console/api/DravoraFacade:Dravora.Console.Api.DravoraFacade";
				mappings [7] = "tv/dravora/console/api/DravoraFacade$RequestGamerUuidRunnable:Dravora.Console.Api.DravoraFacade/RequestGamerUuidRunnable";
				mappings [8] = "tv/dravora/console/api/DravoraFacade$RequestProductListRunnable:Dravora.Console.Api.DravoraFacade/RequestProductListRunnable";
				mappings [9] = "tv/dravora/console/api/DravoraFacade$RequestPurchaseRunnable:Dravora.Console.Api.DravoraFacade/RequestPurchaseRunnable";
				mappings [10] = "tv/dravora/console/api/DravoraFacade$RequestReceiptsRunnable:Dravora.Console.Api.DravoraFacade/RequestReceiptsRunnable";
				mappings [11] = "tv/dravora/console/api/DravoraFacade$SetTestModeRunnable:Dravora.Console.Api.DravoraFacade/SetTestModeRunnable";
				mappings [12] = "tv/dravora/console/api/DravoraIntent:Dravora.Console.Api.DravoraIntent";
				mappings [13] = "tv/dravora/console/api/DravoraPurchaseHelper:Dravora.Console.Api.DravoraPurchaseHelper";
				mappings [14] = "tv/dravora/console/api/Product:Dravora.Console.Api.Product";
				mappings [15] = "tv/dravora/console/api/Purchasable:Dravora.Console.Api.Purchasable";
				mappings [16] = "tv/dravora/console/api/Receipt:Dravora.Console.Api.Receipt";
				mappings [17] = "tv/dravora/console/api/RequestRunnable:Dravora.Console.Api.RequestRunnable";
				mappings [18] = "tv/dravora/console/api/UserInfo:Dravora.Console.Api.UserInfo";
				package_tv_dravora_console_api_mappings = mappings;
			}
			return Lookup (package_tv_dravora_console_api_mappings, klass);
		}

		private static Type lookup_tv_dravora_console_util_package (string klass)
		{
			if (package_tv_dravora_console_util_mappings == null) {
				// Same lazy table for the util package, sized for its two entries.
				var mappings = new string [2];
				mappings [0] = "tv/dravora/console/util/Encodings:Dravora.Console.Util.Encodings";
				mappings [1] = "tv/dravora/console/util/SerialNumber:Dravora.Console.Util.SerialNumber";
				package_tv_dravora_console_util_mappings = mappings;
			}
			return Lookup (package_tv_dravora_console_util_mappings, klass);
		}
	}
}
