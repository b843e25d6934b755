// Stand-in for the ZentaTo backend: token endpoint, catalogs, registration, customer profile, passwords, phone change and links.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZentaTo.Customer.Vm;
using ZentaTo.Security;
using ZentaTo.Shared.Vm;

namespace ZentaTo.Backend
{
    public static partial class Api
    {
        /// <summary>
        /// Holds the customer-side backend in memory and answers it over HTTP: Token takes the
        /// shared state lock and either rotates a refresh session or checks the digest after the
        /// ';' in the password, then returns access and refresh tokens, or a ten-minute "decouple"
        /// token when the phone is already tied to another device token. MapCustomers registers the
        /// routes, each guarded by a session kind. Registration moves a customer from status 1
        /// ("reg") to 2 ("activated") to 3; a forgotten password goes from "forgot" to "reset", and
        /// a phone change uses a "phone" session. One-time codes are printed to the console, not
        /// delivered, and photos stay in the static Photos dictionary.
        /// </summary>
        public static readonly Dictionary<string, byte[]> Photos = new Dictionary<string, byte[]>();

        public static async Task Token(HttpContext ctx)
        {
            if (Program.S == null)
            {
                ctx.Response.StatusCode = 503;
                return;
            }
            var form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
            string F(string name) => form?[name].FirstOrDefault() ?? string.Empty;
            var s = Program.S;
            object result;
            var status = 200;
            lock (s.Sync)
            {
                try
                {
                    result = F("grant_type") == "refresh_token"
                        ? Refresh(s, F("client_id"), F("refresh_token"))
                        : Login(s, F("username"), F("password"), F("token"), ctx.Request.Headers["X-Notification-Token"].FirstOrDefault());
                }
                catch (ApiException e)
                {
                    status = 400;
                    result = new JObject { ["error"] = e.Code, ["error_description"] = e.Message };
                }
            }
            Program.Print($"[auth] token {F("grant_type")} {F("username")}{F("client_id")} -> {status}" + (status == 400 ? " " + JsonConvert.SerializeObject(result) : string.Empty));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(JsonConvert.SerializeObject(result));
        }

        private static JObject Login(State s, string username, string password, string deviceToken, string notificationToken)
        {
            var c = s.CustomerByPhone(username);
            if (c == null || c.Status == 1)
                throw new ApiException(2024, "El número no está registrado");
            if (c.Status == 2)
                throw new ApiException(2076, "Debes completar tu registro");
            var parts = password.Split(';');
            if (parts.Length != 2 || parts[0].Length != 64 || parts[1] != c.PasswordDigest)
                throw new ApiException(2046, "Contraseña incorrecta");

            var cred = ZentaToCrypto.GetClientCredential(password, Encoding.UTF8.GetBytes(password));
            var data = ZentaToCrypto.SimpleEncryptWithPassword(JsonConvert.SerializeObject(c.KeyList.ToArray()), cred.Item1, cred.Item2);
            if (!string.IsNullOrEmpty(notificationToken))
                c.NotificationToken = notificationToken;

            var decoupling = !string.IsNullOrEmpty(c.DeviceToken) && !string.IsNullOrEmpty(deviceToken) && c.DeviceToken != deviceToken;
            var result = decoupling
                ? TokenResult(Program.NewSession(s, "decouple", c.Id, TimeSpan.FromMinutes(10)), null)
                : TokenResult(Program.NewSession(s, "access", c.Id, s.AccessLifetime), Program.NewSession(s, "refresh", c.Id, s.RefreshLifetime));
            if (string.IsNullOrEmpty(c.DeviceToken))
                c.DeviceToken = deviceToken;
            if (!decoupling && !string.IsNullOrEmpty(deviceToken))
                s.DeviceLogins[deviceToken] = c.Id;
            result["Data"] = Convert.ToBase64String(data);
            result["Status"] = c.Status;
            result["Decoupling"] = decoupling;
            return result;
        }

        private static JObject Refresh(State s, string phone, string refreshToken)
        {
            if (!s.Sessions.TryGetValue(refreshToken, out var session) || session.Kind != "refresh" || session.Expires < DateTime.UtcNow
                || s.Customer(session.CustomerId)?.Phone != phone)
                throw new ApiException(2047, "La sesión expiró, ingresa nuevamente");
            s.Sessions.Remove(refreshToken);
            var result = TokenResult(Program.NewSession(s, "access", session.CustomerId, s.AccessLifetime), Program.NewSession(s, "refresh", session.CustomerId, s.RefreshLifetime));
            result["Status"] = 3;
            result["Decoupling"] = false;
            return result;
        }

        private static JObject TokenResult(Session access, Session refresh) => new JObject
        {
            ["access_token"] = access.Token,
            ["token_type"] = "bearer",
            ["expires_in"] = (int)(access.Expires - DateTime.UtcNow).TotalSeconds,
            ["refresh_token"] = refresh?.Token
        };

        public static void MapCustomers()
        {
            // Catalogs
            Program.Map("GET", "api/regions", null, c =>
            {
                var parent = c.QueryInt("parentId", 0);
                return c.S.AllRegions().Where(r => parent == 0 ? r.Parent == null : r.Parent?.Id == parent).Select(r => RegionVm(r.Region, r.Parent)).ToList();
            });
            Program.Map("GET", "api/regions/{id}/parents", null, c =>
            {
                var id = c.RouteInt("id");
                var list = new List<CatalogResultVm>();
                var all = c.S.AllRegions().ToList();
                var current = all.FirstOrDefault(r => r.Region.Id == id);
                while (current.Region != null)
                {
                    list.Add(new CatalogResultVm { Id = current.Region.Id, Name = current.Region.Name });
                    var parentId = current.Parent?.Id;
                    current = parentId == null ? default : all.FirstOrDefault(r => r.Region.Id == parentId);
                }
                return list.Count > 0 ? list : throw new ApiException(2010, "Región no existe");
            });
            Program.Map("GET", "api/regions/wallet", "access", c => c.S.Countries.Where(x => x.Wallet).Select(x => RegionVm(x, null)).ToList());
            Program.Map("GET", "api/regions/{regionId}/currencies", "access", c =>
                CountryCurrencies(c.S, c.S.Country(c.RouteInt("regionId")) ?? throw new ApiException(2010, "Región no existe")));
            Program.Map("GET", "api/customers/currencies", "access", c => CountryCurrencies(c.S, c.S.Country(c.Customer.CountryId)));
            Program.Map("GET", "api/banks/{regionId}", null, c =>
                c.S.Seed.Banks.Where(x => x.RegionId == c.RouteInt("regionId")).Select(x => new CatalogResultVm { Id = x.Id, Name = x.Name }).ToList());
            Program.Map("GET", "api/bankaccountypes", null, c => c.S.Seed.AccountTypes);
            Program.Map("GET", "api/identificationtypes", null, c => c.S.Seed.IdTypes);
            Program.Map("GET", "api/wallets/bankaccounts/countries", "access", c =>
                c.S.Countries.Where(x => x.Wallet).Select(x => new CatalogResultVm { Id = x.Id, Name = x.Name }).ToList());

            // Registration
            Program.Map("POST", "api/customers/initialregistration", null, c =>
            {
                var p = c.Body<CustomerInitialRegistrationParamVm>();
                var country = c.S.Country(p.RegionId) ?? throw new ApiException(2010, "País no válido");
                var phone = new string((p.PhoneNumber ?? string.Empty).Where(char.IsDigit).ToArray());
                if (!phone.StartsWith(country.Prefix.ToString()) || phone.Length < country.Prefix.ToString().Length + 6 || phone.Length > 15)
                    throw new ApiException(2011, "Número de teléfono no válido");
                var customer = c.S.CustomerByPhone(phone);
                if (customer?.Status == 3)
                    throw new ApiException(2016, "El número ya está registrado");
                if (customer == null)
                {
                    customer = new Customer { Id = c.S.NewCustomerId(), Phone = phone, Status = 1 };
                    c.S.Customers.Add(customer);
                }
                customer.CountryId = country.Id;
                customer.DeviceToken = p.Token;
                customer.ReferrerGuid = string.IsNullOrEmpty(p.ReferrerGuid) ? customer.ReferrerGuid : p.ReferrerGuid;
                if (customer.Status == 2)
                    return new CustomerInitialRegistrationResultVm { AuthToken = Program.NewSession(c.S, "activated", customer.Id, TimeSpan.FromHours(1)).Token, StatusId = 2 };
                SendCode(customer, "SMS", p.PhoneHash);
                return new CustomerInitialRegistrationResultVm { AuthToken = Program.NewSession(c.S, "reg", customer.Id, TimeSpan.FromHours(1)).Token, StatusId = 1 };
            });
            Program.Map("GET", "api/customers/sms", "reg", c => SendCode(c.Customer, "SMS", c.Query("hash")));
            Program.Map("GET", "api/customers/call", "reg", c => SendCode(c.Customer, "CALL", null));
            Program.Map("POST", "api/customers/activate", "reg", c =>
            {
                CheckCode(c.Customer.PendingCode, c.Body<StringVm>().Value, 2041);
                c.Customer.Status = 2;
                c.Customer.PendingCode = null;
                c.S.Sessions.Remove(c.Session.Token);
                return Program.NewSession(c.S, "activated", c.Customer.Id, TimeSpan.FromHours(1)).Token;
            });
            Program.Map("POST", "api/customers/register", "activated", c =>
            {
                var p = c.Body<CustomerRegisterParamVm>();
                if (string.IsNullOrWhiteSpace(p.Name) || string.IsNullOrWhiteSpace(p.LastName) || string.IsNullOrEmpty(p.Password))
                    throw new ApiException(2020, "Nombre, apellido y contraseña son obligatorios");
                var cust = c.Customer;
                cust.Name = p.Name.Trim();
                cust.LastName = p.LastName.Trim();
                cust.DocumentId = p.DocumentId;
                cust.Email = p.Email;
                cust.City = p.City;
                cust.BirthDate = p.BirthDate;
                cust.PasswordDigest = p.Password;
                cust.NotificationToken = p.NotificationToken ?? cust.NotificationToken;
                if (p.Photo != null && p.Photo.Length > 0)
                    cust.Image = SavePhoto(c.S, cust, p.Photo);
                cust.Status = 3;
                c.S.Sessions.Remove(c.Session.Token);
                Welcome(c.S, cust);
                Program.Print($"[CUSTOMER] registered {cust.Id} +{cust.Phone} {cust.FullName}");
                return new CustomerAuthTokenVm { Status = 3 };
            });
            Program.Map("POST", "api/customers/notificationtoken", null, c =>
            {
                var p = c.Body<NotificationParamVm>();
                var cust = c.S.Customers.FirstOrDefault(x => x.DeviceToken == p.Token && !string.IsNullOrEmpty(p.Token));
                if (cust != null)
                    cust.NotificationToken = p.NotificationToken;
                return true;
            });
            Program.Map("POST", "api/customers/decoupling", "access|decouple", c => Decouple(c));
            Program.Map("GET", "api/customers/decoupling", "access|decouple", c => Decouple(c));

            // Profile
            Program.Map("GET", "api/customers/initialdata", "access", c => new InitialData
            {
                Name = c.Customer.Name,
                LastName = c.Customer.LastName,
                Email = c.Customer.Email,
                DocumetId = c.Customer.DocumentId,
                Image = c.Customer.Image,
                City = c.Customer.City,
                BirthDate = c.Customer.BirthDate,
                Guid = c.Customer.Guid,
                ReferredLink = ReferralLink(c.S, c.Customer),
                Currencies = CountryCurrencies(c.S, c.S.Country(c.Customer.CountryId)),
                Cards = CardList(c.S, c.Customer, null)
            });
            Program.Map("POST", "api/customers/edit", "access", c =>
            {
                var p = c.Body<EditCustomerParamVm>();
                CheckPassword(c.Customer, p.Password);
                if (string.IsNullOrWhiteSpace(p.Name) || string.IsNullOrWhiteSpace(p.LastName))
                    throw new ApiException(2020, "Nombre y apellido son obligatorios");
                c.Customer.Name = p.Name.Trim();
                c.Customer.LastName = p.LastName.Trim();
                c.Customer.DocumentId = p.DocumentId;
                c.Customer.Email = p.Email;
                c.Customer.City = p.City == 0 ? c.Customer.City : p.City;
                c.Customer.BirthDate = p.BirthDate ?? c.Customer.BirthDate;
                return true;
            });
            Program.Map("POST", "api/customers/photo", "access", c =>
            {
                var photo = c.Body<PhotoVm>().Photo;
                if (photo == null || photo.Length == 0)
                    throw new ApiException(2021, "Foto vacía");
                return c.Customer.Image = SavePhoto(c.S, c.Customer, photo);
            });

            // Forgotten password: code by e-mail (or SMS when there is no e-mail), raw code in the path
            Program.Map("POST", "api/customers/forgotpassword", null, c =>
            {
                var p = c.Body<ForgotCustomerPasswordParamVm>();
                var cust = c.S.CustomerByPhone(p.PhoneNumber);
                if (cust == null || cust.Status != 3)
                    throw new ApiException(2024, "El número no está registrado");
                var session = Program.NewSession(c.S, "forgot", cust.Id, TimeSpan.FromMinutes(30));
                session.Code = NewCode();
                SendForgotCode(cust, session.Code);
                return session.Token;
            });
            Program.Map("GET", "api/customers/forgotpassword/resendmail", "forgot", c =>
            {
                c.Session.Code = NewCode();
                SendForgotCode(c.Customer, c.Session.Code);
                return true;
            });
            Program.Map("GET", "api/customers/forgotpassword/validate/{code}", "forgot", c =>
            {
                CheckCode(c.Session.Code, ZentaToCrypto.GetDigest(c.Route("code") ?? string.Empty), 2041);
                c.S.Sessions.Remove(c.Session.Token);
                return Program.NewSession(c.S, "reset", c.Customer.Id, TimeSpan.FromMinutes(15)).Token;
            });
            Program.Map("POST", "api/customers/forgotpassword/reset", "reset", c =>
            {
                var password = c.Body<PasswordBody>().Password;
                if (string.IsNullOrEmpty(password))
                    throw new ApiException(2020, "Contraseña obligatoria");
                c.Customer.PasswordDigest = password;
                c.S.Sessions.Remove(c.Session.Token);
                EndSessions(c.S, c.Customer.Id);
                Program.Print($"[CUSTOMER] password reset for +{c.Customer.Phone}");
                return true;
            });
            Program.Map("POST", "api/customers/password/change", "access|device", c =>
            {
                var p = c.Body<PasswordBody>();
                CheckPassword(c.Customer, p.OldPassword);
                var password = p.Password;
                if (string.IsNullOrEmpty(password) || password != p.ConfirmPassword)
                    throw new ApiException(2048, "Las contraseñas no coinciden");
                c.Customer.PasswordDigest = password;
                return true;
            });

            // Phone change: code to the new number, then every session ends
            Program.Map("POST", "api/customers/changephone", "access", c =>
            {
                var p = c.Body<RequestChangePhoneParamVm>();
                CheckPassword(c.Customer, p.Password);
                var country = c.S.Country(p.CountryId) ?? throw new ApiException(2010, "País no válido");
                var phone = new string((p.PhoneNumber ?? string.Empty).Where(char.IsDigit).ToArray());
                if (!phone.StartsWith(country.Prefix.ToString()) || phone.Length < country.Prefix.ToString().Length + 6)
                    throw new ApiException(2011, "Número de teléfono no válido");
                if (c.S.Customers.Any(x => x.Phone == phone && x.Status == 3))
                    throw new ApiException(2016, "El número ya está registrado");
                var session = Program.NewSession(c.S, "phone", c.Customer.Id, TimeSpan.FromMinutes(30));
                session.NewPhone = phone;
                session.NewCountryId = country.Id;
                session.Code = NewCode();
                Program.Print($"[SMS] to +{phone}: Tu código ZentaTo para cambiar de número es {session.Code.Value} {p.PhoneHash}");
                return session.Token;
            });
            Program.Map("GET", "api/customers/changephone/sms", "phone", c => ResendPhoneCode(c, "SMS"));
            Program.Map("GET", "api/customers/changephone/call", "phone", c => ResendPhoneCode(c, "CALL"));
            Program.Map("POST", "api/customers/changephone/validate", "phone", c =>
            {
                var code = c.Session.Code;
                if (code.Attempts >= 3)
                    throw new ApiException(1006, "Superaste el número de intentos");
                if (!code.Matches(c.Body<StringVm>().Value))
                {
                    code.Attempts++;
                    throw code.Attempts >= 3 ? new ApiException(1006, "Superaste el número de intentos") : new ApiException(2040, "Código incorrecto");
                }
                if (c.S.Customers.Any(x => x.Phone == c.Session.NewPhone && x.Status == 3))
                    throw new ApiException(2016, "El número ya está registrado");
                c.S.Customers.RemoveAll(x => x.Phone == c.Session.NewPhone && x.Status != 3);
                Program.Print($"[CUSTOMER] {c.Customer.Id} phone +{c.Customer.Phone} -> +{c.Session.NewPhone}");
                c.Customer.Phone = c.Session.NewPhone;
                c.Customer.CountryId = c.Session.NewCountryId;
                EndSessions(c.S, c.Customer.Id);
                return true;
            });

            // Links and referrals
            Program.Map("GET", "api/customers/referrerlink", "access", c => ReferralLink(c.S, c.Customer));
            Program.Map("GET", "api/customers/links/personal", "access", c =>
                c.S.Seed.LinkBase + "?data=" + Base64Json(new JObject { ["CId"] = c.Customer.Id }));
            Program.Map("GET", "api/customers/referralcampaign", "access", c =>
                c.S.Seed.ReferralCampaign ?? throw new ApiException(2095, "No hay campaña de referidos activa"));
            Program.Map("POST", "api/customers/links", "access", c =>
            {
                var p = c.Body<AmountLinkVm>();
                var currency = c.S.Currency(p.Currency) ?? throw new ApiException(3021, "Moneda no válida");
                if (p.Amount <= 0)
                    throw new ApiException(3022, "Monto no válido");
                var link = new CustomerLink { LinkId = Guid.NewGuid().ToString("N"), CustomerId = c.Customer.Id, Amount = p.Amount, Currency = currency.IsoCodeA, Ref = p.Ref };
                c.S.CustomerLinks.Add(link);
                var data = new JObject { ["CId"] = c.Customer.Id, ["Amount"] = p.Amount, ["Currency"] = link.Currency, ["Ref"] = p.Ref, ["LinkId"] = link.LinkId };
                var link1 = c.S.Seed.LinkBase + "?data=" + Base64Json(data);
                data["Qr"] = true;
                data["QrV"] = "1";
                return new AmountLinkResultVm { Link = link1, QrLink = c.S.Seed.LinkBase + "?data=" + Base64Json(data) };
            });
        }

        private static RegionsResultVm RegionVm(SeedRegion r, SeedRegion parent) => new RegionsResultVm
        {
            Id = r.Id,
            Name = r.Name,
            Iso = r.Iso,
            Prefix = r.Prefix,
            ParentId = parent?.Id,
            RegisterStore = r.RegisterStore
        };

        public static List<CompanyCurrency> CountryCurrencies(State s, SeedRegion country)
        {
            var ids = country?.Currencies ?? new List<int>();
            return ids.Select((id, i) => s.Currency(id)).Where(x => x != null)
                .Select((x, i) => new CompanyCurrency { Id = x.Id, IsoCodeA = x.IsoCodeA, Symbol = x.Symbol, Min = x.Min, Default = i == 0 }).ToList();
        }

        private static RequestActivationCodeResultVm SendCode(Customer c, string channel, string hash)
        {
            c.PendingCode = NewCode();
            Program.Print(channel == "CALL"
                ? $"[CALL] to +{c.Phone}: your ZentaTo code is {c.PendingCode.Value}"
                : $"[SMS] to +{c.Phone}: Tu código ZentaTo es {c.PendingCode.Value} {hash}");
            return new RequestActivationCodeResultVm { Result = true, TimeLeft = 60 };
        }

        private static RequestActivationCodeResultVm ResendPhoneCode(Call c, string channel)
        {
            c.Session.Code = NewCode();
            Program.Print(channel == "CALL"
                ? $"[CALL] to +{c.Session.NewPhone}: your ZentaTo code is {c.Session.Code.Value}"
                : $"[SMS] to +{c.Session.NewPhone}: Tu código ZentaTo para cambiar de número es {c.Session.Code.Value} {c.Query("hash")}");
            return new RequestActivationCodeResultVm { Result = true, TimeLeft = 60 };
        }

        private static void SendForgotCode(Customer c, Code code)
        {
            Program.Print(string.IsNullOrEmpty(c.Email)
                ? $"[SMS] to +{c.Phone}: Tu código para recuperar la contraseña es {code.Value}"
                : $"[EMAIL] to {c.Email}: Tu código para recuperar la contraseña es {code.Value}");
        }

        public static Code NewCode() => new Code { Value = RandomNumberGenerator.GetInt32(0, 10000).ToString("D4"), Expires = DateTime.UtcNow.AddMinutes(15) };

        public static void CheckCode(Code code, string digest, int errorCode)
        {
            if (code == null)
                throw new ApiException(2041, "No hay un código pendiente, solicita uno nuevo");
            if (code.Attempts >= 5)
                throw new ApiException(2042, "Demasiados intentos, solicita un código nuevo");
            if (!code.Matches(digest))
            {
                code.Attempts++;
                throw new ApiException(errorCode, DateTime.UtcNow < code.Expires ? "Código incorrecto" : "El código expiró, solicita uno nuevo");
            }
        }

        /// <summary>Accepts the digest alone or the "sha256;digest" form the fingerprint path keeps.</summary>
        public static void CheckPassword(Customer c, string password)
        {
            var digest = (password ?? string.Empty).Split(';').Last();
            if (string.IsNullOrEmpty(digest) || digest != c.PasswordDigest)
                throw new ApiException(2046, "Contraseña incorrecta");
        }

        private static void EndSessions(State s, int customerId)
        {
            foreach (var key in s.Sessions.Where(x => x.Value.CustomerId == customerId && x.Value.Kind != "phone").Select(x => x.Key).ToList())
                s.Sessions.Remove(key);
        }

        private static CustomerAuthTokenVm Decouple(Call c)
        {
            var p = string.IsNullOrEmpty(c.BodyText) ? new CustomerDecouplingParamVm() : c.Body<CustomerDecouplingParamVm>();
            var device = string.IsNullOrEmpty(p.Token) ? c.Header("X-Client-Token") : p.Token;
            EndSessions(c.S, c.Customer.Id);
            c.Customer.DeviceToken = device;
            c.Customer.NotificationToken = p.NotificationToken ?? c.Customer.NotificationToken;
            Program.Print($"[CUSTOMER] +{c.Customer.Phone} now bound to device {device}");
            return new CustomerAuthTokenVm { Status = 3 };
        }

        private static string ReferralLink(State s, Customer c) => $"{s.Seed.LinkBase}?code={c.Guid}&screen=1";

        public static string Base64Json(JObject data) => Convert.ToBase64String(Encoding.UTF8.GetBytes(data.ToString(Formatting.None)));

        private static string SavePhoto(State s, Customer c, byte[] photo)
        {
            var name = $"customer-{c.Id}-{Photos.Count + 1}.jpg";
            Photos[name] = photo;
            return s.BaseUrl + "images/" + name;
        }

        /// <summary>On registration: issued gift/prepaid cards, money sent to this phone before it registered, waiting charges, referral bonus.</summary>
        private static void Welcome(State s, Customer c)
        {
            foreach (var g in s.Seed.GiftCards.Where(x => x.Phone == c.Phone))
            {
                var card = new Card
                {
                    Id = s.NewCardId(),
                    CustomerId = c.Id,
                    Number = g.Pan ?? "6060" + RandomNumberGenerator.GetInt32(100000000, 999999999) + "0",
                    Cvv = "123",
                    ExpirationMonth = g.ExpirationMonth,
                    ExpirationYear = g.ExpirationYear,
                    Day = g.Day,
                    Holder = c.FullName,
                    Alias = g.Alias,
                    StatusId = 3,
                    CardTypeId = g.CardTypeId,
                    Gift = g.Gift,
                    Balance = g.Balance,
                    Currency = g.Currency,
                    Color = g.Color,
                    Image = g.Image,
                    Terms = g.Terms
                };
                s.Cards.Add(card);
                Program.Print($"[CARD] {(g.Gift ? "gift" : "prepaid")} card {card.Id} for +{c.Phone}: {g.Alias} {State.Money(g.Balance)}");
            }
            foreach (var tx in s.Transactions.Where(x => x.ReceiverPhone == c.Phone && x.ReceiverId == 0))
            {
                tx.ReceiverId = c.Id;
                if (tx.Type == 14 && tx.Status == 3)
                {
                    var wallet = s.WalletFor(c.Id, tx.CurrencyId, true);
                    wallet.Balance += State.Cents(tx.Amount);
                    tx.ReceiverWalletId = wallet.Id;
                    Program.Print($"[WALLET] +{c.Phone} received held transfer {tx.Id}: {State.Money(tx.Amount)}");
                }
            }
            var country = s.Country(c.CountryId);
            if (country?.Wallet == true && country.Currencies.Count > 0)
                s.WalletFor(c.Id, country.Currencies[0], true);
            foreach (var tx in s.Transactions.Where(x => x.PayerPhone == c.Phone && x.PayerId == 0))
                tx.PayerId = c.Id;
            var referrer = s.Customers.FirstOrDefault(x => x.Guid == c.ReferrerGuid && x.Status == 3 && x.Id != c.Id);
            var campaign = s.Seed.ReferralCampaign;
            var currency = campaign == null ? null : s.Currency(campaign.Currency);
            if (referrer != null && currency != null && campaign.Amount > 0)
            {
                s.WalletFor(referrer.Id, currency.Id, true).Balance += State.Cents(campaign.Amount);
                Program.Print($"[REFERRAL] +{referrer.Phone} earned {currency.IsoCodeA} {State.Money(campaign.Amount)} for referring +{c.Phone}");
            }
        }
    }

    public class PasswordBody
    {
        public string OldPassword { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
    }
}
