/*
 * Exercises the card screens end to end. Each test registers a fresh customer through
 * Steps.Register, then either adds cards through the app with AddCard or has the backend enrol
 * them through its _admin/cards endpoint with Enrol. It checks both the screen dumps from
 * Device.Do and the backend's log lines. Which screen follows a save depends on the card number
 * given: the 3-D Secure page, the activation screen or the denied-card screen. List rows are found
 * in the dumps by index, in the form "[index] ALIAS | masked number".
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Text;
using Xunit;

namespace ZentaTo.Tests
{
    /// <summary>Adding cards (3-D Secure), completing missing data or CVV, activation, edit/denied/delete, card and gift-card lists.</summary>
    public class CardJobsTests
    {
        /// <summary>From the main menu: My account → add card, then the form, saved with the password.</summary>
        private static string AddCard(Device device, string alias, string number, string expiry = "2028-05-01", string cvv = "123")
        {
            device.Do("tap navigation_myaccount");
            Assert.Contains("RegisterCardView", device.Do("tap add_card_button"));
            device.Do("type edtAlias " + alias);
            device.Do("type edtHolder Ana Perez");
            device.Do("type edtCardNumber " + number);
            device.Do("type edtCVV " + cvv);
            device.Do("tap edtExpiration");
            device.Do("date " + expiry);
            // Saving may ask for the account password. The prompt is spotted by its text and
            // answered with the password these tests sign in with, and the screen after that is
            // returned.
            if (device.Do("tap btnSave").Contains(Texts.Of("InsertZentaToPassword")))
                device.Do("answer Clave1234");
            return device.Screen;
        }

        /// <summary>The bank enrols a card for the customer (status 4: number and CVV missing, 5: CVV to confirm).</summary>
        private static void Enrol(Backend backend, string phone, string number, int status, string cvv = null)
        {
            // Builds the JSON by interpolation: the doubled braces stand for literal braces, and a
            // null cvv becomes an empty string, so status 4 sends "Cvv":"". The alias "Banco "
            // plus the status is how the rows are found later, uppercased as "BANCO 4". The phone
            // is sent without a plus sign.
            var body = $"{{\"Phone\":\"{phone}\",\"Number\":\"{number}\",\"ExpirationMonth\":7,\"ExpirationYear\":2029,\"Holder\":\"Ana Perez\",\"Alias\":\"Banco {status}\",\"StatusId\":{status},\"Cvv\":\"{cvv}\"}}";
            // EnsureSuccessStatusCode throws if the enrolment is refused, so the test stops here
            // rather than at a later screen.
            backend.Http.PostAsync("_admin/cards", new StringContent(body, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
        }

        [Fact]
        public void AddedCardIsStoredAndListedWithItsStatus()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "993000001");
            var screen = AddCard(device, "Mi Visa", "4111111111111111");
            // The alias is shown uppercased and the number masked to its first six and last four
            // digits.
            Assert.Contains("MI VISA | 411111XXXXXX1111", screen);
            // 1001 is the id the fresh backend logs for the first card, which the later tests rely
            // on too.
            backend.WaitFor(@"\[CARD\] 1001 411111XXXXXX1111 Visa saved for \+593993000001, status 3");
            device.Do("back");
            screen = device.Do("tap swCards");
            Assert.Contains("TxtCardPan <TextView> \"411111XXXXXX1111\"", screen);
            // The status label is compared uppercased to the text of Active.
            Assert.Contains("TxtCardStatus <TextView> \"" + Texts.Of("Active").ToUpper() + "\"", screen);
        }

        [Fact]
        public void CardNeedingThreeDSecureIsCheckedAfterTheBankPage()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "993000002");
            var screen = AddCard(device, "Mi 3DS", "4012000033330026");
            var url = backend.WaitFor(@"\[3DS\] card 1001 .* needs 3-D Secure: (\S+)").Groups[1].Value;
            // The dump shows the 3-D Secure view loading the same address the backend logged for
            // card 1001.
            Assert.Contains("webView3DS <Auth3DSWebView> " + url, screen);
            device.Do("js interface OnPageLoad");
            // The bank page's completion is posted directly: "?" is replaced so that an address
            // like a/b?q becomes a/b/complete?q, and the reply must contain "ok":true.
            Assert.Contains("\"ok\":true", device.Do("webpost " + url.Replace("?", "/complete?")));
            var from = backend.Lines;
            // The JavaScript OnComplete call for card 1001 returns the app to the account and
            // makes it fetch the card again, as the GET line shows.
            screen = device.Do("js interface OnComplete 1001 0 3");
            Assert.Contains("MyAccountView", screen);
            backend.WaitFor(@"GET /api/cards/1001 -> 200", from);
            device.Do("back");
            Assert.Contains("TxtCardStatus <TextView> \"" + Texts.Of("Active").ToUpper() + "\"", device.Do("tap swCards"));
        }

        [Fact]
        public void ExpiredDateAndExistingCardAreRefused()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "993000003");
            AddCard(device, "Mi Visa", "4111111111111111");
            var from = backend.Lines;
            // An expiry one month back is refused on the device; the field shows it as month/year,
            // formatted in the invariant culture.
            var screen = AddCard(device, "Vencida", "4000000000000002", DateTime.Today.AddMonths(-1).ToString("yyyy-MM-dd"));
            Assert.Contains("edtExpiration <EditText> \"" + DateTime.Today.AddMonths(-1).ToString("MM/yyyy", CultureInfo.InvariantCulture) + "\"", screen);
            Assert.Contains(Texts.Of("ExpirationDateMustBeGreatherThanActual"), screen);
            device.Do("ok");
            device.Do("back");
            screen = AddCard(device, "Otra", "4111111111111111");
            // The first card request after the refused date is this one, refused by the server as an existing card.
            Assert.Contains("-> 400 {\"Code\":2032", backend.WaitFor(@"POST /api/cards -> .*", from).Value);
            Assert.Contains(Texts.Of("ErrorCardExist"), screen);
            screen = device.Do("ok");
            Assert.Contains("MyAccountView", screen);
            Assert.Contains("[0] MI VISA | 411111XXXXXX1111", screen);
            // Only the part of the dump from the list on is searched, so a "[1] " elsewhere on the
            // screen cannot match; the list must hold just the first card.
            Assert.DoesNotContain("[1] ", screen.Substring(screen.IndexOf("recyclerview <")));
        }

        [Fact]
        public void MissingCardDataAndMissingCvvAreCompleted()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "993000004");
            Enrol(backend, "593993000004", "4111112222222227", 4);
            // Only the status 5 card is given a CVV, which is later the right answer on the CVV
            // screen.
            Enrol(backend, "593993000004", "4111113333333333", 5, "456");
            device.Do("tap swCards");
            var screen = device.Do("tap navigation_myaccount");
            // With both enrolled cards listed, row 1 is the status 4 card.
            Assert.Contains("[1] BANCO 4 | 411111XXXXXX2227", screen);

            // Status 4: the number (scanned) and the CVV (typed) are completed.
            Assert.Contains(Texts.Of("MissingData").ToUpper(), device.Do("item recyclerview 1"));
            device.Do("tap btnScan");
            device.Do("allow");
            // The card command acts as the scanner's reading, and the number field shows the
            // digits grouped in fours.
            Assert.Contains("\"4111 1122 2222 2227\"", device.Do("card 4111112222222227 07/2029 789"));
            device.Do("type edtCVV 789");
            device.Do("tap btnSave");
            var from = backend.Lines;
            Assert.Contains("MyAccountView", device.Do("answer Clave1234"));
            backend.WaitFor(@"POST /api/cards/savemissing -> 200", from);

            // Status 5: a wrong CVV gets the server's message, the right one confirms the card.
            Assert.Contains("MissingCvvView", device.Do("item recyclerview 1"));
            device.Do("type edtCvv 111");
            device.Do("type edtPassword Clave1234");
            // The wrong-CVV text comes from the server.
            Assert.Contains("El código de seguridad no es correcto", device.Do("tap btnVerificate"));
            device.Do("ok");
            device.Do("type edtCvv 456");
            Assert.Contains("MyAccountView", device.Do("tap btnVerificate"));
            screen = device.Do("back");
            // Neither pending status is left on the list, and both masked numbers are still shown.
            Assert.DoesNotContain(Texts.Of("CvvVerification").ToUpper(), screen);
            Assert.DoesNotContain(Texts.Of("MissingData").ToUpper(), screen);
            Assert.Contains("TxtCardPan <TextView> \"411111XXXXXX3333\"", screen);
            Assert.Contains("TxtCardPan <TextView> \"411111XXXXXX2227\"", screen);
        }

        [Fact]
        public void CardIsActivatedWithTheCodeOfTheBankCharge()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "993000005");
            var from = backend.Lines;
            Assert.Contains("CheckActivationCardView", AddCard(device, "Mi MC", "5555555555554444"));
            // The activation code is read from the bank statement line logged when the card was
            // added.
            var code = backend.Code(@"\[BANK\] statement of card 555555XXXXXX4444.*activation code", from);
            device.Do("tap ActivateButton");
            var wrong = code == "1111" ? "2222" : "1111";
            // Typing the code checks it at once; the wrong one leaves the error text on the same
            // screen.
            Assert.Contains("text_error <TextView> \"El código de activación no es correcto\"", device.Do("type edit_number " + wrong));
            var screen = device.Do("type edit_number " + code);
            backend.WaitFor(@"\[CARD\] 1001 555555XXXXXX4444 activated");
            Assert.Contains("MyAccountView", screen);
            device.Do("back");
            Assert.Contains("TxtCardStatus <TextView> \"" + Texts.Of("Active").ToUpper() + "\"", device.Do("tap swCards"));
        }

        [Fact]
        public void ThirdWrongActivationCodeDeletesTheCard()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "993000006");
            var from = backend.Lines;
            AddCard(device, "Mi MC", "5555555555554444");
            // Code is run on the first line mentioning an activation code, and only the wrong code
            // derived from it is kept.
            var wrong = backend.Code(@"activation code", from) == "1111" ? "2222" : "1111";
            // Left for later, the card is found again on the home screen.
            device.Do("tap BackButton");
            device.Do("back");
            Assert.Contains("TxtCardPan <TextView> \"" + Texts.Of("PendingActivation").ToUpper() + "\"", device.Do("tap swCards"));
            Assert.Contains("CheckActivationCardView", device.Do("tap container"));
            device.Do("tap ActivateButton");
            device.Do("type edit_number " + wrong);
            device.Do("type edit_number " + wrong);
            // The first two wrong codes only show errors; the third shows the security message and
            // the card is then deleted.
            Assert.Contains(Texts.Of("TooManyAttempsDeleteCardForSecurity"), device.Do("type edit_number " + wrong));
            device.Do("ok");
            backend.WaitFor(@"\[CARD\] 1001 555555XXXXXX4444 deleted");
            var screen = device.Do("tap navigation_myaccount");
            Assert.DoesNotContain("555555XXXXXX4444", screen);
        }

        [Fact]
        public void DeniedCardShowsItsBankIsEditedThenDeleted()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "993000007");
            Assert.Contains("DeniedCardView", AddCard(device, "Negada", "5200000000000007"));
            // Delete asks to remove the card (declined here); editing goes on below.
            Assert.Contains(Texts.Of("DeleteCardConfirmation", "520000XXXXXX0007"), device.Do("tap btnDelete"));
            device.Do("cancel");
            // btnOk opens a tel: link outside the app.
            Assert.Contains("opened outside the app: tel:", device.Do("tap btnOk"));
            Assert.Contains("EditCardView", device.Do("tap btnEditCard"));
            device.Do("type etCVVEdit 123");
            device.Do("tap btnSave");
            // The CVV edit asks for the password, and after the edit request succeeds the app
            // returns to the account.
            var screen = device.Do("answer Clave1234");
            backend.WaitFor(@"POST /api/cards/edit -> 200");
            Assert.Contains("MyAccountView", screen);

            // The card is edited from the list: alias, holder, expiry and default.
            Assert.Contains("swButtonPayDefault <Switch> [x]", device.Do("item recyclerview 0"));
            device.Do("type edt_alias Mi Mastercard");
            device.Do("type edtCardHolder Ana M Perez");
            device.Do("tap etExpirationDateEdit");
            device.Do("date 2030-08-01");
            device.Do("tap swButtonPayDefault");
            // A new expiry asks for the password again, and the stored security code is sent with it.
            device.Do("tap btnSave");
            // After the password the list shows the new alias at row 0.
            Assert.Contains("[0] MI MASTERCARD | 520000XXXXXX0007", device.Do("answer Clave1234"));
            screen = device.Do("item recyclerview 0");
            Assert.Contains("edtCardHolder <EditText> \"Ana M Perez\"", screen);
            Assert.Contains("etExpirationDateEdit <EditText> \"08/2030\"", screen);
            // Reopening the card shows the saved holder, the new expiry as month/year, the default
            // switch now off and the Active status.
            Assert.Contains("swButtonPayDefault <Switch> [ ]", screen);
            Assert.Contains("tvStatusEdit <TextView> \"" + Texts.Of("Active").ToUpper() + "\"", screen);

            device.Do("tap btnDelete");
            // Confirming the delete logs the deletion, and the screen returned no longer lists the
            // card.
            screen = device.Do("ok");
            backend.WaitFor(@"\[CARD\] 1001 520000XXXXXX0007 deleted");
            Assert.DoesNotContain("520000XXXXXX0007", screen);
        }

        [Fact]
        public void GiftCardsShowTheirBalanceAndTerms()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "993000008");
            var screen = device.Do("tap navigation_myaccount");
            // The account list shows the app's own card with its balance before any gift card.
            Assert.Contains("[0] TARJETA ZENTATO | USD 30.00", screen);
            screen = device.Do("tap gift_cards_button");
            Assert.Contains("[0] REGALO LIBRERÍA NORTE | USD 15.00", screen);
            Assert.Contains("[1] REGALO CINE SUR | USD 20.00", screen);
            Assert.DoesNotContain("TIENDA ONLINE", screen);
            // See more asks the server for additional gift cards from offset 0 with a limit of 20
            // and appends them, so the third shows at index 2.
            screen = device.Do("tap gift_card_see_more_button");
            backend.WaitFor(@"GET /api/cards/additionalgiftcards/\?limit=20&offset=0 -> 200");
            Assert.Contains("[2] REGALO TIENDA ONLINE | USD 5.00", screen);
            screen = device.Do("item recyclerview 0");
            Assert.Contains("DetailGiftView", screen);
            // Opening row 0 shows the detail screen with that card's balance and its terms text.
            Assert.Contains("etBalance <EditText> \"USD 15.00\"", screen);
            Assert.Contains("etTerms <EditText> \"Válida en Librería Norte", screen);
        }
    }
}
