using System;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace ZentaTo.Tests
{
    /// <summary>Store charges and annulment requests waiting for the customer, a payment split over several cards, and the
    /// home screen's cards after a payment, from the device.</summary>
    public class ChargeJobsTests
    {
        /// <summary>What the store side does: a charge (type 1) or an annulment request (type 6, of an approved payment)
        /// waiting for the phone's answer; returns its id.</summary>
        private static string PostCharge(Backend backend, string json)
        {
            var answer = backend.Http.PostAsync("_admin/charges", new StringContent(json, Encoding.UTF8, "application/json")).Result;
            return Regex.Match(answer.Content.ReadAsStringAsync().Result, "\"Id\":(\\d+)").Groups[1].Value;
        }

        private static void WithdrawCharge(Backend backend, string id) =>
            Assert.True(backend.Http.PostAsync("_admin/charges/" + id + "/cancel", null).Result.IsSuccessStatusCode);

        // The store withdraws its charge while it is open on the phone. Declining it shows the server's message
        // and closes the payment; paying the next withdrawn one ends on the summary of the canceled charge.
        [Fact]
        public void ChargeSettledBeforeTheAnswerShowsTheServersMessage()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "997000001");
            Steps.AddActiveCard(device);
            var id = PostCharge(backend, "{\"Phone\":\"593997000001\",\"StoreId\":2,\"Amount\":8,\"Tax\":0,\"Currency\":1,\"Type\":1,\"Reference\":\"Uno\"}");
            Steps.WaitForScreen(device, "fpsp_textview_total_amount <TextView> \"USD 8.00\"");
            WithdrawCharge(backend, id);
            Assert.Contains("La transacción ya fue cancelada", device.Do("tap fpsp_cancel_button"));
            Assert.DoesNotContain("SendPayFragment", device.Do("ok"));

            id = PostCharge(backend, "{\"Phone\":\"593997000001\",\"StoreId\":2,\"Amount\":9,\"Tax\":0,\"Currency\":1,\"Type\":1,\"Reference\":\"Dos\"}");
            Steps.WaitForScreen(device, "fpsp_textview_total_amount <TextView> \"USD 9.00\"");
            WithdrawCharge(backend, id);
            Assert.Contains(Texts.Of("InsertZentaToPassword"), device.Do("tap fpsp_send_button"));
            device.Do("answer Clave1234");
            backend.WaitFor(@"POST /api/transactions/sc/pay -> 400 \{""Code"":2067");
            var screen = Steps.WaitForScreen(device, "TransactionSummaryView");
            Assert.Contains("textViewZentatoVoucher <TextView> \"Cancelada\"", screen);
            Assert.Contains("textViewNumberTransactionText <TextView> \"" + id + "\"", screen);
        }

        // A payment's status is asked every five seconds until it is settled: an error of the status service ends the
        // asking, and so does closing the payment while its status stays pending.
        [Fact]
        public void PaymentStatusIsNoLongerAskedAfterAnErrorOrOnceThePaymentCloses()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "997000004");
            Steps.AddActiveCard(device);
            const string status = @"GET /api/transactions/sc/\d+/status -> ";
            backend.Http.PostAsync("_admin/status/fail", null).Result.EnsureSuccessStatusCode();
            Steps.PayScannedStore(device, 2, "Supermercado La Favorita", "2.00");
            backend.WaitFor(status + "400");
            Steps.WaitForScreen(device, "Servicio no disponible");
            Thread.Sleep(7000);
            Assert.Equal(1, backend.Count(status));
            device.Do("ok");
            Assert.DoesNotContain("SendPayFragment", device.Do("back"));

            backend.Http.PostAsync("_admin/status/pending", null).Result.EnsureSuccessStatusCode();
            Steps.PayScannedStore(device, 2, "Supermercado La Favorita", "2.00");
            backend.WaitFor(status + "200");
            var closed = backend.Lines;
            Assert.DoesNotContain("SendPayFragment", device.Do("back"));
            Thread.Sleep(12000);
            Assert.True(backend.Count(status, closed) <= 1);
        }

        // A payment's annulment request is declined (the payment stands); of two more requests for it, the first is
        // accepted (the payment is reversed) and the second then meets the server's "already annulled" (2063).
        [Fact]
        public void AnnulmentRequestsAreDeclinedAndAccepted()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "997000002");
            Steps.AddActiveCard(device);
            var payment = PostCharge(backend, "{\"Phone\":\"593997000002\",\"StoreId\":1,\"Amount\":10,\"Tax\":0,\"Currency\":1,\"Type\":1,\"Reference\":\"Mesa 2\"}");
            Steps.WaitForScreen(device, "fpsp_textview_total_amount <TextView> \"USD 10.00\"");
            device.Do("tap fpsp_send_button");
            device.Do("answer Clave1234");
            backend.WaitFor(@"\[TX\] " + payment + " approved");
            Steps.WaitForScreen(device, "TransactionSummaryView");
            device.Do("tap imageViewBack");

            var annulment = PostCharge(backend, "{\"Phone\":\"593997000002\",\"StoreId\":1,\"Type\":6,\"ParentId\":" + payment + "}");
            var screen = Steps.WaitForScreen(device, "fpsp_textview_store <TextView> \"" + Texts.Of("Annul").ToUpper() + "\"");
            Assert.Contains("fpsp_textview_total_amount <TextView> \"USD 10.00\"", screen);
            device.Do("tap fpsp_cancel_button");
            backend.WaitFor(@"\[TX\] " + annulment + @" canceled by \+593997000002");

            PostCharge(backend, "{\"Phone\":\"593997000002\",\"StoreId\":1,\"Type\":6,\"ParentId\":" + payment + "}");
            // The phone lists the newest request first: that one is accepted.
            var accepted = PostCharge(backend, "{\"Phone\":\"593997000002\",\"StoreId\":1,\"Type\":6,\"ParentId\":" + payment + "}");
            Steps.WaitForScreen(device, "fpsp_textview_store <TextView> \"" + Texts.Of("Annul").ToUpper() + "\"");
            device.Do("tap fpsp_send_button");
            Assert.Contains(Texts.Of("TransactionAnnulmentApproved", accepted, "Café del Centro"), device.Do("answer Clave1234"));
            backend.WaitFor(@"\[TX\] annulment \d+ approved: transaction " + payment + " reversed");
            device.Do("ok");
            Steps.WaitForScreen(device, "fpsp_textview_store <TextView> \"" + Texts.Of("Annul").ToUpper() + "\"");
            device.Do("tap fpsp_send_button");
            Assert.Contains(Texts.Of("AnnulmentRequestWasPreviouslyAcceptedOrCanceled"), device.Do("answer Clave1234"));
            Assert.DoesNotContain("SendPayFragment", device.Do("ok"));
        }

        // A charge larger than the gift card on top: the card pays what it holds, the Visa the rest, and the payment
        // ends on the split's own summary, one row per card; back home the gift card item shows its empty balance.
        [Fact]
        public void ChargeSplitOverTwoCardsEndsOnItsOwnSummary()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Assert.Contains("=== RegisterCardView", Steps.FillRegistration(backend, device, "993000008")); // seeded with gift cards and a prepaid card
            foreach (var step in new[] { "type edtAlias Visa", "type edtHolder Ana Perez", "type edtCardNumber 4111111111111111", "type edtCVV 123",
                "tap edtExpiration", "date 2029-05-01", "tap btnSave" })
                device.Do(step);
            Assert.Contains("TxtCardPan <TextView> \"411111XXXXXX1111\"", device.Do("answer Clave1234"));
            PostCharge(backend, "{\"Phone\":\"593993000008\",\"StoreId\":2,\"Amount\":60,\"Tax\":0,\"Currency\":1,\"Type\":1,\"Reference\":\"Compra\"}");
            Steps.WaitForScreen(device, "fpsp_textview_total_amount <TextView> \"USD 60.00\"");
            Steps.SwipeUntilTopCard(device, "\"" + Texts.Of("UseIt").ToUpper() + "\"");
            Assert.Contains(Texts.Of("SelectACardToComplete"), device.Do("tap fpsp_send_button"));
            device.Do("ok");
            Steps.SwipeUntilTopCard(device, "\"" + Texts.Of("Pay").ToUpper() + "\"");
            Assert.Contains(Texts.Of("InsertZentaToPassword"), device.Do("tap fpsp_send_button"));
            device.Do("answer Clave1234");
            backend.WaitFor(@"\[TX\] \d+ approved: \+593993000008 paid Supermercado La Favorita USD 60\.00");
            var screen = Steps.WaitForScreen(device, "TransactionSummaryMultipleView");
            Assert.Contains("textviewTitleStatus <TextView> \"" + Texts.Of("MultiPaymentDetail").ToUpper() + " USD 60.00\"", screen);
            Assert.Contains("textViewTransactionTypeText <TextView> \"Compra\"", screen);
            var rows = Regex.Match(screen, @"\[0\] USD (\d+)\.00 \| \S+ \| \d+\n\s+\[1\] USD (\d+)\.00 \| 411111XX\.\.\. \| \d+");
            Assert.True(rows.Success, screen);
            Assert.Equal(60, int.Parse(rows.Groups[1].Value) + int.Parse(rows.Groups[2].Value));
            screen = device.Do("tap imageViewBack");
            Assert.Contains("=== MainMenuView", screen);
            Assert.Contains("TxtCardPan <TextView> \"USD 0.00\"", screen);
        }

        // The store charge waiting for the seeded customer opens right after registering and is paid with the card on
        // top; back home the new balance shows on that card's item and no other. The home screen switches to the wallets
        // and back to the cards.
        [Fact]
        public void NewBalanceShowsOnTheCardThatPaid()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.FillRegistration(backend, device, "991234567");
            var screen = Steps.WaitForScreen(device, "SendPayFragment");
            Assert.Matches(@"TxtCardPan <TextView> ""USD 40\.00""\s+TxtCardName <TextView> ""Regalo La Favorita""", screen);
            device.Do("tap fpsp_send_button");
            device.Do("answer Clave1234");
            backend.WaitFor(@"\[TX\] 100001 approved");
            Steps.WaitForScreen(device, "TransactionSummaryView");
            Assert.Contains("\"Balance\":26.0", backend.Http.GetStringAsync("_admin/state").Result);
            screen = device.Do("tap imageViewBack");
            Assert.Matches(@"TxtCardPan <TextView> ""USD 26\.00""\s+TxtCardName <TextView> ""Regalo La Favorita""", screen);
            Assert.Matches(@"TxtCardPan <TextView> ""USD 50\.00""\s+TxtCardName <TextView> ""Tarjeta ZentaTo""", screen);

            screen = device.Do("tap swCards");
            Assert.Contains("swCards <SwitchCompat> [x]", screen);
            Assert.Contains("btnAddCards <Button> \"" + Texts.Of("Recharge").ToUpper() + "\"", screen);
            Assert.Contains("txtCapacityDigit <TextView> \"USD\"", screen);
            screen = device.Do("tap swCards");
            Assert.Contains("swCards <SwitchCompat> [ ]", screen);
            Assert.Contains("btnAddCards <Button> \"" + Texts.Of("AddCard").ToUpper() + "\"", screen);
        }
    }
}
