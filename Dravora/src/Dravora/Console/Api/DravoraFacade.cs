/*
 * Lets C# code call a Java facade object over JNI and lets managed subclasses override its methods
 * when Java calls them. Each Java member has two paths. A public C# member looks up the Java
 * method ID once, keeps it in a static field, and calls into Java. A static n_ callback, reached
 * through a delegate built on first use and named in the Register attribute, turns Java's raw
 * handles into managed objects and calls that C# member. String and list arguments are turned into
 * JNI local references before a call and released after it. Nested classes wrap Java inner
 * runnables whose constructors take the outer facade as their first argument.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;
using Java.Util;

namespace Dravora.Console.Api {
	/// <summary>
	/// DoNotGenerateAcw = true stops a Java callable wrapper from being produced for this type,
	/// because the Java class named here already exists. Implementing IServiceConnection lets an
	/// instance receive Android service connect and disconnect callbacks.
	/// </summary>
	[global::Android.Runtime.Register ("tv/dravora/console/api/DravoraFacade", DoNotGenerateAcw = true)]
	public class DravoraFacade : global::Java.Lang.Object, global::Android.Content.IServiceConnection {

		/// <summary>
		/// Holds the global JNI reference to the Java class. It stays IntPtr.Zero until class_ref
		/// is first read.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// FindClass looks the class up and stores it in java_class_handle on the first read. Later
		/// reads reuse that stored reference, so every method-ID lookup below shares one class
		/// reference.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("tv/dravora/console/api/DravoraFacade", ref java_class_handle);
			}
		}

		/// <summary>
		/// The members below compare GetType() with ThresholdType. The result decides whether Java
		/// sees a virtual call or a nonvirtual call against this class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (DravoraFacade); }
		}

		/// <summary>
		/// Wraps a Java object that already exists instead of creating one. transfer says whether
		/// this wrapper takes over the given reference. GetObject uses this constructor when Java
		/// hands a facade to managed code.
		/// </summary>
		protected DravoraFacade (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// The cached delegate is kept in a static field so that the native entry point Java calls
		/// stays reachable for the life of the process.
		/// </summary>
		static Delegate cb_getAllGameData;
		/// <summary>
		/// The name of this method appears as the third argument of the Register attribute on
		/// AllGameData. It is read when a managed subclass's native methods are registered, and the
		/// delegate is built only on the first request.
		/// </summary>
		static Delegate GetGetAllGameDataHandler ()
		{
			if (cb_getAllGameData == null)
				cb_getAllGameData = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAllGameData);
			return cb_getAllGameData;
		}

		/// <summary>
		/// Java calls this when a managed subclass overrides AllGameData. DoNotTransfer is used
		/// because the incoming reference belongs to the JNI call frame, not to the wrapper.
		/// </summary>
		static IntPtr n_GetAllGameData (IntPtr jnienv, IntPtr native__this)
		{
			DravoraFacade __this = global::Java.Lang.Object.GetObject<DravoraFacade> (native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle builds a Java map from the managed dictionary and returns a new
			// local reference, which Java then owns as the method's return value.
			return global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (__this.AllGameData);
		}

		/// <summary>
		/// IntPtr.Zero means the Java method has not been looked up yet. The first read of
		/// AllGameData fills it in.
		/// </summary>
		static IntPtr id_getAllGameData;
		public virtual global::System.Collections.Generic.IDictionary<string, string> AllGameData {
			[Register ("getAllGameData", "()Ljava/util/Map;", "GetGetAllGameDataHandler")]
			get {
				// Method IDs do not change for a loaded class, so one lookup serves all later
				// calls on any instance.
				if (id_getAllGameData == IntPtr.Zero)
					id_getAllGameData = JNIEnv.GetMethodID (class_ref, "getAllGameData", "()Ljava/util/Map;");

				// If the object is exactly a DravoraFacade, a normal virtual call lets Java pick
				// the implementation. For a managed subclass such as MyFacade, GetType() is
				// MyFacade, so the else branch calls the Java method nonvirtually on
				// ThresholdClass. That keeps base.AllGameData from being routed back into
				// MyFacade's own override and recursing.
				if (GetType () == ThresholdType)
					return global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getAllGameData), JniHandleOwnership.TransferLocalRef);
				else
					return global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, id_getAllGameData), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Static method ID, so there is no virtual or nonvirtual choice for this member.
		/// </summary>
		static IntPtr id_getInstance;
		public static global::Dravora.Console.Api.DravoraFacade Instance {
			[Register ("getInstance", "()Ltv/dravora/console/api/DravoraFacade;", "GetGetInstanceHandler")]
			get {
				if (id_getInstance == IntPtr.Zero)
					id_getInstance = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "()Ltv/dravora/console/api/DravoraFacade;");
				// TransferLocalRef passes the local reference returned by the static call to
				// GetObject. No DeleteLocalRef is needed afterwards.
				return global::Java.Lang.Object.GetObject<global::Dravora.Console.Api.DravoraFacade> (JNIEnv.CallStaticObjectMethod (class_ref, id_getInstance), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Holds the delegate for Java calls into a managed override of IsInitialized. It is
		/// created on first use, like the others.
		/// </summary>
		static Delegate cb_isInitialized;
		static Delegate GetIsInitializedHandler ()
		{
			if (cb_isInitialized == null)
				cb_isInitialized = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsInitialized);
			return cb_isInitialized;
		}

		/// <summary>
		/// The result is a JNI boolean, so there is no reference to convert or release on the way
		/// back.
		/// </summary>
		static bool n_IsInitialized (IntPtr jnienv, IntPtr native__this)
		{
			DravoraFacade __this = global::Java.Lang.Object.GetObject<DravoraFacade> (native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsInitialized;
		}

		/// <summary>
		/// Cache for the isInitialized method ID. The signature "()Z" means no arguments and a
		/// boolean result.
		/// </summary>
		static IntPtr id_isInitialized;
		public virtual bool IsInitialized {
			[Register ("isInitialized", "()Z", "GetIsInitializedHandler")]
			get {
				if (id_isInitialized == IntPtr.Zero)
					id_isInitialized = JNIEnv.GetMethodID (class_ref, "isInitialized", "()Z");

				// Same virtual or nonvirtual choice as AllGameData. The nonvirtual call always
				// runs the Java class's own isInitialized, even for a managed subclass.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_isInitialized);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, id_isInitialized);
			}
		}

		/// <summary>
		/// Holds the delegate that Java uses to reach a managed override of
		/// IsRunningOnDRAVORAHardware.
		/// </summary>
		static Delegate cb_isRunningOnDRAVORAHardware;
		static Delegate GetIsRunningOnDRAVORAHardwareHandler ()
		{
			if (cb_isRunningOnDRAVORAHardware == null)
				cb_isRunningOnDRAVORAHardware = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsRunningOnDRAVORAHardware);
			return cb_isRunningOnDRAVORAHardware;
		}

		/// <summary>
		/// Forwards a Java call to a managed override of IsRunningOnDRAVORAHardware.
		/// </summary>
		static bool n_IsRunningOnDRAVORAHardware (IntPtr jnienv, IntPtr native__this)
		{
			DravoraFacade __this = global::Java.Lang.Object.GetObject<DravoraFacade> (native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsRunningOnDRAVORAHardware;
		}

		/// <summary>
		/// Cache for the isRunningOnDRAVORAHardware method ID, resolved on the first read of the
		/// property.
		/// </summary>
		static IntPtr id_isRunningOnDRAVORAHardware;
		public virtual bool IsRunningOnDRAVORAHardware {
			[Register ("isRunningOnDRAVORAHardware", "()Z", "GetIsRunningOnDRAVORAHardwareHandler")]
			get {
				if (id_isRunningOnDRAVORAHardware == IntPtr.Zero)
					id_isRunningOnDRAVORAHardware = JNIEnv.GetMethodID (class_ref, "isRunningOnDRAVORAHardware", "()Z");

				// The else branch runs only for a managed subclass. It keeps a base call from
				// dispatching back into the subclass override.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_isRunningOnDRAVORAHardware);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, id_isRunningOnDRAVORAHardware);
			}
		}

		/// <summary>
		/// Static int getter. The ID is resolved against class_ref and never needs an instance
		/// handle.
		/// </summary>
		static IntPtr id_getOdkVersionNumber;
		public static int OdkVersionNumber {
			[Register ("getOdkVersionNumber", "()I", "GetGetOdkVersionNumberHandler")]
			get {
				if (id_getOdkVersionNumber == IntPtr.Zero)
					id_getOdkVersionNumber = JNIEnv.GetStaticMethodID (class_ref, "getOdkVersionNumber", "()I");
				// Returns the Java int directly. There is no managed callback path for this static
				// member.
				return JNIEnv.CallStaticIntMethod (class_ref, id_getOdkVersionNumber);
			}
		}

		/// <summary>
		/// Unlike the boolean properties above, this member is a method. Its callback still follows
		/// the same delegate pattern.
		/// </summary>
		static Delegate cb_bindRequestHasBeenMade;
		static Delegate GetBindRequestHasBeenMadeHandler ()
		{
			if (cb_bindRequestHasBeenMade == null)
				cb_bindRequestHasBeenMade = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_BindRequestHasBeenMade);
			return cb_bindRequestHasBeenMade;
		}

		/// <summary>
		/// Wraps the Java this reference without taking ownership and forwards the call to the
		/// managed BindRequestHasBeenMade.
		/// </summary>
		static bool n_BindRequestHasBeenMade (IntPtr jnienv, IntPtr native__this)
		{
			DravoraFacade __this = global::Java.Lang.Object.GetObject<DravoraFacade> (native__this, JniHandleOwnership.DoNotTransfer);
			return __this.BindRequestHasBeenMade ();
		}

		/// <summary>
		/// Cache for the bindRequestHasBeenMade method ID. It is shared by every instance.
		/// </summary>
		static IntPtr id_bindRequestHasBeenMade;
		[Register ("bindRequestHasBeenMade", "()Z", "GetBindRequestHasBeenMadeHandler")]
		public virtual bool BindRequestHasBeenMade ()
		{
			if (id_bindRequestHasBeenMade == IntPtr.Zero)
				id_bindRequestHasBeenMade = JNIEnv.GetMethodID (class_ref, "bindRequestHasBeenMade", "()Z");

			// The exact-type check again chooses between a virtual call and a nonvirtual call on
			// ThresholdClass.
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod (Handle, id_bindRequestHasBeenMade);
			else
				return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, id_bindRequestHasBeenMade);
		}

		/// <summary>
		/// Holds the delegate for Java calls into a managed GetGameData override. Its shape (env,
		/// this, name) matches the one-string-argument JNI signature.
		/// </summary>
		static Delegate cb_getGameData_Ljava_lang_String_;
		static Delegate GetGetGameData_Ljava_lang_String_Handler ()
		{
			if (cb_getGameData_Ljava_lang_String_ == null)
				cb_getGameData_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetGameData_Ljava_lang_String_);
			return cb_getGameData_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java name to a C# string and passes the managed result back to Java as a
		/// new local string reference.
		/// </summary>
		static IntPtr n_GetGameData_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_name)
		{
			DravoraFacade __this = global::Java.Lang.Object.GetObject<DravoraFacade> (native__this, JniHandleOwnership.DoNotTransfer);
			string name = JNIEnv.GetString (native_name, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.NewString (__this.GetGameData (name));
			return __ret;
		}

		/// <summary>
		/// Cache for the getGameData method ID. It takes one Java string and returns a Java string.
		/// </summary>
		static IntPtr id_getGameData_Ljava_lang_String_;
		[Register ("getGameData", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetGameData_Ljava_lang_String_Handler")]
		public virtual string GetGameData (string name)
		{
			if (id_getGameData_Ljava_lang_String_ == IntPtr.Zero)
				id_getGameData_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getGameData", "(Ljava/lang/String;)Ljava/lang/String;");
			// native_name is a local reference created only for this call. It is released once the
			// call returns and before the result is handed back.
			IntPtr native_name = JNIEnv.NewString (name);

			string __ret;
			// GetString with TransferLocalRef reads the returned Java string and frees its local
			// reference. The managed caller gets a plain C# string.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getGameData_Ljava_lang_String_, new JValue [] { new JValue (native_name) }), JniHandleOwnership.TransferLocalRef);
			else
				__ret = JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, id_getGameData_Ljava_lang_String_, new JValue [] { new JValue (native_name) }), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_name);
			return __ret;
		}

		/// <summary>
		/// Holds the delegate for Java calls into a managed Init override. Its four arguments are
		/// env, this, context and developer UUID.
		/// </summary>
		static Delegate cb_init_Landroid_content_Context_Ljava_lang_String_;
		static Delegate GetInit_Landroid_content_Context_Ljava_lang_String_Handler ()
		{
			if (cb_init_Landroid_content_Context_Ljava_lang_String_ == null)
				cb_init_Landroid_content_Context_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_Init_Landroid_content_Context_Ljava_lang_String_);
			return cb_init_Landroid_content_Context_Ljava_lang_String_;
		}

		/// <summary>
		/// The Java context is wrapped as an Android Context and the UUID is read into a C# string
		/// before Init is called.
		/// </summary>
		static void n_Init_Landroid_content_Context_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_developerUuid)
		{
			DravoraFacade __this = global::Java.Lang.Object.GetObject<DravoraFacade> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			string developerUuid = JNIEnv.GetString (native_developerUuid, JniHandleOwnership.DoNotTransfer);
			__this.Init (context, developerUuid);
		}

		/// <summary>
		/// Cache for the init method ID. Its signature takes a Context and a String and returns
		/// void.
		/// </summary>
		static IntPtr id_init_Landroid_content_Context_Ljava_lang_String_;
		[Register ("init", "(Landroid/content/Context;Ljava/lang/String;)V", "GetInit_Landroid_content_Context_Ljava_lang_String_Handler")]
		public virtual void Init (global::Android.Content.Context context, string developerUuid)
		{
			if (id_init_Landroid_content_Context_Ljava_lang_String_ == IntPtr.Zero)
				id_init_Landroid_content_Context_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "init", "(Landroid/content/Context;Ljava/lang/String;)V");
			// Only the string needs a new local reference. The Context is passed through its
			// existing handle by the JValue.
			IntPtr native_developerUuid = JNIEnv.NewString (developerUuid);

			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_init_Landroid_content_Context_Ljava_lang_String_, new JValue [] { new JValue (context), new JValue (native_developerUuid) });
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_init_Landroid_content_Context_Ljava_lang_String_, new JValue [] { new JValue (context), new JValue (native_developerUuid) });
			// Frees the UUID string reference made above. The context reference is not touched,
			// because this method did not create it.
			JNIEnv.DeleteLocalRef (native_developerUuid);
		}

		/// <summary>
		/// Holds the delegate through which Java's onServiceConnected reaches a managed override.
		/// </summary>
		static Delegate cb_onServiceConnected_Landroid_content_ComponentName_Landroid_os_IBinder_;
		static Delegate GetOnServiceConnected_Landroid_content_ComponentName_Landroid_os_IBinder_Handler ()
		{
			if (cb_onServiceConnected_Landroid_content_ComponentName_Landroid_os_IBinder_ == null)
				cb_onServiceConnected_Landroid_content_ComponentName_Landroid_os_IBinder_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnServiceConnected_Landroid_content_ComponentName_Landroid_os_IBinder_);
			return cb_onServiceConnected_Landroid_content_ComponentName_Landroid_os_IBinder_;
		}

		/// <summary>
		/// Wraps both the ComponentName and the IBinder without taking ownership, since the call
		/// frame owns those references.
		/// </summary>
		static void n_OnServiceConnected_Landroid_content_ComponentName_Landroid_os_IBinder_ (IntPtr jnienv, IntPtr native__this, IntPtr native_componentName, IntPtr native_binder)
		{
			DravoraFacade __this = global::Java.Lang.Object.GetObject<DravoraFacade> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.ComponentName componentName = global::Java.Lang.Object.GetObject<global::Android.Content.ComponentName> (native_componentName, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.IBinder binder = global::Java.Lang.Object.GetObject<global::Android.OS.IBinder> (native_binder, JniHandleOwnership.DoNotTransfer);
			__this.OnServiceConnected (componentName, binder);
		}

		/// <summary>
		/// Cache for the onServiceConnected method ID. It is resolved on the first call.
		/// </summary>
		static IntPtr id_onServiceConnected_Landroid_content_ComponentName_Landroid_os_IBinder_;
		[Register ("onServiceConnected", "(Landroid/content/ComponentName;Landroid/os/IBinder;)V", "GetOnServiceConnected_Landroid_content_ComponentName_Landroid_os_IBinder_Handler")]
		public virtual void OnServiceConnected (global::Android.Content.ComponentName componentName, global::Android.OS.IBinder binder)
		{
			if (id_onServiceConnected_Landroid_content_ComponentName_Landroid_os_IBinder_ == IntPtr.Zero)
				id_onServiceConnected_Landroid_content_ComponentName_Landroid_os_IBinder_ = JNIEnv.GetMethodID (class_ref, "onServiceConnected", "(Landroid/content/ComponentName;Landroid/os/IBinder;)V");

			// Both arguments are existing Java objects passed by handle, so there are no local
			// references to release after the call.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_onServiceConnected_Landroid_content_ComponentName_Landroid_os_IBinder_, new JValue [] { new JValue (componentName), new JValue (binder) });
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_onServiceConnected_Landroid_content_ComponentName_Landroid_os_IBinder_, new JValue [] { new JValue (componentName), new JValue (binder) });
		}

		/// <summary>
		/// Holds the delegate through which Java's onServiceDisconnected reaches a managed
		/// override.
		/// </summary>
		static Delegate cb_onServiceDisconnected_Landroid_content_ComponentName_;
		static Delegate GetOnServiceDisconnected_Landroid_content_ComponentName_Handler ()
		{
			if (cb_onServiceDisconnected_Landroid_content_ComponentName_ == null)
				cb_onServiceDisconnected_Landroid_content_ComponentName_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnServiceDisconnected_Landroid_content_ComponentName_);
			return cb_onServiceDisconnected_Landroid_content_ComponentName_;
		}

		/// <summary>
		/// Wraps the single ComponentName argument and forwards it to the managed
		/// OnServiceDisconnected.
		/// </summary>
		static void n_OnServiceDisconnected_Landroid_content_ComponentName_ (IntPtr jnienv, IntPtr native__this, IntPtr native_componentName)
		{
			DravoraFacade __this = global::Java.Lang.Object.GetObject<DravoraFacade> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.ComponentName componentName = global::Java.Lang.Object.GetObject<global::Android.Content.ComponentName> (native_componentName, JniHandleOwnership.DoNotTransfer);
			__this.OnServiceDisconnected (componentName);
		}

		/// <summary>
		/// Cache for the onServiceDisconnected method ID.
		/// </summary>
		static IntPtr id_onServiceDisconnected_Landroid_content_ComponentName_;
		[Register ("onServiceDisconnected", "(Landroid/content/ComponentName;)V", "GetOnServiceDisconnected_Landroid_content_ComponentName_Handler")]
		public virtual void OnServiceDisconnected (global::Android.Content.ComponentName componentName)
		{
			if (id_onServiceDisconnected_Landroid_content_ComponentName_ == IntPtr.Zero)
				id_onServiceDisconnected_Landroid_content_ComponentName_ = JNIEnv.GetMethodID (class_ref, "onServiceDisconnected", "(Landroid/content/ComponentName;)V");

			// The virtual or nonvirtual choice keeps a subclass's base call from looping back into
			// itself.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_onServiceDisconnected_Landroid_content_ComponentName_, new JValue [] { new JValue (componentName) });
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_onServiceDisconnected_Landroid_content_ComponentName_, new JValue [] { new JValue (componentName) });
		}

		/// <summary>
		/// Holds the delegate for Java calls into a managed PutGameData override. It carries two
		/// string arguments.
		/// </summary>
		static Delegate cb_putGameData_Ljava_lang_String_Ljava_lang_String_;
		static Delegate GetPutGameData_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_putGameData_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_putGameData_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_PutGameData_Ljava_lang_String_Ljava_lang_String_);
			return cb_putGameData_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Both Java strings are read without taking ownership before the managed PutGameData runs.
		/// </summary>
		static void n_PutGameData_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_name, IntPtr native_value)
		{
			DravoraFacade __this = global::Java.Lang.Object.GetObject<DravoraFacade> (native__this, JniHandleOwnership.DoNotTransfer);
			string name = JNIEnv.GetString (native_name, JniHandleOwnership.DoNotTransfer);
			string value = JNIEnv.GetString (native_value, JniHandleOwnership.DoNotTransfer);
			__this.PutGameData (name, value);
		}

		/// <summary>
		/// Cache for the putGameData method ID. Its signature takes two strings and returns void.
		/// </summary>
		static IntPtr id_putGameData_Ljava_lang_String_Ljava_lang_String_;
		[Register ("putGameData", "(Ljava/lang/String;Ljava/lang/String;)V", "GetPutGameData_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual void PutGameData (string name, string value)
		{
			if (id_putGameData_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_putGameData_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "putGameData", "(Ljava/lang/String;Ljava/lang/String;)V");
			// The name and value become two separate local references. Both stay valid until the
			// Java call returns.
			IntPtr native_name = JNIEnv.NewString (name);
			IntPtr native_value = JNIEnv.NewString (value);

			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_putGameData_Ljava_lang_String_Ljava_lang_String_, new JValue [] { new JValue (native_name), new JValue (native_value) });
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_putGameData_Ljava_lang_String_Ljava_lang_String_, new JValue [] { new JValue (native_name), new JValue (native_value) });
			// Frees both string references in the order they were made. After this, the Java side
			// can no longer be given these particular references.
			JNIEnv.DeleteLocalRef (native_name);
			JNIEnv.DeleteLocalRef (native_value);
		}

		/// <summary>
		/// Holds the delegate for Java calls into a managed RequestGamerUuid override.
		/// </summary>
		static Delegate cb_requestGamerUuid_Ltv_dravora_console_api_DravoraResponseListener_;
		static Delegate GetRequestGamerUuid_Ltv_dravora_console_api_DravoraResponseListener_Handler ()
		{
			if (cb_requestGamerUuid_Ltv_dravora_console_api_DravoraResponseListener_ == null)
				cb_requestGamerUuid_Ltv_dravora_console_api_DravoraResponseListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RequestGamerUuid_Ltv_dravora_console_api_DravoraResponseListener_);
			return cb_requestGamerUuid_Ltv_dravora_console_api_DravoraResponseListener_;
		}

		/// <summary>
		/// Wraps the Java listener as IDravoraResponseListener for a managed override. Results
		/// come back later through that listener, not as a return value.
		/// </summary>
		static void n_RequestGamerUuid_Ltv_dravora_console_api_DravoraResponseListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			DravoraFacade __this = global::Java.Lang.Object.GetObject<DravoraFacade> (native__this, JniHandleOwnership.DoNotTransfer);
			IDravoraResponseListener listener = global::Java.Lang.Object.GetObject<IDravoraResponseListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.RequestGamerUuid (listener);
		}

		/// <summary>
		/// Cache for the requestGamerUuid method ID. It takes a listener and returns void.
		/// </summary>
		static IntPtr id_requestGamerUuid_Ltv_dravora_console_api_DravoraResponseListener_;
		[Register ("requestGamerUuid", "(Ltv/dravora/console/api/DravoraResponseListener;)V", "GetRequestGamerUuid_Ltv_dravora_console_api_DravoraResponseListener_Handler")]
		public virtual void RequestGamerUuid (IDravoraResponseListener listener)
		{
			if (id_requestGamerUuid_Ltv_dravora_console_api_DravoraResponseListener_ == IntPtr.Zero)
				id_requestGamerUuid_Ltv_dravora_console_api_DravoraResponseListener_ = JNIEnv.GetMethodID (class_ref, "requestGamerUuid", "(Ltv/dravora/console/api/DravoraResponseListener;)V");

			// The listener is passed through its Java handle. A managed IDravoraResponseListener
			// therefore has to have a Java peer.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_requestGamerUuid_Ltv_dravora_console_api_DravoraResponseListener_, new JValue [] { new JValue (listener) });
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_requestGamerUuid_Ltv_dravora_console_api_DravoraResponseListener_, new JValue [] { new JValue (listener) });
		}

		/// <summary>
		/// Holds the delegate for Java calls into a managed RequestProductList override. It carries
		/// a list and a listener.
		/// </summary>
		static Delegate cb_requestProductList_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_;
		static Delegate GetRequestProductList_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_Handler ()
		{
			if (cb_requestProductList_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_ == null)
				cb_requestProductList_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_RequestProductList_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_);
			return cb_requestProductList_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_;
		}

		/// <summary>
		/// JavaList.FromJniHandle presents the incoming Java list as IList&lt;Purchasable&gt;. The
		/// listener is wrapped separately, and neither takes ownership of its reference.
		/// </summary>
		static void n_RequestProductList_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_purchasables, IntPtr native_listener)
		{
			DravoraFacade __this = global::Java.Lang.Object.GetObject<DravoraFacade> (native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<Purchasable> purchasables = global::Android.Runtime.JavaList<Purchasable>.FromJniHandle (native_purchasables, JniHandleOwnership.DoNotTransfer);
			IDravoraResponseListener listener = global::Java.Lang.Object.GetObject<IDravoraResponseListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.RequestProductList (purchasables, listener);
		}

		/// <summary>
		/// Cache for the requestProductList method ID. Its signature takes a java.util.List and a
		/// listener.
		/// </summary>
		static IntPtr id_requestProductList_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_;
		[Register ("requestProductList", "(Ljava/util/List;Ltv/dravora/console/api/DravoraResponseListener;)V", "GetRequestProductList_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_Handler")]
		public virtual void RequestProductList (global::System.Collections.Generic.IList<Purchasable> purchasables, IDravoraResponseListener listener)
		{
			if (id_requestProductList_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_ == IntPtr.Zero)
				id_requestProductList_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_ = JNIEnv.GetMethodID (class_ref, "requestProductList", "(Ljava/util/List;Ltv/dravora/console/api/DravoraResponseListener;)V");
			IntPtr native_purchasables = global::Android.Runtime.JavaList<Purchasable>.ToLocalJniHandle (purchasables);

			// ToInteroperableCollection turns purchasables into a Java-usable list for the JValue
			// in either branch.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_requestProductList_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_, new JValue [] { new JValue (JavaObjectExtensions.ToInteroperableCollection (purchasables)), new JValue (listener) });
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_requestProductList_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_, new JValue [] { new JValue (JavaObjectExtensions.ToInteroperableCollection (purchasables)), new JValue (listener) });
			// Releases the local list reference made at the start of the method.
			JNIEnv.DeleteLocalRef (native_purchasables);
		}

		/// <summary>
		/// Holds the delegate for Java calls into a managed RequestPurchase override.
		/// </summary>
		static Delegate cb_requestPurchase_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_;
		static Delegate GetRequestPurchase_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_Handler ()
		{
			if (cb_requestPurchase_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_ == null)
				cb_requestPurchase_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_RequestPurchase_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_);
			return cb_requestPurchase_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_;
		}

		/// <summary>
		/// The Purchasable and the listener are each wrapped from their Java references before
		/// being forwarded.
		/// </summary>
		static void n_RequestPurchase_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_purchasable, IntPtr native_listener)
		{
			DravoraFacade __this = global::Java.Lang.Object.GetObject<DravoraFacade> (native__this, JniHandleOwnership.DoNotTransfer);
			Purchasable purchasable = global::Java.Lang.Object.GetObject<Purchasable> (native_purchasable, JniHandleOwnership.DoNotTransfer);
			IDravoraResponseListener listener = global::Java.Lang.Object.GetObject<IDravoraResponseListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.RequestPurchase (purchasable, listener);
		}

		/// <summary>
		/// Cache for the requestPurchase method ID. It takes a Purchasable and a listener.
		/// </summary>
		static IntPtr id_requestPurchase_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_;
		[Register ("requestPurchase", "(Ltv/dravora/console/api/Purchasable;Ltv/dravora/console/api/DravoraResponseListener;)V", "GetRequestPurchase_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_Handler")]
		public virtual void RequestPurchase (Purchasable purchasable, IDravoraResponseListener listener)
		{
			if (id_requestPurchase_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_ == IntPtr.Zero)
				id_requestPurchase_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_ = JNIEnv.GetMethodID (class_ref, "requestPurchase", "(Ltv/dravora/console/api/Purchasable;Ltv/dravora/console/api/DravoraResponseListener;)V");

			// Both arguments are Java-backed objects passed by handle. No local references are
			// created here, so none are freed.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_requestPurchase_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_, new JValue [] { new JValue (purchasable), new JValue (listener) });
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_requestPurchase_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_, new JValue [] { new JValue (purchasable), new JValue (listener) });
		}

		/// <summary>
		/// Holds the delegate for Java calls into a managed RequestReceipts override.
		/// </summary>
		static Delegate cb_requestReceipts_Ltv_dravora_console_api_DravoraResponseListener_;
		static Delegate GetRequestReceipts_Ltv_dravora_console_api_DravoraResponseListener_Handler ()
		{
			if (cb_requestReceipts_Ltv_dravora_console_api_DravoraResponseListener_ == null)
				cb_requestReceipts_Ltv_dravora_console_api_DravoraResponseListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RequestReceipts_Ltv_dravora_console_api_DravoraResponseListener_);
			return cb_requestReceipts_Ltv_dravora_console_api_DravoraResponseListener_;
		}

		/// <summary>
		/// Wraps only the listener, since requestReceipts takes no other argument.
		/// </summary>
		static void n_RequestReceipts_Ltv_dravora_console_api_DravoraResponseListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			DravoraFacade __this = global::Java.Lang.Object.GetObject<DravoraFacade> (native__this, JniHandleOwnership.DoNotTransfer);
			IDravoraResponseListener listener = global::Java.Lang.Object.GetObject<IDravoraResponseListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.RequestReceipts (listener);
		}

		/// <summary>
		/// Cache for the requestReceipts method ID.
		/// </summary>
		static IntPtr id_requestReceipts_Ltv_dravora_console_api_DravoraResponseListener_;
		[Register ("requestReceipts", "(Ltv/dravora/console/api/DravoraResponseListener;)V", "GetRequestReceipts_Ltv_dravora_console_api_DravoraResponseListener_Handler")]
		public virtual void RequestReceipts (IDravoraResponseListener listener)
		{
			if (id_requestReceipts_Ltv_dravora_console_api_DravoraResponseListener_ == IntPtr.Zero)
				id_requestReceipts_Ltv_dravora_console_api_DravoraResponseListener_ = JNIEnv.GetMethodID (class_ref, "requestReceipts", "(Ltv/dravora/console/api/DravoraResponseListener;)V");

			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_requestReceipts_Ltv_dravora_console_api_DravoraResponseListener_, new JValue [] { new JValue (listener) });
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_requestReceipts_Ltv_dravora_console_api_DravoraResponseListener_, new JValue [] { new JValue (listener) });
		}

		/// <summary>
		/// Holds the delegate for Java calls into a managed SetTestMode override, which has no
		/// arguments.
		/// </summary>
		static Delegate cb_setTestMode;
		static Delegate GetSetTestModeHandler ()
		{
			if (cb_setTestMode == null)
				cb_setTestMode = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SetTestMode);
			return cb_setTestMode;
		}

		static void n_SetTestMode (IntPtr jnienv, IntPtr native__this)
		{
			DravoraFacade __this = global::Java.Lang.Object.GetObject<DravoraFacade> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetTestMode ();
		}

		/// <summary>
		/// Cache for the setTestMode method ID. Its signature "()V" means no arguments and no
		/// result.
		/// </summary>
		static IntPtr id_setTestMode;
		[Register ("setTestMode", "()V", "GetSetTestModeHandler")]
		public virtual void SetTestMode ()
		{
			if (id_setTestMode == IntPtr.Zero)
				id_setTestMode = JNIEnv.GetMethodID (class_ref, "setTestMode", "()V");

			// With no arguments, the call carries only the instance handle and the cached method
			// ID.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setTestMode);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_setTestMode);
		}

		/// <summary>
		/// Holds the delegate for Java calls into a managed Shutdown override.
		/// </summary>
		static Delegate cb_shutdown;
		static Delegate GetShutdownHandler ()
		{
			if (cb_shutdown == null)
				cb_shutdown = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Shutdown);
			return cb_shutdown;
		}

		static void n_Shutdown (IntPtr jnienv, IntPtr native__this)
		{
			DravoraFacade __this = global::Java.Lang.Object.GetObject<DravoraFacade> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.Shutdown ();
		}

		/// <summary>
		/// Cache for the shutdown method ID, resolved on the first call to Shutdown.
		/// </summary>
		static IntPtr id_shutdown;
		[Register ("shutdown", "()V", "GetShutdownHandler")]
		public virtual void Shutdown ()
		{
			if (id_shutdown == IntPtr.Zero)
				id_shutdown = JNIEnv.GetMethodID (class_ref, "shutdown", "()V");

			// Same dispatch rule as the other instance members: virtual for the exact type,
			// nonvirtual for managed subclasses.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_shutdown);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_shutdown);
		}

		/// <summary>
		/// Binding for the nested Java class. Its constructors take the outer DravoraFacade as
		/// their first argument, as the JNI signatures show.
		/// </summary>
		[global::Android.Runtime.Register ("tv/dravora/console/api/DravoraFacade$RequestGamerUuidRunnable", DoNotGenerateAcw = true)]
		public class RequestGamerUuidRunnable : RequestRunnable {

			/// <summary>
			/// Separate from the outer java_class_handle. The "$" in the JNI name marks the Java
			/// inner class.
			/// </summary>
			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("tv/dravora/console/api/DravoraFacade$RequestGamerUuidRunnable", ref java_class_handle);
				}
			}

			/// <summary>
			/// These overrides make the inherited virtual or nonvirtual checks compare against this
			/// runnable's own class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (RequestGamerUuidRunnable); }
			}

			/// <summary>
			/// Wraps an existing Java runnable object without creating a new one.
			/// </summary>
			protected RequestGamerUuidRunnable (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Cache for the two-argument Java constructor ID. It is resolved only when this exact
			/// type is constructed.
			/// </summary>
			static IntPtr id_ctor_Ltv_dravora_console_api_DravoraFacade_Ltv_dravora_console_api_DravoraResponseListener_;
			[Register (".ctor", "(Ltv/dravora/console/api/DravoraFacade;Ltv/dravora/console/api/DravoraResponseListener;)V", "")]
			public RequestGamerUuidRunnable (global::Dravora.Console.Api.DravoraFacade __self, IDravoraResponseListener p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// The base call passes IntPtr.Zero. A nonzero Handle here means a Java object is
				// already attached to this instance, so no second one is created.
				if (Handle != IntPtr.Zero)
					return;

				// For a managed subclass, CreateInstance builds the Java object from the runtime
				// type. The constructor signature is assembled from the JNI name of
				// GetType().DeclaringType: "(L" + that name +
				// ";Ltv/dravora/console/api/DravoraResponseListener;)V".
				if (GetType () != typeof (RequestGamerUuidRunnable)) {
					SetHandle (
						JNIEnv.CreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";Ltv/dravora/console/api/DravoraResponseListener;)V", new JValue [] { new JValue (__self), new JValue (p0) }),
						JniHandleOwnership.TransferLocalRef);
					return;
				}

				// For the exact type, the Java constructor "<init>" is looked up once and invoked
				// with NewObject. TransferLocalRef hands the new local reference to SetHandle.
				if (id_ctor_Ltv_dravora_console_api_DravoraFacade_Ltv_dravora_console_api_DravoraResponseListener_ == IntPtr.Zero)
					id_ctor_Ltv_dravora_console_api_DravoraFacade_Ltv_dravora_console_api_DravoraResponseListener_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ltv/dravora/console/api/DravoraFacade;Ltv/dravora/console/api/DravoraResponseListener;)V");
				SetHandle (
					JNIEnv.NewObject (class_ref, id_ctor_Ltv_dravora_console_api_DravoraFacade_Ltv_dravora_console_api_DravoraResponseListener_, new JValue [] { new JValue (__self), new JValue (p0) }),
					JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Wraps the Java inner runnable whose constructor takes the outer facade, a list of
		/// Purchasable and a listener.
		/// </summary>
		[global::Android.Runtime.Register ("tv/dravora/console/api/DravoraFacade$RequestProductListRunnable", DoNotGenerateAcw = true)]
		public class RequestProductListRunnable : RequestRunnable {

			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("tv/dravora/console/api/DravoraFacade$RequestProductListRunnable", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (RequestProductListRunnable); }
			}

			protected RequestProductListRunnable (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			static IntPtr id_ctor_Ltv_dravora_console_api_DravoraFacade_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_;
			[Register (".ctor", "(Ltv/dravora/console/api/DravoraFacade;Ljava/util/List;Ltv/dravora/console/api/DravoraResponseListener;)V", "")]
			public RequestProductListRunnable (global::Dravora.Console.Api.DravoraFacade __self, global::System.Collections.Generic.IList<Purchasable> p0, IDravoraResponseListener p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				if (Handle != IntPtr.Zero)
					return;

				// native_p0 is made before the branch so that both paths can release it. Each
				// return path calls DeleteLocalRef on it.
				IntPtr native_p0 = global::Android.Runtime.JavaList<Purchasable>.ToLocalJniHandle (p0);
				// Managed subclasses take the CreateInstance path. The signature is built the same
				// way as in RequestGamerUuidRunnable, with "Ljava/util/List;" between the outer
				// type and the listener.
				if (GetType () != typeof (RequestProductListRunnable)) {
					SetHandle (
						JNIEnv.CreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";Ljava/util/List;Ltv/dravora/console/api/DravoraResponseListener;)V", new JValue [] { new JValue (__self), new JValue (JavaObjectExtensions.ToInteroperableCollection (p0)), new JValue (p1) }),
						JniHandleOwnership.TransferLocalRef);
					JNIEnv.DeleteLocalRef (native_p0);
					return;
				}

				if (id_ctor_Ltv_dravora_console_api_DravoraFacade_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_ == IntPtr.Zero)
					id_ctor_Ltv_dravora_console_api_DravoraFacade_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ltv/dravora/console/api/DravoraFacade;Ljava/util/List;Ltv/dravora/console/api/DravoraResponseListener;)V");
				// The list argument is passed through ToInteroperableCollection, just as
				// RequestProductList does on the outer class.
				SetHandle (
					JNIEnv.NewObject (class_ref, id_ctor_Ltv_dravora_console_api_DravoraFacade_Ljava_util_List_Ltv_dravora_console_api_DravoraResponseListener_, new JValue [] { new JValue (__self), new JValue (JavaObjectExtensions.ToInteroperableCollection (p0)), new JValue (p1) }),
					JniHandleOwnership.TransferLocalRef);
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Wraps the Java inner runnable whose constructor takes the outer facade, one Purchasable
		/// and a listener.
		/// </summary>
		[global::Android.Runtime.Register ("tv/dravora/console/api/DravoraFacade$RequestPurchaseRunnable", DoNotGenerateAcw = true)]
		public class RequestPurchaseRunnable : RequestRunnable {

			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("tv/dravora/console/api/DravoraFacade$RequestPurchaseRunnable", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (RequestPurchaseRunnable); }
			}

			protected RequestPurchaseRunnable (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			static IntPtr id_ctor_Ltv_dravora_console_api_DravoraFacade_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_;
			[Register (".ctor", "(Ltv/dravora/console/api/DravoraFacade;Ltv/dravora/console/api/Purchasable;Ltv/dravora/console/api/DravoraResponseListener;)V", "")]
			public RequestPurchaseRunnable (global::Dravora.Console.Api.DravoraFacade __self, Purchasable p0, IDravoraResponseListener p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				if (Handle != IntPtr.Zero)
					return;

				// The managed-subclass path creates the Java object through CreateInstance, with a
				// three-argument signature led by the JNI name of the declaring type.
				if (GetType () != typeof (RequestPurchaseRunnable)) {
					SetHandle (
						JNIEnv.CreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";Ltv/dravora/console/api/Purchasable;Ltv/dravora/console/api/DravoraResponseListener;)V", new JValue [] { new JValue (__self), new JValue (p0), new JValue (p1) }),
						JniHandleOwnership.TransferLocalRef);
					return;
				}

				// Exact-type path: resolve the three-argument "<init>" once, then construct with
				// NewObject.
				if (id_ctor_Ltv_dravora_console_api_DravoraFacade_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_ == IntPtr.Zero)
					id_ctor_Ltv_dravora_console_api_DravoraFacade_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ltv/dravora/console/api/DravoraFacade;Ltv/dravora/console/api/Purchasable;Ltv/dravora/console/api/DravoraResponseListener;)V");
				SetHandle (
					JNIEnv.NewObject (class_ref, id_ctor_Ltv_dravora_console_api_DravoraFacade_Ltv_dravora_console_api_Purchasable_Ltv_dravora_console_api_DravoraResponseListener_, new JValue [] { new JValue (__self), new JValue (p0), new JValue (p1) }),
					JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Has only the handle-wrapping constructor, so C# can receive an instance from Java but
		/// cannot create one here.
		/// </summary>
		[global::Android.Runtime.Register ("tv/dravora/console/api/DravoraFacade$RequestReceiptsRunnable", DoNotGenerateAcw = true)]
		public class RequestReceiptsRunnable : RequestRunnable {

			protected RequestReceiptsRunnable (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		/// <summary>
		/// Wraps the Java inner runnable whose only constructor argument is the outer facade.
		/// </summary>
		[global::Android.Runtime.Register ("tv/dravora/console/api/DravoraFacade$SetTestModeRunnable", DoNotGenerateAcw = true)]
		public class SetTestModeRunnable : RequestRunnable {

			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("tv/dravora/console/api/DravoraFacade$SetTestModeRunnable", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (SetTestModeRunnable); }
			}

			protected SetTestModeRunnable (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			static IntPtr id_ctor_Ltv_dravora_console_api_DravoraFacade_;
			[Register (".ctor", "(Ltv/dravora/console/api/DravoraFacade;)V", "")]
			public SetTestModeRunnable (global::Dravora.Console.Api.DravoraFacade __self) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Returns early when a Java object is already attached, exactly as the other
				// runnable constructors do.
				if (Handle != IntPtr.Zero)
					return;

				// For a managed subclass the signature reduces to "(L" + declaring type JNI name +
				// ";)V", with one argument.
				if (GetType () != typeof (SetTestModeRunnable)) {
					SetHandle (
						JNIEnv.CreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", new JValue [] { new JValue (__self) }),
						JniHandleOwnership.TransferLocalRef);
					return;
				}

				// Resolves the one-argument "<init>" on first use of the exact type and reuses it
				// after that.
				if (id_ctor_Ltv_dravora_console_api_DravoraFacade_ == IntPtr.Zero)
					id_ctor_Ltv_dravora_console_api_DravoraFacade_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ltv/dravora/console/api/DravoraFacade;)V");
				SetHandle (
					JNIEnv.NewObject (class_ref, id_ctor_Ltv_dravora_console_api_DravoraFacade_, new JValue [] { new JValue (__self) }),
					JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
