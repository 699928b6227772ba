/*
 * Exposes a Java helper class to managed code: one static call turns a product response string and
 * a key byte array into a Product, and instance calls decrypt purchase and receipt responses or
 * parse receipt JSON into Receipt lists. Each managed method looks up its Java method ID once from
 * the shared class_ref, converts arguments to JNI references, calls Java and wraps the returned
 * reference. The virtual methods also have native callbacks, reached through the Register
 * attribute's handler name. When a managed subclass overrides one, Java calls land in that
 * override, while base calls go straight to the Java implementation.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Dravora.Console.Api {

	[global::Android.Runtime.Register ("tv/dravora/console/api/DravoraEncryptionHelper", DoNotGenerateAcw=true)]
	public class DravoraEncryptionHelper : global::Java.Lang.Object {
		/// <summary>
		/// Filled by JNIEnv.FindClass on first access to class_ref and reused afterwards, so the
		/// class lookup happens once per process.
		/// </summary>
		internal new  static IntPtr java_class_handle;
		internal new static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("tv/dravora/console/api/DravoraEncryptionHelper", ref java_class_handle);
			}
		}

		/// <summary>
		/// Compared with ThresholdType in each instance method to tell whether the call should
		/// dispatch virtually or target this Java class directly.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (DravoraEncryptionHelper); }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer decides whether this wrapper takes ownership of
		/// javaReference or leaves it with the caller.
		/// </summary>
		protected DravoraEncryptionHelper (IntPtr javaReference, JniHandleOwnership transfer) : 
				base (javaReference, transfer)
		{}

		static IntPtr id_ctor;
		[Register (".ctor", "()V", "")]
		public DravoraEncryptionHelper () : 
				base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java peer is already attached, for example when Java
			// created the object and activated this wrapper, so no second Java instance is made.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, the Java object must be an instance of the subclass's
				// own Java type, so it is created from GetType() rather than from this class's
				// constructor ID.
				if (GetType () != typeof (DravoraEncryptionHelper)) {
					SetHandle (
							JNIEnv.CreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					return;
				}

				// The no-argument constructor ID is cached in id_ctor so later constructions skip
				// the lookup.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.NewObject (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static IntPtr id_decryptProductResponse_Ljava_lang_String_arrayB;
		/// <summary>
		/// The registration has no handler name, so this static method cannot be overridden from
		/// managed code and is only ever called into Java.
		/// </summary>
		[Register ("decryptProductResponse", "(Ljava/lang/String;[B)Ltv/dravora/console/api/Product;", "")]
		public static unsafe global::Dravora.Console.Api.Product DecryptProductResponse (string productResponse, byte[] applicationKey)
		{
			if (id_decryptProductResponse_Ljava_lang_String_arrayB == IntPtr.Zero)
				id_decryptProductResponse_Ljava_lang_String_arrayB = JNIEnv.GetStaticMethodID (class_ref, "decryptProductResponse", "(Ljava/lang/String;[B)Ltv/dravora/console/api/Product;");
			// Both arguments become JNI local references; the string is released right after the
			// call, and the array only when applicationKey is non-null.
			IntPtr native_productResponse = JNIEnv.NewString (productResponse);
			IntPtr native_applicationKey = JNIEnv.NewArray (applicationKey);
			// TransferLocalRef hands the returned local reference to the Product wrapper, so it is
			// not deleted here.
			global::Dravora.Console.Api.Product __ret = global::Java.Lang.Object.GetObject<global::Dravora.Console.Api.Product> (JNIEnv.CallStaticObjectMethod  (class_ref, id_decryptProductResponse_Ljava_lang_String_arrayB, new JValue (native_productResponse), new JValue (native_applicationKey)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_productResponse);
			// The Java array's contents are copied back into applicationKey, so any change Java
			// made to the key bytes shows up in the managed array before its local reference is
			// released.
			if (applicationKey != null) {
				JNIEnv.CopyArray (native_applicationKey, applicationKey);
				JNIEnv.DeleteLocalRef (native_applicationKey);
			}
			return __ret;
		}

		static Delegate cb_decryptPurchaseResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute's third argument; the runtime calls it when binding a
		/// managed override to the Java native method, and the static field keeps one delegate that
		/// stays reachable.
		/// </summary>
		static Delegate GetDecryptPurchaseResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_Handler ()
		{
			if (cb_decryptPurchaseResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_ == null)
				cb_decryptPurchaseResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_DecryptPurchaseResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_);
			return cb_decryptPurchaseResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_;
		}

		/// <summary>
		/// Runs when Java invokes decryptPurchaseResponse on an object with a managed override. The
		/// incoming references belong to the Java caller, hence DoNotTransfer, and the call goes
		/// through the virtual method so the override runs. The string result goes back as a new
		/// local reference.
		/// </summary>
		static IntPtr n_DecryptPurchaseResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_ (IntPtr jnienv, IntPtr native__this, IntPtr native_encryptedResponse, IntPtr native_applicationKey)
		{
			global::Dravora.Console.Api.DravoraEncryptionHelper __this = global::Java.Lang.Object.GetObject<global::Dravora.Console.Api.DravoraEncryptionHelper> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONObject encryptedResponse = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_encryptedResponse, JniHandleOwnership.DoNotTransfer);
			global::Java.Security.IPublicKey applicationKey = global::Java.Lang.Object.GetObject<global::Java.Security.IPublicKey> (native_applicationKey, JniHandleOwnership.DoNotTransfer);
			string __ret = __this.DecryptPurchaseResponse (encryptedResponse, applicationKey);
			return JNIEnv.NewString (__ret);
		}
#pragma warning restore 0169

		static IntPtr id_decryptPurchaseResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_;
		[Register ("decryptPurchaseResponse", "(Lorg/json/JSONObject;Ljava/security/PublicKey;)Ljava/lang/String;", "GetDecryptPurchaseResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_Handler")]
		public virtual unsafe string DecryptPurchaseResponse (global::Org.Json.JSONObject encryptedResponse, global::Java.Security.IPublicKey applicationKey)
		{
			if (id_decryptPurchaseResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_ == IntPtr.Zero)
				id_decryptPurchaseResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_ = JNIEnv.GetMethodID (class_ref, "decryptPurchaseResponse", "(Lorg/json/JSONObject;Ljava/security/PublicKey;)Ljava/lang/String;");
			try {

				// For an exact DravoraEncryptionHelper a normal virtual call is used. For a
				// subclass a nonvirtual call on ThresholdClass reaches the Java implementation
				// directly; a virtual call would re-enter the managed override through the native
				// callback and recurse when the override calls base.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_decryptPurchaseResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_, new JValue (encryptedResponse), new JValue (applicationKey)), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, id_decryptPurchaseResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_, new JValue (encryptedResponse), new JValue (applicationKey)), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static Delegate cb_decryptReceiptResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_;
#pragma warning disable 0169
		static Delegate GetDecryptReceiptResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_Handler ()
		{
			if (cb_decryptReceiptResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_ == null)
				cb_decryptReceiptResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_DecryptReceiptResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_);
			return cb_decryptReceiptResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_;
		}

		/// <summary>
		/// Same callback shape as the purchase one, but the managed IList&lt;Receipt&gt; result is
		/// converted to a Java list local reference before returning to Java.
		/// </summary>
		static IntPtr n_DecryptReceiptResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_ (IntPtr jnienv, IntPtr native__this, IntPtr native_encryptedResponse, IntPtr native_applicationKey)
		{
			global::Dravora.Console.Api.DravoraEncryptionHelper __this = global::Java.Lang.Object.GetObject<global::Dravora.Console.Api.DravoraEncryptionHelper> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONObject encryptedResponse = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_encryptedResponse, JniHandleOwnership.DoNotTransfer);
			global::Java.Security.IPublicKey applicationKey = global::Java.Lang.Object.GetObject<global::Java.Security.IPublicKey> (native_applicationKey, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JavaList<global::Dravora.Console.Api.Receipt>.ToLocalJniHandle (__this.DecryptReceiptResponse (encryptedResponse, applicationKey));
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_decryptReceiptResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_;
		[Register ("decryptReceiptResponse", "(Lorg/json/JSONObject;Ljava/security/PublicKey;)Ljava/util/List;", "GetDecryptReceiptResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_Handler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::Dravora.Console.Api.Receipt> DecryptReceiptResponse (global::Org.Json.JSONObject encryptedResponse, global::Java.Security.IPublicKey applicationKey)
		{
			if (id_decryptReceiptResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_ == IntPtr.Zero)
				id_decryptReceiptResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_ = JNIEnv.GetMethodID (class_ref, "decryptReceiptResponse", "(Lorg/json/JSONObject;Ljava/security/PublicKey;)Ljava/util/List;");
			try {

				// The Java List result is wrapped as IList<Receipt>, with the wrapper taking
				// ownership of the returned local reference.
				if (GetType () == ThresholdType)
					return JavaList<global::Dravora.Console.Api.Receipt>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_decryptReceiptResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_, new JValue (encryptedResponse), new JValue (applicationKey)), JniHandleOwnership.TransferLocalRef);
				else
					return JavaList<global::Dravora.Console.Api.Receipt>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, id_decryptReceiptResponse_Lorg_json_JSONObject_Ljava_security_PublicKey_, new JValue (encryptedResponse), new JValue (applicationKey)), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// parseJSONReceiptResponse has two Java overloads, one taking a String and one a
		/// JSONArray. Each has its own delegate, callback and method ID, keyed by its JNI
		/// signature.
		/// </summary>
		static Delegate cb_parseJSONReceiptResponse_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetParseJSONReceiptResponse_Ljava_lang_String_Handler ()
		{
			if (cb_parseJSONReceiptResponse_Ljava_lang_String_ == null)
				cb_parseJSONReceiptResponse_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_ParseJSONReceiptResponse_Ljava_lang_String_);
			return cb_parseJSONReceiptResponse_Ljava_lang_String_;
		}

		static IntPtr n_ParseJSONReceiptResponse_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_receiptResponse)
		{
			global::Dravora.Console.Api.DravoraEncryptionHelper __this = global::Java.Lang.Object.GetObject<global::Dravora.Console.Api.DravoraEncryptionHelper> (native__this, JniHandleOwnership.DoNotTransfer);
			// The Java string is read into a managed string without taking ownership of the
			// caller's reference.
			string receiptResponse = JNIEnv.GetString (native_receiptResponse, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JavaList<global::Dravora.Console.Api.Receipt>.ToLocalJniHandle (__this.ParseJSONReceiptResponse (receiptResponse));
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_parseJSONReceiptResponse_Ljava_lang_String_;
		[Register ("parseJSONReceiptResponse", "(Ljava/lang/String;)Ljava/util/List;", "GetParseJSONReceiptResponse_Ljava_lang_String_Handler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::Dravora.Console.Api.Receipt> ParseJSONReceiptResponse (string receiptResponse)
		{
			if (id_parseJSONReceiptResponse_Ljava_lang_String_ == IntPtr.Zero)
				id_parseJSONReceiptResponse_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "parseJSONReceiptResponse", "(Ljava/lang/String;)Ljava/util/List;");
			// The string argument is created as a local reference before the call and deleted once
			// the result has been wrapped.
			IntPtr native_receiptResponse = JNIEnv.NewString (receiptResponse);
			global::System.Collections.Generic.IList<global::Dravora.Console.Api.Receipt> __ret;
			// Uses the same exact-type versus subclass dispatch as DecryptPurchaseResponse,
			// storing the result so the argument reference can be released before returning.
			if (GetType () == ThresholdType)
				__ret = JavaList<global::Dravora.Console.Api.Receipt>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_parseJSONReceiptResponse_Ljava_lang_String_, new JValue (native_receiptResponse)), JniHandleOwnership.TransferLocalRef);
			else
				__ret = JavaList<global::Dravora.Console.Api.Receipt>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, id_parseJSONReceiptResponse_Ljava_lang_String_, new JValue (native_receiptResponse)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_receiptResponse);
			return __ret;
		}

		static Delegate cb_parseJSONReceiptResponse_Lorg_json_JSONArray_;
#pragma warning disable 0169
		static Delegate GetParseJSONReceiptResponse_Lorg_json_JSONArray_Handler ()
		{
			if (cb_parseJSONReceiptResponse_Lorg_json_JSONArray_ == null)
				cb_parseJSONReceiptResponse_Lorg_json_JSONArray_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_ParseJSONReceiptResponse_Lorg_json_JSONArray_);
			return cb_parseJSONReceiptResponse_Lorg_json_JSONArray_;
		}

		/// <summary>
		/// p0 arrives as a JSONArray reference owned by the Java caller; the resulting Receipt list
		/// is converted to a Java list local reference for the return.
		/// </summary>
		static IntPtr n_ParseJSONReceiptResponse_Lorg_json_JSONArray_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Dravora.Console.Api.DravoraEncryptionHelper __this = global::Java.Lang.Object.GetObject<global::Dravora.Console.Api.DravoraEncryptionHelper> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONArray p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONArray> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JavaList<global::Dravora.Console.Api.Receipt>.ToLocalJniHandle (__this.ParseJSONReceiptResponse (p0));
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_parseJSONReceiptResponse_Lorg_json_JSONArray_;
		[Register ("parseJSONReceiptResponse", "(Lorg/json/JSONArray;)Ljava/util/List;", "GetParseJSONReceiptResponse_Lorg_json_JSONArray_Handler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::Dravora.Console.Api.Receipt> ParseJSONReceiptResponse (global::Org.Json.JSONArray p0)
		{
			if (id_parseJSONReceiptResponse_Lorg_json_JSONArray_ == IntPtr.Zero)
				id_parseJSONReceiptResponse_Lorg_json_JSONArray_ = JNIEnv.GetMethodID (class_ref, "parseJSONReceiptResponse", "(Lorg/json/JSONArray;)Ljava/util/List;");
			try {

				// Unlike the String overload, p0 is already a Java object wrapper, so no argument
				// reference is created or deleted here.
				if (GetType () == ThresholdType)
					return JavaList<global::Dravora.Console.Api.Receipt>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_parseJSONReceiptResponse_Lorg_json_JSONArray_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
				else
					return JavaList<global::Dravora.Console.Api.Receipt>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, id_parseJSONReceiptResponse_Lorg_json_JSONArray_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

	}
}
