using Android.Runtime;

namespace Com.Tsongkha.Spinnerdatepicker
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/interface[@name='OnDateChangedListener']"
	[Register("com/tsongkha/spinnerdatepicker/OnDateChangedListener", "", "Com.Tsongkha.Spinnerdatepicker.IOnDateChangedListenerInvoker")]
	public interface IOnDateChangedListener : global::Android.Runtime.IJavaObject
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tsongkha.spinnerdatepicker']/interface[@name='OnDateChangedListener']/method[@name='onDateChanged' and count(parameter)=4 and parameter[1][@type='com.tsongkha.spinnerdatepicker.DatePicker'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
		[global::Android.Runtime.Register("onDateChanged", "(Lcom/tsongkha/spinnerdatepicker/DatePicker;III)V", "GetOnDateChanged_Lcom_tsongkha_spinnerdatepicker_DatePicker_IIIHandler:Com.Tsongkha.Spinnerdatepicker.IOnDateChangedListenerInvoker, ExpirationDatePickerDialog")]
		void OnDateChanged (global::Com.Tsongkha.Spinnerdatepicker.DatePicker p0, int p1, int p2, int p3);

	}

}
