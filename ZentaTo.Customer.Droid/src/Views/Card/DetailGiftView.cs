/*
 * Shows a gift card's details in a portrait-only activity presented by MvvmCross. OnCreate looks
 * up the layout's views and copies four hint strings and the close button label from
 * DetailGiftViewModel once. It then binds the text fields, colors, status icon and the close and
 * delete commands in one binding set. The alias, holder, expiration and balance fields share the
 * EnabledEdit flag, so one view-model value switches all four between read-only and editable.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.Card
{
    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DetailGiftView : BaseCardView<DetailGiftViewModel>
    {
        protected override int LayoutId => Resource.Layout.DetailGiftView;
        public object _token { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var cvCard = FindViewById<ImageView>(Resource.Id.cvCard);
            var ivType = FindViewById<ImageView>(Resource.Id.ivType);

            var ivGift = FindViewById<MvxCachedImageView>(Resource.Id.ivGift);

            var tilName = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.tilName);
            var tilBalance = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.tilBalance);
            var tilExpirationDate = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.tilExpirationDate);
            var tilTerms = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.tilTerms);

            var tvAlias = FindViewById<TextView>(Resource.Id.tvAlias);

            var etName = FindViewById<EditText>(Resource.Id.etName);
            var etExpirationDate = FindViewById<EditText>(Resource.Id.etExpirationDate);
            var etBalance = FindViewById<EditText>(Resource.Id.etBalance);
            var etTerms = FindViewById<EditText>(Resource.Id.etTerms);

            var btnClose = FindViewById<Button>(Resource.Id.btnClose);
            var btnDelete = FindViewById<Button>(Resource.Id.btnDelete);
            var tvStatus = FindViewById<TextView>(Resource.Id.tvStatus);

            // These hints and the close label are plain assignments read once here, so later
            // changes to the view model's strings will not reach the screen.
            tilTerms.Hint = ViewModel.TermsString;
            tilName.Hint = ViewModel.HolderString;
            tilBalance.Hint = ViewModel.BalanceString;
            tilExpirationDate.Hint = ViewModel.ExpirationDateString;
            (btnClose as TextView).Text = ViewModel.OkText;

            // Bindings added to this set take effect only when Apply is called at the end of
            // OnCreate.
            var bindingSet = this.CreateBindingSet<DetailGiftView, DetailGiftViewModel>();

            bindingSet.Bind(tvAlias).To(vm => vm.Alias);

            // Enabled on the alias, holder, expiration and balance views all follow EnabledEdit;
            // the terms field is not tied to that flag.
            bindingSet.Bind(tvAlias)
                      .For(v => v.Enabled).To(vm => vm.EnabledEdit);

            bindingSet.Bind(etName).To(vm => vm.CardHolder);

            bindingSet.Bind(etName).For(v => v.Enabled).To(vm => vm.EnabledEdit);


            bindingSet.Bind(etExpirationDate).To(vm => vm.ExpirationDate);

            bindingSet.Bind(etExpirationDate)
                      .For(v => v.Enabled).To(vm => vm.EnabledEdit);

            bindingSet.Bind(etBalance).To(vm => vm.Balance);

            bindingSet.Bind(etBalance)
                      .For(v => v.Enabled).To(vm => vm.EnabledEdit);

            // Terms goes through the named HtmlEditText target rather than the default text
            // binding.
            bindingSet.Bind(etTerms)
                      .For("HtmlEditText").To(vm => vm.Terms);

            bindingSet.Bind(cvCard).For("VectorColor").To(vm => vm.HeaderColor);

            // The status text takes its color from TextColor through the NativeColor converter,
            // while its text comes from Status below.
            bindingSet.Bind(tvStatus).For("TextColor").To(vm => vm.TextColor).WithConversion("NativeColor");

            bindingSet.Bind(btnClose)
                      .To(vm => vm.CloseViewCommand);

            // StatusId 3 maps to ic_tag_green, and any other value falls back to the same
            // drawable, so a StatusId of 1 also shows the green tag.
            bindingSet.Bind(ivType)
                      .For("DrawableId")
                      .To(vm => vm.StatusId)
                      .WithDictionaryConversion(new Dictionary<int, int>{
                                                    { 3, Resource.Drawable.ic_tag_green},
                                                }, Resource.Drawable.ic_tag_green);

            bindingSet.Bind(tvStatus)
                      .To(vm => vm.Status);

            // Each tap on delete runs DeleteCardCommand with true as its parameter.
            bindingSet.Bind(btnDelete)
                      .To(vm => vm.DeleteCardCommand).CommandParameter(true);

            bindingSet.Apply();

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
