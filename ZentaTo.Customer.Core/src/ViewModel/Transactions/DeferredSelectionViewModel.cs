/*
 * Builds the list of deferred-payment options for one card, marks the current choice and returns
 * the picked option to the caller when the screen closes. RealPrepare reads the card image from
 * the Realm database, copies each incoming entry into a DeferredModel and makes sure a "no
 * deferral" entry with Id 0 exists. It then selects the entry whose ProcessorId matches the
 * incoming DeferredId. Both commands end in DeferPaymentActionAsync, which closes with a result
 * built from SelectedDeferred. Leaving the view also starts a close with a null result.
 */
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;

namespace ZentaTo.Customer.Core.ViewModel.Transactions
{
    public class DeferredSelectionViewModel : BaseViewModel<DeferredList, DeferredModel>
    {
        private ObservableCollection<DeferredModel> _deferreds;

        public ObservableCollection<DeferredModel> Deferreds
        {
            get { return _deferreds; }
            set { SetProperty(ref _deferreds, value); }
        }

        private DeferredModel _selectedDeferred;

        public DeferredModel SelectedDeferred
        {
            get { return _selectedDeferred; }
            set { SetProperty(ref _selectedDeferred, value); }
        }

        private string _cardImage;

        public string CardImage
        {
            get { return _cardImage; }
            set { SetProperty(ref _cardImage, value); }
        }


        private int _deferredId;

        public int DeferredId
        {
            get { return _deferredId; }
            set { SetProperty(ref _deferredId, value); }
        }

        /// <summary>
        /// The parameter must carry at least one entry, because the card id for the image is taken
        /// from the first one.
        /// </summary>
        protected override void RealPrepare(DeferredList parameter)
        {
            var cardId = parameter.Deferreds[0].CardId;

            var card = RealmDatabaseServices.Instance.Execute((realm) =>
            {
                var item = realm.Find<Model.Database.CardDbRealm>(cardId);
                return item.ToCardDb();
            });

            CardImage = card.ImageName.UrlForImage();

            Deferreds = new ObservableCollection<DeferredModel>();

            DeferredId = parameter.DeferredId;

            foreach (var item in parameter.Deferreds)
            {
                Deferreds.Add(new DeferredModel()
                {
                    Id = item.Id,
                    Name = item.Description,
                    Period = item.Period,
                    ProcessorId = item.DeferredByProcessorId
                });
            }

            // The "no deferral" entry is added only when no incoming entry already has Id 0.
            // Because it goes in at index 0, it is also the fallback selection.
            if (!Deferreds.Any(x => x.Id == 0))
            {
                Deferreds.Insert(0, new DeferredModel()
                {
                    Id = 0,
                    Name = Utilities.GetStringResource(Resources.Customer.Strings.NoDeferredNormalPay),
                    Period = 0,
                    ProcessorId = 0
                });
            }

            // The match uses ProcessorId, not Id. An incoming DeferredId of 0 therefore picks the
            // inserted entry, whose ProcessorId is 0. An unmatched value such as 7 falls back to
            // the first entry.
            var currentDeferred = Deferreds.FirstOrDefault(x => x.ProcessorId == parameter.DeferredId);

            SelectedDeferred = currentDeferred ?? Deferreds[0];
            SelectedDeferred.Checked = true;
        }

        public IMvxAsyncCommand DeferPaymentCommand =>
        new MvxAsyncCommand(DeferPaymentActionAsync);

        public IMvxCommand<DeferredModel> NavigateCommand => new MvxCommand<DeferredModel>(NavigateAction);

        /// <summary>
        /// The tapped item is ignored, so the result always comes from SelectedDeferred.
        /// </summary>
        private void NavigateAction(DeferredModel arg)
        {
            DeferPaymentCommand.Execute();
        }


        /// <summary>
        /// With no selection nothing is returned. Otherwise the result's Id carries the
        /// ProcessorId, and its Name becomes, for example, " X 3" for a period of 3.
        /// </summary>
        private async Task DeferPaymentActionAsync()
        {
            if (SelectedDeferred != null)
            {
                await CloseResultAsync(new DeferredModel
                {
                    Id = SelectedDeferred.ProcessorId,
                    Name = $" X {SelectedDeferred.Period}",
                    Period = SelectedDeferred.Period
                });
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            // Starts the close with null without waiting for it. If a result was already returned,
            // this second close depends on how the base class handles it.
            _ = CloseResultAsync(null);
        }
    }
}
