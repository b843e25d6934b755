/*
 * Shows a gift card's balance, holder, image and terms. When the view is created with a non-zero
 * card id, it refreshes the card list and reads the card and its currency from the local Realm
 * database into bindable properties. It then fetches the terms from the card service. If the card
 * is not found after the refresh, the user is alerted and the view closes.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using MvvmCross.Commands;

#endregion

namespace ZentaTo.Customer.Core.ViewModel.Cards
{
    public class DetailGiftViewModel : BaseCardViewModel
    {
        private string _alias;
        private string _cardHolder;
        private string _balance;
        private string _image;
        private string _status;
        private string _terms;

        private bool _enabledEdit;
        private int _statusId;
        private bool _defaultVisibility;

        public string TermsString => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.TermsAndCondition);

        public string BalanceString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.Balance);

        public string DeleteGiftCardString => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Remove);

        public string Alias
        {
            get => _alias;
            set => SetProperty(ref _alias, value);
        }
        public string CardHolder
        {
            get => _cardHolder;
            set => SetProperty(ref _cardHolder, value);
        }
        public string Balance
        {
            get => _balance;
            set => SetProperty(ref _balance, value);
        }
        public string Terms
        {
            get => _terms;
            set => SetProperty(ref _terms, value);
        }
        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }
        public int StatusId
        {
            get => _statusId;
            set => SetProperty(ref _statusId, value);
        }
        public string Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }
        public bool EnabledEdit
        {
            get => _enabledEdit;
            set => SetProperty(ref _enabledEdit, value);
        }

        /// <summary>
        /// These dimensions match the 300 by 180 size used by the rounded transformation below.
        /// </summary>
        public int DownsampleWidthX => 300;
        public int DownsampleWidthY => 180;

        /// <summary>
        /// Built anew on each read. It applies a light blur first, then rounded corners of radius
        /// 20 on a 300 by 180 image.
        /// </summary>
        public List<ITransformation> Transformations =>
            new List<ITransformation> { new BlurredTransformation(0.5), new RoundedTransformation(20d, 300, 180) };
        
        public bool DefaultVisibility
        {
            get => _defaultVisibility;
            set => SetProperty(ref _defaultVisibility, value);
        }
        /// <summary>
        /// Adds nothing to the base preparation; loading is deferred until ViewCreated.
        /// </summary>
        protected override void RealPrepare(ScanCardModel parameter)
        {
            base.RealPrepare(parameter);
        }

        public override void ViewCreated()
        {
            base.ViewCreated();

            // A zero id means no card was given, so nothing loads and every property stays at its
            // default.
            if (_cardId != 0)
            {
                LoadGift.Execute();
            }
        }

        #region commands
       
        public IMvxAsyncCommand LoadGift => new MvxAsyncCommand(LoadGiftAction);

        #endregion

        #region actions
        private async Task LoadGiftAction()
        {
            // Set inside the database callback and read twice afterwards: once to decide whether
            // terms are fetched, and once to decide whether the view closes.
            var exist = false;
            await ExecuteCommandAsync(() =>
                {
                    // The return value is ignored here. The lookup below runs against whatever is
                    // stored locally, whether or not the refresh worked.
                    CardHelper.LoadCards();

                    RealmDatabaseServices.Instance.Execute(realm =>
                    {
                        var card = realm.Find<CardDbRealm>(_cardId);

                        if (card != null)
                        {
                            // If no currency record matches, the null name concatenates as empty
                            // text, so Balance then starts with a single space before the amount.
                            var currency = realm.Find<CurrencyDbRealm>(card.Currency);
                            Balance = currency?.Name + " " +card.Balance.FormatForDecimal();
                            // Unlike other card screens, the image width here is 150, and the text
                            // colour is fixed to white whatever colour the card stores.
                            Image = card.ImageName.UrlForImage(150);
                            TextColor = GeneralHelper.ParseStringColor("#ffffff");
                            ExpirationDate = CardHelper.FormatExpirationdate(card.ExpirationDate);
                            CardHolder = card.Holder;
                            Alias = card.Alias;
                            StatusId = card.StatusId;
                            Status = "GIFT CARD";
                            // Editing is disabled when the card type is 3 or 4.
                            EnabledEdit = card.CardTypeId != 4 && card.CardTypeId != 3;
                            HeaderColor = CoreConstants.OrangeDark;
                            // DefaultVisibility is true only when StatusId is 3.
                            DefaultVisibility = card.StatusId == 3;
                            exist = true;
                        }
                    });

                    if (exist)
                    {
                        var terms = CardData.GetTerms(_cardId);

                        // A null terms result ends the load silently. Terms stays unset while the
                        // card data already filled in remains shown.
                        if (terms == null)
                            return;


                        if (terms.HasErrors)
                        {
                            ValidationHandler.Instance.ShowErrors(terms.Errors, terms.Severiry, true);
                            return;
                        }

                        Terms = terms.Result;
                    }
                }, false);

            // Reached only when no stored card matched _cardId after the refresh.
            if (!exist)
            {
                await UserDialogs.AlertAsync(Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.AditionalGiftCardMessage), null, null);
                await NavigationService.Close(this);
            }
        }

        #endregion
    }
}
