/*
 * Shows a denied card, reading its text strings from the view model once and then binding colours,
 * the bank logo, the call-bank controls and every button to the view model. All lookups and
 * bindings happen in OnCreate after the base setup. The bindings are collected in one set and take
 * effect together when set.Apply runs at the end.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.Auth
{
    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DeniedCardView : BaseCardView<DeniedCardViewModel>
    {
        protected override int LayoutId => Resource.Layout.denied_card_view;

        /// <summary>
        /// This is the only view kept as a field; both its image path and its visibility are bound
        /// below.
        /// </summary>
        private FFImageLoading.Cross.MvxCachedImageView _imgBank;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var content = FindViewById<RelativeLayout>(Resource.Id.content);
            var imgCard = FindViewById<ImageView>(Resource.Id.imgCard);
            _imgBank = FindViewById<FFImageLoading.Cross.MvxCachedImageView>(Resource.Id.imgBank);
            var message = FindViewById<TextView>(Resource.Id.txtMessage);
            var backImageView = FindViewById<ImageView>(Resource.Id.backImageView);
            var btnOK = FindViewById<Button>(Resource.Id.btnOk);
            var btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            var btnReenter = FindViewById<Button>(Resource.Id.btnReenter);
            // This looks up the same id as message, so the Message binding below writes into the
            // same TextView whose text is assigned from DeniedString.
            var txtMessage = FindViewById<TextView>(Resource.Id.txtMessage);
            var txtReenter = FindViewById<TextView>(Resource.Id.txtReenter);
            var btnDelete = FindViewById<Button>(Resource.Id.btnDelete);
            var btnEditCard = FindViewById<Button>(Resource.Id.btnEditCard);
            var containerDenied = FindViewById<LinearLayout>(Resource.Id.containerDenied);

            // These strings are copied once at creation, so unlike the bound properties they do
            // not follow later changes in the view model.
            message.Text = ViewModel.DeniedString;
            txtReenter.Text = ViewModel.ReenterDataString;

            btnCancel.Text = ViewModel.CancelText;
            backImageView.SetImageResource(Resource.Drawable.ic_action_bar_card_back);
            // This state holds only until Apply; after that, VisibleBank through the Visibility
            // converter decides it.
            _imgBank.Visibility = ViewStates.Visible;

            var set = this.CreateBindingSet<
            DeniedCardView,
            DeniedCardViewModel>();

            set.Bind(imgCard)
                .For("VectorColor")
                .To(vm => vm.HeaderColor);

            // HeaderColor feeds both the card icon tint and this background. Only the background
            // goes through NativeColor; the icon binding passes the value unconverted.
            set.Bind(content)
                .For("BackgroundColor")
                .To(vm => vm.HeaderColor)
                .WithConversion("NativeColor", null);

            set.Bind(message)
                .For("TextColor")
                .To(vm => vm.TextColor)
                .WithConversion("NativeColor", null);

            set.Bind(_imgBank)
                .For(v => v.ImagePath)
                .To(vm => vm.BankImage);

            set.Bind(_imgBank)
                .For(v => v.Visibility)
                .To(vm => vm.VisibleBank)
                .WithConversion("Visibility", null);

            // CallBank drives both the OK button and the denied container, so they show and hide
            // together.
            set.Bind(btnOK)
                .For(v => v.Visibility)
                .To(vm => vm.CallBank)
                .WithConversion("Visibility", null);

            set.Bind(containerDenied)
                .For(v => v.Visibility)
                .To(vm => vm.CallBank)
                .WithConversion("Visibility", null);

            set.Bind(btnOK)
                .To(vm => vm.CallCommand);

            set.Bind(btnCancel)
                .To(vm => vm.CloseViewCommand);

            set.Bind(txtMessage)
                .To(vm => vm.Message);

            // DeleteCardCommand receives false as its parameter on every tap.
            set.Bind(btnDelete)
                .To(vm => vm.DeleteCardCommand)
                .CommandParameter(false);

            set.Bind(btnEditCard)
                .To(vm => vm.EditCardCommand);

            // The re-enter and edit-card buttons both run EditCardCommand.
            set.Bind(btnReenter)
                .To(vm => vm.EditCardCommand);

            // Every binding declared above takes effect here; a binding added to the set after
            // this call is not applied by it.
            set.Apply();
        }
    }
}
