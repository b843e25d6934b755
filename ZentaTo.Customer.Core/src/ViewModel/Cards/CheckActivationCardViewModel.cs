/*
 * Shows a card that is waiting for activation and lets the user start activation or delete it.
 * RealPrepare copies the stored card's display fields from the local Realm database into bindable
 * properties and keeps its id in _cardId, which both actions use later. Activation first refreshes
 * the card list and then re-reads the card. It opens the activation screen only while the card's
 * StatusId is still 1; otherwise it tells the user and closes. Deletion asks for confirmation,
 * calls the card service, and removes the local record only after the service reports success.
 */
#region

using System;
using System.Threading.Tasks;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using MvvmCross;
using MvvmCross.Commands;

#endregion

namespace ZentaTo.Customer.Core.ViewModel.Cards
{
    public class CheckActivationCardViewModel : BaseViewModel<ScanCardModel>
    {
        private string _pan;
        private string _alias;
        private string _holder;
        private string _image;
        private string _color;
        private System.Drawing.Color _colorRgb;
        /// <summary>
        /// Id of the card shown. It is first set from the navigation parameter, so both actions
        /// still have an id when no stored card is found.
        /// </summary>
        private int _cardId;

        public string CardStatusString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.PendingActivation).ToUpper();

        public string ActivateString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.ToActivateCard);

        public string DeleteCardString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.DeleteCard);

        /// <summary>
        /// The resource's {0} and {1} placeholders receive opening and closing bold tags, so the
        /// resulting text is meant to be rendered as markup.
        /// </summary>
        public string ExplanationTextString => string.Format(Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.ActivationCardMessage), "<b>", "</b>");

        public string Pan
        {
            get => _pan;
            set => SetProperty(ref _pan, value);
        }
        public string Alias
        {
            get => _alias;
            set => SetProperty(ref _alias, value);
        }
        public string Holder
        {
            get => _holder;
            set => SetProperty(ref _holder, value);
        }
        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }
        public string Color
        {
            get => _color;
            set => SetProperty(ref _color, value);
        }
        public System.Drawing.Color ColorRgb
        {
            get => _colorRgb;
            set => SetProperty(ref _colorRgb, value);
        }

        protected override void RealPrepare(ScanCardModel parameter)
        {
            _cardId = parameter.Id;
            // Looks the card up by primary key inside a database call and maps it to a plain model
            // before it is used outside that call.
            var card = RealmDatabaseServices.Instance.Execute(realm => realm.Find<CardDbRealm>(parameter.Id).ToCardDb());

            if (card != null)
            {
                Alias = card.Alias.ToUpper();
                // Builds the image address from the card's image name with a fixed width of 300.
                Image = $"https://cardimages.example/image-original-w{300}/{card.ImageName}";
                Pan = card.Pan.FormatPan();
                // An empty or missing colour falls back to white. ColorRgb is derived from Color
                // on the next line, so these two assignments must stay in this order.
                Color = card.Color.IsNullOrEmpty() ? "#ffffff" : card.Color;
                ColorRgb = Color.FromHex();
                Holder = card.Holder;
                _cardId = card.Id;
            }
        }
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            Utilities.SendFirebaseEvent("navigate_activate_card");
        }

        #region commands

        /// <summary>
        /// Expression-bodied, so each read of this property creates a new command instance.
        /// </summary>
        public IMvxAsyncCommand ActivateCardCommand => new MvxAsyncCommand(ActivateCardActionAsync);

        public IMvxAsyncCommand<bool> DeleteCardCommand => new MvxAsyncCommand<bool>(DeleteCardAction);

        #endregion

        #region actions

        private async Task ActivateCardActionAsync()
        {
            // LoadCards runs inside ExecuteCommandAsync and its boolean is captured here. When it
            // is false, the method ends with no message and no navigation.
            var result = false;
            await ExecuteCommandAsync(() =>
            {
                result = CardHelper.LoadCards();
            });

            if (result)
            {
                Messenger.Publish(new AmountMessenger(this));
                // The card is read again after the refresh, so the decision below uses its current
                // status rather than the one loaded in RealPrepare.
                var card = RealmDatabaseServices.Instance.Execute(realm => realm.Find<CardDbRealm>(_cardId).ToCardDb());

                if (card?.StatusId == 1)
                {
                    // Waits for the activation screen to close with an ItemModel. A result with a
                    // non-zero Id triggers a second amount message carrying "reload".
                    var activatedCard =
                        await NavigationService.Navigate<ActivationCardViewModel, ScanCardModel, ItemModel>(new ScanCardModel { Id = _cardId });

                    if (activatedCard != null && activatedCard.Id != 0)
                        Messenger.Publish(new AmountMessenger(this) { Message = "reload" });

                    // Only on iOS does this view close itself after activation returns, and it
                    // clears the shared DoHaveAwaitTask setting first.
                    if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
                    {
                        Helpers.Settings.DoHaveAwaitTask = false;
                        await NavigationService.Close(this);
                    }
                }
                else
                {
                    // Reached when the card no longer exists locally or its status is anything
                    // other than 1.
                    await UserDialogs.AlertAsync(Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.NoPendingCard), null, OkText);
                    await NavigationService.Close(this);
                }
            }
        }
        private async Task DeleteCardAction(bool isZentaToCard)
        {
            // The confirmation text depends on isZentaToCard: it is either a fixed question or a
            // message formatted with the current Pan.
            if (await UserDialogs.ConfirmAsync(new Acr.UserDialogs.ConfirmConfig
            {
                Title = Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.DeleteCard),
                Message = isZentaToCard ? Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.SureToDeleteCard) : string.Format(Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.DeleteCardConfirmation), Pan),
                OkText = Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Remove),
                CancelText = Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Cancel)
            }))
            {
                await RemoveCardFromServiceAsync();
            }
        }
        protected async Task RemoveCardFromServiceAsync()
        {
            ServiceResult<bool> result = null;

            await ExecuteCommandAsync(() =>
            {
                result = CardData.DeleteCard(_cardId);
            });

            // A null result is handled like an error, and the severity falls back to 0 when there
            // is no result.
            if (result == null || result.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(result?.Errors, result?.Severiry ?? 0, true);
                return;
            }

            // The local record is deleted only when the service returns true. A false result
            // without errors leaves both the card and the view in place.
            if (result.Result)
            {
                RealmDatabaseServices.Instance.Delete<CardDbRealm>(_cardId);
                await NavigationService.Close(this);
            }
        }

        #endregion
    }
}
