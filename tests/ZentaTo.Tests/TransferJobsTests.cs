using System;
using System.Net.Http;
using System.Text;
using Xunit;

namespace ZentaTo.Tests
{
    /// <summary>P2P money and wallet transfers between two customers on the same backend, from the device.</summary>
    public class TransferJobsTests
    {
        /// <summary>From the main menu: "send to a person", the number typed in the search box and Enter; the transfer screen opens.</summary>
        private static void OpenTransferTo(Device device, string number)
        {
            Assert.Contains("StoresMembersListView", device.Do("tap btn_save_medio_pago"));
            device.Do("type edtSearch " + number);
            device.Do("enter edtSearch");
            Steps.WaitForScreen(device, "TransferFragment");
        }

        private static string State(Backend backend) => backend.Http.GetStringAsync("_admin/state").Result;

        // B finds A by phone and sends 4.00 "Almuerzo" from the Visa; A's wallet grows on the server, and on A's home
        // screen when the server's push arrives. A sends 1.50 of that wallet money back to B, found by phone too; A's recent
        // transfers then list B, and the item opens a new transfer.
        [Fact]
        public void WalletMoneyGoesToAPersonFoundByPhoneAndTheRecentListShowsThem()
        {
            using var backend = new Backend();
            using var a = new Device(backend);
            Steps.Register(backend, a, "996000001");
            using var b = new Device(backend);
            Steps.Register(backend, b, "996000002");
            Steps.AddActiveCard(b);

            OpenTransferTo(b, "0996000001");
            b.Do("type edtAmountP2p 4.00");
            b.Do("type edtAmountP2p 4.00");
            b.Do("tap lyReference");
            Assert.Contains("txtTransactionReference <TextView> \"Almuerzo\"", b.Do("answer Almuerzo"));
            Assert.Contains(Texts.Of("InsertZentaToPassword"), b.Do("tap btnAccept"));
            b.Do("answer Clave1234");
            backend.WaitFor(@"\[WALLET\] transfer \d+: \+593996000002 -> \+593996000001 USD 4\.00$");
            var screen = Steps.WaitForScreen(b, "TransactionSummaryView");
            Assert.Contains("\"Transacción aprobada\"", screen);
            Assert.Contains("textViewTransactionTypeText <TextView> \"Almuerzo\"", screen);
            Assert.Contains("{\"Id\":1,\"CustomerId\":1,\"Currency\":\"USD\",\"Balance\":400}", State(backend));

            // The server's push for money received (wallet to wallet) updates A's home screen; the balance tab agrees.
            var home = a.Do("push NotificationType=17 WalletId=1 Amount=400 Receiver=true title=ZentaTo body=Recibiste_USD_4.00");
            Assert.Contains("[notification 0] ZentaTo: Recibiste USD 4.00", home);
            Steps.WaitForScreen(a, "txtSuperior <TextView> \"4\"");
            Assert.Contains("[0] " + Texts.Of("MyBalance") + " | $ | $ 4.00 | USD", a.Do("tap navigation_myaccount"));
            a.Do("back");
            OpenTransferTo(a, "0996000002");
            a.Do("type edtAmountP2p 1.50");
            a.Do("type edtAmountP2p 1.50");
            Assert.Contains(Texts.Of("InsertZentaToPassword"), a.Do("tap btnAccept"));
            a.Do("answer Clave1234");
            backend.WaitFor(@"\[WALLET\] transfer \d+: \+593996000001 -> \+593996000002 USD 1\.50$");
            Steps.WaitForScreen(a, "TransactionSummaryView");
            var state = State(backend);
            Assert.Contains("{\"Id\":1,\"CustomerId\":1,\"Currency\":\"USD\",\"Balance\":250}", state);
            Assert.Contains("{\"Id\":2,\"CustomerId\":2,\"Currency\":\"USD\",\"Balance\":150}", state);

            a.Do("back");
            Steps.WaitForScreen(a, "=== MainMenuView");
            Assert.Contains("[0] Ana | +593 99 600 0002", a.Do("tap btn_save_medio_pago"));
            a.Do("item recycler 0");
            Steps.WaitForScreen(a, "TransferFragment");
        }

        // By contact: the contacts button asks for the permission and lists the phone's contacts; the number of the
        // one chosen (E.164, as Android keeps it) is searched on the server and opens the transfer to it. By QR: once the
        // server's configuration turns P2P off, a person's scanned QR opens the wallet transfer instead of P2P.
        [Fact]
        public void ContactOrScannedQrOpensTheTransferToThem()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "996000004");
            device.Do("contact +593996000098 Luis Mora");
            device.Do("tap btn_save_medio_pago");
            device.Do("tap btnContacts");
            device.Do("allow");
            Assert.Contains("[0] Luis Mora | +593996000098", Steps.WaitForScreen(device, "ContactLisView"));
            device.Do("item recycle_favourites 0");
            Steps.WaitForScreen(device, "--- Confirm: +593 99 600 0098");
            device.Do("ok");
            Assert.Contains("txtSenderIdentification <TextView> \"+593 99 600 0098\"", Steps.WaitForScreen(device, "TransferFragment"));

            device.Do("back");
            device.Do("back");
            Steps.WaitForScreen(device, "=== MainMenuView");
            backend.Http.PatchAsync("config/c593/supplier.json", new StringContent("{\"P2Pv3\":0}")).Wait();
            device.Do("tap btn_p2p");
            device.Do("allow");
            device.Do("scan " + Convert.ToBase64String(Encoding.UTF8.GetBytes("593996000097;1")));
            backend.WaitFor(@"GET /api/wallets/search/customer/593996000097 -> 200");
            Assert.Contains("txtSenderIdentification <TextView> \"+593 99 600 0097\"", Steps.WaitForScreen(device, "TransferFragment"));
        }

        // Transfer error paths: the customer's own number is refused with the server's message; an unregistered number is
        // asked to confirm; with an empty wallet and no card the transfer is refused on the device; with a card the
        // money goes out and the server holds it until the number registers.
        [Fact]
        public void TransferToSelfIsRefusedAndToAnUnregisteredNumberIsHeld()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "996000003");
            device.Do("tap btn_save_medio_pago");
            device.Do("type edtSearch 0996000003");
            device.Do("enter edtSearch");
            Assert.Contains("No puedes transferirte a ti mismo", Steps.WaitForScreen(device, "--- Alert"));
            device.Do("ok");
            device.Do("type edtSearch 0996000099");
            device.Do("enter edtSearch");
            Assert.Contains(Texts.Of("UserNotRegisteredTransfer"), Steps.WaitForScreen(device, "--- Confirm: +593 99 600 0099"));
            device.Do("ok");
            Assert.Contains("txtSenderIdentification <TextView> \"+593 99 600 0099\"", Steps.WaitForScreen(device, "TransferFragment"));
            device.Do("type edtAmountP2p 1.00");
            device.Do("type edtAmountP2p 1.00");
            Assert.Contains(Texts.Of("InsufficientWalletAmount"), device.Do("tap btnAccept"));
            device.Do("ok");
            device.Do("back");

            Steps.AddActiveCard(device);
            device.Do("tap btn_save_medio_pago");
            device.Do("type edtSearch 0996000099");
            device.Do("enter edtSearch");
            Steps.WaitForScreen(device, "--- Confirm: +593 99 600 0099");
            device.Do("ok");
            Steps.WaitForScreen(device, "TransferFragment");
            device.Do("type edtAmountP2p 1.00");
            device.Do("type edtAmountP2p 1.00");
            Assert.Contains(Texts.Of("InsertZentaToPassword"), device.Do("tap btnAccept"));
            device.Do("answer Clave1234");
            backend.WaitFor(@"\[WALLET\] transfer \d+: \+593996000003 -> \+593996000099 USD 1\.00 \(held until the number registers\)");
            Assert.Contains("\"Transacción aprobada\"", Steps.WaitForScreen(device, "TransactionSummaryView"));
        }

        // B sends 2.50 by P2P to A (A's personal QR); A, on the account screen, gets the push, and its
        // tap opens the request on the home screen. A wrong password is refused with the server's message and the
        // request stays; the right one accepts it to A's card.
        [Fact]
        public void P2pRequestArrivingByPushIsAcceptedAfterAWrongPassword()
        {
            using var backend = new Backend();
            using var a = new Device(backend);
            Steps.Register(backend, a, "996000011");
            Steps.AddActiveCard(a);
            using var b = new Device(backend);
            Steps.Register(backend, b, "996000012");
            Steps.AddActiveCard(b);
            a.Do("tap navigation_myaccount");

            b.Do("tap btn_p2p");
            b.Do("allow");
            b.Do("scan " + Convert.ToBase64String(Encoding.UTF8.GetBytes("593996000011;1")));
            Steps.WaitForScreen(b, "SendP2pFragment");
            b.Do("type edt_currency_amount 2.50");
            Assert.Contains(Texts.Of("InsertZentaToPassword"), b.Do("tap btn_confirmpay"));
            b.Do("answer Clave1234");
            var id = backend.WaitFor(@"\[P2P\] (\d+): \+593996000012 sends 2\.50 to \+593996000011 \(waiting for acceptance\)").Groups[1].Value;

            var screen = a.Do($"push NotificationType=14 TransactionId={id} Name=Ana_Pérez Amount=250 Id=2 TransactionType=8 Currency=USD Symbol=$");
            Assert.Contains("[notification 0] Ana Pérez: " + Texts.Of("TransactionP2PRequest", "Ana Pérez", "$ 2.50 (USD)"), screen);
            Assert.Contains("=== MainMenuView", a.Do("notification 0"));
            screen = Steps.WaitForScreen(a, "edt_currency_amount <EditText> \"2.50\" (disabled)");
            Assert.Contains("txt_check_review <TextView> \"" + Texts.Of("Accept").ToUpper() + "\"", screen);
            Assert.Contains(Texts.Of("InsertZentaToPassword"), a.Do("tap btn_confirmpay"));
            Assert.Contains("Contraseña incorrecta", a.Do("answer Mala9999"));
            Assert.Contains("SendP2pFragment", a.Do("ok"));
            Assert.Contains(Texts.Of("InsertZentaToPassword"), a.Do("tap btn_confirmpay"));
            a.Do("answer Clave1234");
            backend.WaitFor(@"\[P2P\] " + id + @" accepted by \+593996000011 to card 411111XXXXXX1111");
            Steps.WaitForScreen(a, Texts.Of("TransactionP2PApproved", "A. Pérez"));
        }

        // P2P error paths: a scanned code that is not a customer's QR is refused; a customer with no card to receive P2P
        // money (no card in common with the sender) is refused on the device before the send screen opens.
        [Fact]
        public void P2pToACustomerWithoutACardInCommonIsRefused()
        {
            using var backend = new Backend();
            using var a = new Device(backend);
            Steps.Register(backend, a, "996000021");
            using var b = new Device(backend);
            Steps.Register(backend, b, "996000022");
            Steps.AddActiveCard(b);
            b.Do("tap btn_p2p");
            b.Do("allow");
            b.Do("scan " + Convert.ToBase64String(Encoding.UTF8.GetBytes("hola")));
            Assert.Contains(Texts.Of("InvalidQr"), Steps.WaitForScreen(b, "--- Alert"));
            b.Do("ok");
            b.Do("tap btn_p2p");
            b.Do("scan " + Convert.ToBase64String(Encoding.UTF8.GetBytes("593996000021;1")));
            Assert.Contains(Texts.Of("NoCommonCards"), Steps.WaitForScreen(b, "--- Alert"));
            b.Do("ok");
            Assert.DoesNotContain("SendP2pFragment", b.Do("wait 1000"));
        }
    }
}
