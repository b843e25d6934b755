/*
 * Exposes a Java date-picker dialog builder class to managed code through JNI. Each public method
 * calls the Java method of the same name, identified by a JNI name-and-signature string, passing
 * any arguments in a JniArgumentValue array, and wraps the Java reference it gets back as a
 * managed object. Every setter-style method returns a SpinnerDatePickerDialogBuilder, so calls can
 * be chained before Build produces a DatePickerDialog. For each method, a static delegate cache, a
 * Get…Handler that fills it lazily, and a static n_… callback form the reverse path, which lets
 * Java reach a managed override; the Register attribute names that handler. All lookups go through
 * the one shared _members table.
 */
using Android.Content;
using Java.Interop;
using System;
using Android.Runtime;

namespace Com.Tsongkha.Spinnerdatepicker
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='SpinnerDatePickerDialogBuilder']"
	[Register ("com/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder", DoNotGenerateAcw=true)]
	public class SpinnerDatePickerDialogBuilder : global::Java.Lang.Object
	{
		/// <summary>
		/// Shared per-type JNI metadata: it holds the Java class reference and caches the method
		/// IDs found through each __id string, so every instance reuses one lookup per Java method.
		/// </summary>
		static readonly JniPeerMembers _members =
			new XAPeerMembers ("com/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder", typeof (SpinnerDatePickerDialogBuilder));

		/// <summary>
		/// JNI handle of the bound Java class, read from _members so it needs no separate lookup;
		/// declared new to hide the inherited member of the same name.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives the runtime this type's member table instead of the base one, so instance calls
		/// resolve against the bound Java class rather than java.lang.Object.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the binding runtime which Java class and managed
		/// type this binding stands for; a runtime type different from ThresholdType marks a
		/// managed subclass.
		/// </summary>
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

		/// <summary>
		/// Used when the runtime wraps a Java object that already exists; transfer says whether
		/// this peer takes over javaReference (TransferLocalRef) or leaves it with the caller
		/// (DoNotTransfer).
		/// </summary>
		protected SpinnerDatePickerDialogBuilder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='SpinnerDatePickerDialogBuilder']/constructor[@name='SpinnerDatePickerDialogBuilder' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe SpinnerDatePickerDialogBuilder () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the Java object already exists and this peer is only being
			// attached to it, for example when Java itself constructed a managed subclass, so a
			// second Java instance must not be created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// StartCreateInstance creates the Java object for the runtime type given by
				// GetType(), or only allocates it when that type is a managed subclass. SetHandle
				// then takes over the local reference, and FinishCreateInstance completes
				// construction in the subclass case, so the handle is already set if Java calls
				// back during the constructor.
				JniObjectReference o0_SpinnerDatePickerDialogBuilder = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				SetHandle (o0_SpinnerDatePickerDialogBuilder.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the Java-to-managed path of build; it stays null until the handler
		/// below is first asked for it.
		/// </summary>
		static Delegate cb_build;
#pragma warning disable 0169
		/// <summary>
		/// Named by the Register attribute on Build and used when a managed subclass that overrides
		/// Build is registered with Java; the null check makes JNINativeWrapper wrap n_Build only
		/// once.
		/// </summary>
		static Delegate GetBuildHandler ()
		{
			if (cb_build == null)
				cb_build = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Build);
			return cb_build;
		}

		/// <summary>
		/// Called when Java invokes build on an object whose managed peer overrides Build. The
		/// caller owns native__this, so the peer is looked up with DoNotTransfer. The virtual Build
		/// then runs, and its result goes back as a new local reference, or zero if Build returned
		/// null.
		/// </summary>
		static IntPtr n_Build (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Build ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='SpinnerDatePickerDialogBuilder']/method[@name='build' and count(parameter)=0]"
		[Register ("build", "()Lcom/tsongkha/spinnerdatepicker/DatePickerDialog;", "GetBuildHandler")]
		public virtual unsafe global::Com.Tsongkha.Spinnerdatepicker.DatePickerDialog Build ()
		{
			// JNI name plus signature: no parameters, returns a DatePickerDialog; _members uses
			// this exact string to find and cache the Java method, so it must match the Java
			// declaration.
			const string __id = "build.()Lcom/tsongkha/spinnerdatepicker/DatePickerDialog;";
			try {
				// Passes null because build takes no arguments. InvokeVirtualObjectMethod makes a
				// virtual JNI call when this object is exactly the bound type and a non-virtual
				// one otherwise, so a managed override that calls base.Build does not dispatch
				// back into itself.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef lets the wrapper take over and release the returned local
				// reference; a Java null comes back as null.
				return global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.DatePickerDialog> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the reverse path of callback, filled once by the handler below.
		/// </summary>
		static Delegate cb_callback_Lcom_tsongkha_spinnerdatepicker_DatePickerDialog_OnDateSetListener_;
#pragma warning disable 0169
		static Delegate GetCallback_Lcom_tsongkha_spinnerdatepicker_DatePickerDialog_OnDateSetListener_Handler ()
		{
			if (cb_callback_Lcom_tsongkha_spinnerdatepicker_DatePickerDialog_OnDateSetListener_ == null)
				cb_callback_Lcom_tsongkha_spinnerdatepicker_DatePickerDialog_OnDateSetListener_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Callback_Lcom_tsongkha_spinnerdatepicker_DatePickerDialog_OnDateSetListener_);
			return cb_callback_Lcom_tsongkha_spinnerdatepicker_DatePickerDialog_OnDateSetListener_;
		}

		/// <summary>
		/// Reverse path for callback: both the builder and the listener are looked up as managed
		/// objects without taking over the caller's references, and the builder the override
		/// returns goes back to Java as a fresh local reference.
		/// </summary>
		static IntPtr n_Callback_Lcom_tsongkha_spinnerdatepicker_DatePickerDialog_OnDateSetListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Tsongkha.Spinnerdatepicker.DatePickerDialog.IOnDateSetListener p0 = global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.DatePickerDialog.IOnDateSetListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.Callback (p0));
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='SpinnerDatePickerDialogBuilder']/method[@name='callback' and count(parameter)=1 and parameter[1][@type='com.tsongkha.spinnerdatepicker.DatePickerDialog.OnDateSetListener']]"
		[Register ("callback", "(Lcom/tsongkha/spinnerdatepicker/DatePickerDialog$OnDateSetListener;)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;", "GetCallback_Lcom_tsongkha_spinnerdatepicker_DatePickerDialog_OnDateSetListener_Handler")]
		public virtual unsafe global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder Callback (global::Com.Tsongkha.Spinnerdatepicker.DatePickerDialog.IOnDateSetListener p0)
		{
			// Takes one DatePickerDialog$OnDateSetListener and returns a builder, which is what
			// allows chaining.
			const string __id = "callback.(Lcom/tsongkha/spinnerdatepicker/DatePickerDialog$OnDateSetListener;)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null listener is sent as a zero handle, which Java sees as null. Any other
				// listener must be a Java.Lang.Object, because its existing Java handle is what
				// gets passed, and the cast throws for an implementation that is not one.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// GetObject wraps the returned reference, or matches it to a peer it already
				// knows; whether that is the same Java object as this builder depends only on the
				// Java method.
				return global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps p0 reachable until the Java call has returned, so the garbage collector
				// cannot release its handle while Java may still be reading it.
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Delegate cache for the reverse path of context.
		/// </summary>
		static Delegate cb_context_Landroid_content_Context_;
#pragma warning disable 0169
		static Delegate GetContext_Landroid_content_Context_Handler ()
		{
			if (cb_context_Landroid_content_Context_ == null)
				cb_context_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Context_Landroid_content_Context_);
			return cb_context_Landroid_content_Context_;
		}

		/// <summary>
		/// Reverse path for context: the Context argument is looked up as its managed wrapper
		/// without taking ownership before the override runs.
		/// </summary>
		static IntPtr n_Context_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.Context (p0));
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='SpinnerDatePickerDialogBuilder']/method[@name='context' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("context", "(Landroid/content/Context;)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;", "GetContext_Landroid_content_Context_Handler")]
		public virtual unsafe global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder Context (global::Android.Content.Context p0)
		{
			const string __id = "context.(Landroid/content/Context;)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null Context is passed as Java null; Context derives from Java.Lang.Object, so
				// this cast cannot fail for a non-null value.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// As in Callback, p0's handle must outlive the Java call.
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Delegate cache for the reverse path of defaultDate.
		/// </summary>
		static Delegate cb_defaultDate_III;
#pragma warning disable 0169
		static Delegate GetDefaultDate_IIIHandler ()
		{
			if (cb_defaultDate_III == null)
				cb_defaultDate_III = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, int, IntPtr>) n_DefaultDate_III);
			return cb_defaultDate_III;
		}

		/// <summary>
		/// The three ints arrive as plain values and reach the override unchanged and in the same
		/// order.
		/// </summary>
		static IntPtr n_DefaultDate_III (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2)
		{
			global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.DefaultDate (p0, p1, p2));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='SpinnerDatePickerDialogBuilder']/method[@name='defaultDate' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("defaultDate", "(III)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;", "GetDefaultDate_IIIHandler")]
		public virtual unsafe global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder DefaultDate (int p0, int p1, int p2)
		{
			// Signature (III): three ints, read in p0, p1, p2 order.
			const string __id = "defaultDate.(III)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;";
			try {
				// One stack slot per int. For example, DefaultDate(a, b, c) fills slots 0, 1 and 2
				// with a, b and c, matching (III). Nothing is range-checked here; any checks
				// happen in the Java method.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (p2);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the reverse path of dialogTheme.
		/// </summary>
		static Delegate cb_dialogTheme_I;
#pragma warning disable 0169
		static Delegate GetDialogTheme_IHandler ()
		{
			if (cb_dialogTheme_I == null)
				cb_dialogTheme_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_DialogTheme_I);
			return cb_dialogTheme_I;
		}

		/// <summary>
		/// The int is handed to the override unchanged.
		/// </summary>
		static IntPtr n_DialogTheme_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.DialogTheme (p0));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='SpinnerDatePickerDialogBuilder']/method[@name='dialogTheme' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("dialogTheme", "(I)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;", "GetDialogTheme_IHandler")]
		public virtual unsafe global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder DialogTheme (int p0)
		{
			// Signature (I): a single int argument, with the builder returned.
			const string __id = "dialogTheme.(I)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The value is passed as given; the managed side makes no check on it.
				__args [0] = new JniArgumentValue (p0);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the reverse path of maxDate.
		/// </summary>
		static Delegate cb_maxDate_III;
#pragma warning disable 0169
		static Delegate GetMaxDate_IIIHandler ()
		{
			if (cb_maxDate_III == null)
				cb_maxDate_III = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, int, IntPtr>) n_MaxDate_III);
			return cb_maxDate_III;
		}

		/// <summary>
		/// The three ints reach the override unchanged and in order.
		/// </summary>
		static IntPtr n_MaxDate_III (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2)
		{
			global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.MaxDate (p0, p1, p2));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='SpinnerDatePickerDialogBuilder']/method[@name='maxDate' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("maxDate", "(III)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;", "GetMaxDate_IIIHandler")]
		public virtual unsafe global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder MaxDate (int p0, int p1, int p2)
		{
			// Same (III) layout as defaultDate.
			const string __id = "maxDate.(III)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;";
			try {
				// Slots 0, 1 and 2 take p0, p1 and p2, the same order as in DefaultDate; any check
				// against the other date limits is left to Java.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (p2);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the reverse path of minDate.
		/// </summary>
		static Delegate cb_minDate_III;
#pragma warning disable 0169
		static Delegate GetMinDate_IIIHandler ()
		{
			if (cb_minDate_III == null)
				cb_minDate_III = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, int, IntPtr>) n_MinDate_III);
			return cb_minDate_III;
		}

		/// <summary>
		/// The three ints reach the override unchanged and in order.
		/// </summary>
		static IntPtr n_MinDate_III (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2)
		{
			global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.MinDate (p0, p1, p2));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='SpinnerDatePickerDialogBuilder']/method[@name='minDate' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("minDate", "(III)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;", "GetMinDate_IIIHandler")]
		public virtual unsafe global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder MinDate (int p0, int p1, int p2)
		{
			// Same (III) layout as defaultDate and maxDate.
			const string __id = "minDate.(III)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;";
			try {
				// Slots 0, 1 and 2 take p0, p1 and p2; nothing here checks this against the
				// maximum set through MaxDate, so any such check belongs to Java.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (p2);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the reverse path of showDaySpinner.
		/// </summary>
		static Delegate cb_showDaySpinner_Z;
#pragma warning disable 0169
		static Delegate GetShowDaySpinner_ZHandler ()
		{
			if (cb_showDaySpinner_Z == null)
				cb_showDaySpinner_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_ShowDaySpinner_Z);
			return cb_showDaySpinner_Z;
		}

		/// <summary>
		/// The JNI boolean arrives already marshaled as a bool.
		/// </summary>
		static IntPtr n_ShowDaySpinner_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ShowDaySpinner (p0));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='SpinnerDatePickerDialogBuilder']/method[@name='showDaySpinner' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("showDaySpinner", "(Z)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;", "GetShowDaySpinner_ZHandler")]
		public virtual unsafe global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder ShowDaySpinner (bool p0)
		{
			// Signature (Z): one Java boolean, returning the builder.
			const string __id = "showDaySpinner.(Z)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The bool is wrapped directly as a JNI boolean argument.
				__args [0] = new JniArgumentValue (p0);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the reverse path of showTitle.
		/// </summary>
		static Delegate cb_showTitle_Z;
#pragma warning disable 0169
		static Delegate GetShowTitle_ZHandler ()
		{
			if (cb_showTitle_Z == null)
				cb_showTitle_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_ShowTitle_Z);
			return cb_showTitle_Z;
		}

		/// <summary>
		/// The bool reaches the override unchanged.
		/// </summary>
		static IntPtr n_ShowTitle_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ShowTitle (p0));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='SpinnerDatePickerDialogBuilder']/method[@name='showTitle' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("showTitle", "(Z)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;", "GetShowTitle_ZHandler")]
		public virtual unsafe global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder ShowTitle (bool p0)
		{
			// Signature (Z) again: one boolean, with the builder returned.
			const string __id = "showTitle.(Z)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the reverse path of spinnerTheme, the last of the chained setters.
		/// </summary>
		static Delegate cb_spinnerTheme_I;
#pragma warning disable 0169
		static Delegate GetSpinnerTheme_IHandler ()
		{
			if (cb_spinnerTheme_I == null)
				cb_spinnerTheme_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SpinnerTheme_I);
			return cb_spinnerTheme_I;
		}

		/// <summary>
		/// The int is passed to the override unchanged.
		/// </summary>
		static IntPtr n_SpinnerTheme_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.SpinnerTheme (p0));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='SpinnerDatePickerDialogBuilder']/method[@name='spinnerTheme' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("spinnerTheme", "(I)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;", "GetSpinnerTheme_IHandler")]
		public virtual unsafe global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder SpinnerTheme (int p0)
		{
			// Signature (I): one int, with the builder returned for chaining.
			const string __id = "spinnerTheme.(I)Lcom/tsongkha/spinnerdatepicker/SpinnerDatePickerDialogBuilder;";
			try {
				// A single slot holding p0 as given; like DialogTheme, the value is not checked on
				// the managed side.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Tsongkha.Spinnerdatepicker.SpinnerDatePickerDialogBuilder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

	}
}
