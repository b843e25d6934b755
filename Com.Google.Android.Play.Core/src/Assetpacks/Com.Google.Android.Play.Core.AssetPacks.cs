/*
 * Bindings that let C# code use two Java classes, AssetPackState and AssetPackStates, and let C#
 * subclasses of them be called back from Java. Calls from C# into Java go through each type's
 * static _members table, which looks up a Java method by its signature string and invokes it over
 * JNI. Calls from Java into a C# subclass arrive at the static n_ methods, which the runtime
 * registers through the handler named in each Register attribute. The Invoker classes stand in for
 * Java objects of these abstract types that have no C# subclass, forwarding each abstract call to
 * the Java object. The static A methods marshal their arguments, call the Java static method "a"
 * and wrap the returned object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Google.Android.Play.Core.Assetpacks
{
    /// <summary>
    /// DoNotGenerateAcw = true ties this type to the existing Java class and stops the build from
    /// emitting a separate Java wrapper class for it.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute("com/google/android/play/core/assetpacks/AssetPackState", DoNotGenerateAcw = true)]
    public abstract class AssetPackState : global::Java.Lang.Object
    {
        /// <summary>
        /// Caches the JNI class lookup and method IDs for the Java class, so each signature string
        /// below is resolved once and reused on later calls.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/play/core/assetpacks/AssetPackState", typeof (AssetPackState));

        /// <summary>
        /// Hides the base class_ref so code that needs this Java class's JNI handle gets the
        /// AssetPackState class rather than java.lang.Object.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return AssetPackState._members.JniPeerType.PeerReference.Handle;
            }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// The runtime compares ThresholdClass and ThresholdType with the instance's real type to
        /// decide whether a call may dispatch to a C# override or must go straight to the Java
        /// method.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java object; transfer says whether this wrapper
        /// takes over the given JNI reference or leaves it with the caller.
        /// </summary>
        protected AssetPackState(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [Register (".ctor", "()V", "")]
        public unsafe AssetPackState () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Handle is already set when Java created the object first and then built this C#
            // peer, so a second Java object must not be created.
            if (Handle != IntPtr.Zero)
                return;

            // GetType() rather than typeof(AssetPackState) makes the Java object match the actual
            // C# subclass, so its overrides receive Java calls.
            var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
            // The handle must be attached before FinishCreateInstance runs the Java constructor,
            // so any callback made during construction finds this C# peer.
            SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
        }

        [global::Android.Runtime.Register ("a", "(Ljava/lang/String;IIJJD)Lcom/google/android/play/core/assetpacks/AssetPackState;", "")]
        public static unsafe global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState A (string p0, int p1, int p2, long p3, long p4, double p5)
        {
            // Creates a local Java string reference for p0; the finally block frees it even when
            // the Java call throws.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                // Six argument slots on the stack in the order the signature demands: String, int,
                // int, long, long, double (Ljava/lang/String;IIJJD).
                JniArgumentValue* __args = stackalloc JniArgumentValue [6];
                __args [0] = new JniArgumentValue (native_p0);
                __args [1] = new JniArgumentValue (p1);
                __args [2] = new JniArgumentValue (p2);
                __args [3] = new JniArgumentValue (p3);
                __args [4] = new JniArgumentValue (p4);
                __args [5] = new JniArgumentValue (p5);
                // The text before the dot names the Java static method and the rest is its JNI
                // signature; a Java exception raised by the call surfaces here as a managed
                // exception.
                var __rm = _members.StaticMethods.InvokeObjectMethod ("a.(Ljava/lang/String;IIJJD)Lcom/google/android/play/core/assetpacks/AssetPackState;", __args);
                // Takes ownership of the returned local reference; when the Java object's class
                // has no C# subclass, the runtime represents it with AssetPackStateInvoker.
                return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.assetpacks']/class[@name='AssetPackState']/method[@name='bytesDownloaded' and count(parameter)=0]"
        [Register ("bytesDownloaded", "()J", "GetBytesDownloadedHandler")]
        public abstract long BytesDownloaded ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.assetpacks']/class[@name='AssetPackState']/method[@name='errorCode' and count(parameter)=0]"
        [Register ("errorCode", "()I", "GetErrorCodeHandler")]
        public abstract int ErrorCode ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.assetpacks']/class[@name='AssetPackState']/method[@name='name' and count(parameter)=0]"
        [Register ("name", "()Ljava/lang/String;", "GetNameHandler")]
        public abstract string Name ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.assetpacks']/class[@name='AssetPackState']/method[@name='status' and count(parameter)=0]"
        [Register ("status", "()I", "GetStatusHandler")]
        public abstract int Status ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.assetpacks']/class[@name='AssetPackState']/method[@name='totalBytesToDownload' and count(parameter)=0]"
        [Register ("totalBytesToDownload", "()J", "GetTotalBytesToDownloadHandler")]
        public abstract long TotalBytesToDownload ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.assetpacks']/class[@name='AssetPackState']/method[@name='transferProgressPercentage' and count(parameter)=0]"
        [Register ("transferProgressPercentage", "()I", "GetTransferProgressPercentageHandler")]
        public abstract int TransferProgressPercentage ();

        /// <summary>
        /// Caches the delegate given to JNI, so it is created only once and stays referenced for as
        /// long as Java may call it.
        /// </summary>
        static Delegate cb_bytesDownloaded;
#pragma warning disable 0169
        /// <summary>
        /// Named in the Register attribute of BytesDownloaded; the runtime calls it while
        /// registering native methods for a C# subclass.
        /// </summary>
        static Delegate GetBytesDownloadedHandler ()
        {
            // Created lazily on the first registration; JNINativeWrapper.CreateDelegate wraps
            // n_BytesDownloaded so that managed exceptions are handled before control returns to
            // Java.
            if (cb_bytesDownloaded == null)
                cb_bytesDownloaded = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_BytesDownloaded);
            return cb_bytesDownloaded;
        }

        /// <summary>
        /// Java calls this with the JNI environment and its own object reference; the method finds
        /// the C# peer and dispatches virtually to the subclass override.
        /// </summary>
        static long n_BytesDownloaded (IntPtr jnienv, IntPtr native__this)
        {
            // DoNotTransfer because the reference belongs to the Java caller and must not be
            // released by the lookup.
            global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.BytesDownloaded ();
        }
#pragma warning restore 0169

        /// <summary>
        /// Same caching pattern as cb_bytesDownloaded, here for ErrorCode.
        /// </summary>
        static Delegate cb_errorCode;
#pragma warning disable 0169
        static Delegate GetErrorCodeHandler ()
        {
            if (cb_errorCode == null)
                cb_errorCode = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_ErrorCode);
            return cb_errorCode;
        }

        /// <summary>
        /// Returns the override's int unchanged, since Java int and C# int are both 32-bit.
        /// </summary>
        static int n_ErrorCode (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.ErrorCode ();
        }
#pragma warning restore 0169

        /// <summary>
        /// Same caching pattern, here for Name, whose native delegate returns a reference instead
        /// of a value.
        /// </summary>
        static Delegate cb_name;
#pragma warning disable 0169
        static Delegate GetNameHandler ()
        {
            if (cb_name == null)
                cb_name = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Name);
            return cb_name;
        }

        /// <summary>
        /// A C# string cannot cross JNI directly, so the override's result is turned into a new
        /// local Java string reference, which Java receives as the return value.
        /// </summary>
        static IntPtr n_Name (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.Name ());
        }
#pragma warning restore 0169

        /// <summary>
        /// Same caching pattern, here for Status.
        /// </summary>
        static Delegate cb_status;
#pragma warning disable 0169
        static Delegate GetStatusHandler ()
        {
            if (cb_status == null)
                cb_status = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_Status);
            return cb_status;
        }

        /// <summary>
        /// Passes the override's int straight back to Java, as n_ErrorCode does.
        /// </summary>
        static int n_Status (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.Status ();
        }
#pragma warning restore 0169

        /// <summary>
        /// Same caching pattern, here for TotalBytesToDownload.
        /// </summary>
        static Delegate cb_totalBytesToDownload;
#pragma warning disable 0169
        static Delegate GetTotalBytesToDownloadHandler ()
        {
            if (cb_totalBytesToDownload == null)
                cb_totalBytesToDownload = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_TotalBytesToDownload);
            return cb_totalBytesToDownload;
        }

        /// <summary>
        /// Java long and C# long are both 64-bit, so the value returns without conversion.
        /// </summary>
        static long n_TotalBytesToDownload (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.TotalBytesToDownload ();
        }
#pragma warning restore 0169

        /// <summary>
        /// Same caching pattern, here for TransferProgressPercentage.
        /// </summary>
        static Delegate cb_transferProgressPercentage;
#pragma warning disable 0169
        static Delegate GetTransferProgressPercentageHandler ()
        {
            if (cb_transferProgressPercentage == null)
                cb_transferProgressPercentage = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_TransferProgressPercentage);
            return cb_transferProgressPercentage;
        }

        /// <summary>
        /// Returns whatever the override computes; no range check on the percentage happens here.
        /// </summary>
        static int n_TransferProgressPercentage (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.TransferProgressPercentage ();
        }
#pragma warning restore 0169

    }

    /// <summary>
    /// A concrete class is needed because the abstract AssetPackState cannot be instantiated when a
    /// Java object has no C# subclass of its own.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute("com/google/android/play/core/assetpacks/AssetPackState", DoNotGenerateAcw = true)]
    internal class AssetPackStateInvoker : AssetPackState {

        /// <summary>
        /// Its own table keyed to AssetPackStateInvoker, so ThresholdType reports the invoker type
        /// rather than the abstract base.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/play/core/assetpacks/AssetPackState", typeof (AssetPackStateInvoker));

        /// <summary>
        /// The only constructor; the runtime calls it with the handle of an existing Java object.
        /// </summary>
        public AssetPackStateInvoker (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer) {}

        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// InvokeAbstractInt64Method always makes a virtual Java call, so whatever Java subclass
        /// the object belongs to supplies the value.
        /// </summary>
        [Register ("bytesDownloaded", "()J", "GetBytesDownloadedHandler")]
        public override unsafe long BytesDownloaded ()
        {
            return _members.InstanceMethods.InvokeAbstractInt64Method ("bytesDownloaded.()J", this, null);
        }

        [Register ("errorCode", "()I", "GetErrorCodeHandler")]
        public override unsafe int ErrorCode ()
        {
            return _members.InstanceMethods.InvokeAbstractInt32Method ("errorCode.()I", this, null);
        }

        [Register ("name", "()Ljava/lang/String;", "GetNameHandler")]
        public override unsafe string Name ()
        {
            // The result comes back as a local reference to a java.lang.String.
            var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("name.()Ljava/lang/String;", this, null);
            // Converts it to a C# string and releases the local reference through
            // TransferLocalRef.
            return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        [Register ("status", "()I", "GetStatusHandler")]
        public override unsafe int Status ()
        {
            // Same virtual call pattern as ErrorCode, returning a 32-bit status.
            return _members.InstanceMethods.InvokeAbstractInt32Method ("status.()I", this, null);
        }

        [Register ("totalBytesToDownload", "()J", "GetTotalBytesToDownloadHandler")]
        public override unsafe long TotalBytesToDownload ()
        {
            // Same 64-bit call pattern as BytesDownloaded, naming a different Java method.
            return _members.InstanceMethods.InvokeAbstractInt64Method ("totalBytesToDownload.()J", this, null);
        }

        [Register ("transferProgressPercentage", "()I", "GetTransferProgressPercentageHandler")]
        public override unsafe int TransferProgressPercentage ()
        {
            // The percentage comes back as the Java object reports it, without conversion.
            return _members.InstanceMethods.InvokeAbstractInt32Method ("transferProgressPercentage.()I", this, null);
        }

    }

    /// <summary>
    /// Binds the Java class AssetPackStates, structured the same way as AssetPackState: a member
    /// table, Java-side creation, a static A factory and callback handlers.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute("com/google/android/play/core/assetpacks/AssetPackStates", DoNotGenerateAcw = true)]
    public abstract class AssetPackStates : global::Java.Lang.Object
    {
        /// <summary>
        /// Caches the JNI lookups for the Java class AssetPackStates.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/play/core/assetpacks/AssetPackStates", typeof (AssetPackStates));

        internal static new IntPtr class_ref {
            get {
                return AssetPackStates._members.JniPeerType.PeerReference.Handle;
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
        /// Wraps an existing Java object; transfer decides who releases the reference.
        /// </summary>
        protected AssetPackStates(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [Register (".ctor", "()V", "")]
        public unsafe AssetPackStates () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Skips creation when Java has already built the object and is activating this C#
            // peer.
            if (Handle != IntPtr.Zero)
                return;

            // Creates the Java object for the runtime type, attaches the handle, and only then
            // runs the Java constructor, in the same order as AssetPackState.
            var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
            SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
        }

        [global::Android.Runtime.Register ("a", "(JLjava/util/Map;)Lcom/google/android/play/core/assetpacks/AssetPackStates;", "")]
        public static unsafe global::Com.Google.Android.Play.Core.Assetpacks.AssetPackStates A (long p0, global::System.Collections.Generic.IDictionary<string, global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState> p1)
        {
            // Converts the C# dictionary to a local java.util.Map reference; the finally block
            // deletes it once the call is over.
            IntPtr native_p1 = JavaDictionary<string, global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState>.ToLocalJniHandle (p1);
            try {
                // Two slots in signature order: a long (J) and then the Map.
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (p0);
                __args [1] = new JniArgumentValue (native_p1);
                // Calls the Java static method "a" with signature (JLjava/util/Map;) and a result
                // of type AssetPackStates.
                var __rm = _members.StaticMethods.InvokeObjectMethod ("a.(JLjava/util/Map;)Lcom/google/android/play/core/assetpacks/AssetPackStates;", __args);
                // Takes ownership of the returned reference; an unbound Java subclass is
                // represented by AssetPackStatesInvoker.
                return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.AssetPackStates> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_p1);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.assetpacks']/class[@name='AssetPackStates']/method[@name='packStates' and count(parameter)=0]"
        [Register ("packStates", "()Ljava/util/Map;", "GetPackStatesHandler")]
        public abstract global::System.Collections.Generic.IDictionary<string, global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState> PackStates ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.assetpacks']/class[@name='AssetPackStates']/method[@name='totalBytes' and count(parameter)=0]"
        [Register ("totalBytes", "()J", "GetTotalBytesHandler")]
        public abstract long TotalBytes ();

        /// <summary>
        /// Caches the PackStates callback delegate, as the AssetPackState handlers do.
        /// </summary>
        static Delegate cb_packStates;
#pragma warning disable 0169
        static Delegate GetPackStatesHandler ()
        {
            if (cb_packStates == null)
                cb_packStates = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_PackStates);
            return cb_packStates;
        }

        /// <summary>
        /// Java calls this on a C# subclass; the dictionary returned by the override must become a
        /// Java Map before it can be handed back.
        /// </summary>
        static IntPtr n_PackStates (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Google.Android.Play.Core.Assetpacks.AssetPackStates __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.AssetPackStates> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The local Map reference returned here becomes the Java method's return value.
            return JavaDictionary<string, global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState>.ToLocalJniHandle (__this.PackStates ());
        }
#pragma warning restore 0169

        /// <summary>
        /// Same caching pattern, here for TotalBytes.
        /// </summary>
        static Delegate cb_totalBytes;
#pragma warning disable 0169
        static Delegate GetTotalBytesHandler ()
        {
            if (cb_totalBytes == null)
                cb_totalBytes = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_TotalBytes);
            return cb_totalBytes;
        }

        /// <summary>
        /// Returns the override's 64-bit total straight to Java.
        /// </summary>
        static long n_TotalBytes (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Google.Android.Play.Core.Assetpacks.AssetPackStates __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Play.Core.Assetpacks.AssetPackStates> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.TotalBytes ();
        }
#pragma warning restore 0169

    }

    [global::Android.Runtime.RegisterAttribute("com/google/android/play/core/assetpacks/AssetPackStates", DoNotGenerateAcw = true)]
    internal class AssetPackStatesInvoker : AssetPackStates {

        /// <summary>
        /// A separate table so ThresholdType reports AssetPackStatesInvoker.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/play/core/assetpacks/AssetPackStates", typeof (AssetPackStatesInvoker));

        public AssetPackStatesInvoker (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer) {}

        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        [Register ("packStates", "()Ljava/util/Map;", "GetPackStatesHandler")]
        public override unsafe global::System.Collections.Generic.IDictionary<string, global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState> PackStates ()
        {
            // The virtual Java call returns a local java.util.Map reference.
            var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("packStates.()Ljava/util/Map;", this, null);
            // Wraps the Map as an IDictionary and takes over the local reference through
            // TransferLocalRef.
            return JavaDictionary<string, global::Com.Google.Android.Play.Core.Assetpacks.AssetPackState>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        [Register ("totalBytes", "()J", "GetTotalBytesHandler")]
        public override unsafe long TotalBytes ()
        {
            // A virtual call on the Java object returns the 64-bit total.
            return _members.InstanceMethods.InvokeAbstractInt64Method ("totalBytes.()J", this, null);
        }

    }
}
