/*
 * Wraps a Java asset pack manager object so managed code can call it through JNI, and also
 * supplies static callbacks that let Java call into a managed implementation of the same
 * interface. The constructor first checks the handle's Java type, then pins the object's runtime
 * class as a global reference in class_ref. Each outbound member looks up its Java method ID
 * against that class on first use and caches it in an instance field. It then turns arguments into
 * JNI references, makes the call, wraps the result and frees any local references it created.
 * Inbound, each Get...Handler builds a delegate once, and its n_ method resolves the managed peer
 * and forwards the call.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Google.Android.Play.Core.Assetpacks {
	/// <summary>
	/// Binds this class to the Java interface name; DoNotGenerateAcw=true keeps the platform from
	/// producing an Android callable wrapper for it, since it only wraps existing Java objects.
	/// </summary>
	[global::Android.Runtime.Register ("com/google/android/play/core/assetpacks/AssetPackManager", DoNotGenerateAcw=true)]
	internal class IAssetPackManagerInvoker : global::Java.Lang.Object, global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager {
		/// <summary>
		/// Shared by every instance of this type; it resolves the Java interface type by its JNI
		/// name, and java_class_ref and ThresholdType are both read from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/play/core/assetpacks/AssetPackManager", typeof (IAssetPackManagerInvoker));

		/// <summary>
		/// Global reference to the concrete runtime class of the wrapped object, not the interface;
		/// every method ID below is resolved against it. This instance owns it and releases it in
		/// Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Handle of the interface type itself, used only by Validate to test a handle before the
		/// peer is built.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Both threshold members report this instance's captured runtime class and the registered
		/// managed peer type to the Java.Lang.Object base.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Returns the managed peer for a raw handle; transfer tells the runtime whether the
		/// caller's JNI reference now belongs to the peer.
		/// </summary>
		public static global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the constructor's base call, so a handle whose Java object does not
		/// implement the interface throws InvalidCastException, naming its actual class, before any
		/// peer state exists.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.google.android.play.core.assetpacks.AssetPackManager"));
			return handle;
		}

		/// <summary>
		/// Deletes the global class reference only when one is held, then zeroes it, so a second
		/// Dispose does not delete the same reference twice; the base disposal runs last.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// GetObjectClass yields a local reference that is valid only within the current JNI frame,
		/// so it is promoted to a global reference for the object's lifetime and the local one is
		/// deleted at once to keep the local reference table from filling.
		/// </summary>
		public IAssetPackManagerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Delegate for Java-to-managed calls of PackLocations; null until the handler is first
		/// requested, then reused.
		/// </summary>
		static Delegate? cb_getPackLocations;
#pragma warning disable 0169
		/// <summary>
		/// Creates the delegate through JNINativeWrapper on first request; later requests return
		/// the cached one.
		/// </summary>
		static Delegate GetGetPackLocationsHandler ()
		{
			if (cb_getPackLocations == null)
				cb_getPackLocations = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPackLocations);
			return cb_getPackLocations;
		}

		/// <summary>
		/// Java keeps ownership of the this reference (DoNotTransfer); the managed dictionary is
		/// converted to a new local JNI map handle that is returned to Java.
		/// </summary>
		static IntPtr n_GetPackLocations (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaDictionary<string, global::Com.Google.Android.Play.Core.Assetpacks.AssetPackLocation>.ToLocalJniHandle (__this.PackLocations);
		}
#pragma warning restore 0169

		/// <summary>
		/// Zero until the first read; kept per instance because class_ref is the concrete class,
		/// which may differ between wrapped objects.
		/// </summary>
		IntPtr id_getPackLocations;
		public global::System.Collections.Generic.IDictionary<string, global::Com.Google.Android.Play.Core.Assetpacks.AssetPackLocation>? PackLocations {
			get {
				// The name and signature must match the Java declaration exactly, or GetMethodID
				// cannot find the method.
				if (id_getPackLocations == IntPtr.Zero)
					id_getPackLocations = JNIEnv.GetMethodID (class_ref, "getPackLocations", "()Ljava/util/Map;");
				// TransferLocalRef hands the local map reference returned by CallObjectMethod to
				// the dictionary wrapper, which then owns and releases it.
				return JavaDictionary<string, global::Com.Google.Android.Play.Core.Assetpacks.AssetPackLocation>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_getPackLocations), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate? cb_cancel_Ljava_util_List_;
#pragma warning disable 0169
		static Delegate GetCancel_Ljava_util_List_Handler ()
		{
			if (cb_cancel_Ljava_util_List_ == null)
				cb_cancel_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Cancel_Ljava_util_List_);
			return cb_cancel_Ljava_util_List_;
		}

		/// <summary>
		/// Resolves the managed implementation from the native this pointer and wraps the incoming
		/// Java list without taking its reference, since Java still owns it; the returned states
		/// object goes back to Java as a new local reference.
		/// </summary>
		static IntPtr n_Cancel_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IList<string>? p0 = JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer)!;
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.Cancel (p0));
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_cancel_Ljava_util_List_;
		/// <summary>
		/// The managed list becomes a Java list local reference and is passed as the single
		/// argument. The result's local reference is handed to the wrapper, and the list reference
		/// is freed only after the call returns. The trailing ! only silences the nullability
		/// warning; it checks nothing.
		/// </summary>
		public unsafe global::Com.Google.Android.Play.Core.Assetpacks.AssetPackStates? Cancel (global::System.Collections.Generic.IList<string>? p0)
		{
			if (id_cancel_Ljava_util_List_ == IntPtr.Zero)
				id_cancel_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "cancel", "(Ljava/util/List;)Lcom/google/android/play/core/assetpacks/AssetPackStates;");
			IntPtr native_p0 = JavaList<string>.ToLocalJniHandle (p0);
			// The one-slot argument array lives on the stack and vanishes when the method returns,
			// which is why the method is unsafe.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			global::Com.Google.Android.Play.Core.Assetpacks.AssetPackStates __ret = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.AssetPackStates> (JNIEnv.CallObjectMethod (Handle, id_cancel_Ljava_util_List_, __args), JniHandleOwnership.TransferLocalRef)!;
			// Deleted only after the call, because Java reads the list during it; freeing it
			// earlier would pass a dead reference.
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate? cb_clearListeners;
#pragma warning disable 0169
		static Delegate GetClearListenersHandler ()
		{
			if (cb_clearListeners == null)
				cb_clearListeners = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ClearListeners);
			return cb_clearListeners;
		}

		/// <summary>
		/// Forwards a Java call with no arguments and no result to the managed implementation.
		/// </summary>
		static void n_ClearListeners (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.ClearListeners ();
		}
#pragma warning restore 0169

		IntPtr id_clearListeners;
		/// <summary>
		/// "()V" means no parameters and a void return, so no arguments are built and nothing is
		/// freed.
		/// </summary>
		public void ClearListeners ()
		{
			if (id_clearListeners == IntPtr.Zero)
				id_clearListeners = JNIEnv.GetMethodID (class_ref, "clearListeners", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_clearListeners);
		}

		static Delegate? cb_fetch_Ljava_util_List_;
#pragma warning disable 0169
		static Delegate GetFetch_Ljava_util_List_Handler ()
		{
			if (cb_fetch_Ljava_util_List_ == null)
				cb_fetch_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Fetch_Ljava_util_List_);
			return cb_fetch_Ljava_util_List_;
		}

		/// <summary>
		/// Same inbound path as cancel: Java keeps the list reference, and the returned task is
		/// passed back as a new local reference.
		/// </summary>
		static IntPtr n_Fetch_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IList<string>? p0 = JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer)!;
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.Fetch (p0));
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_fetch_Ljava_util_List_;
		/// <summary>
		/// Marshals the list the same way as Cancel and wraps the returned Java Task object; the
		/// call gives back that task object, not a finished result.
		/// </summary>
		public unsafe global::Com.Google.Android.Play.Core.Tasks.Task? Fetch (global::System.Collections.Generic.IList<string>? p0)
		{
			if (id_fetch_Ljava_util_List_ == IntPtr.Zero)
				id_fetch_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "fetch", "(Ljava/util/List;)Lcom/google/android/play/core/tasks/Task;");
			IntPtr native_p0 = JavaList<string>.ToLocalJniHandle (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			global::Com.Google.Android.Play.Core.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Tasks.Task> (JNIEnv.CallObjectMethod (Handle, id_fetch_Ljava_util_List_, __args), JniHandleOwnership.TransferLocalRef)!;
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate? cb_getAssetLocation_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetAssetLocation_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_getAssetLocation_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_getAssetLocation_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_GetAssetLocation_Ljava_lang_String_Ljava_lang_String_);
			return cb_getAssetLocation_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Both Java strings are read into managed strings without taking their references, in the
		/// order pack-then-asset that the signature declares.
		/// </summary>
		static IntPtr n_GetAssetLocation_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			string? p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer)!;
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GetAssetLocation (p0, p1));
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_getAssetLocation_Ljava_lang_String_Ljava_lang_String_;
		/// <summary>
		/// Each string becomes its own Java string local reference. They fill argument slots 0 and
		/// 1 in signature order, and both are deleted after the call, so swapping p0 and p1 would
		/// swap what Java receives.
		/// </summary>
		public unsafe global::Com.Google.Android.Play.Core.Assetpacks.AssetLocation? GetAssetLocation (string? p0, string? p1)
		{
			if (id_getAssetLocation_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_getAssetLocation_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAssetLocation", "(Ljava/lang/String;Ljava/lang/String;)Lcom/google/android/play/core/assetpacks/AssetLocation;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			global::Com.Google.Android.Play.Core.Assetpacks.AssetLocation __ret = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.AssetLocation> (JNIEnv.CallObjectMethod (Handle, id_getAssetLocation_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef)!;
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}

		static Delegate? cb_getPackLocation_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetPackLocation_Ljava_lang_String_Handler ()
		{
			if (cb_getPackLocation_Ljava_lang_String_ == null)
				cb_getPackLocation_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetPackLocation_Ljava_lang_String_);
			return cb_getPackLocation_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the one Java string argument, leaving its reference with Java, and returns the
		/// location as a new local reference.
		/// </summary>
		static IntPtr n_GetPackLocation_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GetPackLocation (p0));
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_getPackLocation_Ljava_lang_String_;
		/// <summary>
		/// One string argument becomes a local Java string, passed in slot 0 and deleted after the
		/// call; the result reference is owned by the wrapper.
		/// </summary>
		public unsafe global::Com.Google.Android.Play.Core.Assetpacks.AssetPackLocation? GetPackLocation (string? p0)
		{
			if (id_getPackLocation_Ljava_lang_String_ == IntPtr.Zero)
				id_getPackLocation_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getPackLocation", "(Ljava/lang/String;)Lcom/google/android/play/core/assetpacks/AssetPackLocation;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			global::Com.Google.Android.Play.Core.Assetpacks.AssetPackLocation __ret = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.AssetPackLocation> (JNIEnv.CallObjectMethod (Handle, id_getPackLocation_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef)!;
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate? cb_getPackStates_Ljava_util_List_;
#pragma warning disable 0169
		static Delegate GetGetPackStates_Ljava_util_List_Handler ()
		{
			if (cb_getPackStates_Ljava_util_List_ == null)
				cb_getPackStates_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetPackStates_Ljava_util_List_);
			return cb_getPackStates_Ljava_util_List_;
		}

		/// <summary>
		/// Same list handling as cancel and fetch, with the resulting task returned to Java as a
		/// new local reference.
		/// </summary>
		static IntPtr n_GetPackStates_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IList<string>? p0 = JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer)!;
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GetPackStates (p0));
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_getPackStates_Ljava_util_List_;
		/// <summary>
		/// Marshals the list and frees it after the call, as Cancel and Fetch do; the returned task
		/// reference is handed to the wrapper.
		/// </summary>
		public unsafe global::Com.Google.Android.Play.Core.Tasks.Task? GetPackStates (global::System.Collections.Generic.IList<string>? p0)
		{
			if (id_getPackStates_Ljava_util_List_ == IntPtr.Zero)
				id_getPackStates_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "getPackStates", "(Ljava/util/List;)Lcom/google/android/play/core/tasks/Task;");
			IntPtr native_p0 = JavaList<string>.ToLocalJniHandle (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			global::Com.Google.Android.Play.Core.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Tasks.Task> (JNIEnv.CallObjectMethod (Handle, id_getPackStates_Ljava_util_List_, __args), JniHandleOwnership.TransferLocalRef)!;
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate? cb_registerListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_;
#pragma warning disable 0169
		static Delegate GetRegisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_Handler ()
		{
			if (cb_registerListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_ == null)
				cb_registerListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_);
			return cb_registerListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_;
		}

		/// <summary>
		/// The Java listener is resolved to its managed peer, which may be an invoker wrapping a
		/// Java implementation, before being forwarded.
		/// </summary>
		static void n_RegisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackStateUpdateListener? p0 = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackStateUpdateListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RegisterListener (p0);
		}
#pragma warning restore 0169

		IntPtr id_registerListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_;
		/// <summary>
		/// The listener goes in as the handle of its existing peer, so no local reference is
		/// created and none is deleted here, unlike the string and list arguments.
		/// </summary>
		public unsafe void RegisterListener (global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackStateUpdateListener? p0)
		{
			if (id_registerListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_ == IntPtr.Zero)
				id_registerListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_ = JNIEnv.GetMethodID (class_ref, "registerListener", "(Lcom/google/android/play/core/assetpacks/AssetPackStateUpdateListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_registerListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_, __args);
		}

		static Delegate? cb_removePack_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetRemovePack_Ljava_lang_String_Handler ()
		{
			if (cb_removePack_Ljava_lang_String_ == null)
				cb_removePack_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_RemovePack_Ljava_lang_String_);
			return cb_removePack_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the pack name without taking its reference and returns the resulting task as a
		/// new local reference.
		/// </summary>
		static IntPtr n_RemovePack_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.RemovePack (p0));
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_removePack_Ljava_lang_String_;
		/// <summary>
		/// Pack name is sent as a temporary Java string that is deleted after the call, while the
		/// returned task reference passes to the wrapper.
		/// </summary>
		public unsafe global::Com.Google.Android.Play.Core.Tasks.Task? RemovePack (string? p0)
		{
			if (id_removePack_Ljava_lang_String_ == IntPtr.Zero)
				id_removePack_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "removePack", "(Ljava/lang/String;)Lcom/google/android/play/core/tasks/Task;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			global::Com.Google.Android.Play.Core.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Tasks.Task> (JNIEnv.CallObjectMethod (Handle, id_removePack_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef)!;
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate? cb_showCellularDataConfirmation_Landroid_app_Activity_;
#pragma warning disable 0169
		static Delegate GetShowCellularDataConfirmation_Landroid_app_Activity_Handler ()
		{
			if (cb_showCellularDataConfirmation_Landroid_app_Activity_ == null)
				cb_showCellularDataConfirmation_Landroid_app_Activity_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_ShowCellularDataConfirmation_Landroid_app_Activity_);
			return cb_showCellularDataConfirmation_Landroid_app_Activity_;
		}

		/// <summary>
		/// Resolves the Java activity to its managed Activity peer before forwarding to the managed
		/// implementation.
		/// </summary>
		static IntPtr n_ShowCellularDataConfirmation_Landroid_app_Activity_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.App.Activity? p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.ShowCellularDataConfirmation (p0));
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_showCellularDataConfirmation_Landroid_app_Activity_;
		/// <summary>
		/// The activity is passed by its existing handle, so there is nothing to free. Unlike the
		/// other task-returning members, the result is left nullable with no ! applied.
		/// </summary>
		public unsafe global::Com.Google.Android.Play.Core.Tasks.Task? ShowCellularDataConfirmation (global::Android.App.Activity? p0)
		{
			if (id_showCellularDataConfirmation_Landroid_app_Activity_ == IntPtr.Zero)
				id_showCellularDataConfirmation_Landroid_app_Activity_ = JNIEnv.GetMethodID (class_ref, "showCellularDataConfirmation", "(Landroid/app/Activity;)Lcom/google/android/play/core/tasks/Task;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			global::Com.Google.Android.Play.Core.Tasks.Task? __ret = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Tasks.Task> (JNIEnv.CallObjectMethod (Handle, id_showCellularDataConfirmation_Landroid_app_Activity_, __args), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

		static Delegate? cb_unregisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_;
#pragma warning disable 0169
		static Delegate GetUnregisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_Handler ()
		{
			if (cb_unregisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_ == null)
				cb_unregisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UnregisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_);
			return cb_unregisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_;
		}

		/// <summary>
		/// Mirrors the register callback: the listener is resolved to its managed peer and
		/// forwarded.
		/// </summary>
		static void n_UnregisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackStateUpdateListener? p0 = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackStateUpdateListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.UnregisterListener (p0);
		}
#pragma warning restore 0169

		IntPtr id_unregisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_;
		/// <summary>
		/// Like RegisterListener, passes the listener's own handle and creates no local reference
		/// to clean up.
		/// </summary>
		public unsafe void UnregisterListener (global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackStateUpdateListener? p0)
		{
			if (id_unregisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_ == IntPtr.Zero)
				id_unregisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_ = JNIEnv.GetMethodID (class_ref, "unregisterListener", "(Lcom/google/android/play/core/assetpacks/AssetPackStateUpdateListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_unregisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_, __args);
		}

	}
}
