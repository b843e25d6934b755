/*
 * Wraps a Java formatter class so that managed code can use it as a NumberPicker.IFormatter.
 * Format sends the int to the Java format method and turns the returned Java string into a managed
 * string. The delegate cache, its handler and n_Format_I carry Java calls back to a managed
 * override of Format, whose result goes out as a new Java string.
 */
using Java.Interop;
using System;
using Android.Runtime;

namespace Com.Tsongkha.Spinnerdatepicker
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='TwoDigitFormatter']"
	[Register ("com/tsongkha/spinnerdatepicker/TwoDigitFormatter", DoNotGenerateAcw=true)]
	public class TwoDigitFormatter : global::Java.Lang.Object, global::Android.Widget.NumberPicker.IFormatter
	{
		/// <summary>
		/// Per-type JNI metadata shared by all instances; it holds the class reference and the
		/// cached method IDs.
		/// </summary>
		static readonly JniPeerMembers _members =
			new XAPeerMembers ("com/tsongkha/spinnerdatepicker/TwoDigitFormatter", typeof (TwoDigitFormatter));

		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		protected override IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		protected TwoDigitFormatter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='TwoDigitFormatter']/constructor[@name='TwoDigitFormatter' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe TwoDigitFormatter () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means Java already created the object and this peer is only being
			// attached to it.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniObjectReference o0_TwoDigitFormatter = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				SetHandle (o0_TwoDigitFormatter.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		static Delegate cb_format_I;
#pragma warning disable 0169
		static Delegate GetFormat_IHandler ()
		{
			if (cb_format_I == null)
				cb_format_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_Format_I);
			return cb_format_I;
		}

		static IntPtr n_Format_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Tsongkha.Spinnerdatepicker.TwoDigitFormatter __this = global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.TwoDigitFormatter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString copies the override's managed string into a new Java string for the
			// caller; a null result becomes a Java null.
			return JNIEnv.NewString (__this.Format (p0));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='TwoDigitFormatter']/method[@name='format' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("format", "(I)Ljava/lang/String;", "GetFormat_IHandler")]
		public virtual unsafe string Format (int p0)
		{
			const string __id = "format.(I)Ljava/lang/String;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// GetString converts the Java result to a managed string and releases the local
				// reference; a Java null gives null.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

	}
}
