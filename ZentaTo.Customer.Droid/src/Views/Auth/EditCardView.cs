/*
 * Android activity, locked to portrait, for viewing and editing a saved payment card through an
 * EditCardViewModel. OnCreate looks up the layout's views and copies hint and label text from the
 * view model once. It then binds card fields, enabled state, header colours, the bank image, the
 * status badge and the save, cancel and delete commands in a single MvvmCross binding set. That
 * set only takes effect when Apply runs at the end.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using Google.Android.Material.TextField;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Customer.Droid.Views.Abstract;


namespace ZentaTo.Customer.Droid.Views.Auth
{

    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EditCardView : BaseCardView<EditCardViewModel>
    {
        private MvxCachedImageView _imgBank;
        protected override int LayoutId => Resource.Layout.activity_edit_card;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            // Runs before any view lookup or ViewModel read below.
            base.OnCreate(savedInstanceState);

            var header = FindViewById<RelativeLayout>(Resource.Id.rlHeaderEditCard);
            var tarjetImg = FindViewById<ImageView>(Resource.Id.ivTop);
            var statusImg = FindViewById<ImageView>(Resource.Id.ivStatusEdit);
            var imgDefaultCardEdit = FindViewById<MvxCachedImageView>(Resource.Id.imgDefaultCardEdit);
            var tiAlias = FindViewById<TextInputLayout>(Resource.Id.tiAliasEdit);
            var tiCardHolder = FindViewById<TextInputLayout>(Resource.Id.tiCardHolderEdit);
            var tiCVV = FindViewById<TextInputLayout>(Resource.Id.tiCVVEdit);
            var tiExpirationDate = FindViewById<TextInputLayout>(Resource.Id.tiExpirationDateEdit);
            var tvCardNumberEdit = FindViewById<TextView>(Resource.Id.tvCardNumberEdit);
            var etAlias = FindViewById<EditText>(Resource.Id.edt_alias);
            var edtCardHolder = FindViewById<EditText>(Resource.Id.edtCardHolder);
            var edtExpirationDate = FindViewById<EditText>(Resource.Id.etExpirationDateEdit);
            var etCVV = FindViewById<EditText>(Resource.Id.etCVVEdit);
            var btnSave = FindViewById<Button>(Resource.Id.btnSave);
            var btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            var btnDelete = FindViewById<Button>(Resource.Id.btnDelete);
            var ivBank= FindViewById<ImageView>(Resource.Id.ivBank);
            // Same resource id as ivBank, typed as MvxCachedImageView so its ImagePath can be
            // bound; both variables refer to one view.
            _imgBank = FindViewById<MvxCachedImageView>(Resource.Id.ivBank);
            var tvStatus = FindViewById<TextView>(Resource.Id.tvStatusEdit);
            var tvDefaultLabel = FindViewById<TextView>(Resource.Id.tvDefaultLabelEdit);
            var lyBottonHeader = FindViewById<LinearLayout>(Resource.Id.tiR761);
            var swButtonPayDefault = FindViewById<Switch>(Resource.Id.swButtonPayDefault);

            ivBank.Visibility = ViewStates.Gone;
            _imgBank.Visibility = ViewStates.Visible;

            // These texts are assigned once rather than bound, so later changes to these
            // view-model strings do not reach the views.
            tiAlias.Hint = ViewModel.AliasString;
            tiCardHolder.Hint = ViewModel.HolderString;
            tiCVV.Hint = ViewModel.CVVString;
            tiExpirationDate.Hint = ViewModel.ExpirationDateString;
            btnSave.Text = ViewModel.SaveString;
            btnCancel.Text = ViewModel.CancelText;
            tvDefaultLabel.Text = ViewModel.SetAsDefaultString;

            
            var set =  this.CreateBindingSet<EditCardView, EditCardViewModel>();
            set.Bind(tvCardNumberEdit).To(vm => vm.Pan);
            set.Bind(etAlias).To(vm => vm.Alias);
            // EnabledEdit drives the alias, holder, expiry, switch and save button together; the
            // CVV field has no Enabled binding and stays editable.
            set.Bind(etAlias).For(v => v.Enabled).To(vm => vm.EnabledEdit);
            set.Bind(edtCardHolder).To(vm => vm.CardHolder);
            set.Bind(edtCardHolder).For(v => v.Enabled).To(vm => vm.EnabledEdit);
            set.Bind(edtExpirationDate).To(vm => vm.ExpirationDate);
            set.Bind(edtExpirationDate).For(v => v.Enabled).To(vm => vm.EnabledEdit);
            // Tapping the expiry field runs SelectExpirationDateComand in addition to its text
            // binding.
            set.Bind(edtExpirationDate).For("Click").To(vm => vm.SelectExpirationDateComand);
            set.Bind(etCVV).To(vm => vm.Cvv);
            // HeaderColor feeds both the card image tint, without conversion, and the header
            // background, through the NativeColor converter.
            set.Bind(tarjetImg).For("VectorColor").To(vm => vm.HeaderColor);
            set.Bind(header).For("BackgroundColor").To(vm => vm.HeaderColor).WithConversion("NativeColor", null);
            set.Bind(tvStatus).For("TextColor").To(vm => vm.TextColor).WithConversion("NativeColor", null);
            set.Bind(_imgBank).For(v => v.ImagePath).To(vm => vm.BankImage);
            // Once Apply runs, VisibleBank through the Visibility converter sets the image's
            // visibility, replacing the Visible value set above.
            set.Bind(_imgBank).For(v => v.Visibility).To(vm => vm.VisibleBank).WithConversion("Visibility", null);
            set.Bind(btnSave).To(vm => vm.EditCardCommand);
            set.Bind(btnSave).For(v => v.Enabled).To(vm => vm.EnabledEdit);
            set.Bind(btnCancel).To(vm => vm.CloseViewCommand);
            // The delete command always receives false as its parameter.
            set.Bind(btnDelete).To(vm => vm.DeleteCardCommand).CommandParameter(false);
            // A StatusId of 3 shows tag_balance_block_h, and every other value falls back to
            // tag_limit_balance_h; for example, 1 gives the limit-balance tag.
            set.Bind(statusImg).For("DrawableId").To(vm => vm.StatusId).WithDictionaryConversion(new Dictionary<int, int>{ { 3, Resource.Drawable.tag_balance_block_h } }, Resource.Drawable.tag_limit_balance_h);
            set.Bind(tvStatus).To(vm => vm.Status);
            // DefaultVisibility shows or hides the row holding the default-card switch.
            set.Bind(lyBottonHeader).For(v => v.Visibility).To(vm => vm.DefaultVisibility).WithConversion("Visibility", null);
            set.Bind(swButtonPayDefault).For(v => v.Checked).To(vm => vm.IsDefault);
            set.Bind(swButtonPayDefault).For(v => v.Enabled).To(vm => vm.EnabledEdit);

            // No binding in the set is active until Apply is called.
            set.Apply();
        }

        protected override void OnDestroy()
        {
            // Only forwards to the base implementation; no extra teardown happens here.
            base.OnDestroy();
        }

    }
}
