/*
 * Binds the Java listener interface in both directions. When C# passes its own implementation to
 * Java, Java calls it through the invoker's static n_ callbacks, which the Register on each
 * interface method names. Each callback wraps the Java this and the arguments without taking
 * ownership and calls the managed method. A listener implemented in Java is wrapped in the
 * invoker, whose instance methods call the Java methods through JNI. The Get...Handler methods
 * create each callback delegate once and cache it in a static field.
 */
using System;
using Android.Runtime;

namespace Dravora.Console.Api {

	/// <summary>
	/// Binds the Java interface the facade answers through. A managed class implements it as a
	/// Java.Lang.Object; Java reaches its methods through the invoker's n_* callbacks below.
	/// </summary>
	[Register ("tv/dravora/console/api/DravoraResponseListener", "", "Dravora.Console.Api.IDravoraResponseListenerInvoker")]
	public partial interface IDravoraResponseListener : IJavaObject {

		/// <summary>
		/// The third Register argument names the handler method, together with the
		/// assembly-qualified invoker type where the runtime finds that callback.
		/// </summary>
		[Register ("onCancel", "()V", "GetOnCancelHandler:Dravora.Console.Api.IDravoraResponseListenerInvoker, Dravora")]
		void OnCancel ();

		[Register ("onFailure", "(ILjava/lang/String;Landroid/os/Bundle;)V", "GetOnFailure_ILjava_lang_String_Landroid_os_Bundle_Handler:Dravora.Console.Api.IDravoraResponseListenerInvoker, Dravora")]
		void OnFailure (int errorCode, string errorMessage, global::Android.OS.Bundle optionalData);

		[Register ("onSuccess", "(Ljava/lang/Object;)V", "GetOnSuccess_Ljava_lang_Object_Handler:Dravora.Console.Api.IDravoraResponseListenerInvoker, Dravora")]
		void OnSuccess (global::Java.Lang.Object result);
	}

	/// <summary>
	/// Wraps a listener implemented in Java, and holds the callbacks through which Java calls a
	/// listener implemented in C#.
	/// </summary>
	[global::Android.Runtime.Register ("tv/dravora/console/api/DravoraResponseListener", DoNotGenerateAcw = true)]
	internal class IDravoraResponseListenerInvoker : global::Java.Lang.Object, IDravoraResponseListener {

		static IntPtr java_class_ref;
		static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("tv/dravora/console/api/DravoraResponseListener", ref java_class_ref);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IDravoraResponseListenerInvoker); }
		}

		/// <summary>
		/// Wraps a Java handle as the listener interface. The transfer value decides whether the
		/// wrapper takes over the reference.
		/// </summary>
		public static IDravoraResponseListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IDravoraResponseListener> (handle, transfer);
		}

		public IDravoraResponseListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		static Delegate cb_onCancel;
		static Delegate GetOnCancelHandler ()
		{
			if (cb_onCancel == null)
				cb_onCancel = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnCancel);
			return cb_onCancel;
		}

		static void n_OnCancel (IntPtr jnienv, IntPtr native__this)
		{
			IDravoraResponseListener __this = global::Java.Lang.Object.GetObject<IDravoraResponseListener> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnCancel ();
		}

		/// <summary>
		/// An instance field, unlike the static callback delegates, so each invoker looks the
		/// method id up on its own first call.
		/// </summary>
		IntPtr id_onCancel;
		public void OnCancel ()
		{
			if (id_onCancel == IntPtr.Zero)
				id_onCancel = JNIEnv.GetMethodID (class_ref, "onCancel", "()V");
			JNIEnv.CallVoidMethod (Handle, id_onCancel);
		}

		static Delegate cb_onFailure_ILjava_lang_String_Landroid_os_Bundle_;
		static Delegate GetOnFailure_ILjava_lang_String_Landroid_os_Bundle_Handler ()
		{
			if (cb_onFailure_ILjava_lang_String_Landroid_os_Bundle_ == null)
				cb_onFailure_ILjava_lang_String_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr, IntPtr>) n_OnFailure_ILjava_lang_String_Landroid_os_Bundle_);
			return cb_onFailure_ILjava_lang_String_Landroid_os_Bundle_;
		}

		/// <summary>
		/// The error code crosses as a plain int; the message and the bundle are wrapped without
		/// taking over Java's references.
		/// </summary>
		static void n_OnFailure_ILjava_lang_String_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, int errorCode, IntPtr native_errorMessage, IntPtr native_optionalData)
		{
			IDravoraResponseListener __this = global::Java.Lang.Object.GetObject<IDravoraResponseListener> (native__this, JniHandleOwnership.DoNotTransfer);
			string errorMessage = JNIEnv.GetString (native_errorMessage, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Bundle optionalData = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_optionalData, JniHandleOwnership.DoNotTransfer);
			__this.OnFailure (errorCode, errorMessage, optionalData);
		}

		IntPtr id_onFailure_ILjava_lang_String_Landroid_os_Bundle_;
		public void OnFailure (int errorCode, string errorMessage, global::Android.OS.Bundle optionalData)
		{
			if (id_onFailure_ILjava_lang_String_Landroid_os_Bundle_ == IntPtr.Zero)
				id_onFailure_ILjava_lang_String_Landroid_os_Bundle_ = JNIEnv.GetMethodID (class_ref, "onFailure", "(ILjava/lang/String;Landroid/os/Bundle;)V");
			// The managed string is copied into a new Java string for the call. Its local
			// reference is deleted once CallVoidMethod returns, so repeated calls do not pile up
			// local references.
			IntPtr native_errorMessage = JNIEnv.NewString (errorMessage);
			// errorCode goes as a plain int and optionalData by its own handle. Only the message
			// needs a temporary Java object.
			JNIEnv.CallVoidMethod (Handle, id_onFailure_ILjava_lang_String_Landroid_os_Bundle_, new JValue [] { new JValue (errorCode), new JValue (native_errorMessage), new JValue (optionalData) });
			JNIEnv.DeleteLocalRef (native_errorMessage);
		}

		static Delegate cb_onSuccess_Ljava_lang_Object_;
		static Delegate GetOnSuccess_Ljava_lang_Object_Handler ()
		{
			if (cb_onSuccess_Ljava_lang_Object_ == null)
				cb_onSuccess_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnSuccess_Ljava_lang_Object_);
			return cb_onSuccess_Ljava_lang_Object_;
		}

		/// <summary>
		/// The result is wrapped as the most derived bound type its Java class maps to (a list, a
		/// string, a Product...); the listener casts it with JavaCast.
		/// </summary>
		static void n_OnSuccess_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_result)
		{
			IDravoraResponseListener __this = global::Java.Lang.Object.GetObject<IDravoraResponseListener> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Object result = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_result, JniHandleOwnership.DoNotTransfer);
			__this.OnSuccess (result);
		}

		IntPtr id_onSuccess_Ljava_lang_Object_;
		public void OnSuccess (global::Java.Lang.Object result)
		{
			if (id_onSuccess_Ljava_lang_Object_ == IntPtr.Zero)
				id_onSuccess_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "onSuccess", "(Ljava/lang/Object;)V");
			// result is passed by its existing handle, so nothing has to be freed afterwards,
			// unlike the message in OnFailure.
			JNIEnv.CallVoidMethod (Handle, id_onSuccess_Ljava_lang_Object_, new JValue [] { new JValue (result) });
		}
	}
}
