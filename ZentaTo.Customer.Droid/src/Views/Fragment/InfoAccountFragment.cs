/*
 * Shows the account details and sends the account actions through MvvmCross bindings to the view
 * model. OnCreateView finds the text views and buttons, binds the phone number and user name into
 * text, binds each button and the edit label to a command, and then applies the set. OnDestroyView
 * releases the camera image reference.
 */
using Android.Graphics;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using ZentaTo.Customer.Core.ViewModel.Account;
using Android.Provider;
using Android.Content;
using Android.Net;
using Java.IO;
using Android.Database;
using Android.Graphics.Drawables;
using Android.Views;
using FFImageLoading;
using FFImageLoading.Transformations;
using ZentaTo.Customer.Core.Helpers;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    [Android.Runtime.Register("InfoAccountFragment")]
    public class InfoAccountFragment : TabBaseFragment<InfoAccountViewModel>
    {
        private ImageView _imgCamera;
        protected override int Layout => Resource.Layout.InfoAccountFragment;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            var txtPhoneNumber = view.FindViewById<TextView>(Resource.Id.textViewPhoneNumber);
            var txtUserName = view.FindViewById<TextView>(Resource.Id.txtEmail);
            var lblEdit = view.FindViewById<TextView>(Resource.Id.textEdit);
            var btnModificar = view.FindViewById<Button>(Resource.Id.btnPass);
            var btnTerminos = view.FindViewById<Button>(Resource.Id.btnTerm);
            var btnLogOut = view.FindViewById<Button>(Resource.Id.btnLogOut);
            _imgCamera = view.FindViewById<ImageView>(Resource.Id.imgCamera);

            var set = this.CreateBindingSet<InfoAccountFragment, InfoAccountViewModel>();
            set.Bind(txtPhoneNumber).To(vm => vm.PhoneNumberWithCode);
            set.Bind(txtUserName).To(vm => vm.UserName);
            // A TextView has no default command target, so the Click event is named here. The
            // buttons rely on their default binding.
            set.Bind(lblEdit).For("Click").To(vm => vm.EditCommand);
            set.Bind(btnModificar).To(vm => vm.ChagePasswordCommand);
            set.Bind(btnTerminos).To(vm => vm.TermsCommand);
            set.Bind(btnLogOut).To(vm => vm.LogoutCommand);
            // Nothing is bound until Apply runs, so this call must come after every Bind call.
            set.Apply();

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Cleared after the base teardown, so this fragment does not keep the destroyed view
            // alive.
            _imgCamera = null;
        }
    }
}
