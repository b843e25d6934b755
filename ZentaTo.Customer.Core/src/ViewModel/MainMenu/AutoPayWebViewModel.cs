/*
 * Runs an in-app web page for an automatic payment and turns the page's callbacks into a result
 * for the screen that opened it. RealPrepare stores the request: the view loads its Url, and the
 * callbacks read its StoreId and StoreGuid, so it must run before any callback. The view calls
 * OnPageLoadAsync, OnCompleteAsync and OnErrorAsync, and the first two check the page's token with
 * the server through VerifyToken. TimeoutAsync closes the screen after one minute unless
 * OnPageLoadAsync has set _loaded first.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Vm;
using Resources_CatCustV3 = ZentaTo.Resources.CatCustomerV3;

namespace ZentaTo.Customer.Core.ViewModel.MainMenu
{
    public class AutoPayWebViewModel : BaseViewModel<AutoPayWebRequestModel, AutoPayWebModel>, IAutoPayWeb
    {
        private string _url;
        /// <summary>
        /// Set by OnPageLoadAsync and read by TimeoutAsync; once it is true, the timeout no longer
        /// closes the view.
        /// </summary>
        private bool _loaded;
        private bool _destroyView;

        private AutoPayWebRequestModel _data;

        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }

        protected override void RealPrepare(AutoPayWebRequestModel parameter)
        {
            _data = parameter;
            Url = _data.Url;
        }

        public bool DestroyView
        {
            get => _destroyView;
            set => SetProperty(ref _destroyView, value);
        }

        public async Task CloseAsync()
        {
            await CloseResultAsync(null);
        }

        public async Task<Tuple<bool, string>> OnPageLoadAsync(string token)
        {
            _loaded = true;
            if (!await VerifyToken(token))
            {
                await CloseResultAsync(null);
            }
            return new Tuple<bool, string>(true, _data.StoreGuid);
        }

        public async Task OnCompleteAsync(string productId, string amount, string reference, string currency, string token)
        {
            var res = await VerifyToken(token);
            // A failed token check closes with a null result. Otherwise the amount arrives in
            // minor units and is divided by 100, so "1250" becomes 12.5 before FormatForDecimal;
            // decimal.Parse throws on text that is not a number.
            AutoPayWebModel result = res ?
                new AutoPayWebModel
                {
                    Amount = (decimal.Parse(amount) / 100).ToString().FormatForDecimal(),
                    ProductId = productId,
                    Reference = reference,
                    Currency = currency,
                }
                :null;

            await CloseResultAsync(result);
        }

        public async Task OnErrorAsync(string message)
        {
            await UserDialogs.AlertAsync(message);
            await CloseAsync();
        }     

        private async Task<bool> VerifyToken(string token) 
        {
            ServiceResult<bool> auth = null;
            await ExecuteCommandAsync(() =>
            {
                ValidateTokenParamVm data = new ValidateTokenParamVm()
                {
                    Token = token,
                    Id = _data.StoreId
                };

                auth = ClientData.CheckToken(data);
            });
            // Error codes 1004 or 10000 show the cannot-access message and close the view here,
            // while any other error shows only the first server message. In every one of these
            // cases, and when auth is still null, the check returns false.
            if (auth == null || auth.HasErrors)
            {
                    if ( auth!=null && auth.HasErrors && auth.Exceptions.Any(x => x == 1004 || x == 10000))
                    {
                        await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources_CatCustV3.Strings.CannotAccessService));
                        await CloseAsync();
                        return false;
                    }
                    else if(auth!=null)
                        await UserDialogs.AlertAsync(auth.Errors.First());
                // Any other failure, including a null result, fails the check.
                return false;
            }

            return auth.Result;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            // The flag is raised only after the base teardown has run.
            DestroyView = true;
        }

        public async Task TimeoutAsync()
        {
            // Waits one minute, then alerts and closes only if no page load was reported in that
            // time.
            await Task.Delay(TimeSpan.FromMinutes(1.0)).ContinueWith(async x =>
            {
                if (!_loaded)
                {
                    await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources_CatCustV3.Strings.WebServiceTimeExpired));
                    await CloseAsync();
                }
            });
        }
    }
}
