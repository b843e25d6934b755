// Stand-in for Acr.UserDialogs' Android dialog fragments (not served for net10.0): the base of a dialog fragment built
// from a dialog config. Its dialog comes from CreateDialog(Config), gets SetDialogDefaults, and the back key
// (KeyPress) closes it when the fragment is cancelable.
using Android.App;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;

namespace Acr.UserDialogs.Fragments
{
    public abstract class AbstractAppCompatDialogFragment<T> : AppCompatDialogFragment where T : class
    {
        public T Config { get; set; }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = CreateDialog(Config);
            SetDialogDefaults(dialog);
            return dialog;
        }

        protected virtual void SetDialogDefaults(Dialog dialog)
        {
            dialog.KeyPress += OnKeyPress;
        }

        protected virtual void OnKeyPress(object sender, DialogKeyEventArgs args)
        {
            if (args.KeyCode != Keycode.Back)
            {
                return;
            }
            args.Handled = true;
            if (Cancelable)
            {
                Dismiss();
            }
        }

        protected abstract Dialog CreateDialog(T config);
    }
}
