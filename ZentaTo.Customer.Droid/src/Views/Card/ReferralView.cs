/*
 * Displays the referral screen as a portrait Android activity backed by ReferralViewModel. On
 * creation it looks up the screen's widgets, then binds them through one MvvmCross binding set.
 * Four text views show the currency, the symbol and the amount split into integer and decimal
 * parts. Taps on the back image, the terms text and four share buttons invoke view-model commands,
 * and the set is applied only after every binding is declared.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Google.Android.Material.FloatingActionButton;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.Referral;
using ZentaTo.Customer.Droid.Views.Abstract;
using ZentaTo.Customer.Droid.Views.MainMenu;

namespace ZentaTo.Customer.Droid.Views.Card
{
    /// <summary>
    /// MvvmCross presents ReferralViewModel by starting this activity, and ParentActivity makes
    /// MyAccountView the target of Android's up navigation.
    /// </summary>
    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, ParentActivity =
        typeof(MyAccountView))]
    public class ReferralView : BaseView<ReferralViewModel>
    {
        protected override int LayoutId => Resource.Layout.referral_view;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // FindViewById only finds widgets once the activity's content view is set, so the base
            // call comes before the lookups.
            base.OnCreate(savedInstanceState);
            
            var btnBack = FindViewById<ImageView>(Resource.Id.ivDetailBack);
            var tvCurrency = FindViewById<TextView>(Resource.Id.tvCurrency);
            var tvSymbol = FindViewById<TextView>(Resource.Id.tvSymbol);
            var tvAmountDec = FindViewById<TextView>(Resource.Id.tvAmountDec);
            var tvAmountInt = FindViewById<TextView>(Resource.Id.tvAmountInt);
            var tvViewTerms = FindViewById<TextView>(Resource.Id.tvViewTerms);
            var btnShareLink = FindViewById<FloatingActionButton>(Resource.Id.fabReferralShareLink);
            var btnFacebook = FindViewById<FloatingActionButton>(Resource.Id.fabReferralFacebook);
            var btnInstagram = FindViewById<FloatingActionButton>(Resource.Id.fabReferralInstagram);
            var btnTwitter = FindViewById<FloatingActionButton>(Resource.Id.fabReferralTwitter);
            
            var set = this.CreateBindingSet<ReferralView, ReferralViewModel>();
            set.Bind(btnBack).For("Click").To(viewModel => viewModel.BackCommand);
            set.Bind(tvCurrency).To(viewModel => viewModel.Currency);
            set.Bind(tvSymbol).To(viewModel => viewModel.Symbol);
            set.Bind(tvAmountDec).To(viewModel => viewModel.AmountDec);
            set.Bind(tvAmountInt).To(viewModel => viewModel.AmountInt);
            set.Bind(tvViewTerms).For("Click")
                .To(viewModel => viewModel.ViewTermsCommands);
            // All four share buttons call the same ShareAppLinkCommand, and only the SocialNetwork
            // parameter differs, with All used for the generic share link.
            set.Bind(btnShareLink).For("Click").To(viewModel => viewModel.ShareAppLinkCommand)
                .CommandParameter(SocialNetwork.All);
            set.Bind(btnFacebook).For("Click").To(viewModel => viewModel.ShareAppLinkCommand)
                .CommandParameter(SocialNetwork.Facebook);
            set.Bind(btnInstagram).For("Click").To(viewModel => viewModel.ShareAppLinkCommand)
                .CommandParameter(SocialNetwork.Instagram);
            set.Bind(btnTwitter).For("Click").To(viewModel => viewModel.ShareAppLinkCommand)
                .CommandParameter(SocialNetwork.Twitter);
            // The bindings declared on the set take effect only when Apply is called.
            set.Apply();
        }
    }
}
