using System;
using System.Net.Http;
using System.Text;
using Xunit;

namespace ZentaTo.Tests
{
    /// <summary>Wallets, payouts and bank accounts, transaction history and receipts, push notifications, from the device.</summary>
    public class WalletJobsTests
    {
        private static string Post(Backend backend, string path, string json) =>
            backend.Http.PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;

        private static string Charge(Backend backend, string phone, int storeId, string amount, string reference, string tax = "0") =>
            Post(backend, "_admin/charges", $"{{\"Phone\":\"{phone}\",\"StoreId\":{storeId},\"Amount\":{amount},\"Tax\":{tax},\"Currency\":1,\"Type\":1,\"Reference\":\"{reference}\"}}");

        /// <summary>From the main menu: the store's QR scanned, USD where the store takes more currencies, 2.00 with the Visa card;
        /// back on the main menu from the summary.</summary>
        private static void PayStore(Backend backend, Device device, string phone, int storeId, string name, bool pickUsd = false)
        {
            if (device.Do("tap btn_p2p").Contains("? permission"))
                device.Do("allow");
            device.Do("scan https://links.example/?data=" + Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"StoreId\":" + storeId + "}")));
            if (pickUsd)
            {
                Steps.WaitForScreen(device, "\"" + Texts.Of("SelectCurrency") + "\"");
                device.Do("item recyclerView 1");
            }
            Steps.WaitForScreen(device, "fpsp_textview_store_name <TextView> \"" + name + "\"");
            device.Do("type fpsp_total_amount 2.00");
            Assert.Contains(Texts.Of("InsertZentaToPassword"), device.Do("tap fpsp_send_button"));
            device.Do("answer Clave1234");
            backend.WaitFor(@"\[TX\] \d+ approved: \+" + phone + " paid " + name + " USD 2\\.00");
            Steps.WaitForScreen(device, "=== TransactionSummaryView");
            device.Do("back");
            Steps.WaitForScreen(device, "=== MainMenuView", 10);
        }

        /// <summary>Pays the store's charge that the payment screen shows, with the password; back from its summary.</summary>
        private static void PayShownCharge(Backend backend, Device device, string id)
        {
            device.Do("tap fpsp_send_button");
            device.Do("answer Clave1234");
            backend.WaitFor(@"\[TX\] " + id + " approved");
            Steps.WaitForScreen(device, "=== TransactionSummaryView");
            device.Do("back");
        }

        /// <summary>A new customer with the Visa card, on the wallets tab of "my account".</summary>
        private static void CustomerWithCard(Backend backend, Device device, string phone)
        {
            Steps.Register(backend, device, phone);
            Steps.AddActiveCard(device);
            Assert.Contains("MyAccountView", device.Do("tap navigation_myaccount"));
        }

        /// <summary>From the wallets tab: recharge the amount from the card on top, with the password.</summary>
        private static string Recharge(Device device, string amount)
        {
            Assert.Contains("RechargeWalletFragment", device.Do("tap rechargeWalletTextView"));
            device.Do("type edtAmount " + amount);
            Assert.Contains(Texts.Of("InsertZentaToPassword"), device.Do("tap btnAcceptTransaction"));
            return device.Do("answer Clave1234");
        }

        /// <summary>On the create-bank-account screen: every catalog from the server, Ecuador, Banco Guayaquil, Quito; no address yet.</summary>
        private static string FillBankAccount(Device device)
        {
            device.Do("type editAccountNumber 2200123456");
            device.Do("tap editTypeAccount");
            device.Do("item recyclerView 0");
            device.Do("tap editCountry");
            device.Do("item recyclerView 1");
            device.Do("tap editNameBank");
            Assert.Contains("Banco Guayaquil", device.Do("item recyclerView 1"));
            device.Do("type editNameOwner Ana Perez");
            device.Do("tap editTipoDocument");
            device.Do("item recyclerView 0");
            device.Do("type editNameDocument 1712345678");
            device.Do("tap editDepartment");
            device.Do("item recyclerView 2");
            device.Do("tap editCity");
            return device.Do("item recyclerView 2");
        }

        // A recharge from the card grows the wallet on the server and in the wallets list; an amount below the
        // minimum is refused; "movements" opens the wallet site in the browser with the session token, and it lists the
        // recharge. A recharge from "my account" goes to the home screen below it, not to a new one each time (whose
        // subscriptions would pile up), and charges the card swiped to the top there.
        [Fact]
        public void WalletIsRechargedFromACardAndListed()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            CustomerWithCard(backend, device, "995000011");
            Assert.Contains("[0] " + Texts.Of("MyBalance") + " | $ | $ 0.00 | USD", device.Screen);
            Assert.Contains("RechargeWalletFragment", device.Do("tap rechargeWalletTextView"));
            device.Do("type edtAmount 0.05");
            Assert.Contains(Texts.Of("MinimumAmountLimit", "USD 0.10"), device.Do("tap btnAcceptTransaction"));
            device.Do("ok");
            device.Do("back");
            Steps.AddActiveCard(device, number: "4000000000000002");
            device.Do("swipe container");
            device.Do("tap navigation_myaccount");
            var from = device.Lines;
            Assert.Contains(Texts.Of("SuccessfulRecharge"), Recharge(device, "12.50"));
            backend.WaitFor(@"\[WALLET\] \+593995000011 recharged USD 12\.50 from card 400000XXXXXX0002");
            device.Do("ok");
            Assert.Contains("[0] " + Texts.Of("MyBalance") + " | $ | $ 12.50 | USD", device.Do("tap navigation_myaccount"));
            Assert.Equal(1, device.Count("navigate_recharge", from));
            var page = System.Text.RegularExpressions.Regex.Match(device.Do("tap movementTextView"), @"opened outside the app: (" + backend.Url + @"auth\?token=\S+)").Groups[1].Value;
            Assert.Matches(@"Recarga de billetera</td><td>\+USD 12\.50<", backend.Http.GetStringAsync(page).Result);
        }

        // A recharge with a wrong password is refused by the server (its message shown) and the wallet stays as it was.
        [Fact]
        public void RechargeWithAWrongPasswordIsRefused()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            CustomerWithCard(backend, device, "995000015");
            Assert.Contains("RechargeWalletFragment", device.Do("tap rechargeWalletTextView"));
            device.Do("type edtAmount 5");
            device.Do("tap btnAcceptTransaction");
            var from = backend.Lines;
            var screen = device.Do("answer Clave9999");
            backend.WaitFor(@"POST /api/wallets/recharge -> 400", from);
            Assert.Contains("--- Alert", screen);
            Assert.DoesNotContain(Texts.Of("SuccessfulRecharge"), screen);
            device.Do("ok");
            Assert.Contains("[0] " + Texts.Of("MyBalance") + " | $ | $ 0.00 | USD", device.Do("tap navigation_myaccount"));
        }

        // With no bank account the payout asks to create one (catalogs from the server; without an address the
        // form refuses it); an amount over the balance is refused; the fee and the net amount are shown to confirm and the
        // payout wires the net amount and takes the wallet down.
        [Fact]
        public void PayoutToANewBankAccount()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            CustomerWithCard(backend, device, "995000012");
            Recharge(device, "20");
            device.Do("ok");
            device.Do("tap navigation_myaccount");
            Assert.Contains(Texts.Of("CreateBankAccountToContinue"), device.Do("tap renewWalletTextView"));
            Assert.Contains("CreateBankAccountView", device.Do("ok"));
            Assert.Contains("editCity <TextInputEditText> \"Quito\"", FillBankAccount(device));
            Assert.Contains("'" + Texts.Of("HomeAddress") + "'", device.Do("tap btnContinue"));
            device.Do("ok");
            device.Do("type editDirection Av Amazonas 123");
            Assert.Contains(Texts.Of("BankAccountRegisterSuccessful"), device.Do("tap btnContinue"));
            backend.WaitFor(@"POST /api/wallets/bankaccounts -> 200");
            Assert.Contains("\"RegionName\":\"Quito\"", backend.Http.GetStringAsync("_admin/state").Result);
            var screen = device.Do("ok");
            Assert.Contains("txtBankAccount <TextInputEditText> \"2200123456 - Banco Guayaquil\"", screen);
            Assert.Contains("txtMyAccount <TextInputEditText> \"USD $20.00\"", screen);
            device.Do("type txtTotal 25");
            Assert.Contains(Texts.Of("LessThanEqual"), device.Do("tap btnTransfer"));
            device.Do("ok");
            device.Do("type txtTotal 10");
            device.Do("type txtReference Ahorro");
            Assert.Contains(Texts.Of("PayoutFeeCostConfirm", "0.15", "USD", "9.85"), device.Do("tap btnTransfer"));
            backend.WaitFor(@"GET /api/payouts/fee/1/1 -> 200");
            Assert.Contains(Texts.Of("InsertZentaToPassword"), device.Do("ok"));
            Assert.Contains(Texts.Of("PayoutSuccessful"), device.Do("answer Clave1234"));
            backend.WaitFor(@"\[BANK\] wire \d+ of USD 9\.85 \(fee 0\.15\) to Banco Guayaquil 2200123456 \(Ana Perez\)");
            Assert.Contains("[0] " + Texts.Of("MyBalance") + " | $ | $ 10.00 | USD", device.Do("ok"));
        }

        // An account registered outside the app without its data is completed (document, address, province
        // and city) when the payout is asked, and then the payout goes through.
        [Fact]
        public void AccountWithMissingDataIsCompletedBeforeThePayout()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            CustomerWithCard(backend, device, "995000014");
            Recharge(device, "20");
            device.Do("ok");
            Post(backend, "_admin/bankaccounts", "{\"Phone\":\"593995000014\",\"BankId\":1,\"AccountNumber\":\"9900112233\",\"OwnerName\":\"Ana Perez\",\"AccountTypeId\":2}");
            device.Do("tap navigation_myaccount");
            Assert.Contains("txtBankAccount <TextInputEditText> \"9900112233 - Banco Pichincha\"", device.Do("tap renewWalletTextView"));
            device.Do("type txtTotal 10");
            Assert.Contains(Texts.Of("MissingBillingData"), device.Do("tap btnTransfer"));
            var screen = device.Do("ok");
            Assert.Contains("editAccountNumber <TextInputEditText> \"9900112233\" (disabled)", screen);
            Assert.Contains("editTypeAccount <TextInputEditText> \"Corriente\" (disabled)", screen);
            device.Do("tap editTipoDocument");
            device.Do("item recyclerView 0");
            device.Do("type editNameDocument 1712345678");
            device.Do("type editDirection Av Amazonas 123");
            device.Do("tap editDepartment");
            device.Do("item recyclerView 2");
            device.Do("tap editCity");
            device.Do("item recyclerView 2");
            Assert.Contains(Texts.Of("BankAccountRegisterSuccessful"), device.Do("tap btnContinue"));
            Assert.Contains(Texts.Of("PayoutFeeCostConfirm", "0.15", "USD", "9.85"), device.Do("ok"));
            device.Do("ok");
            device.Do("answer Clave1234");
            backend.WaitFor(@"\[BANK\] wire \d+ of USD 9\.85 \(fee 0\.15\) to Banco Pichincha 9900112233 \(Ana Perez\)");
        }
        // The history lists every transaction (10 a page; dragging to the end loads the next page) and the search
        // by store name asks the server for that store only.
        [Fact]
        public void HistoryPagesAndSearchesByStore()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            CustomerWithCard(backend, device, "995000021");
            Recharge(device, "20");
            device.Do("ok");
            for (var i = 1; i <= 9; i++)
                Charge(backend, "593995000021", 2, "1." + i, "P" + i);
            Charge(backend, "593995000021", 6, "4.50", "Mesa 4");
            device.Do("tap navigation_transactions");
            var screen = Steps.WaitForScreen(device, "[9] USD 1.10 | USD");
            Assert.Contains("[0] USD 4.50 | USD", screen);
            Assert.DoesNotContain("[10]", screen);
            backend.WaitFor(@"GET /api/v3/customers/transactions/10\?offset=0 -> 200");
            Assert.Contains("[10] USD 20.00 | USD", device.Do("scroll recycler_view 9"));
            backend.WaitFor(@"GET /api/v3/customers/transactions/10\?offset=10 -> 200");
            device.Do("type edtSearch casco");
            screen = device.Do("enter edtSearch");
            backend.WaitFor(@"offset=0&storeName=casco -> 200");
            Assert.Contains("[0] USD 4.50 | USD", screen);
            Assert.Contains("RESTAURANTE CASCO VIEJO", screen);
            Assert.DoesNotContain("[1]", screen);
        }

        // Each store payment in the history opens the receipt of its store's country (EC, NI, SV, PA, HN); the
        // Panama receipt captions its subtotal, and the Ecuador receipt's tax line shows the tax of the store's charge.
        [Fact]
        public void EachRegionOpensItsOwnVoucher()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "995000022");
            Steps.AddActiveCard(device);
            var id = System.Text.RegularExpressions.Regex.Match(Charge(backend, "593995000022", 1, "9.40", "Mesa 1", "1.13"), "\"Id\":(\\d+)").Groups[1].Value;
            Steps.WaitForScreen(device, "fpsp_textview_store_name <TextView> \"Café del Centro\"");
            PayShownCharge(backend, device, id);
            Steps.WaitForScreen(device, "=== MainMenuView", 10);
            PayStore(backend, device, "593995000022", 4, "Farmacia Managua", true);
            PayStore(backend, device, "593995000022", 5, "Súper Selectos Escalón");
            PayStore(backend, device, "593995000022", 6, "Restaurante Casco Viejo");
            PayStore(backend, device, "593995000022", 7, "Pulpería La Esquina", true);
            device.Do("tap navigation_transactions");
            Steps.WaitForScreen(device, "[4] USD 10.53 | USD");
            var expected = new[] { "VoucherHnView", "VoucherPaView", "VoucherSaView", "VoucherNiView", "VoucherEcView" };
            for (var i = 0; i < expected.Length; i++)
            {
                var voucher = device.Do("item recycler_view " + i);
                Assert.Contains("=== " + expected[i], voucher);
                if (i == 1)
                    Assert.Contains("voucher_pa_subtotal_text <TextView> \"" + Texts.Of("Subtotal") + "\"", voucher);
                if (i == 4)
                    Assert.Contains("tv_rate <TextView> \"$ 1.13\"", voucher);
                Assert.Contains("=== TransactionLisView", device.Do("back"));
            }
        }

        // From a payment's summary the receipt goes by e-mail (a malformed address is refused first) and by SMS
        // (the server sends both), and the detail is shared as a picture.
        [Fact]
        public void ReceiptIsSentByEmailAndSmsAndShared()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "995000023");
            Steps.AddActiveCard(device);
            Steps.PayScannedStore(device, 1, "Café del Centro", "3.00");
            var id = backend.WaitFor(@"\[TX\] (\d+) approved: \+593995000023 paid Café del Centro USD 3\.00").Groups[1].Value;
            Steps.WaitForScreen(device, "textViewZentatoVoucher <TextView> \"Transacción aprobada\"");
            device.Do("tap buttonSendEmail");
            device.Do("type editTextSend ana@@example");
            Assert.Contains("no es una dirección de correo electrónico válida", device.Do("tap buttonSendEmail"));
            device.Do("ok");
            device.Do("type editTextSend ana@example.com");
            Assert.Contains(Texts.Of("SuccessSendInformation", Texts.Of("Email"), Texts.Of("Accept")), device.Do("tap buttonSendEmail"));
            backend.WaitFor(@"\[EMAIL\] to ana@example\.com: ZentaTo: transacción " + id + @" Café del Centro USD 3\.00");
            device.Do("ok");
            device.Do("tap buttonSendSms");
            device.Do("type editTextSend 0987654321");
            Assert.Contains(Texts.Of("SuccessSendInformation", "sms", Texts.Of("Accept")), device.Do("tap buttonSendSms"));
            backend.WaitFor(@"\[SMS\] to \+593987654321: ZentaTo: transacción " + id + @" Café del Centro USD 3\.00");
            device.Do("ok");
            Assert.Contains("opened outside the app: Intent { act=android.intent.action.CHOOSER", device.Do("tap buttonShareDetails"));
        }

        // A store's charge, its result, a P2P request and a general message arrive as pushes; each shows its notification
        // (a request's with who asks and the amount) and its tap opens the screen PushNotificationManager chooses (main menu,
        // summary, main menu, main menu with the message).
        [Fact]
        public void PushesShowNotificationsThatOpenTheirScreens()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "995000024");
            Steps.AddActiveCard(device);
            device.Do("tap navigation_myaccount");
            var id = System.Text.RegularExpressions.Regex.Match(Charge(backend, "593995000024", 6, "4.50", "Mesa 4"), "\"Id\":(\\d+)").Groups[1].Value;
            var screen = device.Do($"push NotificationType=1 TransactionId={id} Name=Restaurante_Casco_Viejo Amount=450 Id=6 TransactionType=1 Currency=USD Symbol=$");
            Assert.Contains("[notification 0] Restaurante Casco Viejo: " + Texts.Of("TransactionRequest", "Restaurante Casco Viejo", "$ 4.50 (USD)"), screen);
            Assert.Contains("=== MainMenuView", device.Do("notification 0"));
            Steps.WaitForScreen(device, "fpsp_textview_store_name <TextView> \"Restaurante Casco Viejo\"");
            PayShownCharge(backend, device, id);
            screen = device.Do($"push NotificationType=2 TransactionId={id} Name=Restaurante_Casco_Viejo Amount=450 TransactionType=1 StatusId=3 Currency=USD Symbol=$");
            Assert.Contains("[notification 0] Restaurante Casco Viejo: " + Texts.Of("TransactionWithUserApproved", "Restaurante Casco Viejo"), screen);
            screen = device.Do("notification 0");
            Assert.Contains("=== TransactionSummaryView", screen);
            Assert.Contains("textViewNumberTransactionText <TextView> \"" + id + "\"", screen);
            device.Do("back");
            device.Do("tap navigation_myaccount");
            screen = device.Do("push NotificationType=14 TransactionId=100900 Name=Luis_Mora Amount=500 Id=7 TransactionType=8 Currency=USD Symbol=$ Cards=1001");
            Assert.Contains("[notification 0] Luis Mora: " + Texts.Of("TransactionP2PRequest", "Luis Mora", "$ 5.00 (USD)"), screen);
            Assert.Contains("=== MainMenuView", device.Do("notification 0"));
            device.Do("tap navigation_myaccount");
            Assert.Contains("[notification 0] Hola: Promo de hoy", device.Do("push title=Hola body=Promo_de_hoy"));
            screen = device.Do("notification 0");
            Assert.Contains("=== MainMenuView", screen);
            Assert.Contains("--- Alert: Hola", screen);
        }
    }
}