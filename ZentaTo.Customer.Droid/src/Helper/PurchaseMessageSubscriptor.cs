/*
 * Listens app-wide for PurchaseMessenger messages and asks the user to confirm a purchase or
 * request on the current screen. Start must run before any messages are handled, and Dispose ends
 * the subscription. On confirmation, Settings.NavigatedToPay is set and the view model navigates
 * to its main screen. Messages that arrive on excluded screens, on a busy view model or without an
 * amount are dropped, not queued.
 */
using ZentaTo.Customer.Core.Helpers;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Plugin.CurrentActivity;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Cropper;
using ZentaTo.Customer.Droid.CustomControls;
using ZentaTo.Customer.Droid.Views.Auth;
using ZentaTo.Customer.Droid.Views.MainMenu;
using Acr.UserDialogs;
using System;
using MvvmCross.ViewModels;
using MvvmCross.Platforms.Android.Views;
using Android.App;

namespace ZentaTo.Customer.Droid.Helper
{
    public class PurchaseMessageSubscriptor : IDisposable, IPurchaseMessageSubscriptor
    {

        private MvxSubscriptionToken _token;
        private IMvxMessenger _messenger;

        public void Start()
        {
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            // The subscription tag is the class name, so calling Start again does not add a second
            // handler while the first is still registered.
            if (_token == null || !_messenger.HasSubscriptionsForTag<PurchaseMessenger>(GetType().Name))
            {
                // A strong reference keeps the handler alive until the token is disposed.
                _token = _messenger.Subscribe<PurchaseMessenger>(OnPurchaseMessageReceived, MvxReference.Strong, GetType().Name);
            }
        }

        private void OnPurchaseMessageReceived(PurchaseMessenger data)
        {
            var topActivity = CrossCurrentActivity.Current?.Activity;
            if (topActivity == null)
            {
                return;
            }

            // Messages are ignored on login, main menu, splash, cropper and scanner screens.
            if (topActivity is LoginView
                || topActivity is MainMenuView
                || topActivity is SplashView
                || topActivity is MonitoredActivity
                || topActivity is ScanActivity)
            {
                return;
            }

            // A dialog is shown only for an MvvmCross activity whose BaseViewModel is not busy,
            // and only when the message has an amount.
            if ((topActivity is MvxActivity mvxActivity) && (mvxActivity.ViewModel is BaseViewModel viewmodel) && !viewmodel.IsBusy && data.Amount.IsNotNullOrEmpty())
            {

                Mvx.IoCProvider.Resolve<IUserDialogs>().Confirm(new ConfirmConfig()
                {
                    Title = data.Type == (int)MessageType.Contaless ? topActivity.GetString(Resource.String.textRequestPurchaseTitle) : topActivity.GetString(Resource.String.textRequestTitle),
                    Message = data.Message,
                    OkText = topActivity.GetString(Resource.String.btPendingPushpayOk),
                    CancelText = topActivity.GetString(Resource.String.textCancel),
                    OnAction = async (can) =>
                    {
                        if (can)
                        {
                            // The flag is set before the navigation is awaited, so it already
                            // holds when NavigateToMain runs.
                            Settings.NavigatedToPay = true;
                            await viewmodel.NavigateToMain();
                        }
                    }
                });
            }
        }

        public void Dispose()
        {
            _token?.Dispose();
        }
    }
}
