// Stand-in for the ZentaTo backend: web pages the app opens (3-D Secure, web shop, terms, wallet movements), uploaded photos, and
// /_admin hooks for local runs and tests (store charges, annulment requests, payment links, status service, state dump).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZentaTo.Customer.Vm;

namespace ZentaTo.Backend
{
    public static partial class Api
    {
        public static void MapPages(WebApplication app)
        {
            // 3-D Secure: the app calls interface.OnPageLoad(), gets setAppData({...}), the page posts it back and
            // reports interface.OnComplete(cardId, transactionId, cardStatusId) or interface.OnError(message).
            app.MapGet("/3ds/{cardId:int}", ctx => Html(ctx, $@"<!DOCTYPE html><html><head><meta charset=""utf-8""><title>3-D Secure</title></head>
<body><h3>Autenticación 3-D Secure</h3><p id=""s"">Esperando datos de la tarjeta…</p><button id=""b"" onclick=""authorize()"" disabled>Autorizar</button>
<script>
var appData = null;
function setAppData(d) {{ appData = d; document.getElementById('s').innerText = 'Tarjeta terminada en ' + String(d.CardNumber || '').slice(-4); document.getElementById('b').disabled = false; }}
function authorize() {{
  fetch('/3ds/{ctx.GetRouteValue("cardId")}/complete?n=' + encodeURIComponent('{WebUtility.HtmlEncode(ctx.Request.Query["n"].ToString())}'), {{ method: 'POST', headers: {{ 'Content-Type': 'application/json' }}, body: JSON.stringify(appData || {{}}) }})
    .then(function (r) {{ return r.json(); }})
    .then(function (r) {{ if (r.ok) interface.OnComplete(r.cardId, 0, r.statusId); else interface.OnError(r.message); }})
    .catch(function (e) {{ interface.OnError(String(e)); }});
}}
window.onload = function () {{ if (window.interface) interface.OnPageLoad(); }};
</script></body></html>"));
            app.MapPost("/3ds/{cardId:int}/complete", async ctx =>
            {
                var body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                object result;
                lock (Program.S.Sync)
                {
                    result = Complete3Ds(Program.S, int.Parse(ctx.GetRouteValue("cardId").ToString()), ctx.Request.Query["n"], JsonConvert.DeserializeObject<ZentaToThreeDs>(body));
                }
                ctx.Response.ContentType = "application/json";
                await ctx.Response.WriteAsync(JsonConvert.SerializeObject(result));
            });

            // Web shop of a store (ServiceUrl): a token checked with api/transactions/cs/service/validate, then the
            // chosen product goes back through interface.onComplete(productId, amountCents, reference, currency, token).
            app.MapGet("/shop/{storeId:int}", ctx =>
            {
                var storeId = int.Parse(ctx.GetRouteValue("storeId").ToString());
                string token;
                SeedStore store;
                lock (Program.S.Sync)
                {
                    store = Program.S.Store(storeId);
                    token = Convert.ToHexString(RandomNumberGenerator.GetBytes(12)).ToLowerInvariant();
                    Program.S.ShopTokens[token] = storeId;
                }
                var currency = Program.S.Currency(store?.Currencies.FirstOrDefault() ?? 0)?.IsoCodeA ?? "USD";
                return Html(ctx, $@"<!DOCTYPE html><html><head><meta charset=""utf-8""><title>{WebUtility.HtmlEncode(store?.Name)}</title></head>
<body><h3>{WebUtility.HtmlEncode(store?.Name)}</h3><p id=""s""></p>
<button onclick=""buy('P1', 500, 'Producto 1')"">Producto 1 - {currency} 5.00</button>
<button onclick=""buy('P2', 1250, 'Producto 2')"">Producto 2 - {currency} 12.50</button>
<button onclick=""interface.close()"">Cerrar</button>
<script>
var token = '{token}';
window.setAppData = function (d) {{ document.getElementById('s').innerText = 'Cliente: ' + JSON.stringify(d); }};
function buy(id, cents, name) {{ interface.onComplete(id, String(cents), name, '{currency}', token); }}
window.onload = function () {{ if (window.interface) interface.onPageLoad(token); }};
</script></body></html>");
            });

            app.MapGet("/terms/{**rest}", ctx => Html(ctx, "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Términos</title></head><body><h3>Términos y condiciones de ZentaTo</h3><p>Servicio de prueba local.</p></body></html>"));
            // Wallet movements: the balance screen opens auth?token= with the customer's access token; an unknown token is refused.
            app.MapGet("/auth", ctx =>
            {
                var rows = new System.Text.StringBuilder();
                lock (Program.S.Sync)
                {
                    Program.S.Sessions.TryGetValue(ctx.Request.Query["token"].ToString(), out var session);
                    var customer = session?.Kind == "access" && session.Expires > DateTime.UtcNow ? Program.S.Customer(session.CustomerId) : null;
                    if (customer == null)
                    {
                        ctx.Response.StatusCode = 401;
                        return Html(ctx, "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Movimientos</title></head><body><p>Sesión no válida</p></body></html>");
                    }
                    var call = new Call { S = Program.S, Customer = customer };
                    foreach (var wallet in Program.S.Wallets.Where(x => x.CustomerId == customer.Id))
                    {
                        var currency = Program.S.Currency(wallet.CurrencyId).IsoCodeA;
                        foreach (var tx in Program.S.Transactions.Where(x => x.ReceiverWalletId == wallet.Id || x.Parts.Any(p => p.WalletId == wallet.Id)).OrderByDescending(x => x.Date).ThenByDescending(x => x.Id))
                        {
                            var amount = tx.ReceiverWalletId == wallet.Id ? tx.Amount : -tx.Parts.Where(p => p.WalletId == wallet.Id).Sum(p => p.Debited);
                            rows.Append($"<tr><td>{tx.Date:yyyy-MM-dd HH:mm}</td><td>{WebUtility.HtmlEncode(Describe(call, tx))}</td><td>{(amount < 0 ? "-" : "+")}{currency} {State.Money(Math.Abs(amount))}</td><td>{StatusText(tx.Status)}</td></tr>\n");
                        }
                    }
                }
                return Html(ctx, $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Movimientos</title></head><body><h3>Movimientos de tu billetera</h3><table>\n{rows}</table></body></html>");
            });
            app.MapGet("/images/{name}", async ctx =>
            {
                if (!Photos.TryGetValue(ctx.GetRouteValue("name").ToString(), out var bytes))
                {
                    ctx.Response.StatusCode = 404;
                    return;
                }
                ctx.Response.ContentType = "image/jpeg";
                await ctx.Response.Body.WriteAsync(bytes);
            });

            // Admin hooks: what the store side or the bank would do.
            Program.Map("POST", "/_admin/charges", null, c =>
            {
                var p = c.Body<SeedCharge>();
                var tx = c.S.AddCharge(p);
                return new JObject { ["Id"] = tx.Id, ["Status"] = tx.Status };
            });
            Program.Map("POST", "/_admin/charges/{id:long}/cancel", null, c =>
            {
                // The store withdraws a charge the customer has not answered yet.
                var tx = c.S.Transactions.FirstOrDefault(x => x.Id == c.RouteLong("id") && x.Status == 1 && (x.Type == 1 || x.Type == 6))
                    ?? throw new ApiException(2060, "La transacción no existe");
                tx.Status = 2;
                Program.Print($"[CHARGE] {tx.Id} withdrawn by the store");
                return true;
            });
            Program.Map("POST", "/_admin/paymentlinks", null, c =>
            {
                var p = c.Body<SeedPaymentLink>();
                if (c.S.Store(p.StoreId) == null)
                    throw new ApiException(2090, "El comercio no existe");
                p.Token = string.IsNullOrEmpty(p.Token) ? Convert.ToHexString(RandomNumberGenerator.GetBytes(12)).ToLowerInvariant() : p.Token;
                c.S.PaymentLinks.Add(p);
                return new JObject { ["Token"] = p.Token, ["Link"] = c.S.Seed.LinkBase + "?token=" + p.Token };
            });
            // The bank enrols a card of one of its customers: status 4 = its number and CVV are still to be completed
            // by the customer (no CVV known), 5 = its CVV is still to be confirmed.
            Program.Map("POST", "/_admin/cards", null, c =>
            {
                var p = c.Body<JObject>();
                var customer = c.S.Customers.FirstOrDefault(x => x.Phone == (string)p["Phone"] && x.Status == 3) ?? throw new ApiException(2024, "El cliente no existe");
                var number = (string)p["Number"];
                var card = new Card
                {
                    Id = c.S.NewCardId(),
                    CustomerId = customer.Id,
                    Number = number,
                    Cvv = (int)p["StatusId"] == 4 ? null : (string)p["Cvv"],
                    ExpirationMonth = (int)p["ExpirationMonth"],
                    ExpirationYear = (int)p["ExpirationYear"],
                    Holder = (string)p["Holder"],
                    Alias = (string)p["Alias"],
                    StatusId = (int)p["StatusId"],
                    Bin = c.S.Seed.Bins.Where(x => number.StartsWith(x.Bin)).OrderByDescending(x => x.Bin.Length).FirstOrDefault()
                };
                card.CardTypeId = card.Bin?.CardTypeId ?? 1;
                card.Color = card.Bin?.Color ?? "#3C3C3C";
                card.Image = card.Bin?.Image ?? "card-generic.png";
                c.S.Cards.Add(card);
                Program.Print($"[CARD] {card.Id} {card.Pan} enrolled by the bank for +{customer.Phone}, status {card.StatusId}");
                return new JObject { ["Id"] = card.Id };
            });
            // A bank account registered for a customer outside the app (e.g. by the back office) without its address:
            // MissingData, so the app asks the customer to complete it before a payout.
            Program.Map("POST", "/_admin/bankaccounts", null, c =>
            {
                var p = c.Body<JObject>();
                var customer = c.S.Customers.FirstOrDefault(x => x.Phone == (string)p["Phone"] && x.Status == 3) ?? throw new ApiException(2024, "El cliente no existe");
                var bank = c.S.Seed.Banks.FirstOrDefault(x => x.Id == (int)p["BankId"]) ?? throw new ApiException(3041, "Banco no válido");
                var currency = c.S.Currency(c.S.Country(bank.RegionId).Currencies.First());
                var account = new BankAccountResponseModel
                {
                    Id = c.S.NewAccountId(), AccountNumber = (string)p["AccountNumber"], OwnerName = (string)p["OwnerName"], AccountTypeId = (int)p["AccountTypeId"],
                    AccountType = c.S.Seed.AccountTypes.FirstOrDefault(x => x.Id == (int)p["AccountTypeId"])?.Name, BankId = bank.Id, BankName = bank.Name, BIC = bank.Bic,
                    RegionId = bank.RegionId, RegionName = c.S.Country(bank.RegionId).Name, CurrencyId = currency.Id, Currency = currency.IsoCodeA, MissingData = true
                };
                c.S.BankAccounts.Add(account);
                c.S.BankAccountOwners[account.Id] = customer.Id;
                Program.Print($"[BANK] account {account.Id} {account.BankName} {account.AccountNumber} registered for +{customer.Phone} without its address");
                return new JObject { ["Id"] = account.Id };
            });
            Program.Map("POST", "/_admin/status/{mode}", null, c =>
            {
                // The bank has not settled yet (pending), the status service is down (fail), or back to normal.
                c.S.StatusHold = c.Route("mode") == "normal" ? null : c.Route("mode");
                return true;
            });
            Program.Map("GET", "/_admin/state", null, c => new JObject
            {
                ["Customers"] = JArray.FromObject(c.S.Customers.Select(x => new { x.Id, x.Phone, x.Status, x.Name, x.LastName, x.DeviceToken, PendingCode = x.PendingCode?.Value })),
                ["Cards"] = JArray.FromObject(c.S.Cards.Select(x => new { x.Id, x.CustomerId, x.Pan, x.StatusId, x.CardTypeId, x.Gift, x.Balance, x.Currency, x.Deleted, x.ActivationCode, ThreeDsUri = x.ThreeDsNonce == null ? null : $"{c.S.BaseUrl}3ds/{x.Id}?n={x.ThreeDsNonce}" })),
                ["Wallets"] = JArray.FromObject(c.S.Wallets.Select(x => new { x.Id, x.CustomerId, Currency = c.S.Currency(x.CurrencyId).IsoCodeA, x.Balance })),
                ["BankAccounts"] = JArray.FromObject(c.S.BankAccounts.Select(x => new { x.Id, x.BankName, x.AccountNumber, x.RegionId, x.RegionName, x.Address })),
                ["Transactions"] = JArray.FromObject(c.S.Transactions.Select(x => new { x.Id, x.Type, x.Status, x.StoreId, x.PayerId, x.PayerPhone, x.ReceiverId, x.ReceiverPhone, x.Total, Currency = c.S.Currency(x.CurrencyId)?.IsoCodeA, x.Reversed, x.Authorization })),
                ["Codes"] = JArray.FromObject(c.S.Sessions.Values.Where(x => x.Code != null).Select(x => new { x.Kind, x.CustomerId, x.NewPhone, Code = x.Code.Value }))
            });
        }

        private static Task Html(HttpContext ctx, string html)
        {
            ctx.Response.ContentType = "text/html; charset=utf-8";
            return ctx.Response.WriteAsync(html);
        }
    }
}
