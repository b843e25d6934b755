/*
 * Binds two Java classes of the spinnerdatepicker library, a FrameLayout-based DatePicker and an
 * AlertDialog-based DatePickerDialog, plus the dialog's date-set callback interface.
 * DoNotGenerateAcw stops a Java callable wrapper from being generated for them. Only the handle
 * constructors exist, so managed code can wrap Java instances of these classes but cannot create
 * new ones.
 */
using System;
using Android.Runtime;

namespace Com.Tsongkha.Spinnerdatepicker
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='DatePicker']"
	[Register ("com/tsongkha/spinnerdatepicker/DatePicker", DoNotGenerateAcw=true)]
	public class DatePicker : global::Android.Widget.FrameLayout
	{
		/// <summary>
		/// Used by the runtime to wrap an existing Java object; transfer says whether this wrapper
		/// takes ownership of the JNI reference.
		/// </summary>
		protected DatePicker (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/class[@name='DatePickerDialog']"
	[Register ("com/tsongkha/spinnerdatepicker/DatePickerDialog", DoNotGenerateAcw=true)]
	public class DatePickerDialog : global::Android.App.AlertDialog
	{
		protected DatePickerDialog (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/interface[@name='DatePickerDialog.OnDateSetListener']"
		[Register ("com/tsongkha/spinnerdatepicker/DatePickerDialog$OnDateSetListener", "", "Com.Tsongkha.Spinnerdatepicker.DatePickerDialog/IOnDateSetListenerInvoker")]
		public interface IOnDateSetListener : global::Android.Runtime.IJavaObject
		{
			/// <summary>
			/// Called with the picker and three ints, matching the
			/// (Lcom/tsongkha/spinnerdatepicker/DatePicker;III)V signature; the invoker is looked
			/// up in the ExpirationDatePickerDialog assembly.
			/// </summary>
			[Register ("onDateSet", "(Lcom/tsongkha/spinnerdatepicker/DatePicker;III)V", "GetOnDateSet_Lcom_tsongkha_spinnerdatepicker_DatePicker_IIIHandler:Com.Tsongkha.Spinnerdatepicker.DatePickerDialog/IOnDateSetListenerInvoker, ExpirationDatePickerDialog")]
			void OnDateSet (global::Com.Tsongkha.Spinnerdatepicker.DatePicker p0, int p1, int p2, int p3);
		}
	}
}
