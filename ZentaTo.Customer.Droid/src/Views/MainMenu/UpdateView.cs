/*
 * Portrait screen showing a bound message and a feature list rendered as HTML. Its two buttons get
 * their commands, visibility and label from UpdateViewModel. All bindings are collected in one set
 * and applied at the end of OnCreate.
 */
namespace ZentaTo.Customer.Droid.Views.MainMenu
{
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Presenters.Attributes;
    using ZentaTo.Customer.Core.ViewModel;
    using ZentaTo.Customer.Droid.Helper;
    using ZentaTo.Customer.Droid.Views.Abstract;

    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class UpdateView : BaseView<UpdateViewModel>
    {
        protected override int LayoutId => Resource.Layout.layoutUpdate;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            TextView tvMessage = FindViewById<TextView>(Resource.Id.tvMessage);
            TextView tvFeatures = FindViewById<TextView>(Resource.Id.tvFeatures);
            Button btnYes = FindViewById<Button>(Resource.Id.btnYes);
            Button btnNo = FindViewById<Button>(Resource.Id.btnNo);

            // Features is converted with ToHtml and assigned once rather than bound, so it is read
            // only at creation.
            tvFeatures.TextFormatted = ViewModel.Features.ToHtml();

            MvxFluentBindingDescriptionSet<UpdateView, UpdateViewModel> set = this.CreateBindingSet<UpdateView, UpdateViewModel>();

            set.Bind(tvMessage).To(vm => vm.Message);
            set.Bind(btnYes).To(vm => vm.NoCommand);

            set.Bind(btnYes)
                .For(v => v.Visibility)
                .To(vm => vm.NoButtonVisibility)
                .WithConversion("Visibility");

            set.Bind(btnNo).To(vm => vm.YesCommand);

            // The button's label comes from ButtonText, replacing the layout's own text.
            set.Bind(btnNo).For(v => v.Text).To(vm => vm.ButtonText);

            set.Apply();
        }
    }
}
