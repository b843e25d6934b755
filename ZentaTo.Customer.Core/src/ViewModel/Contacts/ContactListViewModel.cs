/*
 * Shows a searchable list of phone contacts passed in as the navigation parameter and returns the
 * one the user picks to the previous screen. Prepare creates the empty collections, RealPrepare
 * stores the incoming list, and ViewCreated then runs InitializeAction. InitializeAction sets up
 * each contact's picture for the current platform and copies the contacts into _data, one per
 * phone number, which becomes the master list. Every change to Search rebuilds Elements from
 * _data, either as a whole or filtered by SearchTerms. Picking a contact closes the view with its
 * phone number as the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Models;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Helpers;
using MvvmCross;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.Model.Navigation;
using FFImageLoading.Work;
using FFImageLoading.Transformations;

namespace ZentaTo.Customer.Core.ViewModel.Contacts
{
    public class ContactListViewModel : BaseViewModel<List<PhoneContactModel>, ItemModel>
    {
        #region Variables

        /// <summary>
        /// Bound list; RefreshAction and InitializeAction add to it, so it must exist before either
        /// runs, which Prepare ensures.
        /// </summary>
        private MvxObservableCollection<PhoneContactModel> _elements;
        private PhoneContactModel _selectedItem;
        private string _search;
        private bool _isRefreshing;
        /// <summary>
        /// Master list with unique phone numbers, filled once by InitializeAction; searches filter
        /// it without changing it.
        /// </summary>
        private List<PhoneContactModel> _data;
        /// <summary>
        /// Raw contacts from the caller, kept until ViewCreated starts InitializeAction.
        /// </summary>
        private List<PhoneContactModel> _parameter;

        #endregion

        #region Properties

        public override void Prepare()
        {
            Elements = new();
            _data = new();
        }

        protected override void RealPrepare(List<PhoneContactModel> parameter) => _parameter = parameter;

        public override void ViewCreated()
        {
            base.ViewCreated();
            InitializeCommand.Execute();
        }

        public MvxObservableCollection<PhoneContactModel> Elements
        {
            get => _elements;
            set => SetProperty(ref _elements, value);
        }

        public PhoneContactModel SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        /// <summary>
        /// True only when Elements exists and holds at least one contact.
        /// </summary>
        public bool HaveDataVisibility => (Elements is not null && Elements.Any());

        public string Search
        {
            get { return _search; }
            // Each assignment rebuilds Elements at once.
            set { SetProperty(ref _search, value); RefreshCommand.Execute(); }
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        #endregion

        #region Interactions and Commands

        public IMvxCommand RefreshCommand => new MvxCommand(RefreshAction);
        public IMvxAsyncCommand<PhoneContactModel> NavigateCommand => new MvxAsyncCommand<PhoneContactModel>(NavigateAction);
        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(CloseViewAction);

        public IMvxAsyncCommand InitializeCommand => new MvxAsyncCommand(InitializeAction);

        /// <summary>
        /// Clears Elements and refills it, with all of _data when Search is null or empty,
        /// otherwise with the SearchTerms matches.
        /// </summary>
        private void RefreshAction()
        {
            Elements.Clear();

            var list = Search.IsNotNullOrEmpty() ? SearchTerms() : _data;

            Elements.AddRange(list);
        }

        /// <summary>
        /// Splits Search on spaces and keeps a contact only when every term occurs in its name or
        /// phone number. Both sides are lower-cased and then have á, é, í, ó and ú replaced by
        /// plain vowels, so "JOSE 55" matches "José" with a number containing "55". Repeated spaces
        /// give empty terms, which match any contact. A phone number already in the result is not
        /// added twice.
        /// </summary>
        private List<PhoneContactModel> SearchTerms()
        {
            var list_new = new List<PhoneContactModel>();
            var replacements = new Dictionary<string, string>() { { "á", "a" }, { "é", "e" }, { "í", "i" }, { "ó", "o" }, { "ú", "u" } };
            var terms = Search.Trim().Split(' ');

            foreach (var item in _data.ToList())
            {
                String val_mail_clean = replacements.Aggregate(item.Name.ToLower(), (current, replacement) => current.Replace(replacement.Key, replacement.Value)).ToLower();
                String val_number_phone_clean = replacements.Aggregate(item.PhoneNumber.ToLower(), (current, replacement) => current.Replace(replacement.Key, replacement.Value)).ToLower();
                int termsCount = 0;

                foreach (var term in terms)
                {
                    String termClean = replacements.Aggregate(term.ToLower(), (current, replacement) => current.Replace(replacement.Key, replacement.Value)).ToLower();
                    if (val_mail_clean.Contains(termClean) || val_number_phone_clean.Contains(termClean))
                        termsCount++;
                }

                // A contact matches only if the number of terms found equals the total number of
                // terms.
                if (termsCount == terms.Count() && !(list_new.Any(x => x.PhoneNumber == item.PhoneNumber)))
                    list_new.Add(item);
            }

            return list_new;
        }

        /// <summary>
        /// Sends the contact's phone number back to the caller, carried in the Name of an
        /// ItemModel.
        /// </summary>
        private async Task NavigateAction(PhoneContactModel selected)
        {
            await CloseResultAsync(new ItemModel { Name = selected.PhoneNumber });
        }

        private async Task CloseViewAction()
        {
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Resolves the device service once, then works through each contact inside
        /// ExecuteCommandAsync.
        /// </summary>
        private async Task InitializeAction()
        {
            var deviceInfo = Mvx.IoCProvider.Resolve<IDeviceServices>();

            await ExecuteCommandAsync(() =>
            {
                foreach (var item in _parameter)
                {
                    // On iOS the picture is built from Image, either as a base64 PNG data URI or
                    // as the bundled profile.png resource, and is clipped to a circle. On other
                    // platforms only an empty ImageUrl is replaced with that resource.
                    if (deviceInfo.CurrentPlatform() == DeviceTypeEnum.iOS)
                    {
                        item.Image = item.Image.IsNullOrEmpty() ? "res:profile.png" : $"data:image/png;base64,{item.Image}";
                        item.Transformations = new List<ITransformation>(){
                            new CircleTransformation()
                        };
                    }
                    else
                    {
                        if (item.ImageUrl.IsNullOrEmpty())
                            item.ImageUrl = "res:profile.png";
                    }

                    // Keeps only the first contact for each phone number.
                    if (!(_data.Any(x => x.PhoneNumber == item.PhoneNumber)))
                        _data.Add(item);
                }
            });

            // Runs after the loop, so the view receives the whole list in one AddRange.
            Elements.AddRange(_data);
        }

        #endregion
    }
}
