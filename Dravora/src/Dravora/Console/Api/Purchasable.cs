/*
 * Builds Java purchasable objects from C#. Each constructor turns its string arguments into
 * temporary Java strings and creates the Java object with them. The temporaries are deleted in a
 * finally block, so they are released even when construction throws. An instance of exactly
 * Purchasable calls the Java constructor on the bound class. A managed subclass goes through
 * CreateInstance with its own type instead, so its own Java peer is built. A protected constructor
 * wraps an existing handle.
 */
using System;
using Android.Runtime;

namespace Dravora.Console.Api {

	/// <summary>
	/// A product to ask the store about or to buy: by its identifier alone, or with the encrypted
	/// purchase request (key, IV and payload in Base64).
	/// </summary>
	[global::Android.Runtime.Register ("tv/dravora/console/api/Purchasable", DoNotGenerateAcw = true)]
	public class Purchasable : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("tv/dravora/console/api/Purchasable", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Purchasable); }
		}

		/// <summary>
		/// Wraps a handle that already exists instead of creating a new Java object.
		/// </summary>
		protected Purchasable (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_Ljava_lang_String_;
		[Register (".ctor", "(Ljava/lang/String;)V", "")]
		public Purchasable (string productId) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle is non-zero when this object already has a Java peer. Building another one
			// here would leave two Java objects for one wrapper.
			if (Handle != IntPtr.Zero)
				return;

			IntPtr native_productId = JNIEnv.NewString (productId);
			try {
				if (GetType () != typeof (Purchasable)) {
					SetHandle (
							JNIEnv.CreateInstance (GetType (), "(Ljava/lang/String;)V", new JValue [] { new JValue (native_productId) }),
							JniHandleOwnership.TransferLocalRef);
					return;
				}

				if (id_ctor_Ljava_lang_String_ == IntPtr.Zero)
					id_ctor_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/String;)V");
				SetHandle (
						JNIEnv.NewObject (class_ref, id_ctor_Ljava_lang_String_, new JValue [] { new JValue (native_productId) }),
						JniHandleOwnership.TransferLocalRef);
			} finally {
				// The Java constructor has already run with the string, so the local reference
				// here is no longer needed.
				JNIEnv.DeleteLocalRef (native_productId);
			}
		}

		static IntPtr id_ctor_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		[Register (".ctor", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "")]
		public Purchasable (string identifier, string encryptedKeyB64, string ivB64, string payloadB64) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			IntPtr native_identifier = JNIEnv.NewString (identifier);
			IntPtr native_encryptedKeyB64 = JNIEnv.NewString (encryptedKeyB64);
			IntPtr native_ivB64 = JNIEnv.NewString (ivB64);
			IntPtr native_payloadB64 = JNIEnv.NewString (payloadB64);
			try {
				// The same argument array serves both the subclass path and the direct path.
				JValue[] __args = new JValue [] { new JValue (native_identifier), new JValue (native_encryptedKeyB64), new JValue (native_ivB64), new JValue (native_payloadB64) };
				if (GetType () != typeof (Purchasable)) {
					SetHandle (
							JNIEnv.CreateInstance (GetType (), "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", __args),
							JniHandleOwnership.TransferLocalRef);
					return;
				}

				if (id_ctor_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
					id_ctor_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
				SetHandle (
						JNIEnv.NewObject (class_ref, id_ctor_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, __args),
						JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_identifier);
				JNIEnv.DeleteLocalRef (native_encryptedKeyB64);
				JNIEnv.DeleteLocalRef (native_ivB64);
				// All four temporaries are freed here, whichever path set the handle.
				JNIEnv.DeleteLocalRef (native_payloadB64);
			}
		}
	}
}
