/*
 * Connects the cards list screen to its view model, CardsViewModel. OnCreateView gets the inflated
 * view from the base fragment and looks up its child views by resource id. It sets up the list and
 * binds refresh, list items, commands and visibility to view model properties in one binding set,
 * which takes effect when applied. Afterwards it adds one click handler by hand.
 */
using MvvmCross.Binding.BindingContext;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
	[global::Android.Runtime.Register ("CardsListFragment")]
	public class CardsListFragment : global::ZentaTo.Customer.Droid.Views.Fragment.TabBaseFragment <global::ZentaTo.Customer.Core.ViewModel.Cards.CardsViewModel>
	{
		/// <summary>
		/// Returns the layout resource whose child views OnCreateView then looks up by id.
		/// </summary>
		protected override int Layout {
			get {
				return Resource.Layout.CardsListFragment;
			}
		}

		public override global::Android.Views.View OnCreateView (global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
		{
			global::Android.Views.View view = base.OnCreateView (inflater, container, savedInstanceState);

			var recycler = view.FindViewById<MvvmCross.DroidX.MvxSwipeRefreshLayout> (Resource.Id.recycler);
			var recyclerView = view.FindViewById<global::MvvmCross.DroidX.RecyclerView.MvxRecyclerView> (Resource.Id.recyclerview);
			var scanCardButton = view.FindViewById<global::Android.Widget.Button> (Resource.Id.scan_card_button);
			var addCardButton = view.FindViewById<global::Android.Widget.Button> (Resource.Id.add_card_button);
			var giftCardsButton = view.FindViewById<global::Android.Widget.Button> (Resource.Id.gift_cards_button);
			var myCardTextView = view.FindViewById<global::Android.Widget.TextView> (Resource.Id.my_card_text);
			var myCardDivider = view.FindViewById<global::Android.Views.View> (Resource.Id.my_card_divider);
			var giftCardsDivider = view.FindViewById<global::Android.Views.View> (Resource.Id.gift_card_divider);
			var giftCardTextView = view.FindViewById<global::Android.Widget.TextView> (Resource.Id.gift_card_text);
			var logoView = view.FindViewById<global::Android.Widget.ImageView> (Resource.Id.image_logo);
			var giftCardMoreButton = view.FindViewById<global::Android.Widget.Button> (Resource.Id.gift_card_more_button);
			var giftCardSeeMoreButton = view.FindViewById<global::Android.Widget.Button> (Resource.Id.gift_card_see_more_button);
			var giftCardView = view.FindViewById<global::Android.Widget.LinearLayout> (Resource.Id.gift_card_view);
			var haveDataView = view.FindViewById<global::Android.Views.View> (Resource.Id.have_data_view);
			// The list is configured only when the layout contains it. Fixed size, a guarded
			// linear layout manager and the item_transaction row template are set before any items
			// are bound.
			if (recyclerView != null) {
				recyclerView.HasFixedSize = true;
				recyclerView.SetLayoutManager (new MvvmCross.DroidX.RecyclerView.MvxGuardedLinearLayoutManager (Activity));
				recyclerView.ItemTemplateId = Resource.Layout.item_transaction;
			}

			var set = this.CreateBindingSet <CardsListFragment, global::ZentaTo.Customer.Core.ViewModel.Cards.CardsViewModel> ();
			set.Bind (recycler).For (v => v.Refreshing).To (vm => vm.IsRefreshing);
			// The CommandParameter converter passes true as the refresh command's parameter when
			// the pull-to-refresh gesture fires.
			set.Bind (recycler).For (v => v.RefreshCommand).To (vm => vm.RefreshCommand).WithConversion ("CommandParameter", true);
			set.Bind (recyclerView).For (v => v.ItemsSource).To (vm => vm.Elements);
			set.Bind (recyclerView).For (v => v.ItemClick).To (vm => vm.NavigateCommand);
			// A tap on a row runs NavigateCommand and a long press runs DeleteCommand.
			set.Bind (recyclerView).For (v => v.ItemLongClick).To (vm => vm.DeleteCommand);
			set.Bind (scanCardButton).To (vm => vm.ScanCardCommand);
			set.Bind (addCardButton).To (vm => vm.AddCardCommand);
			// The more button, logo and gift card text all follow MoreGiftCardVisibility, so they
			// show and hide together.
			set.Bind (giftCardMoreButton).For (v => v.Visibility).To (vm => vm.MoreGiftCardVisibility).WithConversion ("Visibility");
			set.Bind (logoView).For (v => v.Visibility).To (vm => vm.MoreGiftCardVisibility).WithConversion ("Visibility");
			set.Bind (giftCardTextView).For (v => v.Visibility).To (vm => vm.MoreGiftCardVisibility).WithConversion ("Visibility");
			set.Bind (giftCardsButton).To (vm => vm.GiftCardsCommand);
			// The Visibility converter turns the Cards and GiftCards values into divider
			// visibility.
			set.Bind (myCardDivider).For (v => v.Visibility).To (vm => vm.Cards).WithConversion ("Visibility");
			set.Bind (giftCardsDivider).For (v => v.Visibility).To (vm => vm.GiftCards).WithConversion ("Visibility");
			set.Bind (myCardTextView).To (vm => vm.MyCardText);
			set.Bind (giftCardSeeMoreButton).For (v => v.Visibility).To (vm => vm.ViewMoreGiftCards).WithConversion ("Visibility");
			set.Bind (giftCardView).For (v => v.Visibility).To (vm => vm.ViewMoreGiftCards).WithConversion ("Visibility");
			set.Bind (giftCardSeeMoreButton).To (vm => vm.MoreGiftCardsCommand);
			// The list and the have_data_view panel follow two separate properties,
			// HaveDataVisibility and EmptyVisibility.
			set.Bind (recyclerView).For (v => v.Visibility).To (vm => vm.HaveDataVisibility).WithConversion ("Visibility");
			set.Bind (haveDataView).For (v => v.Visibility).To (vm => vm.EmptyVisibility).WithConversion ("Visibility");
			// None of the bindings above take effect until Apply runs, so every Bind call must
			// come before it.
			set.Apply ();

			// The more button has a hand-written click handler that runs GiftCardsCommand, the
			// same command bound to the gift cards button.
			giftCardMoreButton.Click += (se, ev) => ViewModel.GiftCardsCommand.Execute();
			return view;
		}
	}
}
