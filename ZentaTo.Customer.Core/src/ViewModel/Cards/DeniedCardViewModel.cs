/*
 * Shows a card the bank denied, together with the reason, and offers to edit the card or phone the
 * bank. After preparation it holds the card's message and bank name from the local database. A
 * successful edit sets _close, which makes the view close itself and hand the card id back to the
 * screen that opened it.
 */
#region

using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.PhoneCall;
using MvvmCross;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.Helpers;

#endregion

namespace ZentaTo.Customer.Core.ViewModel.Cards
{
    public class DeniedCardViewModel : BaseCardViewModel
    {
        private ScanCardModel _cardModel;

        private string _message;
        private string _bank;
        /// <summary>
        /// Set once an edit succeeds. From then on, closing returns a result instead of performing
        /// the default close.
        /// </summary>
        private bool _close;

        public string DeniedString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.Denied).ToUpper();

        public string ReenterDataString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.ReenterData);

        public string EditCardString => Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.EditCard);

        public string CallBankString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.CallBank);

        public string BankNotApproveString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.BankNotApprove).ToUpper();

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        protected override void RealPrepare(ScanCardModel parameter)
        {
            // Base preparation runs first because the lookup below reads the inherited _cardId.
            base.RealPrepare(parameter);
            _cardModel = parameter;

            var card = _database.Execute(realm => realm.Find<CardDbRealm>(_cardId).ToCardDb());
            if (card != null)
            {
                // When no message is stored, the generic bank text is shown instead. In both cases
                // the text is upper-cased.
                Message = string.IsNullOrEmpty(card.Message) ? BankNotApproveString : card.Message.ToUpper();
                _bank = card.Bank;
            }
        }
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Covers the view appearing again after _close was set, so the screen does not stay
            // open.
            if(_close)
                CloseViewCommand.Execute();
        }

        public override async Task CloseViewAction()
        {
            if (_close)
            {
                // Returns an ItemModel with this card's id, so the caller can tell the edit
                // succeeded.
                await CloseResultAsync(new ItemModel { Id = _cardId });
            }
            else
            {
                await base.CloseViewAction();
            }
        }

        #region command

        public IMvxAsyncCommand EditCardCommand => new MvxAsyncCommand(EditCardActionAsync);
        public IMvxCommand CallCommand => new MvxCommand(CallAction);

        #endregion

        #region actions

        private async Task EditCardActionAsync()
        {
            // The edit screen receives the same navigation model. Only a returned card with a
            // non-zero Id counts as a successful edit.
            var card = await NavigationService.Navigate<EditCardViewModel, ScanCardModel, ItemModel>(_cardModel);

            if (card != null && card.Id != 0)
            {
                _close = true;
                await CloseViewAction();
            }
        }

        private void CallAction()
        {
            // The bank name from the card is passed as the call's display name, and the inherited
            // PhoneNumber as the number to dial.
            Mvx.IoCProvider.Resolve<IMvxPhoneCallTask>().MakePhoneCall(_bank, PhoneNumber);
        }

        #endregion

    }
}
