/*
 * Binds the Java class tv/dravora/console/api/DravoraIntent, exposing its intent action and
 * category strings as constants and a constructor that creates the matching Java object through
 * JNI. The class reference is resolved lazily, and the constructor's method ID is kept in id_ctor
 * after its first use.
 */
using System;

using Android.Runtime;

namespace Dravora.Console.Api
{
	// Metadata.xml XPath class reference: path="/api/package[@name='tv.dravora.console.api']/class[@name='DravoraIntent']"
	[global::Android.Runtime.Register ("tv/dravora/console/api/DravoraIntent", DoNotGenerateAcw=true)]
	public class DravoraIntent : global::Java.Lang.Object {
		
		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/class[@name='DravoraIntent']/field[@name='ACTION_MENUAPPEARING']"
		[Register ("ACTION_MENUAPPEARING")]
		public const string ActionMenuappearing = (string) "tv.dravora.intent.action.DRAVORA_MENU_APPEARING";
		
		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/class[@name='DravoraIntent']/field[@name='CATEGORY_APP']"
		[Register ("CATEGORY_APP")]
		public const string CategoryApp = (string) "tv.dravora.intent.category.APP";
		
		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/class[@name='DravoraIntent']/field[@name='CATEGORY_GAME']"
		[Register ("CATEGORY_GAME")]
		public const string CategoryGame = (string) "tv.dravora.intent.category.GAME";

		/// <summary>
		/// Cached JNI class reference for DravoraIntent, resolved once by FindClass.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass stores the reference in java_class_handle on the first call, so every
				// later access reuses it.
				return JNIEnv.FindClass ("tv/dravora/console/api/DravoraIntent", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (DravoraIntent); }
		}

		/// <summary>
		/// Wraps an existing Java DravoraIntent; the caller passes the handle and whether ownership
		/// of that reference moves to this wrapper.
		/// </summary>
		protected DravoraIntent (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='tv.dravora.console.api']/class[@name='DravoraIntent']/constructor[@name='DravoraIntent' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public DravoraIntent () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Subclasses take this branch so the Java object created is of the subclass's own
				// Java type, not DravoraIntent itself.
				if (GetType () != typeof (DravoraIntent)) {
					SetHandle (
							JNIEnv.CreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					return;
				}

				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// TransferLocalRef hands the new local reference to this wrapper, which then owns
				// it.
				SetHandle (
						JNIEnv.NewObject (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
		
	}
}
