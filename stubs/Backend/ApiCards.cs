// Stand-in for the ZentaTo backend: cards (stored from what the client encrypts), activation codes, 3-D Secure, gift cards.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using ZentaTo.Customer.Vm;
using ZentaTo.Security;

namespace ZentaTo.Backend
{
    public static partial class Api
    {
        private const int ListedGiftCards = 2;

        public static void MapCards()
        {
            Program.Map("GET", "api/cards", "access", c => CardList(c.S, c.Customer, null));
            Program.Map("POST", "api/cards/sync", "access", c =>
                CardList(c.S, c.Customer, c.Body<CardsRefreshParamVm>().Cards?.Select(x => x.CardId).ToList() ?? new List<int>()));
            Program.Map("POST", "api/cards", "access", c => RegisterCard(c, c.Body<SaveCardParamVm>()));
            Program.Map("POST", "api/cards/savemissing", "access", c =>
            {
                var p = c.Body<SaveMissingCardParamVm>();
                var card = OwnCard(c, p.CardId);
                CheckPassword(c.Customer, p.Password);
                var number = Decrypt(c.Customer, p.Password, p.EncCardNumber);
                var cvv = Decrypt(c.Customer, p.Password, p.EncCvv);
                if (number != card.Number)
                    Fail(c, card, 2035, "Los datos no corresponden a la tarjeta");
                card.Cvv = cvv;
                card.Attempts = 0;
                card.IsDefault = p.IsDefault || card.IsDefault;
                if (card.StatusId == 4 || card.StatusId == 9)
                    card.StatusId = 3;
                return true;
            });
            Program.Map("POST", "api/cards/missing", "access", c =>
            {
                var p = c.Body<MissingCvvCardParamVm>();
                var card = OwnCard(c, p.CardId);
                CheckPassword(c.Customer, p.Password);
                if (!card.Prepaid && Decrypt(c.Customer, p.Password, p.EncCvv) != card.Cvv)
                    Fail(c, card, 3050, "El código de seguridad no es correcto");
                card.Attempts = 0;
                if (card.StatusId == 5)
                    card.StatusId = 3;
                return true;
            });
            Program.Map("POST", "api/cards/edit", "access", c =>
            {
                var p = c.Body<EditCardParamVm>();
                var card = OwnCard(c, p.CardId);
                if (p.EncCvv != null && p.EncCvv.Length > 0)
                {
                    CheckPassword(c.Customer, p.Password);
                    var cvv = Decrypt(c.Customer, p.Password, p.EncCvv);
                    var renewed = p.ExpirationMonth != card.ExpirationMonth || p.ExpirationYear != card.ExpirationYear || card.StatusId == 8 || card.StatusId == 9;
                    if (!renewed && cvv != card.Cvv && !card.Prepaid)
                        Fail(c, card, 3050, "El código de seguridad no es correcto");
                    card.Cvv = cvv;
                    if (card.StatusId == 8 || card.StatusId == 9)
                        card.StatusId = 3;
                }
                if (p.ExpirationMonth > 0)
                {
                    CheckExpiry(p.ExpirationMonth, p.ExpirationYear);
                    card.ExpirationMonth = p.ExpirationMonth;
                    card.ExpirationYear = p.ExpirationYear;
                }
                card.Alias = p.Alias ?? card.Alias;
                card.Holder = p.CardHolder ?? card.Holder;
                SetDefault(c.S, card, p.IsDefault);
                return true;
            });
            Program.Map("POST", "api/cards/activate", "access", c =>
            {
                var p = c.Body<ActivateCardParamVm>();
                var card = OwnCard(c, p.CardId);
                if (card.StatusId != 1 || card.ActivationCode == null)
                    throw new ApiException(2045, "La tarjeta no espera activación");
                if (p.ActivationCode != ZentaToCrypto.GetDigest(card.ActivationCode))
                    Fail(c, card, 2044, "El código de activación no es correcto");
                card.StatusId = 3;
                card.ActivationCode = null;
                card.Attempts = 0;
                Program.Print($"[CARD] {card.Id} {card.Pan} activated");
                return true;
            });
            Program.Map("POST", "api/cards/requestcode", "access", c =>
            {
                var p = c.Body<RequestActivateTransactionParamVm>();
                var card = OwnCard(c, p.CardId);
                CheckPassword(c.Customer, p.Password);
                StartActivation(c.S, card);
                return true;
            });
            Program.Map("POST", "api/cards/setdefault", "access", c =>
            {
                SetDefault(c.S, OwnCard(c, c.Body<CardIdParamVm>().Id), true);
                return true;
            });
            Program.Map("DELETE", "api/cards/{id}", "access", c =>
            {
                var card = OwnCard(c, c.RouteInt("id"));
                card.Deleted = true;
                card.IsDefault = false;
                Program.Print($"[CARD] {card.Id} {card.Pan} deleted");
                return true;
            });
            Program.Map("GET", "api/cards/{id:int}", "access", c => SaveCardResult(c.S, OwnCard(c, c.RouteInt("id"))));
            Program.Map("GET", "api/cards/{id}/terms", "access", c =>
            {
                var card = OwnCard(c, c.RouteInt("id"));
                return card.Terms ?? card.Bin?.Terms ?? "Uso sujeto a los términos del emisor de la tarjeta.";
            });
            Program.Map("GET", "api/cards/{id}/bankconfig", "access", c =>
            {
                var card = OwnCard(c, c.RouteInt("id"));
                var bank = c.S.Seed.Banks.FirstOrDefault(x => x.Id == card.Bin?.BankId);
                return new BankConfigResultVm
                {
                    CallCenter = bank?.CallCenter,
                    Color = bank?.Color ?? card.Color,
                    TextColor = bank?.TextColor ?? "#FFFFFF",
                    Image = bank?.Image ?? card.Image
                };
            });
            Program.Map("GET", "api/cards/additionalgiftcards", "access", c =>
            {
                var extra = GiftCards(c.S, c.Customer).Skip(ListedGiftCards).ToList();
                var offset = c.QueryInt("offset", 0);
                var limit = c.QueryInt("limit", 20);
                return new CardList { Total = extra.Count, Cards = extra.Skip(offset).Take(limit).Select(x => CardVm(c.S, x, 0)).ToList() };
            });
        }

        private static SaveCardVm RegisterCard(Call c, SaveCardParamVm p)
        {
            CheckPassword(c.Customer, p.Password);
            var number = Decrypt(c.Customer, p.Password, p.EncCardNumber);
            var cvv = Decrypt(c.Customer, p.Password, p.EncCvv);
            if (!number.All(char.IsDigit) || number.Length < 13 || number.Length > 19 || !Luhn(number))
                throw new ApiException(2031, "El número de tarjeta no es válido");
            if (!cvv.All(char.IsDigit) || cvv.Length < 3 || cvv.Length > 4)
                throw new ApiException(2034, "El código de seguridad no es válido");
            CheckExpiry(p.ExpirationMonth, p.ExpirationYear);
            if (c.S.Cards.Any(x => x.CustomerId == c.Customer.Id && !x.Deleted && x.Number == number))
                throw new ApiException(2032, "La tarjeta ya está registrada");

            var bin = c.S.Seed.Bins.Where(x => number.StartsWith(x.Bin)).OrderByDescending(x => x.Bin.Length).FirstOrDefault()
                ?? new SeedBin { Bin = number.Substring(0, 6), BrandId = number[0] == '4' ? 1 : number[0] == '5' ? 2 : 3, Brand = number[0] == '4' ? "Visa" : number[0] == '5' ? "Mastercard" : "Amex", CardTypeId = 1, Color = "#3C3C3C", Image = "card-generic.png", Status = 3 };
            var card = new Card
            {
                Id = c.S.NewCardId(),
                CustomerId = c.Customer.Id,
                Number = number,
                Cvv = cvv,
                ExpirationMonth = p.ExpirationMonth,
                ExpirationYear = p.ExpirationYear,
                Holder = p.CardHolder,
                Alias = p.Alias,
                CardTypeId = p.CardTypeId != 0 ? p.CardTypeId : bin.CardTypeId,
                Bin = bin,
                Color = bin.Color,
                Image = bin.Image,
                StatusId = bin.ThreeDs ? 2 : bin.Status
            };
            c.S.Cards.Add(card);
            SetDefault(c.S, card, p.IsDefault || !c.S.Cards.Any(x => x.CustomerId == c.Customer.Id && !x.Deleted && x.IsDefault));
            if (card.StatusId == 1)
                StartActivation(c.S, card);
            if (bin.ThreeDs)
            {
                card.ThreeDsNonce = Convert.ToHexString(RandomNumberGenerator.GetBytes(12)).ToLowerInvariant();
                Program.Print($"[3DS] card {card.Id} {card.Pan} needs 3-D Secure: {c.S.BaseUrl}3ds/{card.Id}?n={card.ThreeDsNonce}");
            }
            Program.Print($"[CARD] {card.Id} {card.Pan} {bin.Brand} saved for +{c.Customer.Phone}, status {card.StatusId}");
            return SaveCardResult(c.S, card);
        }

        private static SaveCardVm SaveCardResult(State s, Card card) => new SaveCardVm
        {
            Id = card.Id,
            ConfigId = card.Bin?.ConfigId ?? 0,
            StatusId = card.StatusId,
            Color = card.Color,
            BrandId = card.Bin?.BrandId ?? 0,
            Bank = s.Seed.Banks.FirstOrDefault(x => x.Id == card.Bin?.BankId)?.Name,
            CardImg = card.Image,
            ThreeDsEnabled = card.ThreeDsNonce != null && card.StatusId == 2,
            ThreeDsUri = card.ThreeDsNonce == null ? null : $"{s.BaseUrl}3ds/{card.Id}?n={card.ThreeDsNonce}",
            JwtAuth = card.ThreeDsNonce
        };

        /// <summary>The bank charges a small amount whose statement line carries the code the person types in.</summary>
        private static void StartActivation(State s, Card card)
        {
            card.ActivationCode = RandomNumberGenerator.GetInt32(0, 10000).ToString("D4");
            card.StatusId = 1;
            card.Attempts = 0;
            Program.Print($"[BANK] statement of card {card.Pan}: charge 1.00 \"ZENTATO*{card.ActivationCode}\" (activation code {card.ActivationCode})");
        }

        /// <summary>3-D Secure completion from the page: password digest, CVV encrypted as for payments, expiry and number must match.</summary>
        public static object Complete3Ds(State s, int cardId, string nonce, ZentaToThreeDs data)
        {
            var card = s.Cards.FirstOrDefault(x => x.Id == cardId && !x.Deleted);
            if (card == null || card.ThreeDsNonce == null || card.ThreeDsNonce != nonce)
                return new { ok = false, cardId, statusId = 0, message = "Autenticación no válida" };
            var customer = s.Customer(card.CustomerId);
            try
            {
                CheckPassword(customer, data?.Password);
                var cvv = Decrypt(customer, data.Password, Convert.FromBase64String(data.VerificationCode ?? string.Empty));
                if (cvv != card.Cvv || (data.CardNumber ?? card.Number) != card.Number)
                    throw new ApiException(3050, "Los datos de la tarjeta no coinciden");
            }
            catch (Exception e) when (e is ApiException || e is FormatException)
            {
                card.StatusId = 8;
                Program.Print($"[3DS] card {card.Id} denied: {e.Message}");
                return new { ok = false, cardId, statusId = card.StatusId, message = e.Message };
            }
            card.StatusId = 3;
            card.ThreeDsNonce = null;
            Program.Print($"[3DS] card {card.Id} {card.Pan} authenticated");
            return new { ok = true, cardId, statusId = card.StatusId, message = string.Empty };
        }

        public static List<GetCardResultVm> CardList(State s, Customer customer, List<int> known)
        {
            var gifts = GiftCards(s, customer);
            var extra = Math.Max(0, gifts.Count - ListedGiftCards);
            var listed = s.Cards.Where(x => x.CustomerId == customer.Id && !x.Deleted && !x.Gift).Concat(gifts.Take(ListedGiftCards));
            var result = listed.Select(x => CardVm(s, x, x.Gift ? extra : 0)).ToList();
            if (known != null)
            {
                result.AddRange(known.Where(id => result.All(x => x.CardId != id)).Select(id => new GetCardResultVm { CardId = id, Deleted = true }));
            }
            return result;
        }

        private static List<Card> GiftCards(State s, Customer customer) =>
            s.Cards.Where(x => x.CustomerId == customer.Id && !x.Deleted && x.Gift).OrderBy(x => x.Id).ToList();

        private static GetCardResultVm CardVm(State s, Card x, int additional) => new GetCardResultVm
        {
            CardId = x.Id,
            ImageName = x.Image,
            Pan = x.Pan,
            Alias = x.Alias,
            CardStatusId = x.StatusId,
            BankId = x.Bin?.BankId ?? 0,
            BankName = s.Seed.Banks.FirstOrDefault(b => b.Id == x.Bin?.BankId)?.Name,
            CardTypeId = x.CardTypeId,
            CatBrandId = x.Bin?.BrandId ?? 0,
            IsDefault = x.IsDefault,
            ExpirationMonth = x.ExpirationMonth,
            ExpirationYear = x.ExpirationYear,
            Color = x.Color,
            CardConfigId = x.Bin?.ConfigId ?? 0,
            CardHolder = x.Holder,
            PublicStatus = x.StatusId == 8 ? "La tarjeta fue rechazada por el banco emisor" : null,
            Charged = x.StatusId == 1,
            Balance = x.Prepaid ? State.Money(x.Balance) : null,
            Currency = x.Currency,
            AdditionalGiftCards = x.Gift ? additional : (int?)null,
            Gift = x.Gift,
            Day = x.Day
        };

        public static Card OwnCard(Call c, int id) =>
            c.S.Cards.FirstOrDefault(x => x.Id == id && x.CustomerId == c.Customer.Id && !x.Deleted) ?? throw new ApiException(2030, "La tarjeta no existe");

        private static void SetDefault(State s, Card card, bool isDefault)
        {
            if (isDefault)
            {
                foreach (var other in s.Cards.Where(x => x.CustomerId == card.CustomerId))
                    other.IsDefault = false;
            }
            card.IsDefault = isDefault;
        }

        /// <summary>Decrypts what the client encrypted with GetClientCredential(passwordDigest, Mutant).</summary>
        public static string Decrypt(Customer c, string password, byte[] data)
        {
            var digest = (password ?? string.Empty).Split(';').Last();
            var key = ZentaToCrypto.GetClientCredential(digest, c.Mutant);
            var plain = data == null || data.Length == 0 ? null : ZentaToCrypto.SimpleDecryptWithPassword(data, key.Item1, key.Item2.Length);
            return plain ?? throw new ApiException(2043, "No se pudieron leer los datos cifrados de la tarjeta; ingresa nuevamente");
        }

        /// <summary>Counts a failed check; the third one blocks the card (2042: the client deletes it).</summary>
        public static void Fail(Call c, Card card, int code, string message)
        {
            card.Attempts++;
            if (card.Attempts >= 3)
            {
                card.StatusId = 10;
                throw new ApiException(2042, "Demasiados intentos fallidos; por seguridad la tarjeta debe eliminarse");
            }
            throw new ApiException(code, message);
        }

        private static void CheckExpiry(int month, int year)
        {
            if (year < 100)
                year += 2000;
            if (month < 1 || month > 12 || new DateTime(year, month, 1).AddMonths(1) <= DateTime.Today)
                throw new ApiException(2033, "La fecha de expiración no es válida");
        }

        private static bool Luhn(string number)
        {
            var sum = 0;
            for (var i = 0; i < number.Length; i++)
            {
                var d = number[number.Length - 1 - i] - '0';
                if (i % 2 == 1)
                    d = d * 2 > 9 ? d * 2 - 9 : d * 2;
                sum += d;
            }
            return sum % 10 == 0;
        }
    }

    public class ZentaToThreeDs
    {
        public string Password { get; set; }
        public string VerificationCode { get; set; }
        public string ExpirationMonth { get; set; }
        public string ExpirationYear { get; set; }
        public int CardId { get; set; }
        public string CardNumber { get; set; }
    }
}
