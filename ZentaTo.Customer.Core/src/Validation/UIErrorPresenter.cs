using Acr.UserDialogs;
using MvvmCross;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Resources.Common;
using System.Collections.Generic;

namespace ZentaTo.Customer.Core.Validation
{
    /// <summary>
    /// Handler to show error summary
    /// </summary>
    public sealed class UIErrorPresenter
    {
        /// <summary>
        /// The singleton resolves IUserDialogs and IUtilServices on first use, so the IoC container
        /// must already be set up by then.
        /// </summary>
        static UIErrorPresenter()
        {
            instance = new UIErrorPresenter();
        }

        private UIErrorPresenter()
        {
            _dialogServices = Mvx.IoCProvider.Resolve<IUserDialogs>();
            _utils = Mvx.IoCProvider.Resolve<IUtilServices>();
        }

        private readonly static UIErrorPresenter instance;
        private IUserDialogs _dialogServices;
        private IUtilServices _utils;

        /// <summary>
        /// UIErrorPresenter instance
        /// </summary>
        public static UIErrorPresenter Instance => instance;

        /// <summary>
        /// show errors as IList<string>
        /// </summary>
        /// <param name="errors"></param>
        public void ShowErrorSummary(IList<string> errors, bool ups)
        {
            if (errors != null && errors.Count > 0)
            {
                _dialogServices.HideLoading();

                // Only the last error is shown. A null entry falls back to the generic error text,
                // and ups is passed on to Alert.
                _dialogServices.Alert(errors[errors.Count - 1] ?? _utils.GetStringResource(Strings.ErrorOcurred), null, _utils.GetStringResource(Strings.Accept), ups);
            }
        }

        /// <summary>
        /// Shows error summary in a popup
        /// </summary>
        /// <param name="errors">The error summary collection</param>
        public void ShowErrorPopupSummary(Dictionary<string, string> errors)
        {
            if (errors != null && errors.Count > 0)
            {
                _dialogServices.HideLoading();
                // The messages in errors are never shown; this overload displays a fixed title and
                // text.
                _dialogServices.AlertAsync("ZentaTo", "ZentaTo", "ok");
            }
        }

        /// <summary>
        /// Shows error summary in a popup
        /// </summary>
        /// <param name="errors">IList string error</param>
        public void ShowErrorPopupSummary(IList<string> errors)
        {
            if (errors != null && errors.Count > 0)
            {
                _dialogServices.HideLoading();
                // Like ShowErrorSummary it shows only the last error. The returned task is not
                // awaited.
                _dialogServices.AlertAsync(errors[errors.Count - 1] ?? _utils.GetStringResource(_utils.GetStringResource(Strings.ErrorOcurred)), null, _utils.GetStringResource(Strings.Accept));
            }
        }
    }
}
