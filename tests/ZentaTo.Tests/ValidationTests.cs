/*
 * Checks that login validation reports exactly the missing password and passes once a password is
 * set. The IoC container is swapped for a new one that holds only a stub IUtilServices, so
 * resource lookups need no device.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MvvmCross;
using MvvmCross.IoC;
using Xunit;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.ViewModel.Auth;

namespace ZentaTo.Tests
{
    /// <summary>
    /// Same collection as the startup tests because Mvx.IoCProvider is replaced process-wide.
    /// </summary>
    [Collection("App in this process")]
    public class ValidationTests
    {
        // Resource texts are looked up by key on the device; here the key stands as the text.
        private class KeyTexts : IUtilServices
        {
            public string GetStringResource(string resText) => resText;
            public string GetVersion() => "1.0";
            public string GetVersionCode() => "1";
            public void SendFirebaseEvent(string eventName, IDictionary<string, object> data = null) { }
            public void NavigateMarket() { }
            public void VerifyNotifications() { }
            public string AppHash() => "";
            public void WaitForSMS() { }
        }

        [Fact]
        public void LoginValidatorRefusesEmptyPasswordAndAcceptsGoodInput()
        {
            // A new container drops whatever a previous test registered.
            Mvx.IoCProvider = new MvxIoCContainer();
            Mvx.IoCProvider.RegisterSingleton<IUtilServices>(new KeyTexts());
            var login = new LoginViewModel
            {
                Countries = new ObservableCollection<RegionDb> { new RegionDb { Id = 1, Prefix = 593 } },
                PhoneNumber = "991234567",
                CountryId = 1
            };

            // Country 1 with prefix 593 and a phone number are set but Password is not, so a
            // single error on Password is expected.
            var empty = ModelValidatorServices.Instance.Validate(login);
            Assert.False(empty.IsValid);
            Assert.Single(empty.Errors);
            Assert.Equal("Password", empty.Errors[0].PropertyName);

            // Setting the password is the only change between the failing and passing validation.
            login.Password = "Secreto123";
            Assert.True(ModelValidatorServices.Instance.Validate(login).IsValid);
        }
    }
}
