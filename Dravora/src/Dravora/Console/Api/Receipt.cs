/*
 * Wraps a Java receipt object and exposes its identifier through one virtual property. The
 * property is a JNI call to the Java getter, with the method id cached on first use and the same
 * subclass dispatch as Product.
 */
using System;
using Android.Runtime;

namespace Dravora.Console.Api {

	/// <summary>
	/// A receipt for a product the gamer has bought. Java creates these; C# only wraps them.
	/// </summary>
	[global::Android.Runtime.Register ("tv/dravora/console/api/Receipt", DoNotGenerateAcw = true)]
	public class Receipt : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("tv/dravora/console/api/Receipt", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Receipt); }
		}

		protected Receipt (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static Delegate cb_getIdentifier;
		static Delegate GetGetIdentifierHandler ()
		{
			if (cb_getIdentifier == null)
				cb_getIdentifier = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetIdentifier);
			return cb_getIdentifier;
		}

		static IntPtr n_GetIdentifier (IntPtr jnienv, IntPtr native__this)
		{
			Receipt __this = global::Java.Lang.Object.GetObject<Receipt> (native__this, JniHandleOwnership.DoNotTransfer);
			// Returns a new Java string built from the managed property, for a Java caller
			// reaching an override.
			return JNIEnv.NewString (__this.Identifier);
		}

		static IntPtr id_getIdentifier;
		public virtual string Identifier {
			[Register ("getIdentifier", "()Ljava/lang/String;", "GetGetIdentifierHandler")]
			get {
				if (id_getIdentifier == IntPtr.Zero)
					id_getIdentifier = JNIEnv.GetMethodID (class_ref, "getIdentifier", "()Ljava/lang/String;");

				// An exact Receipt calls the getter virtually. A managed subclass calls it
				// non-virtually on ThresholdClass, so its override is not reached again through
				// n_GetIdentifier.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getIdentifier), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, id_getIdentifier), JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
