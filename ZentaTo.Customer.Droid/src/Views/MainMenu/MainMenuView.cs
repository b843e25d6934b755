/*
 * Android activity for the main menu, which shows either a swipeable stack of payment cards or a
 * paged set of wallets, depending on the view model's CheckWallet flag. OnCreate wires the views
 * to MainMenuViewModel through an MvvmCross binding set, watches AnullEnabled and CheckWallet,
 * subscribes to AmountMessenger and then runs SearchStoreOrCustomerCommand. The view model sends
 * card and wallet lists through Interaction, and OnInteractionRequested builds the card stack or
 * wallet pager from them on the UI thread. Both share the bottom dot strip and the _index count.
 * Swipes, page changes and taps report the chosen card or wallet back to the view model, and
 * amount messages rewrite the amounts on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.ViewPager.Widget;
using Com.Zentato.Cardstacklib.Cardstack;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.ViewModel.Abstract.MainMenu;
using ZentaTo.Customer.Droid.Adapters;
using ZentaTo.Customer.Droid.Helper;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.MainMenu
{
	/// <summary>
	/// SingleTop sends a new intent for an instance already on top to that instance instead of
	/// creating another. The DEFAULT and BROWSABLE categories let the purchase action start this
	/// activity from a link.
	/// </summary>
	[Activity(Label = "",
		ScreenOrientation = ScreenOrientation.Portrait,
		LaunchMode = LaunchMode.SingleTop,
		Theme = "@style/AppTheme")]
	[IntentFilter(new[] { "zentaTo_Android.ZentaTo_Android.Purchase" }, Categories = new[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" })]
	public class MainMenuView : BaseNavigationView<MainMenuViewModel>, CardStack.ICardEventListener, IMvxOverridePresentationAttribute
	{

		#region Fields

		// Created on the first card list in InitCardComponent and null until then, so every
		// handler that touches it checks for null first.
		private CardStack _cardStack;
		// Replaced by a new adapter each time a non-empty card list arrives.
		private CardsDataAdapter _cardAdapter;

		// Page-indicator strip shared by cards and wallets and rebuilt by AddBottomDots.
		private LinearLayout _dotLayout;
		// Item count of whichever list, cards or wallets, was built last. Discarded uses it to
		// wrap the card index.
		private int _index;

		// The view model pushes a tuple of cards and wallets through this, and either item may be
		// null.
		private IMvxInteraction<Tuple<List<CardModel>, List<WalletModel>>> _interaction;
		public IMvxInteraction<Tuple<List<CardModel>, List<WalletModel>>> Interaction { get => _interaction;

			set
			{
				// The handler is removed from the previous interaction first, so only the current
				// one can trigger OnInteractionRequested.
				if (_interaction != null)
				{
					_interaction.Requested -= OnInteractionRequested;
				}

				_interaction = value;
				_interaction.Requested += OnInteractionRequested;
			}
		}

		#endregion
		#region Properties
		protected override int ContentViewId => Resource.Layout.mainMenu;
		protected override int NavigationMenuItemId => Resource.Id.ampMainp;

		// These tokens are kept in fields so the weak property subscriptions stay alive with the
		// activity.
		private MvxNamedNotifyPropertyChangedEventSubscription<bool> _tokenAnullEnabled;
		private MvxNamedNotifyPropertyChangedEventSubscription<bool> _tokenWalletEnabled;
		// AmountMessenger subscription, tagged with the class name so OnCreate can detect an
		// existing one.
		private MvxSubscriptionToken _token;
		// Found lazily in InitWalletData when the first wallet list arrives.
		private ViewPager _viewPager;
		#endregion

		#region Methods

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// True when the activity is being re-created from saved state.
			ViewModel.Restored = savedInstanceState != null;

			LinearLayout relativeNoInternet = FindViewById<LinearLayout>(Resource.Id.relativeNoInternet);

			ConstraintLayout loadCardsConstraintLayout = FindViewById<ConstraintLayout>(Resource.Id.loadCardsConstraintLayout);

			LinearLayout rlCard = FindViewById<LinearLayout>(Resource.Id.rlCard);
			_dotLayout = FindViewById<LinearLayout>(Resource.Id.bottomDots);

			Button btnAdd = FindViewById<Button>(Resource.Id.btnAddCards);
			Button btnPlease = FindViewById<Button>(Resource.Id.btnPleaseCard);

			FrameLayout cardItem = FindViewById<FrameLayout>(Resource.Id.card_view);
			SwitchCompat swCards = FindViewById<SwitchCompat>(Resource.Id.swCards);
			FrameLayout frameAdd = FindViewById<FrameLayout>(Resource.Id.frameAdd);
			ImageView imageView = FindViewById<ImageView>(Resource.Id.imgCenter);
			FrameLayout flWallets = FindViewById<FrameLayout>(Resource.Id.flWallets);
			FrameLayout frameInterval = FindViewById<FrameLayout>(Resource.Id.frameInterval);

			var tableLayoutSwitch = FindViewById<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(Resource.Id.clSwitch);

			var txtCapacityDigit = FindViewById<TextView>(Resource.Id.txtCapacityDigit);
			var txtSymbol = FindViewById<TextView>(Resource.Id.txtSymbol);
			var txtSuperor = FindViewById<TextView>(Resource.Id.txtSuperior);
			var txtCenter = FindViewById<TextView>(Resource.Id.txtCenter);

			var txtBalance = FindViewById<TextView>(Resource.Id.txtBalance);
			var txtCards = FindViewById<TextView>(Resource.Id.txtCards);

			var rlHome = FindViewById<ConstraintLayout>(Resource.Id.rlHome);

			txtSymbol.Text = Settings.Symbol;
			// Placeholder amount shown until real wallet data arrives.
			txtSuperor.Text = "0";
			txtCenter.Text = ".00";

			LinearLayout diferedPayment = FindViewById<LinearLayout>(Resource.Id.diferedPayment);
			TextView instantColor = FindViewById<TextView>(Resource.Id.textInstant);
			TextView diferedColor = FindViewById<TextView>(Resource.Id.textDiffered);
			View viewInstant = FindViewById<View>(Resource.Id.viewInstant);
			View viewDeferred = FindViewById<View>(Resource.Id.viewDeferred);

			btnAdd.Text = ViewModel.AddCardString;

			btnPlease.Text = ViewModel.PleaseAddCardString;

			instantColor.Text = ViewModel.InstantString;
			diferedColor.Text = ViewModel.DeferredString;
			txtCapacityDigit.Text = Settings.IsoCode;

			// None of these bindings take effect until set.Apply is called.
			var set = this.CreateBindingSet<MainMenuView, MainMenuViewModel>();

			// OneWay assigns the view model's interaction to Interaction, and its setter hooks
			// OnInteractionRequested.
			set.Bind(this).For(view => view.Interaction).To(viewModel => viewModel.Interaction).OneWay();

			set.Bind(this).For(view => view.InteractionExternal).To(viewModel => viewModel.InteractionExternal).OneWay();
			// Both this and rlCard follow HavePayMethodVisibility, one inverted, so exactly one of
			// the two is shown.
			set.Bind(relativeNoInternet)
			   .For("Visibility")
			   .To(vm => vm.HavePayMethodVisibility)
			   .WithConversion("InvertedVisibility");

			set.Bind(rlHome)
			   .For("Visibility")
			   .To(vm => vm.LoadingCardVisibilityChange)
			   .WithConversion("Visibility");

			set.Bind(rlCard)
			   .For("Visibility")
			   .To(vm => vm.HavePayMethodVisibility)
			   .WithConversion("Visibility");

			// Wallet icon when CheckWallet is true; the card icon otherwise and as the fallback.
			set.Bind(imageView)
			   .For("DrawableId")
			   .To(vm => vm.CheckWallet)
			   .WithDictionaryConversion(new Dictionary<bool, int>
			   {
				   {true, Resource.Drawable.ic_main_menu_wallet },
				   {false, Resource.Drawable.ic_main_menu_card }
			   }, Resource.Drawable.ic_main_menu_card);

			// The currency, symbol and amount views show only in wallet mode.
			set.Bind(txtCapacityDigit)
				.For("Visibility")
				.To(vm => vm.CheckWallet)
				.WithConversion("Visibility");

			set.Bind(txtSymbol)
				.For("Visibility")
				.To(vm => vm.CheckWallet)
				.WithConversion("Visibility");

			set.Bind(txtSuperor)
				.For("Visibility")
				.To(vm => vm.CheckWallet)
				.WithConversion("Visibility");

			set.Bind(txtCenter)
				.For("Visibility")
				.To(vm => vm.CheckWallet)
				.WithConversion("Visibility");

			set.Bind(btnPlease)
				.For(v => v.Text)
				.To(vm => vm.CheckWallet)
				.WithDictionaryConversion(new Dictionary<bool, string>
				{
				   {true, ViewModel.RechargeWalletString },
				   {false, ViewModel.AddCardString }
				}, ViewModel.AddCardString);

			// Both buttons run the same AddCardCommand, whatever their text says.
			set.Bind(btnPlease)
			.To(vm => vm.AddCardCommand);

			set.Bind(btnAdd)
			.To(vm => vm.AddCardCommand);

			set.Bind(btnAdd)
			.For("Visibility")
			.To(vm => vm.ShowButton)
			.WithConversion("Visibility");

			set.Bind(btnAdd)
			.For(v => v.Text)
			.To(vm => vm.CheckWallet)
			.WithDictionaryConversion(new Dictionary<bool, string>
			{
				{true, ViewModel.RechargeWalletString },
				{false, ViewModel.AddCardString }
			}, ViewModel.AddCardString);

			set.Bind(btnPlease)
				.For("Visibility")
				.To(vm => vm.ShowAddPayForm)
				.WithConversion("Visibility");

			set.Bind(diferedPayment)
				.For("Visibility")
				.To(vm => vm.DeferredVisibility)
				.WithConversion("Visibility");


			set.Bind(diferedPayment)
				.For("Click")
				.To(vm => vm.SelectDeferredCommand);

			// The switch is bound through its default binding property, so toggling it drives
			// CheckWallet.
			set.Bind(swCards)
				.To(vm => vm.CheckWallet);

			set.Bind(frameInterval)
			   .For("Visibility")
			   .To(vm => vm.CheckWallet)
			   .WithConversion("Visibility");

			// In wallet mode frameInterval shows and flWallets hides; in card mode it is the
			// reverse.
			set.Bind(flWallets)
			   .For("Visibility")
			   .To(vm => vm.CheckWallet)
			   .WithConversion("InvertedVisibility");

			set.Bind(tableLayoutSwitch)
			   .For("Visibility")
			   .To(vm => vm.ShowWallets)
			   .WithConversion("Visibility");

			// Both views use the same converter with parameters true and false, so it can tell the
			// instant view from the deferred one.
			set.Bind(viewInstant)
			.For(v => v.Background)
			.To(vm => vm.DeferredSelected)
			.WithConversion("DeferredToDrawable", true);

			set.Bind(viewDeferred)
			.For(v => v.Background)
			.To(vm => vm.DeferredSelected)
			.WithConversion("DeferredToDrawable", false);

			// The label for the inactive mode is dimmed to 0.6. Wallet mode gives balance 1 and
			// cards 0.6; card mode reverses this.
			set.Bind(txtBalance)
			   .For(v => v.Alpha)
			   .To(vm => vm.CheckWallet)
			   .WithDictionaryConversion(new Dictionary<bool, float>
			   {
				   {true, 1 },
				   {false, 0.6f }
			   }, 1);

			set.Bind(txtCards)
			   .For(v => v.Alpha)
			   .To(vm => vm.CheckWallet)
			   .WithDictionaryConversion(new Dictionary<bool, float>
			   {
				   {true, 0.6f },
				   {false, 1 }

			   }, 1);

			set.Apply();

			// The cast needs cardItem's parent to be a ConstraintLayout; the card area and the add
			// frame both take PaymentSize as their height.
			ConstraintLayout.LayoutParams parrr = (ConstraintLayout.LayoutParams)cardItem.LayoutParameters;
			parrr.Height = PaymentSize;
			cardItem.LayoutParameters = parrr;

			ConstraintLayout.LayoutParams params1 = (ConstraintLayout.LayoutParams)frameAdd.LayoutParameters;
			params1.Height = PaymentSize;
			frameAdd.LayoutParameters = params1;

			// While AnullEnabled is true, swiping is off, the card area fades to 0.3 alpha and the
			// switch is disabled. The stack may not exist yet, hence the null check.
			_tokenAnullEnabled = ViewModel.WeakSubscribe(() => ViewModel.AnullEnabled, (sender, args) =>
			{
				if (_cardStack != null)
				{
					_cardStack.SetCanSwipe(!ViewModel.AnullEnabled);
				}

				rlCard.Alpha = !ViewModel.AnullEnabled ? 1 : 0.3f;
				swCards.Enabled = !ViewModel.AnullEnabled;
			});

			_tokenWalletEnabled = ViewModel.WeakSubscribe(() => ViewModel.CheckWallet, (sender, args) =>
			{
				ChangeSwitch(txtBalance, txtCards);
			});

			// A subscription is made only if none exists yet or the messenger holds none with this
			// tag, which avoids duplicate handlers. With a weak reference the messenger does not
			// keep the activity alive.
			if (_token == null || !Mvx.IoCProvider.Resolve<IMvxMessenger>().HasSubscriptionsForTag<AmountMessenger>(nameof(MainMenuView)))
			{
				_token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<AmountMessenger>(OnAmountChange, MvxReference.Weak, nameof(MainMenuView));
			}

			ViewModel.SearchStoreOrCustomerCommand.Execute(null);

			// Applies the label styling once for the starting CheckWallet value.
			ChangeSwitch(txtBalance, txtCards);

			swCards.Click += (sender, ev) =>
			{
				tableLayoutSwitch.RequestFocus();
			};

			txtBalance.Click += Txt_Click;
			txtCards.Click += Txt_Click;

			// Opens an empty wallet or card depending on the mode. In wallet mode a nonzero
			// SelectedAction also publishes a FocusFieldMessenger with false.
			loadCardsConstraintLayout.Click += (sender, eve) =>
			{
				if (ViewModel.CheckWallet)
				{
					ViewModel.NavigateCardCommand.Execute(new WalletModel());
					if (ViewModel.SelectedAction != 0)
					{
						Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new FocusFieldMessenger(this, false));
					}
				}
				else
				{
					ViewModel.NavigateCardCommand.Execute(new CardModel());
				}
			};

			// Restored after the bindings are applied, so the saved mode reaches the view model
			// through the switch binding.
			swCards.Checked = Settings.SelectWallet;

			// Tapping a label acts like the switch only while the switch is enabled. Each label
			// can only turn its own mode on, so tapping the active one does nothing.
			void Txt_Click(object sender, EventArgs e)
			{
				if (swCards.Enabled)
				{
					if ((sender as View).Id == Resource.Id.txtBalance)
					{
						if (!ViewModel.CheckWallet)
						{
							ViewModel.CheckWallet = true;
						}
					}

					if ((sender as View).Id == Resource.Id.txtCards)
					{
						if (ViewModel.CheckWallet)
						{
							ViewModel.CheckWallet = false;
						}
					}
				}
			}
		}

		// Bolds the balance label in wallet mode and the cards label otherwise.
		private void ChangeSwitch(TextView txtBalance, TextView txtCards)
		{
			SetTextViewStyle(txtBalance, ViewModel.CheckWallet);
			SetTextViewStyle(txtCards, !ViewModel.CheckWallet);
		}

		// Typeface.Create keeps the view's current family and only changes the style. A default
		// typeface is used when the view has none.
		private void SetTextViewStyle(TextView view, bool isBold)
		{
			if (view == null)
			{
				return;
			}

			var typeFace = view.Typeface ?? (isBold ? Typeface.DefaultBold : Typeface.Default);
			view.Typeface = Typeface.Create(typeFace, isBold ? TypefaceStyle.Bold : TypefaceStyle.Normal);
		}

		// 300 ms after pausing, this screen's item in the navigation menu is checked again.
		protected override void OnPause()
		{
			base.OnPause();
			new Handler().PostDelayed(() =>
			{
				var navItem = navigationView.Menu.FindItem(Resource.Id.ampMainp);
				navItem.SetChecked(true);
			}, 300);
		}

		// Has two independent parts: updating the current wallet page and updating a card by Id.
		// An early return inside the wallet part, for an empty amount or a missing page, also
		// skips the card part.
		private void OnAmountChange(AmountMessenger obj)
		{
			if (obj == null)
			{
				return;
			}

			if (obj.IsWallet && obj.Message.IsNullOrEmpty())
			{
				if (string.IsNullOrEmpty(obj.Amount))
				{
					return;
				}

				// Each page is tagged with its adapter position, so the current wallet page is
				// found by tag. It may be null if that page is not attached.
				var ac = _viewPager.FindViewWithTag(_viewPager.CurrentItem);
				if (ac == null)
				{
					return;
				}

				var txtSuperior = ac.FindViewById<TextView>(Resource.Id.txtSuperior);
				var txtCenter = ac.FindViewById<TextView>(Resource.Id.txtCenter);

				if (txtSuperior != null)
				{
					// Splits the amount into the two parts shown by txtSuperior and txtCenter.
					Tuple<string, string> amount = GeneralHelper.IntegerAndDecimalPart(obj.Amount);
					txtSuperior.Text = amount.Item1;
					txtCenter.Text = amount.Item2;
				}
			}

			if (obj.Id != 0)
			{
				if (_cardStack == null)
				{
					return;
				}

				// Updates both the adapter's item and the card views already laid out in the
				// stack.
				var adapter = (CardsDataAdapter)_cardStack.Adapter;
				var card = ViewModel.GetCard(obj.Id);
				if (card != null)
				{
					var index = adapter.GetPosition(card);
					var test = adapter.GetItem(index);
					if (test != null)
					{
						test.Amount = obj.Amount;
					}

					UpdateCardComponent(obj.Id, obj.Amount);
				}
			}
		}

		// Only the first min(count, MaxVisibleCard) views exist. For example, with 5 cards and a
		// maximum of 3, views 0 to 2 are searched for a hidden TxtCardId text equal to id. An
		// exception on one view is swallowed so the loop goes on.
		private void UpdateCardComponent(int id, string amount)
		{
			var limit = _cardAdapter.Count > _cardStack.MaxVisibleCard ? _cardStack.MaxVisibleCard : _cardAdapter.Count;

			for (int i = 0; i < limit; i++)
			{
				try
				{
					var newView = _cardStack.GetViewAt(i);
					var ider = newView.FindViewById<TextView>(Resource.Id.TxtCardId).Text;
					if (ider == id.ToString())
					{
						var txtCapacity = newView.FindViewById<TextView>(Resource.Id.txtCapacity);

						txtCapacity.Text = amount;
					}
				}
				catch
				{

				}
			}
		}

		// Each non-null list is handled separately and marshalled to the UI thread, since views
		// may only be touched there.
		private void OnInteractionRequested(object sender, MvxValueEventArgs<Tuple<List<CardModel>, List<WalletModel>>> e)
		{
			if (e.Value != null)
			{
				if (e.Value.Item1 != null)
				{
					RunOnUiThread(() =>
					{
						InitCardComponent(e.Value.Item1);
					});
				}

				if (e.Value.Item2 != null)
				{
					RunOnUiThread(() =>
					{
						InitWalletData(e.Value.Item2);
					});
				}
			}
		}

		// The first call finds the stack, sets its card layout and registers this activity as
		// listener. An empty list selects card 0 and leaves the previous adapter in place. A
		// single card cannot be swiped. Otherwise swiping follows AnullEnabled. The first card is
		// selected.
		private void InitCardComponent(List<CardModel> cards)
		{
			if (_cardStack == null)
			{
				_cardStack = FindViewById<CardStack>(Resource.Id.container);
				_cardStack.SetContentResource(Resource.Layout.main_menu_card);
				_cardStack.SetListener(this);
			}

			if (cards.Count == 0)
			{
				ViewModel.SelectCard(0);
				return;
			}

			_index = cards.Count;

			if (_index == 1)
			{
				_cardStack.SetCanSwipe(false);
			}
			else
			{
				_cardStack.SetCanSwipe(!ViewModel.AnullEnabled);
			}

			_cardAdapter = new CardsDataAdapter(ApplicationContext);
			_cardAdapter.AddAll(cards);

			_cardStack.Adapter = _cardAdapter;

			ViewModel.SelectCard(cards[0].Id);

			InitialPadding(_cardStack, cards.Count > _cardStack.MaxVisibleCard ? _cardStack.MaxVisibleCard : cards.Count);
			AddBottomDots(_index);
		}

		// An empty list selects wallet 0 and returns. Otherwise the first wallet is selected and
		// the dots are rebuilt for the wallet count.
		private void InitWalletData(List<WalletModel> wallets)
		{
			if (_viewPager == null)
			{
				_viewPager = FindViewById<ViewPager>(Resource.Id.viewPagerCard);
				_viewPager.PageSelected += PageSelected;
			}

			if (wallets?.Count == 0)
			{
				ViewModel.SelectWallet(0);
				return;
			}

			_index = wallets.Count;

			_viewPager.Adapter = new SelectWalletViewPagerAdapter(wallets, ViewModel);
			ViewModel.SelectWallet(wallets[0].Id);
			AddBottomDots(_index);
		}

		// Maps the pager position to its wallet, selects it and moves the dot.
		private void PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
		{
			WalletModel model = (_viewPager.Adapter as SelectWalletViewPagerAdapter).GetData(e.Position);
			ViewModel.SelectWallet(model.Id);
			ChangeDots(e.Position);
		}

		// Bottom padding is 8 dp for each visible card. For example, 3 visible cards give 24 dp,
		// converted to pixels.
		void InitialPadding(CardStack cardStack, int cardCount)
		{
			int padding = 8 * cardCount;

			var cardStackLayout = (RelativeLayout.LayoutParams)cardStack.LayoutParameters;
			int bottomMarging = padding.ConvertDpToPixel();
			cardStack.SetPadding(cardStack.PaddingLeft, cardStack.PaddingTop, cardStack.PaddingRight, bottomMarging);
		}

		// At most 10 dots are drawn. A single item hides the strip with Invisible, which keeps its
		// space. The first dot starts highlighted.
		private void AddBottomDots(int count)
		{
			if (count > 10)
			{
				count = 10;
			}

			if (_dotLayout == null)
			{
				_dotLayout = FindViewById<LinearLayout>(Resource.Id.bottomDots);
			}
			_dotLayout.Visibility = count == 1 ? ViewStates.Invisible : ViewStates.Visible;

			var dots = new TextView[count];
			_dotLayout.RemoveAllViews();

			for (int i = 0; i < dots.Length; i++)
			{
				dots[i] = new TextView(this);
				// An HTML entity converted to text is used as the dot glyph.
				var htmlStr = "&#8226;".ToHtml();
				dots[i].Text = htmlStr.ToString();
				dots[i].SetTextSize(ComplexUnitType.Sp, 30);
				dots[i].SetTextColor(ContextCompat.GetColorStateList(this, Resource.Color.cardTitleTxt));
				_dotLayout.AddView(dots[i]);

				if (i != 0)
				{
					// AddView has already given the child LinearLayout params, so the spacing
					// margin can be set on every dot but the first.
					if (dots[i].LayoutParameters is LinearLayout.LayoutParams layoutParams)
					{
						var marging = (int)Resources.GetDimension(Resource.Dimension.pager_spacing);
						layoutParams.SetMargins(marging, 0, 0, 0);
						dots[i].LayoutParameters = layoutParams;
					}
				}
			}

			if (dots.Length != 0)
			{
				dots[0].SetTextColor(ContextCompat.GetColorStateList(this, Resource.Color.baseColorTxt));
			}
		}

		// Reads the id from the view at index min(count, MaxVisibleCard) - 1, taken as the top
		// card. For example, 2 cards with a maximum of 3 read index 1. Returns 0 when the view is
		// missing or its text is not an integer.
		private int GetCardId()
		{
			var limit = _cardAdapter.Count > _cardStack.MaxVisibleCard ? _cardStack.MaxVisibleCard : _cardAdapter.Count;
			var newView = _cardStack.GetViewAt(limit - 1);
			if (newView == null)
			{
				return 0;
			}

			var ider = newView.FindViewById<TextView>(Resource.Id.TxtCardId).Text;

			int.TryParse(ider, out int id);
			return id;
		}

		// The library's index keeps growing past the list size, so it is wrapped by _index. For
		// example, 4 cards and mIndex 6 give dot 2. The new top card is then selected.
		public void Discarded(int mIndex, int direction)
		{
			int newIndex = mIndex;
			if (mIndex - _index >= 0)
			{
				newIndex = mIndex % _index;
			}

			ChangeDots(newIndex);

			var id = GetCardId();
			ViewModel.SelectCard(id);
		}

		public bool SwipeContinue(int p0, float p1, float p2)
		{
			return false;
		}

		// A swipe is completed only when its distance exceeds 300.
		public bool SwipeEnd(int p0, float distance)
		{
			return distance > 300;
		}

		// A nonzero SelectedAction publishes a FocusFieldMessenger with true when a swipe starts.
		public bool SwipeStart(int p0, float p1)
		{
			if (ViewModel.SelectedAction != 0)
			{
				Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new FocusFieldMessenger(this, true));
			}

			return false;
		}

		// Opens the top card. Nothing happens when its id could not be read (0).
		public void TopCardTapped()
		{
			var id = GetCardId();

			if (id != 0)
			{
				ViewModel.NavigateCardCommand.Execute(new CardModel { Id = id });
			}
		}

		// Positions wrap onto the 10-dot strip, so 13 highlights dot 3. All dots are reset before
		// one is highlighted.
		public void ChangeDots(int pos)
		{
			if (pos >= 10)
			{
				pos %= 10;
			}

			for (int i = 0; i < _dotLayout.ChildCount; i++)
			{
				var child = (TextView)_dotLayout.GetChildAt(i);
				child.SetTextColor(ContextCompat.GetColorStateList(this, Resource.Color.cardTitleTxt));
			}

			// pos must be smaller than the number of dots now in the strip, or GetChildAt returns
			// null and no dot is highlighted. That holds when the strip was built for the same list
			// as the positions being reported.
			var yo = (TextView)_dotLayout.GetChildAt(pos);
			yo?.SetTextColor(ContextCompat.GetColorStateList(this, Resource.Color.baseColorTxt));
		}

		protected override void OnDestroy()
		{
			// Any exception during cleanup is swallowed, so base.OnDestroy still runs.
			try
			{
				_token?.Dispose();
				_tokenAnullEnabled?.Dispose();

				if (_interaction != null)
				{
					_interaction.Requested -= OnInteractionRequested;
				}

				_viewPager.PageSelected -= PageSelected;
				_viewPager = null;
				_dotLayout = null;

				if (_cardStack != null)
				{
					_cardStack = null;
				}

				if (_dotLayout != null)
				{
					_dotLayout = null;
				}
			}
			catch
			{
			}

			base.OnDestroy();
		}

		// Shows this activity with the expand and shrink animations.
		public MvxBasePresentationAttribute PresentationAttribute(MvvmCross.ViewModels.MvxViewModelRequest request)
		{
			return new Helper.Presenter.MvxCustomActivityPresentationAttribute
			{
				EnterAnimation = Resource.Animation.expand,
				ExitAnimation = Resource.Animation.shrink
			};
		}

		// Builds one page per wallet. Each page is tagged with its position so OnAmountChange can
		// find the current one.
		internal class SelectWalletViewPagerAdapter : PagerAdapter
		{
			private List<WalletModel> _wallets;

			private MainMenuViewModel _viewModel;

			public SelectWalletViewPagerAdapter(List<WalletModel> wallets, MainMenuViewModel viewModel)
			{
				_wallets = wallets;
				_viewModel = viewModel;
			}

			public SelectWalletViewPagerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public override int Count
			{
				get
				{
					// A null or empty list counts as zero pages.
					if (!_wallets.IsNotNullOrEmpty())
					{
						return 0;
					}

					return _wallets.Count;
				}
			}

			/// <summary>
			/// Has no bounds check, so a position outside the list throws.
			/// </summary>
			public WalletModel GetData(int position) => _wallets[position];

			/// <summary>
			/// Inflates with no parent and adds the view to the pager itself. The view is returned
			/// as the page key that IsViewFromObject compares.
			/// </summary>
			public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
			{
				LayoutInflater inflater = LayoutInflater.From(container.Context);
				View viewItem = inflater.Inflate(Resource.Layout.max_height_345_item, null);

				TextView currency = viewItem.FindViewById<TextView>(Resource.Id.txtCapacityDigit);
				TextView symbol = viewItem.FindViewById<TextView>(Resource.Id.txtSymbol);
				TextView txtSuperior = viewItem.FindViewById<TextView>(Resource.Id.txtSuperior);
				TextView txtCenter = viewItem.FindViewById<TextView>(Resource.Id.txtCenter);

				currency.Text = _wallets[position].Currency;
				symbol.Text = _wallets[position].Symbol;
				var amount = GeneralHelper.IntegerAndDecimalPart(_wallets[position].Amount);

				txtSuperior.Text = amount.Item1;
				txtCenter.Text = amount.Item2;

				viewItem.Click += V_Click;
				viewItem.Tag = position;

				var viewPager = container.JavaCast<ViewPager>();
				viewPager.AddView(viewItem);

				return viewItem;
			}

			/// <summary>
			/// Does the same as the activity's card-area tap in wallet mode.
			/// </summary>
			private void V_Click(object sender, EventArgs e)
			{
				_viewModel.NavigateCardCommand.Execute(new WalletModel());
				if (_viewModel.SelectedAction != 0)
				{
					Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new FocusFieldMessenger(this, false));
				}
			}

			/// <summary>
			/// Unhooks the click handler before removing the page. Failures are ignored.
			/// </summary>
			public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object view)
			{
				try
				{
					(view as View).Click -= V_Click;
					var viewPager = container.JavaCast<ViewPager>();
					viewPager.RemoveView(view as View);
				}
				catch
				{
				}
			}

			public override bool IsViewFromObject(View view, Java.Lang.Object obj)
			{
				return view == obj;
			}

			/// <summary>
			/// Drops the list reference before the Java peer is released.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				_wallets = null;
				base.Dispose(disposing);
			}
		}

		#endregion
	}
}
