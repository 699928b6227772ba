/*
 * Wraps a Java product object as three read-only properties: Identifier, CurrencyCode and
 * PriceInCents. Each property is a JNI call to the matching Java getter, with the method id cached
 * on first use. The string getters return a local reference, which GetString with TransferLocalRef
 * turns into a C# string and releases. The price comes back as a plain int. Each property is
 * virtual and has an n_ callback, so Java calling the getter on a managed subclass reaches the
 * override; the callback then turns the override's result back into a Java string or int.
 */
using System;
using Android.Runtime;

namespace Dravora.Console.Api {

	/// <summary>
	/// A product as the store lists it: identifier, price in cents and currency. Java creates these; C# only wraps them.
	/// </summary>
	[global::Android.Runtime.Register ("tv/dravora/console/api/Product", DoNotGenerateAcw = true)]
	public class Product : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("tv/dravora/console/api/Product", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Product); }
		}

		protected Product (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static Delegate cb_getCurrencyCode;
		static Delegate GetGetCurrencyCodeHandler ()
		{
			if (cb_getCurrencyCode == null)
				cb_getCurrencyCode = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCurrencyCode);
			return cb_getCurrencyCode;
		}

		static IntPtr n_GetCurrencyCode (IntPtr jnienv, IntPtr native__this)
		{
			Product __this = global::Java.Lang.Object.GetObject<Product> (native__this, JniHandleOwnership.DoNotTransfer);
			// The C# string becomes a new Java string, and its local reference is returned to Java
			// as the getter's result.
			return JNIEnv.NewString (__this.CurrencyCode);
		}

		static IntPtr id_getCurrencyCode;
		public virtual string CurrencyCode {
			[Register ("getCurrencyCode", "()Ljava/lang/String;", "GetGetCurrencyCodeHandler")]
			get {
				if (id_getCurrencyCode == IntPtr.Zero)
					id_getCurrencyCode = JNIEnv.GetMethodID (class_ref, "getCurrencyCode", "()Ljava/lang/String;");

				// A subclass calls Java non-virtually on ThresholdClass, so the call does not come
				// back into its own override through n_GetCurrencyCode.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getCurrencyCode), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, id_getCurrencyCode), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getIdentifier;
		static Delegate GetGetIdentifierHandler ()
		{
			if (cb_getIdentifier == null)
				cb_getIdentifier = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetIdentifier);
			return cb_getIdentifier;
		}

		static IntPtr n_GetIdentifier (IntPtr jnienv, IntPtr native__this)
		{
			Product __this = global::Java.Lang.Object.GetObject<Product> (native__this, JniHandleOwnership.DoNotTransfer);
			// Same conversion as n_GetCurrencyCode: the managed identifier becomes a new Java
			// string for the Java caller.
			return JNIEnv.NewString (__this.Identifier);
		}

		static IntPtr id_getIdentifier;
		public virtual string Identifier {
			[Register ("getIdentifier", "()Ljava/lang/String;", "GetGetIdentifierHandler")]
			get {
				if (id_getIdentifier == IntPtr.Zero)
					id_getIdentifier = JNIEnv.GetMethodID (class_ref, "getIdentifier", "()Ljava/lang/String;");

				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getIdentifier), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, id_getIdentifier), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getPriceInCents;
		static Delegate GetGetPriceInCentsHandler ()
		{
			if (cb_getPriceInCents == null)
				cb_getPriceInCents = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetPriceInCents);
			return cb_getPriceInCents;
		}

		static int n_GetPriceInCents (IntPtr jnienv, IntPtr native__this)
		{
			Product __this = global::Java.Lang.Object.GetObject<Product> (native__this, JniHandleOwnership.DoNotTransfer);
			// No conversion is needed, because an int crosses JNI unchanged, unlike the string
			// getters.
			return __this.PriceInCents;
		}

		static IntPtr id_getPriceInCents;
		public virtual int PriceInCents {
			[Register ("getPriceInCents", "()I", "GetGetPriceInCentsHandler")]
			get {
				if (id_getPriceInCents == IntPtr.Zero)
					id_getPriceInCents = JNIEnv.GetMethodID (class_ref, "getPriceInCents", "()I");

				// Same non-virtual rule for subclasses as CurrencyCode. The id is cached in
				// id_getPriceInCents after the first lookup.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_getPriceInCents);
				else
					return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, id_getPriceInCents);
			}
		}
	}
}
