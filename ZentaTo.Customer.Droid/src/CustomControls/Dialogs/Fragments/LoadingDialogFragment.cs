/*
 * Shows a loading dialog built by LoadingBuilder that the user cannot cancel: back presses and
 * outside touches do not dismiss it, and its window takes no focus, with the soft keyboard kept
 * hidden.
 */
using Acr.UserDialogs;
using Acr.UserDialogs.Fragments;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using ZentaTo.Customer.Droid.CustomControls.Dialogs.Builders;

namespace ZentaTo.Customer.Droid.CustomControls.Dialogs.Fragments
{
    public class LoadingDialogFragment : AbstractAppCompatDialogFragment<LoadingConfig>
    {
        protected override void OnKeyPress(object sender, DialogKeyEventArgs args)
        {
            base.OnKeyPress(sender, args);
        }

        protected override void SetDialogDefaults(Dialog dialog)
        {
            if (dialog != null)
            {
                dialog.Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
                dialog.SetCancelable(false);
                dialog.SetCanceledOnTouchOutside(false);

                // The handler is attached on each call with a non-null dialog, so calling this
                // twice on one dialog runs OnKeyPress twice per key.
                dialog.KeyPress += OnKeyPress;
                // NotFocusable keeps the window from taking key input focus.
                dialog.Window.SetFlags(WindowManagerFlags.NotFocusable, WindowManagerFlags.NotFocusable);
            }
        }

        protected override Dialog CreateDialog(LoadingConfig config)
        {
            return new LoadingBuilder().Build();
        }
    }
}
