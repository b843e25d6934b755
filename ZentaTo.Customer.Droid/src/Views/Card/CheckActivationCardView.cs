/*
 * An Android screen, locked to portrait, shows one card's number, alias, holder, status and
 * explanation text from its view model. It wires three buttons to the view model's activate, back
 * and delete commands. OnCreate looks up the views, writes the status and explanation once, then
 * builds an MvvmCross binding set that keeps the text and colours in sync with the view model.
 */
using Android.Widget;
using ZentaTo.Customer.Core.ViewModel.Cards;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.Views;
using Android.App;
using MvvmCross.Binding.BindingContext;
using FFImageLoading;
using FFImageLoading.Cross;
using Android.Views;
using Android.OS;
using FFImageLoading.Transformations;
using ZentaTo.Customer.Core;
using Android.Content.PM;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Droid.Views.Abstract;
using Android.Content;
using FFImageLoading.Base;
using ZentaTo.Customer.Droid.Helper;
using M = Android.Text.Method;

namespace ZentaTo.Customer.Droid.Views.Card
{
    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class CheckActivationCardView : BaseView<CheckActivationCardViewModel>
    {
        protected override int LayoutId => Resource.Layout.view_check_activation_card_view;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            #region Initialization

            MvxCachedImageView BackgroundImageView = FindViewById<MvxCachedImageView>(Resource.Id.BackgroundImageView);
            TextView StatusTextView = FindViewById<TextView>(Resource.Id.StatusTextView);
            TextView PanTextView = FindViewById<TextView>(Resource.Id.PanTextView);
            TextView AliasTextView = FindViewById<TextView>(Resource.Id.AliasTextView);
            TextView HolderTextView = FindViewById<TextView>(Resource.Id.HolderTextView);
            TextView ExplanationTextView = FindViewById<TextView>(Resource.Id.ExplanationTextView);

            Button ActivateCardButton = FindViewById<Button>(Resource.Id.ActivateButton);
            Button BackButton = FindViewById<Button>(Resource.Id.BackButton);
            Button DeleteButton = FindViewById<Button>(Resource.Id.DeleteButton);

            #endregion


            #region Binding

            // The explanation is converted with ToHtml and assigned only here, so later changes to
            // ExplanationTextString do not reach the screen.
            StatusTextView.Text = ViewModel.CardStatusString;
            ExplanationTextView.TextFormatted = ViewModel.ExplanationTextString.ToHtml();

            var set = this.CreateBindingSet<CheckActivationCardView, CheckActivationCardViewModel>();
            set.Bind(PanTextView).To(vm => vm.Pan);
            set.Bind(AliasTextView).To(vm => vm.Alias);
            set.Bind(HolderTextView).To(vm => vm.Holder);
            // The status text is also bound, so it follows later changes to CardStatusString after
            // the one-time assignment above.
            set.Bind(StatusTextView).For(nameof(StatusTextView.Text)).To(vm => vm.CardStatusString);

            // The "RGBA" value converter turns the view model's Color into a value for the
            // TextColor property.
            set.Bind(PanTextView).For("TextColor").To(vm => vm.Color).WithConversion("RGBA");
            set.Bind(AliasTextView).For("TextColor").To(vm => vm.Color).WithConversion("RGBA");
            set.Bind(HolderTextView).For("TextColor").To(vm => vm.Color).WithConversion("RGBA");

            // With no For target, a button binding goes to its click, which runs the command.
            set.Bind(ActivateCardButton).To(vm => vm.ActivateCardCommand);
            set.Bind(BackButton).To(vm => vm.BackCommand);
            set.Bind(DeleteButton).To(vm => vm.DeleteCardCommand);

            // None of the bindings declared in this set take effect until Apply is called.
            set.Apply();

            #endregion
        }
    }
}
