/*
 * Binds the Java controller class to C#. The static lookup GetControllerByPlayer returns a wrapper
 * for a Java controller, and GetButton and GetAxisValue call through JNI into that Java object.
 * Each JNI method id is looked up on first use and cached in a static field, and class_ref
 * resolves the Java class the same way through java_class_handle. Each Get...Handler and n_...
 * pair lets Java reach an override in a managed subclass: Java calls the n_ callback, which wraps
 * the Java this and calls the virtual C# method.
 */
using System;
using Android.Runtime;

namespace Dravora.Console.Api {

	/// <summary>
	/// A console controller, looked up by player number; null when no controller is attached for
	/// that player. Button and axis ids are the constants below.
	/// </summary>
	[global::Android.Runtime.Register ("tv/dravora/console/api/DravoraController", DoNotGenerateAcw = true)]
	public class DravoraController : global::Java.Lang.Object {

		/// <summary>
		/// Each constant is tied by Register to the Java field of the same name. These are the ids
		/// to pass to GetAxisValue and GetButton.
		/// </summary>
		[Register ("AXIS_LS_X")]
		public const int AXIS_LS_X = 0;

		[Register ("AXIS_LS_Y")]
		public const int AXIS_LS_Y = 1;

		[Register ("AXIS_RS_X")]
		public const int AXIS_RS_X = 11;

		[Register ("AXIS_RS_Y")]
		public const int AXIS_RS_Y = 14;

		[Register ("BUTTON_DPAD_UP")]
		public const int BUTTON_DPAD_UP = 19;

		[Register ("BUTTON_DPAD_DOWN")]
		public const int BUTTON_DPAD_DOWN = 20;

		[Register ("BUTTON_DPAD_LEFT")]
		public const int BUTTON_DPAD_LEFT = 21;

		[Register ("BUTTON_DPAD_RIGHT")]
		public const int BUTTON_DPAD_RIGHT = 22;

		[Register ("BUTTON_O")]
		public const int BUTTON_O = 96;

		[Register ("BUTTON_A")]
		public const int BUTTON_A = 97;

		[Register ("BUTTON_U")]
		public const int BUTTON_U = 99;

		[Register ("BUTTON_Y")]
		public const int BUTTON_Y = 100;

		/// <summary>
		/// Cache for the Java class reference. FindClass fills it on the first read of class_ref
		/// and returns the cached value afterwards.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("tv/dravora/console/api/DravoraController", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType let the virtual methods below tell a call on this exact
		/// type from a call on a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (DravoraController); }
		}

		/// <summary>
		/// Wraps an existing Java handle. The class has no public constructor.
		/// </summary>
		protected DravoraController (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_getControllerByPlayer_I;
		/// <summary>
		/// Static: called on the class. A zero handle (no controller for the player) gives null.
		/// </summary>
		[Register ("getControllerByPlayer", "(I)Ltv/dravora/console/api/DravoraController;", "")]
		public static global::Dravora.Console.Api.DravoraController GetControllerByPlayer (int playerNum)
		{
			if (id_getControllerByPlayer_I == IntPtr.Zero)
				id_getControllerByPlayer_I = JNIEnv.GetStaticMethodID (class_ref, "getControllerByPlayer", "(I)Ltv/dravora/console/api/DravoraController;");
			// TransferLocalRef hands the returned local reference to the wrapper, which takes
			// ownership of it. A zero handle comes back as null.
			return global::Java.Lang.Object.GetObject<global::Dravora.Console.Api.DravoraController> (JNIEnv.CallStaticObjectMethod (class_ref, id_getControllerByPlayer_I, new JValue [] { new JValue (playerNum) }), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_getButton_I;
		static Delegate GetGetButton_IHandler ()
		{
			if (cb_getButton_I == null)
				cb_getButton_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_GetButton_I);
			return cb_getButton_I;
		}

		/// <summary>
		/// Entry point for Java when a managed subclass overrides GetButton. It uses DoNotTransfer
		/// because the Java this reference still belongs to the caller.
		/// </summary>
		static bool n_GetButton_I (IntPtr jnienv, IntPtr native__this, int button)
		{
			DravoraController __this = global::Java.Lang.Object.GetObject<DravoraController> (native__this, JniHandleOwnership.DoNotTransfer);
			return __this.GetButton (button);
		}

		static IntPtr id_getButton_I;
		[Register ("getButton", "(I)Z", "GetGetButton_IHandler")]
		public virtual bool GetButton (int button)
		{
			if (id_getButton_I == IntPtr.Zero)
				id_getButton_I = JNIEnv.GetMethodID (class_ref, "getButton", "(I)Z");

			// An instance of exactly this type dispatches virtually on the Java side. A managed
			// subclass calls the Java method non-virtually on ThresholdClass, so the call does not
			// route back into its own override through n_GetButton_I and recurse.
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod (Handle, id_getButton_I, new JValue [] { new JValue (button) });
			else
				return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, id_getButton_I, new JValue [] { new JValue (button) });
		}

		static Delegate cb_getAxisValue_I;
		static Delegate GetGetAxisValue_IHandler ()
		{
			if (cb_getAxisValue_I == null)
				cb_getAxisValue_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, float>) n_GetAxisValue_I);
			return cb_getAxisValue_I;
		}

		static float n_GetAxisValue_I (IntPtr jnienv, IntPtr native__this, int axis)
		{
			DravoraController __this = global::Java.Lang.Object.GetObject<DravoraController> (native__this, JniHandleOwnership.DoNotTransfer);
			return __this.GetAxisValue (axis);
		}

		static IntPtr id_getAxisValue_I;
		[Register ("getAxisValue", "(I)F", "GetGetAxisValue_IHandler")]
		public virtual float GetAxisValue (int axis)
		{
			if (id_getAxisValue_I == IntPtr.Zero)
				id_getAxisValue_I = JNIEnv.GetMethodID (class_ref, "getAxisValue", "(I)F");

			// Same dispatch rule as GetButton: a non-virtual call from a subclass keeps Java from
			// calling back into the managed override.
			if (GetType () == ThresholdType)
				return JNIEnv.CallFloatMethod (Handle, id_getAxisValue_I, new JValue [] { new JValue (axis) });
			else
				return JNIEnv.CallNonvirtualFloatMethod (Handle, ThresholdClass, id_getAxisValue_I, new JValue [] { new JValue (axis) });
		}
	}
}
