/*
 * Binds the Java class tv/dravora/console/api/DravoraPurchaseHelper and calls its static methods
 * through JNI: suspendPurchase takes a Context and a purchasable ID, and getSuspendedPurchase
 * takes a Context and returns a string. Each call resolves the class through class_ref, fetches
 * its method ID on first use into a static field, and converts strings between .NET and Java
 * around the call.
 */
using System;
using System.Text;

using Android.Runtime;

namespace Dravora.Console.Api
{
	// Metadata.xml XPath class reference: path="/api/package[@name='tv.dravora.console.api']/class[@name='DravoraPurchaseHelper']"
	[global::Android.Runtime.Register ("tv/dravora/console/api/DravoraPurchaseHelper", DoNotGenerateAcw=true)]
	public class DravoraPurchaseHelper : global::Java.Lang.Object {

		/// <summary>
		/// Cached JNI class reference for DravoraPurchaseHelper, resolved once and reused by every
		/// static call.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("tv/dravora/console/api/DravoraPurchaseHelper", ref java_class_handle);
			}
		}

		/// <summary>
		/// Supplies the Java class that the Java.Lang.Object base uses for this binding.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (DravoraPurchaseHelper); }
		}

		protected DravoraPurchaseHelper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='tv.dravora.console.api']/class[@name='DravoraPurchaseHelper']/constructor[@name='DravoraPurchaseHelper' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public DravoraPurchaseHelper () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when a Java object is already bound, as when an existing instance was
			// wrapped.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass needs its own Java type, so CreateInstance instantiates that
				// type instead of calling the DravoraPurchaseHelper constructor.
				if (GetType () != typeof (DravoraPurchaseHelper)) {
					SetHandle (
							JNIEnv.CreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					return;
				}

				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.NewObject (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Static method ID for getSuspendedPurchase, whose descriptor
		/// (Landroid/content/Context;)Ljava/lang/String; means one Context argument and a String
		/// result.
		/// </summary>
		static IntPtr id_getSuspendedPurchase_Landroid_content_Context_;
		// Metadata.xml XPath method reference: path="/api/package[@name='tv.dravora.console.api']/class[@name='DravoraPurchaseHelper']/method[@name='getSuspendedPurchase' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("getSuspendedPurchase", "(Landroid/content/Context;)Ljava/lang/String;", "")]
		public static unsafe string GetSuspendedPurchase (global::Android.Content.Context context)
		{
			if (id_getSuspendedPurchase_Landroid_content_Context_ == IntPtr.Zero)
				id_getSuspendedPurchase_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getSuspendedPurchase", "(Landroid/content/Context;)Ljava/lang/String;");
			try {
				// The Java call returns a local reference to a String; GetString with
				// TransferLocalRef turns it into a managed string and takes over that reference so
				// it is released.
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getSuspendedPurchase_Landroid_content_Context_, new JValue (context)), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static IntPtr id_suspendPurchase_Landroid_content_Context_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='tv.dravora.console.api']/class[@name='DravoraPurchaseHelper']/method[@name='suspendPurchase' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String']]"
		[Register ("suspendPurchase", "(Landroid/content/Context;Ljava/lang/String;)V", "")]
		public static unsafe void SuspendPurchase (global::Android.Content.Context context, string purchasableId)
		{
			if (id_suspendPurchase_Landroid_content_Context_Ljava_lang_String_ == IntPtr.Zero)
				id_suspendPurchase_Landroid_content_Context_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "suspendPurchase", "(Landroid/content/Context;Ljava/lang/String;)V");
			// purchasableId is copied into a Java string local reference for the call, and that
			// reference is deleted once the call returns.
			IntPtr native_purchasableId = JNIEnv.NewString (purchasableId);
			JNIEnv.CallStaticVoidMethod (class_ref, id_suspendPurchase_Landroid_content_Context_Ljava_lang_String_, new JValue (context), new JValue (native_purchasableId));
			JNIEnv.DeleteLocalRef (native_purchasableId);
		}
		
	}
}
