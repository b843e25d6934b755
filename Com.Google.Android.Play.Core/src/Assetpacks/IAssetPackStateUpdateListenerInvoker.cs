/*
 * Lets managed code call onStateUpdate on a Java listener object through JNI, and lets Java reach
 * a managed listener implementation through the cached n_OnStateUpdate delegate. It follows the
 * same lifecycle as the manager invoker: it checks the handle's type, pins the runtime class as a
 * global reference, caches the method ID on first call and frees the class reference on Dispose.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Google.Android.Play.Core.Assetpacks {
	[global::Android.Runtime.Register ("com/google/android/play/core/assetpacks/AssetPackStateUpdateListener", DoNotGenerateAcw=true)]
	internal class IAssetPackStateUpdateListenerInvoker : global::Java.Lang.Object, global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackStateUpdateListener {
		/// <summary>
		/// Resolves the Java listener interface by name; Validate checks incoming handles against
		/// it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/play/core/assetpacks/AssetPackStateUpdateListener", typeof (IAssetPackStateUpdateListenerInvoker));

		/// <summary>
		/// Global reference to the wrapped object's concrete class, owned here, used to look up
		/// onStateUpdate and released in Dispose.
		/// </summary>
		IntPtr class_ref;

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackStateUpdateListener? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackStateUpdateListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.google.android.play.core.assetpacks.AssetPackStateUpdateListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// The type check runs before the base constructor; the local class reference is promoted
		/// to global and then deleted immediately.
		/// </summary>
		public IAssetPackStateUpdateListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_onStateUpdate_Ljava_lang_Object_;
#pragma warning disable 0169
		static Delegate GetOnStateUpdate_Ljava_lang_Object_Handler ()
		{
			if (cb_onStateUpdate_Ljava_lang_Object_ == null)
				cb_onStateUpdate_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnStateUpdate_Ljava_lang_Object_);
			return cb_onStateUpdate_Ljava_lang_Object_;
		}

		/// <summary>
		/// The update arrives typed as java.lang.Object and is wrapped as a plain Java object, so
		/// any narrower cast is up to the implementation.
		/// </summary>
		static void n_OnStateUpdate_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackStateUpdateListener __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackStateUpdateListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Lang.Object? p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnStateUpdate (p0);
		}
#pragma warning restore 0169

		IntPtr id_onStateUpdate_Ljava_lang_Object_;
		/// <summary>
		/// The state object is passed by its existing handle, so no local reference needs freeing;
		/// the method ID is looked up once per instance and then reused.
		/// </summary>
		public unsafe void OnStateUpdate (global::Java.Lang.Object? p0)
		{
			if (id_onStateUpdate_Ljava_lang_Object_ == IntPtr.Zero)
				id_onStateUpdate_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "onStateUpdate", "(Ljava/lang/Object;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_onStateUpdate_Ljava_lang_Object_, __args);
		}

	}
}
