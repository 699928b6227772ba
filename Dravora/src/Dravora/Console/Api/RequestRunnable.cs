using System;
using Android.Runtime;

namespace Dravora.Console.Api {

	/// <summary>
	/// Base of the facade's request runnables (DravoraFacade's nested classes). Only the wrapping
	/// constructor is bound; the runnables build their Java objects themselves.
	/// </summary>
	[global::Android.Runtime.Register ("tv/dravora/console/api/RequestRunnable", DoNotGenerateAcw = true)]
	public abstract class RequestRunnable : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("tv/dravora/console/api/RequestRunnable", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (RequestRunnable); }
		}

		protected RequestRunnable (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
