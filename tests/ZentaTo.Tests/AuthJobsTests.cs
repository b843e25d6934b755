/*
 * Drives end-to-end sign-up and sign-in flows. Each test starts its own Backend and opens one or
 * more Device instances on it. It sends text commands through Device.Do, asserts on the screen
 * dump each command returns, and waits on the backend's log for what reached the server. The
 * private helpers build on each other: OpenRegistration brings a first launch to the verify
 * screen, ReachCodeScreen carries on to the code screen and reads the SMS code from the log,
 * FillForm fills the registration form, and OpenLogin, Login and Logout cover the login screen.
 * Devices that share a data folder act as later launches of the same installed app.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace ZentaTo.Tests
{
    /// <summary>Phone verification, registration, sign-in, forgotten password, account and logout.</summary>
    public class AuthJobsTests
    {
        // A first launch up to the start of registration, Ecuador chosen.
        private static void OpenRegistration(Device device, string phone)
        {
            // A fresh device must answer three prompts with allow before the verify screen
            // appears; a test that calls OpenLogin on a new data folder does the same by hand.
            device.Do("allow");
            device.Do("allow");
            device.Do("allow");
            Steps.WaitForScreen(device, "=== VerifyCustomerView");
            device.Do("type edt_phone_number " + phone);
            device.Do("tap edt_country");
            // Item 1 of the country list is the one OpenLogin checks as "Ecuador (593)", which is
            // why every phone pattern below carries the +593 prefix.
            device.Do("item recyclerView 1");
        }

        // Phone verification up to the code screen; returns the code the server sent by SMS.
        private static string ReachCodeScreen(Backend backend, Device device, string phone)
        {
            OpenRegistration(device, phone);
            // The log position is taken after the phone is typed and before the terms are
            // accepted, so Code only matches an SMS sent by this verification and not an earlier
            // one on the same backend.
            var from = backend.Lines;
            Steps.AcceptTerms(device);
            Steps.WaitForScreen(device, "ActivateCustomerView");
            // The pattern is a regular expression, hence the escaped brackets and plus sign; for
            // phone 991000020 it matches lines beginning "[SMS] to +593991000020".
            return backend.Code(@"\[SMS\] to \+593" + phone, from);
        }

        /// <summary>
        /// Fills every field the form asks for. The e-mail is built from the phone, so each test's
        /// customer gets a distinct address, and the forgotten-password test later looks for mail
        /// sent to that address. Province and city are picked by list position (items 2 and 1).
        /// </summary>
        private static void FillForm(Device device, string phone, string password, string repeat)
        {
            device.Do("type edtName Ana");
            device.Do("type edtLastName Pérez");
            device.Do("type edtIdentification 1712345678");
            device.Do("type edtEmail ana" + phone + "@example.com");
            device.Do("type edtPassword " + password);
            device.Do("type edtRepeatPassword " + repeat);
            device.Do("tap edtProvince");
            device.Do("item recyclerView 2");
            device.Do("tap edtCity");
            device.Do("item recyclerView 1");
            device.Do("tap edtBirthday");
            device.Do("date 1990-05-20");
        }

        // From the verify screen of a device that has the regions: the login screen with Ecuador chosen.
        private static void OpenLogin(Device device)
        {
            // The login screen has its own country picker, so Ecuador is chosen again and checked
            // by the text that the list item's tap returns.
            Assert.Contains("LoginView", device.Do("tap btn_have_account"));
            device.Do("tap labelCountries");
            Assert.Contains("\"Ecuador (593)\"", device.Do("item recyclerView 1"));
        }

        // Taps a button until the app answers: a resend button once its countdown has ended (it runs on timers), the terms
        // link once the country's terms are read.
        private static string TapOnceCountedDown(Device device, string button, string answer)
        {
            // Taps at most 20 times and waits 500 ms after each tap that fails, about 10 s of
            // waiting in all. The current screen is returned rather than the last tap's result, so
            // if the answer never shows up, the caller's Assert.Contains is what fails.
            for (var i = 0; i < 20 && !device.Do("tap " + button).Contains(answer); i++)
                device.Do("wait 500");
            return device.Screen;
        }

        private static string Login(Device device, string phone, string password)
        {
            // Returns the screen after the login tap, which may be a dialog, the fingerprint offer
            // or the main menu, depending on the phone and password.
            device.Do("type txtPhoneNumber " + phone);
            device.Do("type txtPassword " + password);
            return device.Do("tap btnLogin");
        }

        private static string Logout(Device device)
        {
            device.Do("tap navigation_myaccount");
            // Logout first asks for confirmation; the ok confirms it, and the screen it leads to
            // is returned to the caller.
            Assert.Contains(Texts.Of("CloseSessionV3"), device.Do("tap btnLogOut"));
            return device.Do("ok");
        }

        [Fact]
        public void StartRegistrationChecksThePhoneOpensTheTermsAndSendsARegisteredPhoneToLogin()
        {
            using var backend = new Backend();
            // A first device registers the phone and is closed before the second starts, so the
            // backend already knows 991000010 when that number is typed later.
            using (var first = new Device(backend))
                Steps.Register(backend, first, "991000010");

            using var device = new Device(backend);
            OpenRegistration(device, "12345");
            var from = backend.Lines;
            // A five-digit number is refused on the device itself. The short WaitFor after the
            // dialog must time out, which proves no initialregistration request was sent.
            Assert.Contains(Texts.Of("InvalidPhoneNumber"), device.Do("tap btn_verify_customer"));
            device.Do("ok");
            Assert.Throws<TimeoutException>(() => backend.WaitFor("initialregistration", from, 1));
            // The country's terms page opens in the browser.
            Assert.Contains("opened outside the app: " + backend.Url + "terms/es/ec", TapOnceCountedDown(device, "txt_terms2", "opened outside the app"));

            device.Do("type edt_phone_number 991000010");
            device.Do("tap btn_verify_customer");
            // With the registered phone the request does reach the server; its 400 answer, whose
            // logged line contains 2016, is shown as the PhoneRegistered message.
            Assert.Contains(Texts.Of("PhoneRegistered"), device.Do("ok"));
            backend.WaitFor(@"initialregistration -> 400 .*2016", from);
            // Confirming that message opens login with the phone already filled in.
            var login = device.Do("ok");
            Assert.Contains("LoginView", login);
            Assert.Contains("txtPhoneNumber <EditText> \"991000010\"", login);
        }

        [Fact]
        public void CodeScreenShowsTheServersMessageForAWrongCodeAndOpensTheFormForTheRightOne()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            var code = ReachCodeScreen(backend, device, "991000020");
            // The wrong code only has to differ from the real one: a real "1111" gives "2222", and
            // any other code gives "1111".
            var wrong = code == "1111" ? "2222" : "1111";

            // Typing a code is enough to check it, with no button tapped. The error text is the
            // server's, and the screen stays on the code view.
            var screen = device.Do("type txtCode " + wrong);
            Assert.Contains("errorTextTv <TextView> \"Código incorrecto\"", screen);
            Assert.Contains("ActivateCustomerView", screen);
            Assert.Contains("RegisterCustomerView", device.Do("type txtCode " + code));
            // The form's title shows the verified number with its country prefix in parentheses.
            Assert.Contains("textTitle <TextView> \"(593) 991000020\"", device.Screen);
        }

        [Fact]
        public void CodeIsResentBySmsAndByCallOnceTheCountdownEnds()
        {
            using var backend = new Backend();
            using var bySms = new Device(backend);
            using var byCall = new Device(backend);
            // Two devices with two phones let the SMS resend and the call resend run in the same
            // test; the codes sent at first are not used here.
            ReachCodeScreen(backend, bySms, "991000031");
            ReachCodeScreen(backend, byCall, "991000032");
            // During the countdown a tap sends nothing.
            var from = backend.Lines;
            // The countdown is still running, so the WaitFor for a new SMS must time out.
            bySms.Do("tap btnSms");
            Assert.Throws<TimeoutException>(() => backend.WaitFor(@"\[SMS\] to \+593991000031", from, 1));

            // The buttons work again once the 60 s countdown ends; both devices wait at once.
            Task.WaitAll(Task.Run(() => bySms.Do("wait 60000")), Task.Run(() => byCall.Do("wait 60000")));

            // Both devices waited 60000 ms in parallel on the Task.WaitAll line, so the test pays
            // for one countdown instead of two. The log position is taken afterwards, so only
            // resent codes can match.
            from = backend.Lines;
            Assert.Contains(Texts.Of("SuccessSendSms"), TapOnceCountedDown(bySms, "btnSms", Texts.Of("SuccessSendSms")));
            // Group 1 captures the whole SMS text after the colon. It is delivered to the device
            // as an incoming SMS two lines below, and the app opens the form from it without
            // anything being typed.
            var sms = backend.WaitFor(@"\[SMS\] to \+593991000031: (.*)", from).Groups[1].Value;
            bySms.Do("ok");
            Assert.Contains("RegisterCustomerView", bySms.Do("sms " + sms));

            // The call uses the same log position, so the resent code is found in a [CALL] line
            // for the second phone and then typed by hand.
            Assert.Contains(Texts.Of("SuccessCall"), TapOnceCountedDown(byCall, "btnLlamada", Texts.Of("SuccessCall")));
            var called = backend.Code(@"\[CALL\] to \+593991000032", from);
            byCall.Do("ok");
            Assert.Contains("RegisterCustomerView", byCall.Do("type txtCode " + called));
        }

        [Fact]
        public void RegistrationFormChecksThePasswordsAndSendsThePhoto()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            // The SMS code returned by ReachCodeScreen is typed at once to open the form.
            device.Do("type txtCode " + ReachCodeScreen(backend, device, "991000040"));

            // The repeat field differs from the password, so the register tap shows
            // PasswordsNotMatch. The timed-out WaitFor then proves customers/register was never
            // called.
            FillForm(device, "991000040", "Clave1234", "Clave9999");
            var from = backend.Lines;
            Assert.Contains(Texts.Of("PasswordsNotMatch"), device.Do("tap buttonRegister"));
            device.Do("ok");
            Assert.Throws<TimeoutException>(() => backend.WaitFor("customers/register", from, 1));
            device.Do("type edtRepeatPassword Clave1234");
            // The fixed bytes go into face.png in a new folder, so the upload can be compared byte
            // for byte with what the server stores.
            var photo = Path.Combine(Device.NewFolder(), "face.png");
            File.WriteAllBytes(photo, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAEklEQVR4nGP4z8CAFWEXHbQSACj/P8Fu7N9hAAAAAElFTkSuQmCC"));
            device.Do("tap imgPhoto");
            // Option 1 of the photo choices is taken, and the photo command then hands the file
            // over as the picked image.
            device.Do("choose 1");
            device.Do("photo " + photo);
            device.Do("tap buttonRegister");
            // The fingerprint offer answered with "use the password" goes on as a declined one.
            Assert.Contains("RegisterCardView", device.Do("finger fallback"));
            Assert.Contains("MainMenuView", device.Do("back"));

            // The new customer's id is read from the registration log line and used to build the
            // stored image's path.
            var id = backend.WaitFor(@"\[CUSTOMER\] registered (\d+) \+593991000040 Ana Pérez", from).Groups[1].Value;
            var stored = backend.Http.GetByteArrayAsync($"images/customer-{id}-1.jpg").Result;
            // The server must keep exactly the bytes of the picked file.
            Assert.Equal(File.ReadAllBytes(photo), stored);
        }

        [Fact]
        public void VerifiedPhoneWithoutFormResumesRegistrationFromStartAndFromLogin()
        {
            using var backend = new Backend();
            // One data folder is shared by three launches, so the verified phone and later the
            // session carry over from one Device to the next.
            var data = Device.NewFolder();
            using (var device = new Device(backend, data))
                Assert.Contains("RegisterCustomerView", device.Do("type txtCode " + ReachCodeScreen(backend, device, "991000050")));

            // Phone verification: the server answers "verified" (status 2) and the form opens without a new code.
            using (var device = new Device(backend, data))
            {
                // A relaunch after verification but before the form returns to the verify screen.
                Assert.Contains("VerifyCustomerView", device.Screen);
                device.Do("type edt_phone_number 991000050");
                device.Do("tap edt_country");
                device.Do("item recyclerView 1");
                var from = backend.Lines;
                device.Do("tap btn_verify_customer");
                Assert.Contains("RegisterCustomerView", device.Do("ok"));
                // The server answers 200 and no SMS is logged, so the form opened without a new
                // code.
                backend.WaitFor("initialregistration -> 200", from);
                Assert.Throws<TimeoutException>(() => backend.WaitFor(@"\[SMS\] to \+593991000050", from, 1));
            }

            // Sign-in: login answers 2076 and the app takes the typed password into the form (no e-mail asked).
            using (var device = new Device(backend, data))
            {
                OpenLogin(device);
                // Logging in with a phone that is verified but has no form shows
                // PhoneRegisteredWeb. Confirming it opens the form without the e-mail field,
                // because the password typed at login is reused.
                Assert.Contains(Texts.Of("PhoneRegisteredWeb"), Login(device, "991000050", "Clave1234"));
                var form = device.Do("ok");
                Assert.Contains("RegisterCustomerView", form);
                Assert.DoesNotContain("edtEmail", form);
                device.Do("type edtName Luis");
                device.Do("type edtLastName Mora");
                device.Do("type edtIdentification 1712345679");
                device.Do("tap edtProvince");
                device.Do("item recyclerView 2");
                device.Do("tap edtCity");
                device.Do("item recyclerView 1");
                device.Do("tap edtBirthday");
                device.Do("date 1985-01-02");
                var from = backend.Lines;
                device.Do("tap buttonRegister");
                backend.WaitFor(@"\[CUSTOMER\] registered \d+ \+593991000050 Luis Mora", from);
                // After registering, the app signs in with that password; the token line shows the
                // phone without its plus sign.
                backend.WaitFor(@"\[auth\] token password 593991000050 -> 200", from);
                // Cancelling the fingerprint prompt and then the dialog after it leaves the card
                // registration screen.
                device.Do("finger cancel");
                Assert.Contains("RegisterCardView", device.Do("cancel"));
                Assert.Contains("MainMenuView", device.Do("back"));
            }
        }

        [Fact]
        public void LoginAnswersUnknownPhoneAndWrongPasswordThenUnlinksTheFirstDeviceAndEnablesFingerprint()
        {
            using var backend = new Backend();
            using var first = new Device(backend);
            // The first device stays open so it can receive the unlink later in the test.
            Steps.Register(backend, first, "991000060");

            var data = Device.NewFolder();
            using var device = new Device(backend, data);
            // This device answers its three first-launch prompts by hand, because OpenLogin starts
            // from the verify screen.
            device.Do("allow");
            device.Do("allow");
            device.Do("allow");
            OpenLogin(device);
            // 991000069 is not registered. Cancelling the offer keeps the login screen for the
            // next try, unlike the ok given further down.
            Assert.Contains(Texts.Of("PhoneNotRegistered"), Login(device, "991000069", "Clave1234"));
            device.Do("cancel");
            // The wrong-password text comes from the server.
            Assert.Contains("Contraseña incorrecta", Login(device, "991000060", "Otra1234"));
            device.Do("ok");

            var from = backend.Lines;
            // A correct login on a second device warns that the phone will be unlinked from the
            // other one; confirming binds the phone to this device, as the log shows.
            Assert.Contains(Texts.Of("UnlinkPhoneMessage"), Login(device, "991000060", "Clave1234"));
            device.Do("ok");
            backend.WaitFor(@"\[CUSTOMER\] \+593991000060 now bound to device", from);
            // Accepting the fingerprint offer here is what lets the fingerprint sign in after the
            // logout below.
            Assert.Contains("MainMenuView", device.Do("finger ok"));
            // What signs in for the fingerprint, and the database's key, are not in the plain settings.
            var settings = File.ReadAllText(Path.Combine(data, "settings.json"));
            // Neither key name may appear anywhere in the plain settings file.
            Assert.DoesNotContain("fingerprint_password_key", settings);
            Assert.DoesNotContain("DatabaseEncryptionKey", settings);
            // The first device, unlinked, is sent to its login with the app's toast.
            Steps.WaitForScreen(first, "toast: " + Texts.Of("SessionExpired"));
            // Once its toast is seen, the first device is closed early, so only the second device
            // runs for the rest of the test.
            first.Dispose();

            // The fingerprint saved at that login signs in after a logout.
            Assert.Contains("btnFingerPrint", Logout(device));
            device.Do("tap btnFingerPrint");
            from = backend.Lines;
            Assert.Contains("MainMenuView", device.Do("finger ok"));
            // A fingerprint sign-in produces the same password token line as a typed login.
            backend.WaitFor(@"\[auth\] token password 593991000060 -> 200", from);

            // An unknown phone accepted at login goes to registration with that phone.
            Logout(device);
            Login(device, "991000068", "Clave1234");
            // Confirming the unknown-phone dialog, instead of cancelling it as above, opens
            // registration with the phone carried over.
            var verify = device.Do("ok");
            Assert.Contains("VerifyCustomerView", verify);
            Assert.Contains("edt_phone_number <EditText> \"991000068\"", verify);
        }

        [Fact]
        public void ForgottenPasswordIsReplacedAndOnlyTheNewOneLogsIn()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "991000070");
            Logout(device);

            // The login screen keeps the phone after logout, and btnForgot carries it into the
            // forgotten-password screen.
            Assert.Contains("edt_phone <EditText> \"991000070\"", device.Do("tap btnForgot"));
            var from = backend.Lines;
            device.Do("tap btn_forgot_password");
            // The reset code is sent by e-mail to the address FillForm built from the phone.
            var code = backend.Code(@"\[EMAIL\] to ana991000070@example.com", from);
            // As in the code screen, a wrong code is chosen to differ from the real one and must
            // be refused.
            Assert.Contains("\"Código incorrecto\"", device.Do("type etLabel " + (code == "1111" ? "2222" : "1111")));
            Assert.Contains("ResetPasswordView", device.Do("type etLabel " + code));
            device.Do("type edtPassword Nueva5678");
            // The repeat lacks the last digit, so the change is refused on the device.
            device.Do("type edtRepeatPassword Nueva567");
            Assert.Contains(Texts.Of("PasswordsNotMatch"), device.Do("tap btn_change"));
            device.Do("ok");
            device.Do("type edtRepeatPassword Nueva5678");
            Assert.Contains(Texts.Of("PasswordChangeSuccess"), device.Do("tap btn_change"));
            Assert.Contains("LoginView", device.Do("ok"));
            backend.WaitFor(@"\[CUSTOMER\] password reset for \+593991000070", from);

            // After the reset the server refuses the old password.
            Assert.Contains("Contraseña incorrecta", Login(device, "991000070", "Clave1234"));
            device.Do("ok");
            // The new password logs in and brings the fingerprint offer; cancelling it and then
            // the dialog after it reaches the main menu.
            Assert.Contains("finger", Login(device, "991000070", "Nueva5678"));
            device.Do("finger cancel");
            Assert.Contains("MainMenuView", device.Do("cancel"));
            // The offer answered with "use the password" goes on to the main screen too.
            Logout(device);
            Assert.Contains("finger", Login(device, "991000070", "Nueva5678"));
            Assert.Contains("MainMenuView", device.Do("finger fallback"));
        }

        [Fact]
        public void AccountShowsTheCustomerAndTheTermsAndLogoutNeedsANewLogin()
        {
            using var backend = new Backend();
            var data = Device.NewFolder();
            using (var device = new Device(backend, data))
            {
                Steps.Register(backend, device, "991000080");
                var account = device.Do("tap navigation_myaccount");
                // The account screen shows the phone with a plus sign inside the parentheses,
                // unlike the registration form's title.
                Assert.Contains("textViewPhoneNumber <TextView> \"(+593) 991000080\"", account);
                Assert.Contains("\"Ana Pérez\"", account);
                Assert.Contains("txtVersionFooter <TextView> \"Version ", account);

                var terms = device.Do("tap btnTerm");
                Assert.Contains("TermsView", terms);
                // The WebView's address is read from the dump and fetched directly, which checks
                // that the backend serves the terms for Spanish and Ecuador under terms/es/ec.
                var url = System.Text.RegularExpressions.Regex.Match(terms, @"webView <WebView> (\S+)").Groups[1].Value;
                Assert.Equal(backend.Url + "terms/es/ec", url);
                Assert.Contains("Términos", backend.Http.GetStringAsync(url).Result);
                Assert.Contains("MyAccountView", device.Do("back"));

                Assert.Contains(Texts.Of("CloseSessionV3"), device.Do("tap btnLogOut"));
                // The logout is saved in the shared data folder, so the next Device on that folder
                // starts at login.
                var login = device.Do("ok");
                Assert.Contains("LoginView", login);
                Assert.Contains("txtPhoneNumber <EditText> \"991000080\"", login);
            }

            // The next launch asks for a login again.
            using (var device = new Device(backend, data))
                Assert.Contains("LoginView", device.Screen);
        }
    }
}
