using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Google.Android.Play.Core.Appupdate {

	/// <summary>
	/// <para>Options for application update flows. </para>
	/// </summary>
	/// <remarks>
	///   <para>Options for application update flows. </para>
	/// </remarks>
	[global::Android.Runtime.Register ("com/google/android/play/core/appupdate/AppUpdateOptions", DoNotGenerateAcw=true)]
	public abstract class AppUpdateOptions : global::Java.Lang.Object {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.appupdate']/class[@name='AppUpdateOptions']/method[@name='allowAssetPackDeletion' and count(parameter)=0]"
		[global::Android.Runtime.Register ("allowAssetPackDeletion", "()Z", "GetAllowAssetPackDeletionHandler")]
		public unsafe abstract bool AllowAssetPackDeletion ();
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.appupdate']/class[@name='AppUpdateOptions']/method[@name='appUpdateType' and count(parameter)=0]"
		[global::Android.Runtime.Register ("appUpdateType", "()I", "GetAppUpdateTypeHandler")]
		public unsafe abstract int AppUpdateType ();

		/// <summary>
		/// <para>Builder for <c><see cref="T:Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions" /></c> . </para>
		/// </summary>
		/// <remarks>
		///   <para>Builder for <c><see cref="T:Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions" /></c> . </para>
		/// </remarks>
		// Metadata.xml XPath class reference: path="/api/package[@name='com.google.android.play.core.appupdate']/class[@name='AppUpdateOptions.Builder']"
		[global::Android.Runtime.Register ("com/google/android/play/core/appupdate/AppUpdateOptions$Builder", DoNotGenerateAcw=true)]
		public abstract class Builder : global::Java.Lang.Object {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.appupdate']/class[@name='AppUpdateOptions.Builder']/method[@name='build' and count(parameter)=0]"
			[global::Android.Runtime.Register ("build", "()Lcom/google/android/play/core/appupdate/AppUpdateOptions;", "GetBuildHandler")]
			public unsafe abstract global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions? Build ();
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.appupdate']/class[@name='AppUpdateOptions.Builder']/method[@name='setAllowAssetPackDeletion' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[global::Android.Runtime.Register ("setAllowAssetPackDeletion", "(Z)Lcom/google/android/play/core/appupdate/AppUpdateOptions$Builder;", "GetSetAllowAssetPackDeletion_ZHandler")]
			public unsafe abstract global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions.Builder? SetAllowAssetPackDeletion (bool p0);
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.appupdate']/class[@name='AppUpdateOptions.Builder']/method[@name='setAppUpdateType' and count(parameter)=1 and parameter[1][@type='int']]"
			[global::Android.Runtime.Register ("setAppUpdateType", "(I)Lcom/google/android/play/core/appupdate/AppUpdateOptions$Builder;", "GetSetAppUpdateType_IHandler")]
			public unsafe abstract global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions.Builder? SetAppUpdateType (int p0);

			/// <summary>
			/// Member lookup table bound to the Java Builder class name; the constructor, class_ref
			/// and the JNI peer properties below all read from it.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/play/core/appupdate/AppUpdateOptions$Builder", typeof (Builder));
			/// <summary>
			/// Raw JNI class handle for the Java Builder class, taken from the shared peer type in
			/// _members.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Returning this type's table makes the base Java.Lang.Object resolve methods against
			/// the Builder class rather than a parent class.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// The Java class and managed type at which this binding sits; the runtime compares
			/// them with an instance's actual type when deciding how to dispatch.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Wraps an existing Java reference; transfer says whether the wrapper takes over that
			/// reference or leaves it with the caller.
			/// </summary>
			protected Builder (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.google.android.play.core.appupdate']/class[@name='AppUpdateOptions.Builder']/constructor[@name='AppUpdateOptions.Builder' and count(parameter)=0]"
			[Register (".ctor", "()V", "")]
			public unsafe Builder () : base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
			{
				// A non-zero Handle means a Java object is already attached to this instance, so
				// building another one would create a second Java peer.
				if (Handle != IntPtr.Zero)
					return;

				try {

					// "()V" selects the Java constructor that takes no arguments and returns
					// nothing.
					const string signature = "()V";
					// Passing GetType() lets a managed subclass create an instance of its own
					// registered Java type instead of the base Builder class.
					var __o = _members.InstanceMethods.StartCreateInstance (signature, GetType (), null);
					// TransferLocalRef hands the new local reference to this wrapper, which then
					// owns and manages it.
					SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
					// Completes construction only after the handle is stored, so any Java
					// callbacks during construction can already find this managed object.
					_members.InstanceMethods.FinishCreateInstance (signature, this, null);
				} finally {
				}
			}

			/// <summary>
			/// Cached delegate for the Java build callback, created on first request.
			/// </summary>
			private static global::System.Delegate? cb_build;
#pragma warning disable 0169
			/// <summary>
			/// The runtime asks for this handler by the name given in Build's Register attribute;
			/// once the cache is set, later calls reuse the same delegate.
			/// </summary>
			private static global::System.Delegate GetBuildHandler ()
			{
				if (cb_build == null)
					cb_build = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Build);
				return cb_build;
			}

			/// <summary>
			/// Entry point when Java calls build on an object backed by a managed subclass; the
			/// Builder it returns is converted to a local JNI handle for Java.
			/// </summary>
			private static IntPtr n_Build (IntPtr jnienv, IntPtr native__this)
			{
				// DoNotTransfer, because the receiver reference belongs to the JNI call, so the
				// wrapper must not take ownership of it.
				global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.ToLocalJniHandle (__this.Build ());
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached delegate for the setAllowAssetPackDeletion callback.
			/// </summary>
			private static global::System.Delegate? cb_setAllowAssetPackDeletion_Z;
#pragma warning disable 0169
			private static global::System.Delegate GetSetAllowAssetPackDeletion_ZHandler ()
			{
				if (cb_setAllowAssetPackDeletion_Z == null)
					cb_setAllowAssetPackDeletion_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_SetAllowAssetPackDeletion_Z);
				return cb_setAllowAssetPackDeletion_Z;
			}

			/// <summary>
			/// Java passes the flag as a JNI boolean, received here as bool; the Builder the
			/// override returns goes back to Java as a local handle.
			/// </summary>
			private static IntPtr n_SetAllowAssetPackDeletion_Z (IntPtr jnienv, IntPtr native__this, bool p0)
			{
				global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.ToLocalJniHandle (__this.SetAllowAssetPackDeletion (p0));
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached delegate for the setAppUpdateType callback.
			/// </summary>
			private static global::System.Delegate? cb_setAppUpdateType_I;
#pragma warning disable 0169
			private static global::System.Delegate GetSetAppUpdateType_IHandler ()
			{
				if (cb_setAppUpdateType_I == null)
					cb_setAppUpdateType_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetAppUpdateType_I);
				return cb_setAppUpdateType_I;
			}

			/// <summary>
			/// Forwards Java's int argument unchanged to the managed override and returns its
			/// Builder as a local JNI handle.
			/// </summary>
			private static IntPtr n_SetAppUpdateType_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.ToLocalJniHandle (__this.SetAppUpdateType (p0));
			}
#pragma warning restore 0169
		}

		/// <summary>
		/// Registered to the same Java class as Builder, so Java Builder objects that have no
		/// managed subclass can still be wrapped as a concrete type.
		/// </summary>
		[global::Android.Runtime.Register ("com/google/android/play/core/appupdate/AppUpdateOptions$Builder", DoNotGenerateAcw=true)]
		internal class BuilderInvoker : Builder {

			public BuilderInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer) {}

			/// <summary>
			/// A separate table keyed to BuilderInvoker, so ManagedPeerType reports the invoker
			/// rather than the abstract Builder.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/play/core/appupdate/AppUpdateOptions$Builder", typeof (BuilderInvoker));

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.appupdate']/class[@name='AppUpdateOptions.Builder']/method[@name='build' and count(parameter)=0]"
			[global::Android.Runtime.Register ("build", "()Lcom/google/android/play/core/appupdate/AppUpdateOptions;", "GetBuildHandler")]
			public override unsafe global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions? Build ()
			{
				// The method id pairs the Java method name with its JNI signature, separated by a
				// dot; both must match the Java declaration exactly.
				const string __id = "build.()Lcom/google/android/play/core/appupdate/AppUpdateOptions;";
				try {
					// Dispatches virtually to build on this object's Java handle and returns a
					// local reference to the result.
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
					// The wrapper takes ownership of the returned local reference; the nullable
					// return type leaves room for a null result.
					return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.appupdate']/class[@name='AppUpdateOptions.Builder']/method[@name='setAllowAssetPackDeletion' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[global::Android.Runtime.Register ("setAllowAssetPackDeletion", "(Z)Lcom/google/android/play/core/appupdate/AppUpdateOptions$Builder;", "GetSetAllowAssetPackDeletion_ZHandler")]
			public override unsafe global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions.Builder? SetAllowAssetPackDeletion (bool p0)
			{
				// Method id for setAllowAssetPackDeletion with its boolean-in, Builder-out
				// signature.
				const string __id = "setAllowAssetPackDeletion.(Z)Lcom/google/android/play/core/appupdate/AppUpdateOptions$Builder;";
				try {
					// One stack-allocated argument slot, which is why the method is marked unsafe;
					// it lasts only as long as this call.
					var __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (p0);
					// Java returns a Builder, which may be this same Java object or another one,
					// and the lines below wrap whichever comes back.
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.appupdate']/class[@name='AppUpdateOptions.Builder']/method[@name='setAppUpdateType' and count(parameter)=1 and parameter[1][@type='int']]"
			[global::Android.Runtime.Register ("setAppUpdateType", "(I)Lcom/google/android/play/core/appupdate/AppUpdateOptions$Builder;", "GetSetAppUpdateType_IHandler")]
			public override unsafe global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions.Builder? SetAppUpdateType (int p0)
			{
				// Method id for setAppUpdateType, taking a Java int.
				const string __id = "setAppUpdateType.(I)Lcom/google/android/play/core/appupdate/AppUpdateOptions$Builder;";
				try {
					var __args = stackalloc JniArgumentValue [1];
					// The int is passed through as given; this wrapper does no range check.
					__args [0] = new JniArgumentValue (p0);
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.google.android.play.core.appupdate']/class[@name='AppUpdateOptions']/constructor[@name='AppUpdateOptions' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe AppUpdateOptions () : base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// Same guard as the Builder constructor: skip creating a Java object when one is
			// already attached.
			if (Handle != IntPtr.Zero)
				return;

			try {

				const string signature = "()V";
				// Creates the Java instance for the runtime type, which lets a managed subclass of
				// AppUpdateOptions get its own Java peer.
				var __o = _members.InstanceMethods.StartCreateInstance (signature, GetType (), null);
				SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (signature, this, null);
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the Java allowAssetPackDeletion callback.
		/// </summary>
		private static global::System.Delegate? cb_allowAssetPackDeletion;
#pragma warning disable 0169
		private static global::System.Delegate GetAllowAssetPackDeletionHandler ()
		{
			if (cb_allowAssetPackDeletion == null)
				cb_allowAssetPackDeletion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_AllowAssetPackDeletion);
			return cb_allowAssetPackDeletion;
		}

		/// <summary>
		/// Called from Java on a managed subclass; returns the override's bool directly, since a
		/// primitive needs no handle conversion.
		/// </summary>
		private static bool n_AllowAssetPackDeletion (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.AllowAssetPackDeletion ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the Java appUpdateType callback.
		/// </summary>
		private static global::System.Delegate? cb_appUpdateType;
#pragma warning disable 0169
		private static global::System.Delegate GetAppUpdateTypeHandler ()
		{
			if (cb_appUpdateType == null)
				cb_appUpdateType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_AppUpdateType);
			return cb_appUpdateType;
		}

		/// <summary>
		/// Returns the override's int to Java unchanged.
		/// </summary>
		private static int n_AppUpdateType (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.AppUpdateType ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Member table for the outer Java class; the constructor, the static factories and
		/// class_ref all use it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/play/core/appupdate/AppUpdateOptions", typeof (AppUpdateOptions));
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java AppUpdateOptions reference, with ownership given by transfer.
		/// </summary>
		protected AppUpdateOptions (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.appupdate']/class[@name='AppUpdateOptions']/method[@name='defaultOptions' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("defaultOptions", "(I)Lcom/google/android/play/core/appupdate/AppUpdateOptions;", "")]
		public static unsafe global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions DefaultOptions (int p0)
		{
			// Calls a Java static method, so only the class is needed and no instance handle is
			// passed.
			const string __id = "defaultOptions.(I)Lcom/google/android/play/core/appupdate/AppUpdateOptions;";
			try {
				var __args = stackalloc JniArgumentValue [1];
				// The int argument is passed to Java as given, with no check on its value.
				__args [0] = new JniArgumentValue (p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// Wraps the returned object and takes ownership of its local reference; the return
				// is declared non-null.
				return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.appupdate']/class[@name='AppUpdateOptions']/method[@name='newBuilder' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("newBuilder", "(I)Lcom/google/android/play/core/appupdate/AppUpdateOptions$Builder;", "")]
		public static unsafe global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions.Builder NewBuilder (int p0)
		{
			// Static factory that returns a Java Builder already seeded with the given int.
			const string __id = "newBuilder.(I)Lcom/google/android/play/core/appupdate/AppUpdateOptions$Builder;";
			try {
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0);
				// StaticMethods works on the class alone, so this can run before any
				// AppUpdateOptions instance exists.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Appupdate.AppUpdateOptions.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
			}
		}

	}

	/// <summary>
	/// Concrete wrapper registered to the Java AppUpdateOptions class, used for Java instances
	/// whose class has no managed subclass.
	/// </summary>
	[global::Android.Runtime.Register ("com/google/android/play/core/appupdate/AppUpdateOptions", DoNotGenerateAcw=true)]
	internal class AppUpdateOptionsInvoker : AppUpdateOptions {
		public AppUpdateOptionsInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Table keyed to the invoker type, so ThresholdType reports AppUpdateOptionsInvoker.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/play/core/appupdate/AppUpdateOptions", typeof (AppUpdateOptionsInvoker));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.appupdate']/class[@name='AppUpdateOptions']/method[@name='allowAssetPackDeletion' and count(parameter)=0]"
		[global::Android.Runtime.Register ("allowAssetPackDeletion", "()Z", "GetAllowAssetPackDeletionHandler")]
		public override unsafe bool AllowAssetPackDeletion ()
		{
			// Method id for allowAssetPackDeletion, which takes no arguments and returns a Java
			// boolean.
			const string __id = "allowAssetPackDeletion.()Z";
			try {
				// Invokes the Java method virtually and returns a bool value directly, so no
				// reference is created or released.
				var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, null);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.appupdate']/class[@name='AppUpdateOptions']/method[@name='appUpdateType' and count(parameter)=0]"
		[global::Android.Runtime.Register ("appUpdateType", "()I", "GetAppUpdateTypeHandler")]
		public override unsafe int AppUpdateType ()
		{
			const string __id = "appUpdateType.()I";
			try {
				// Invokes appUpdateType on the Java object and returns its int result as is.
				var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
				return __rm;
			} finally {
			}
		}

	}
}
