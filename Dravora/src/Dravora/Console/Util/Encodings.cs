/*
 * Binds the Java class tv/dravora/console/util/Encodings through JNI, exposing the encoding name
 * "UTF-8" as the constant Utf8 along with a no-argument constructor. The class reference and the
 * constructor ID are looked up lazily and cached in static fields.
 */
using System;

using Android.Runtime;

namespace Dravora.Console.Util
{
	// Metadata.xml XPath class reference: path="/api/package[@name='tv.dravora.console.util']/class[@name='Encodings']"
	[global::Android.Runtime.Register ("tv/dravora/console/util/Encodings", DoNotGenerateAcw=true)]
	public class Encodings : global::Java.Lang.Object {
		
		// Metadata.xml XPath field reference: path="/api/package[@name='tv.dravora.console.util']/class[@name='Encodings']/field[@name='UTF_8']"
		[Register ("UTF_8")]
		public const string Utf8 = (string) "UTF-8";

		/// <summary>
		/// Filled by JNIEnv.FindClass on the first read of class_ref and returned unchanged on
		/// later reads.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("tv/dravora/console/util/Encodings", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Encodings); }
		}

		protected Encodings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='tv.dravora.console.util']/class[@name='Encodings']/constructor[@name='Encodings' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public Encodings () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				// When a subclass is constructed, its own Java type is instantiated through
				// CreateInstance and the cached id_ctor is left untouched.
				if (GetType () != typeof (Encodings)) {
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
		
	}
}
