using System;
using Xunit;

namespace ZentaTo.Tests
{
    /// <summary>Home screen, paying a store, store charges and payment requests, from the device.</summary>
    public class PaymentJobsTests
    {
        /// <summary>Registration for a customer with a payment waiting (the seeded 593 991234567's store charge, or a link at launch):
        /// the add-card screen may or may not come before the payment opens; it is left with back if it shows.</summary>
        private static void RegisterUntilPayment(Backend backend, Device device, string phone)
        {
            Steps.FillRegistration(backend, device, phone);
            var until = DateTime.UtcNow.AddSeconds(30);
            var screen = device.Do("wait 1000");
            while (!screen.Contains("=== RegisterCardView") && !screen.Contains("SendPayFragment") && DateTime.UtcNow < until)
                screen = device.Do("wait 1000");
            if (screen.Contains("=== RegisterCardView"))
                device.Do("back");
        }

        // The store charge waiting on the server opens by itself on the home screen and is paid with
        // the card on top (the prepaid card); the summary shows the server's approval.
        [Fact]
        public void WaitingStoreChargeOpensByItselfAndIsAccepted()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            RegisterUntilPayment(backend, device, "991234567");
            var screen = Steps.WaitForScreen(device, "SendPayFragment");
            Assert.Contains("fpsp_textview_store_name <TextView> \"Café del Centro\"", screen);
            Assert.Contains("\"USD 14.00\"", screen);
            Assert.Contains(Texts.Of("InsertZentaToPassword"), device.Do("tap fpsp_send_button"));
            device.Do("answer Clave1234");
            backend.WaitFor(@"\[TX\] 100001 approved: \+593991234567 paid Café del Centro USD 14\.00");
            screen = Steps.WaitForScreen(device, "TransactionSummaryView");
            Assert.Contains("\"Transacción aprobada\"", screen);
            Assert.Contains("textViewNumberTransactionText <TextView> \"100001\"", screen);

            // Annulment: the store asks twice to annul that payment; the first request is accepted and the
            // payment reversed; answering the second, already settled on the server, shows the server's message.
            // The card used (the one on top) shows the balance the server left on it.
            var home = device.Do("back");
            var used = System.Text.RegularExpressions.Regex.Match(backend.Http.GetStringAsync("_admin/state").Result,
                "\"Id\":(\\d+),\"CustomerId\":\\d+,\"Pan\":\"[^\"]*\",\"StatusId\":3,\"CardTypeId\":3,\"Gift\":(true|false),\"Balance\":(11|26|36)\\.0");
            Assert.True(used.Success);
            Assert.Matches("TxtCardId <TextView> \"" + used.Groups[1].Value + "\"\\n\\s+TxtCardPan <TextView> \"USD " + used.Groups[3].Value + ".00\"", home);
            for (var i = 0; i < 2; i++)
                backend.Http.PostAsync("_admin/charges", new System.Net.Http.StringContent(
                    "{\"Phone\":\"593991234567\",\"StoreId\":1,\"Amount\":14,\"Tax\":0,\"Currency\":1,\"Type\":6,\"ParentId\":100001}",
                    System.Text.Encoding.UTF8, "application/json")).Wait();
            Steps.WaitForScreen(device, "fpsp_textview_store <TextView> \"" + Texts.Of("Annul").ToUpper() + "\"");
            device.Do("tap fpsp_send_button");
            screen = device.Do("answer Clave1234");
            var annulment = backend.WaitFor(@"\[TX\] annulment (\d+) approved: transaction 100001 reversed").Groups[1].Value;
            Assert.Contains(Texts.Of("TransactionAnnulmentApproved", annulment, "Café del Centro"), screen);
            device.Do("ok");
            Steps.WaitForScreen(device, "fpsp_textview_store <TextView> \"" + Texts.Of("Annul").ToUpper() + "\"");
            device.Do("tap fpsp_send_button");
            Assert.Contains("La transacción ya fue anulada o no puede anularse", device.Do("answer Clave1234"));
        }

        // Declining the waiting charge cancels it on the server and closes the payment screen. A new charge of
        // 60.00 is larger than the prepaid card on top: the rest is paid with the Visa, and the payment split over
        // the two cards ends on its own summary screen.
        [Fact]
        public void WaitingStoreChargeIsDeclinedAndTheNextIsSplitOverTwoCards()
        {
            using var backend = new Backend();
            var data = Device.NewFolder();
            using (var first = new Device(backend, data))
            {
                RegisterUntilPayment(backend, first, "991234567");
                Steps.WaitForScreen(first, "SendPayFragment");
                Assert.Contains("\"" + Texts.Of("Decline").ToUpper() + "\"", first.Screen);
                first.Do("tap fpsp_cancel_button");
                backend.WaitFor(@"\[TX\] 100001 canceled by \+593991234567");
                Assert.DoesNotContain("SendPayFragment", first.Do("wait 1000"));
                Steps.AddActiveCard(first);
            }

            // The app opened again (in the same run the split never takes the Visa: see jobs-9.md).
            using var device = new Device(backend, data);
            Steps.WaitForScreen(device, "=== MainMenuView");
            backend.Http.PostAsync("_admin/charges", new System.Net.Http.StringContent(
                "{\"Phone\":\"593991234567\",\"StoreId\":2,\"Amount\":60,\"Tax\":0,\"Currency\":1,\"Type\":1,\"Reference\":\"Compra\"}",
                System.Text.Encoding.UTF8, "application/json")).Wait();
            Steps.WaitForScreen(device, "fpsp_textview_total_amount <TextView> \"USD 60.00\"");
            Steps.SwipeUntilTopCard(device, "\"" + Texts.Of("UseIt").ToUpper() + "\"");
            Assert.Contains(Texts.Of("SelectACardToComplete"), device.Do("tap fpsp_send_button"));
            device.Do("ok");
            Steps.SwipeUntilTopCard(device, "\"" + Texts.Of("Pay").ToUpper() + "\"");
            Assert.Contains(Texts.Of("InsertZentaToPassword"), device.Do("tap fpsp_send_button"));
            device.Do("answer Clave1234");
            backend.WaitFor(@"\[TX\] \d+ approved: \+593991234567 paid Supermercado La Favorita USD 60\.00");
            var screen = Steps.WaitForScreen(device, "TransactionSummaryMultipleView");
            Assert.Contains("textviewTitleStatus <TextView> \"" + Texts.Of("MultiPaymentDetail").ToUpper() + " USD 60.00\"", screen);
            Assert.Matches(@"\[0\] USD \d+\.00 \| \S+ \| \d+\n\s+\[1\] USD \d+\.00 \| 411111XX\.\.\. \| \d+", screen);
        }

        // The store's QR scanned on the device opens the payment; an amount below the minimum is refused by the
        // validator; 5.00 with the Visa card is processed by the server and the polled status ends on the summary.
        [Fact]
        public void StoreFoundByItsQrIsPaid()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "994000011");
            Steps.AddActiveCard(device);
            var home = device.Do("tap swCards"); // the home screen switches between the cards and the wallets
            Assert.Contains("swCards <SwitchCompat> [x]", home);
            Assert.Contains("txtCapacityDigit <TextView> \"USD\"", home);
            Assert.Contains("swCards <SwitchCompat> [ ]", device.Do("tap swCards"));
            device.Do("tap btn_p2p");
            device.Do("allow");
            device.Do("scan https://links.example/?data=" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{\"StoreId\":1}")));
            Steps.WaitForScreen(device, "fpsp_textview_store_name <TextView> \"Café del Centro\"");
            device.Do("type fpsp_total_amount 0.05");
            device.Do("type fpsp_total_amount 0.05");
            Assert.Contains(Texts.Of("MinimumAmountLimit", "USD 0.10"), device.Do("tap fpsp_send_button"));
            device.Do("ok");
            device.Do("type fpsp_total_amount 5.00");
            Assert.Contains(Texts.Of("InsertZentaToPassword"), device.Do("tap fpsp_send_button"));
            device.Do("answer Clave1234");
            backend.WaitFor(@"\[TX\] \d+ approved: \+593994000011 paid Café del Centro USD 5\.00");
            var screen = Steps.WaitForScreen(device, "TransactionSummaryView");
            Assert.Contains("\"Transacción aprobada\"", screen);
            Assert.Contains("\"CAFÉ DEL CENTRO\"", screen);
        }

        // A payment link given at launch opens the store payment with the link's amount once the customer is in.
        [Fact]
        public void PaymentLinkGivenAtLaunchOpensItsPayment()
        {
            using var backend = new Backend();
            var answer = backend.Http.PostAsync("_admin/paymentlinks", new System.Net.Http.StringContent(
                "{\"StoreId\":2,\"Amount\":1250,\"Tax\":0,\"Currency\":\"USD\",\"Reference\":\"Pedido 7\"}", System.Text.Encoding.UTF8, "application/json")).Result;
            var link = System.Text.RegularExpressions.Regex.Match(answer.Content.ReadAsStringAsync().Result, "\"Link\":\"([^\"]+)\"").Groups[1].Value;
            using var device = new Device(backend, link: link);
            RegisterUntilPayment(backend, device, "994000013");
            var screen = Steps.WaitForScreen(device, "SendPayFragment");
            Assert.Contains("\"Supermercado La Favorita\"", screen);
            Assert.Contains("12.50", screen);
        }

        // A requests 3.00 "Cena": the server gives a payment link, shared in a text through the share sheet; B scans
        // that link (a person, no store), pays it by card, and A's wallet grows on the server.
        [Fact]
        public void PaymentRequestLinkIsSharedAndPaidByAnotherCustomer()
        {
            using var backend = new Backend();
            using var a = new Device(backend);
            Steps.Register(backend, a, "994000014");
            Assert.Contains("SendTransferView", a.Do("tap navigation_sentTransfer"));
            a.Do("type edt_amount 3.00");
            a.Do("type edt_reference Cena");
            var screen = a.Do("tap button_continue");
            backend.WaitFor(@"POST /api/customers/links -> 200");
            Assert.Contains("TransferLinkQrView", screen);
            Assert.Contains("tvAmount <TextView> \"3.00\"", screen);
            var link = System.Text.RegularExpressions.Regex.Match(screen, "txtLink <TextView> \"(https://links\\.example/\\?data=[^\"]+)\"").Groups[1].Value;
            Assert.NotEmpty(link);
            screen = a.Do("tap btnQr");
            Assert.Contains("opened outside the app: Intent { act=android.intent.action.CHOOSER", screen);
            Assert.Contains("android.intent.extra.TEXT=" + Texts.Of("ShareLinkTransferText", "Ana", link), screen);
            // The request's QR code: the same request, for a camera.
            var qr = System.Text.RegularExpressions.Regex.Match(a.Do("tap btnContinue"), "    qr \"https://links\\.example/\\?data=([^\"]+)\"").Groups[1].Value;
            Assert.Contains("\"Ref\":\"Cena\"", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(qr)));

            using var b = new Device(backend);
            Steps.Register(backend, b, "994000015");
            Steps.AddActiveCard(b);
            b.Do("tap btn_p2p");
            b.Do("allow");
            b.Do("scan " + link);
            screen = Steps.WaitForScreen(b, "TransferFragment");
            Assert.Contains("edtAmountP2p <EditText> \"3.00\" (disabled)", screen);
            Assert.Contains("txtTransactionReference <TextView> \"Cena\"", screen);
            Assert.Contains(Texts.Of("InsertZentaToPassword"), b.Do("tap btnAccept"));
            b.Do("answer Clave1234");
            backend.WaitFor(@"\[WALLET\] transfer \d+: \+593994000015 -> \+593994000014 USD 3\.00");
            Assert.Contains("\"Transacción aprobada\"", Steps.WaitForScreen(b, "TransactionSummaryView"));
            var state = backend.Http.GetStringAsync("_admin/state").Result;
            Assert.Matches("\"CustomerId\":1,\"Currency\":\"USD\",\"Balance\":300", state);

            // A transfer again, by phone: the recent-transfers list shows A; A's number found by search opens the transfer,
            // where an amount below the currency's minimum is refused by the validator.
            b.Do("back");
            Steps.WaitForScreen(b, "=== MainMenuView");
            screen = b.Do("tap btn_save_medio_pago");
            Assert.Contains("StoresMembersListView", screen);
            Assert.Contains("[0] Ana | +593 99 400 0014", screen);
            b.Do("type edtSearch 0994000014");
            b.Do("enter edtSearch");
            Steps.WaitForScreen(b, "TransferFragment");
            b.Do("type edtAmountP2p 0.50");
            b.Do("type edtAmountP2p 0.50");
            Assert.Contains(Texts.Of("MinimumAmountLimit", "USD 1.00"), b.Do("tap btnAccept"));
        }

        // By search: the store found by name is paid with a deferred plan of the Visa card.
        [Fact]
        public void StoreFoundBySearchIsPaidWithADeferredPlan()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "994000018");
            Steps.AddActiveCard(device);
            Assert.Contains("StoresMembersListView", device.Do("tap btn_autopay"));
            device.Do("allow");
            device.Do("type edtSearch Caf");
            // The only store found opens by itself.
            device.Do("enter edtSearch");
            Steps.WaitForScreen(device, "fpsp_textview_store_name <TextView> \"Café del Centro\"");
            device.Do("type fpsp_total_amount 20.00");
            device.Do("type fpsp_total_amount 20.00");
            var plans = device.Do("tap diferedPayment");
            Assert.Contains("SelectDeferredBottomSheetFragment", plans);
            Assert.Contains("[1] [ ] 3 meses sin intereses", plans);
            device.Do("item SelectMenuRadioGroup 1");
            Assert.Contains(Texts.Of("InsertZentaToPassword"), device.Do("tap fpsp_send_button"));
            device.Do("answer Clave1234");
            backend.WaitFor(@"\[TX\] \d+ approved: \+593994000018 paid Café del Centro USD 20\.00 \(3 meses sin intereses\)");
            var screen = Steps.WaitForScreen(device, "TransactionSummaryView");
            Assert.Contains("textViewPaymentDeferredText <TextView> \"3 meses sin intereses\"", screen);
        }

        // B scans A's personal QR and sends 2.00 by P2P; the request opens by itself on A's home
        // screen and A accepts it to a card.
        [Fact]
        public void P2pSentByQrIsAcceptedByTheReceiver()
        {
            using var backend = new Backend();
            using var a = new Device(backend);
            Steps.Register(backend, a, "994000016");
            Steps.AddActiveCard(a);
            using var b = new Device(backend);
            Steps.Register(backend, b, "994000017");
            Steps.AddActiveCard(b);
            b.Do("tap btn_p2p");
            b.Do("allow");
            b.Do("scan " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("593994000016;1")));
            Steps.WaitForScreen(b, "SendP2pFragment");
            b.Do("type edt_currency_amount 2.00");
            Assert.Contains(Texts.Of("InsertZentaToPassword"), b.Do("tap btn_confirmpay"));
            b.Do("answer Clave1234");
            backend.WaitFor(@"\[P2P\] (\d+): \+593994000017 sends 2\.00 to \+593994000016 \(waiting for acceptance\)");

            var screen = Steps.WaitForScreen(a, "SendP2pFragment");
            Assert.Contains("edt_currency_amount <EditText> \"2.00\" (disabled)", screen);
            Assert.Contains("txt_check_review <TextView> \"" + Texts.Of("Accept").ToUpper() + "\"", screen);
            Assert.Contains(Texts.Of("InsertZentaToPassword"), a.Do("tap btn_confirmpay"));
            a.Do("answer Clave1234");
            backend.WaitFor(@"\[P2P\] \d+ accepted by \+593994000016 to card 411111XXXXXX1111");
            Steps.WaitForScreen(a, Texts.Of("TransactionP2PApproved", "A. Pérez"));
            a.Do("ok");

            // A second request, declined by A, is canceled on the server.
            b.Do("tap btn_p2p");
            b.Do("scan " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("593994000016;1")));
            Steps.WaitForScreen(b, "SendP2pFragment");
            b.Do("type edt_currency_amount 1.50");
            b.Do("tap btn_confirmpay");
            b.Do("answer Clave1234");
            var id = backend.WaitFor(@"\[P2P\] (\d+): \+593994000017 sends 1\.50 to \+593994000016").Groups[1].Value;
            Assert.Contains("txt_reject <TextView> \"" + Texts.Of("Decline").ToUpper() + "\"", Steps.WaitForScreen(a, "edt_currency_amount <EditText> \"1.50\""));
            a.Do("tap btn_cancelpay");
            backend.WaitFor(@"\[P2P\] " + id + @" canceled by \+593994000016");
        }

        // By the store's web shop: the store found by search shows its ServiceUrl page; a page token the server
        // does not know closes it, so does an error the page reports (shown); with the page's own token the chosen
        // product sets the amount, paid by Visa.
        [Fact]
        public void StoreWebShopPageSetsTheAmountThatIsPaid()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "998000001");
            Steps.AddActiveCard(device);
            string OpenShop()
            {
                device.Do("tap btn_autopay");
                device.Do("allow");
                device.Do("type edtSearch Tienda");
                device.Do("enter edtSearch"); // the only store found opens by itself
                return System.Text.RegularExpressions.Regex.Match(Steps.WaitForScreen(device, "=== WebAutoPayView"), @"webView <AutoPayWebView> (\S+)").Groups[1].Value;
            }
            OpenShop();
            device.Do("js interface onPageLoad 0123456789abcdef");
            var screen = Steps.WaitForScreen(device, "=== MainMenuView");
            Assert.DoesNotContain("SendPayFragment", screen);
            OpenShop();
            Assert.Contains("Tarjeta_rechazada", device.Do("js interface onError Tarjeta_rechazada")); // the page's own error
            Assert.Contains("=== MainMenuView", device.Do("ok"));

            // The page as the web view loads it: its script hands its token to the app, then the product bought.
            var page = backend.Http.GetStringAsync(OpenShop()).Result;
            var token = System.Text.RegularExpressions.Regex.Match(page, "var token = '([0-9a-f]+)'").Groups[1].Value;
            Assert.Contains("=== WebAutoPayView", device.Do("js interface onPageLoad " + token));
            device.Do("js interface onComplete P2 1250 Producto USD " + token);
            screen = Steps.WaitForScreen(device, "fpsp_textview_store_name <TextView> \"Tienda Online ZentaTo\"");
            Assert.Contains("fpsp_total_amount <EditText> \"12.50\" (disabled)", screen);
            Assert.Contains(Texts.Of("InsertZentaToPassword"), device.Do("tap fpsp_send_button"));
            device.Do("answer Clave1234");
            backend.WaitFor(@"\[TX\] \d+ approved: \+593998000001 paid Tienda Online ZentaTo USD 12\.50");
            Assert.Contains("\"TIENDA ONLINE ZENTATO\"", Steps.WaitForScreen(device, "TransactionSummaryView"));
        }

        // From the wallet: with the wallet empty, choosing it on the pay screen is refused by the app; recharged
        // with 30.00 from the Visa card (the search comes back on the home screen), it pays 12.50 and shows 17.50, as
        // on the server.
        [Fact]
        public void StoreIsPaidFromTheWallet()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            var qr = "scan https://links.example/?data=" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{\"StoreId\":1}"));
            Steps.Register(backend, device, "998000002");
            Steps.AddActiveCard(device);
            device.Do("tap btn_p2p");
            device.Do("allow");
            device.Do(qr);
            Steps.WaitForScreen(device, "fpsp_textview_store_name <TextView> \"Café del Centro\"");
            device.Do("type fpsp_total_amount 5.00");
            device.Do("type fpsp_total_amount 5.00");
            Assert.Contains("swCards <SwitchCompat> [x]", device.Do("tap swCards"));
            Assert.Contains(Texts.Of("InsufficientWalletAmount"), device.Do("tap fpsp_send_button"));
            device.Do("ok");
            device.Do("tap fpsp_cancel_button");
            Assert.Contains("RechargeWalletFragment", device.Do("tap btnAddCards"));
            device.Do("type edtAmount 30.00");
            device.Do("type edtAmount 30.00");
            device.Do("tap btnAcceptTransaction");
            Assert.Contains(Texts.Of("SuccessfulRecharge"), device.Do("answer Clave1234"));
            device.Do("ok");

            Assert.Contains("fragments: SearchAutopayP2pFragment", Steps.WaitForScreen(device, "btn_p2p"));
            Assert.Contains("swCards <SwitchCompat> [ ]", device.Do("tap swCards"));
            device.Do("tap btn_p2p");
            device.Do(qr);
            Steps.WaitForScreen(device, "fpsp_textview_store_name <TextView> \"Café del Centro\"");
            device.Do("type fpsp_total_amount 12.50");
            device.Do("type fpsp_total_amount 12.50");
            var screen = device.Do("tap swCards");
            Assert.Contains("swCards <SwitchCompat> [x]", screen);
            Assert.Contains("txtSuperior <TextView> \"30\"", screen);
            Assert.Contains(Texts.Of("InsertZentaToPassword"), device.Do("tap fpsp_send_button"));
            device.Do("answer Clave1234");
            backend.WaitFor(@"\[TX\] \d+ approved: \+593998000002 paid Café del Centro USD 12\.50");
            Steps.WaitForScreen(device, "TransactionSummaryView");
            Assert.Matches("\"Currency\":\"USD\",\"Balance\":1750", backend.Http.GetStringAsync("_admin/state").Result);
            Assert.Matches("txtSuperior <TextView> \"17\"\\n\\s+txtCenter <TextView> \".50\"", device.Do("back"));
        }
    }
}
