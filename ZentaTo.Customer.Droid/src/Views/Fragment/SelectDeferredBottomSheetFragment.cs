/*
 * Shows a bottom sheet for choosing a deferred-payment option. It inflates its own layout and
 * shows the card logo from the image disk cache or from its URL. A radio group is bound to the
 * view model's Deferreds and SelectedDeferred. Every change of the selection runs
 * DeferPaymentCommand, so picking an option both records it and starts the payment step.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.Material;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.WeakSubscription;
using ZentaTo.Customer.Core.ViewModel.Transactions;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
	public class SelectDeferredBottomSheetFragment : MvxBottomSheetDialogFragment<DeferredSelectionViewModel>
	{
		public SelectDeferredBottomSheetFragment() { }

		protected SelectDeferredBottomSheetFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{

		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The base result is discarded. The returned view comes from BindingInflate, so
			// bindings declared in the layout attach to this fragment's view model.
			base.OnCreateView(inflater, container, savedInstanceState);

			View view = this.BindingInflate(Resource.Layout.fragment_bottom_squared_selection, null);

			ImageView CardLogoImageView = view.FindViewById<ImageView>(Resource.Id.CardLogoImageView);
			ImageView BackImageView = view.FindViewById<ImageView>(Resource.Id.BackImageView);
			MvxRadioGroup SelectMenuRadioGroup = view.FindViewById<MvxRadioGroup>(Resource.Id.SelectMenuRadioGroup);

			// The template is set before the bindings apply, so items from Deferreds are drawn
			// with this layout.
			SelectMenuRadioGroup.ItemTemplateId = Resource.Layout.item_squared_selection;

			// The cache key is the MD5 of the card image URL, and the path lookup blocks until it
			// finishes. A non-empty path means the image is already on disk; otherwise it is
			// loaded from the URL.
			var key = FFImageLoading.ImageService.Instance.Config.MD5Helper.MD5(ViewModel.CardImage);
			var path = FFImageLoading.ImageService.Instance.Config.DiskCache.GetFilePathAsync(key).GetAwaiter().GetResult();

			if (!string.IsNullOrEmpty(path))
			{
				ImageService.Instance.LoadFile(path).Into(CardLogoImageView);
			}
			else
			{
				ImageService.Instance.LoadUrl(ViewModel.CardImage).Into(CardLogoImageView);
			}

			var set = CreateBindingSet<SelectDeferredBottomSheetFragment, DeferredSelectionViewModel>();
			set.Bind(BackImageView).For("Click").To(vm => vm.BackCommand);

			set.Bind(SelectMenuRadioGroup).For(v => v.ItemsSource).To(vm => vm.Deferreds);
			set.Bind(SelectMenuRadioGroup).For("SelectedItem").To(vm => vm.SelectedDeferred);
			set.Apply();

			// Fires on every change of SelectedDeferred, including one pushed by the radio group
			// binding, so choosing an item at once runs DeferPaymentCommand.
			ViewModel.WeakSubscribe(() => ViewModel.SelectedDeferred, (sender, args) =>
			{
				ViewModel.DeferPaymentCommand.Execute();
			});

			return view;
		}
	}
}
