/*
 * Binds the Java class tv/dravora/console/api/DravoraAuthenticationHelper to .NET through JNI,
 * exposing its account-type constant, a no-argument constructor and the static handleError call.
 * Every Java call first gets the class reference from class_ref, then a method ID that is looked
 * up once and kept in a static field. Arguments are wrapped in JValue, and a string argument is
 * copied into a Java string that is released after the call.
 */
using System;

using Android.Runtime;

namespace Dravora.Console.Api
{
	// Metadata.xml XPath class reference: path="/api/package[@name='tv.dravora.console.api']/class[@name='DravoraAuthenticationHelper']"
	[global::Android.Runtime.Register ("tv/dravora/console/api/DravoraAuthenticationHelper", DoNotGenerateAcw=true)]
	public class DravoraAuthenticationHelper : global::Java.Lang.Object {
		
		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.api']/class[@name='DravoraAuthenticationHelper']/field[@name='DRAVORA_ACCOUNT_TYPE']"
		[Register ("DRAVORA_ACCOUNT_TYPE")]
		public const string DravoraAccountType = (string) "tv.dravora.account.v1";

		/// <summary>
		/// Holds the JNI class reference once class_ref has looked it up; JNIEnv.FindClass takes it
		/// by ref, so later reads return the stored value instead of searching again.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("tv/dravora/console/api/DravoraAuthenticationHelper", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (DravoraAuthenticationHelper); }
		}

		/// <summary>
		/// Wraps a Java object that already exists; transfer says whether this wrapper takes over
		/// the reference it is given.
		/// </summary>
		protected DravoraAuthenticationHelper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='tv.dravora.console.api']/class[@name='DravoraAuthenticationHelper']/constructor[@name='DravoraAuthenticationHelper' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public DravoraAuthenticationHelper () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means a Java object is already attached, so no second one is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, CreateInstance builds the subclass's own Java
				// counterpart rather than a plain DravoraAuthenticationHelper.
				if (GetType () != typeof (DravoraAuthenticationHelper)) {
					SetHandle (
							JNIEnv.CreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					return;
				}

				// The <init> method ID, descriptor ()V meaning no arguments and a void return, is
				// fetched on the first construction and reused afterwards.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.NewObject (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static IntPtr id_handleError_Landroid_app_Activity_ILjava_lang_String_Landroid_os_Bundle_ILtv_dravora_console_api_DravoraResponseListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='tv.dravora.console.api']/class[@name='DravoraAuthenticationHelper']/method[@name='handleError' and count(parameter)=6 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='int'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='android.os.Bundle'] and parameter[5][@type='int'] and parameter[6][@type='tv.dravora.console.api.DravoraResponseListener']]"
		[Register ("handleError", "(Landroid/app/Activity;ILjava/lang/String;Landroid/os/Bundle;ILtv/dravora/console/api/DravoraResponseListener;)Z", "")]
		public static unsafe bool HandleError (global::Android.App.Activity activity, int errorCode, string errorMessage, global::Android.OS.Bundle bundle, int authActivityId, global::Dravora.Console.Api.IDravoraResponseListener listener)
		{
			if (id_handleError_Landroid_app_Activity_ILjava_lang_String_Landroid_os_Bundle_ILtv_dravora_console_api_DravoraResponseListener_ == IntPtr.Zero)
				id_handleError_Landroid_app_Activity_ILjava_lang_String_Landroid_os_Bundle_ILtv_dravora_console_api_DravoraResponseListener_ = JNIEnv.GetStaticMethodID (class_ref, "handleError", "(Landroid/app/Activity;ILjava/lang/String;Landroid/os/Bundle;ILtv/dravora/console/api/DravoraResponseListener;)Z");
			// errorMessage has to become a Java string local reference before it can be passed,
			// and it is deleted right after the call so repeated calls do not pile up local
			// references.
			IntPtr native_errorMessage = JNIEnv.NewString (errorMessage);
			bool __ret = JNIEnv.CallStaticBooleanMethod (class_ref, id_handleError_Landroid_app_Activity_ILjava_lang_String_Landroid_os_Bundle_ILtv_dravora_console_api_DravoraResponseListener_, new JValue (activity), new JValue (errorCode), new JValue (native_errorMessage), new JValue (bundle), new JValue (authActivityId), new JValue (listener));
			JNIEnv.DeleteLocalRef (native_errorMessage);
			return __ret;
		}
		
	}
}
