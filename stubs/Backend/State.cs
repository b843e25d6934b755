// Stand-in for the ZentaTo backend (not available here): seed data, runtime records and the in-memory state they live in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZentaTo.Security;

namespace ZentaTo.Backend
{
    public class SeedCurrency
    {
        public int Id { get; set; }
        public string IsoCodeA { get; set; }
        public string Symbol { get; set; }
        public decimal Min { get; set; }
    }

    public class SeedRate
    {
        public string From { get; set; }
        public string To { get; set; }
        public decimal Rate { get; set; }
    }

    public class SeedRegion
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Iso { get; set; }
        public int Prefix { get; set; }
        public List<int> Currencies { get; set; } = new List<int>();
        public bool Wallet { get; set; }
        public bool RegisterStore { get; set; }
        public decimal WithdrawalsFee { get; set; }
        public List<SeedRegion> Children { get; set; } = new List<SeedRegion>();
    }

    public class SeedBank
    {
        public int Id { get; set; }
        public int RegionId { get; set; }
        public string Name { get; set; }
        public string Bic { get; set; }
        public string CallCenter { get; set; }
        public string Color { get; set; }
        public string TextColor { get; set; }
        public string Image { get; set; }
    }

    public class SeedBin
    {
        public string Bin { get; set; }
        public int BankId { get; set; }
        public int BrandId { get; set; }
        public string Brand { get; set; }
        public int CardTypeId { get; set; }
        public int ConfigId { get; set; }
        public string Color { get; set; }
        public string Image { get; set; }
        /// <summary>Status a new card gets: 3 active, 1 waits for the activation code, 2 waits for 3-D Secure.</summary>
        public int Status { get; set; } = 3;
        public bool ThreeDs { get; set; }
        public bool Deferred { get; set; }
        public string Terms { get; set; }
    }

    public class SeedDeferred
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public int Period { get; set; }
        public int GracePeriod { get; set; }
        public bool Interest { get; set; }
    }

    public class SeedStore
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public string CategoryImage { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public int RegionId { get; set; }
        public string City { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
        public List<int> Currencies { get; set; } = new List<int>();
        public bool Autopay { get; set; } = true;
        public bool Tip { get; set; }
        public bool ManualTax { get; set; }
        public int IvaPercentage { get; set; }
        public string ServiceUrl { get; set; }
        public bool ShowWebView { get; set; }
        public string StoreGuid { get; set; }
        public string MerchantCode { get; set; }
        public bool Test { get; set; }
        public List<SeedDeferred> Deferreds { get; set; } = new List<SeedDeferred>();
    }

    public class SeedIssuedCard
    {
        public string Phone { get; set; }
        public bool Gift { get; set; } = true;
        public int CardTypeId { get; set; } = 3;
        public string Alias { get; set; }
        public string Pan { get; set; }
        public decimal Balance { get; set; }
        public int Currency { get; set; }
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
        public int? Day { get; set; }
        public string Color { get; set; }
        public string Image { get; set; }
        public string Terms { get; set; }
    }

    public class SeedCharge
    {
        public string Phone { get; set; }
        public int StoreId { get; set; }
        public decimal Amount { get; set; }
        public decimal Tax { get; set; }
        public int Currency { get; set; }
        public int Type { get; set; } = 1;
        public long? ParentId { get; set; }
        public string Reference { get; set; }
    }

    public class SeedPaymentLink
    {
        public string Token { get; set; }
        public int StoreId { get; set; }
        public int Amount { get; set; }
        public int Tax { get; set; }
        public string Currency { get; set; }
        public bool Service { get; set; }
        public string Reference { get; set; }
    }

    public class Seed
    {
        public List<SeedCurrency> Currencies { get; set; } = new List<SeedCurrency>();
        public List<SeedRate> ExchangeRates { get; set; } = new List<SeedRate>();
        public List<SeedRegion> Regions { get; set; } = new List<SeedRegion>();
        public List<SeedBank> Banks { get; set; } = new List<SeedBank>();
        public List<ZentaTo.Shared.Vm.CatalogResultVm> AccountTypes { get; set; } = new List<ZentaTo.Shared.Vm.CatalogResultVm>();
        public List<ZentaTo.Shared.Vm.CatalogResultVm> IdTypes { get; set; } = new List<ZentaTo.Shared.Vm.CatalogResultVm>();
        public List<SeedBin> Bins { get; set; } = new List<SeedBin>();
        public List<SeedStore> Stores { get; set; } = new List<SeedStore>();
        public List<SeedIssuedCard> GiftCards { get; set; } = new List<SeedIssuedCard>();
        public List<SeedCharge> PendingCharges { get; set; } = new List<SeedCharge>();
        public List<SeedPaymentLink> PaymentLinks { get; set; } = new List<SeedPaymentLink>();
        public ZentaTo.Customer.Vm.RefCampaignResultVm ReferralCampaign { get; set; }
        public string LinkBase { get; set; } = "https://links.example/";
        public JObject Firebase { get; set; } = new JObject();
    }

    /// <summary>Customer states: 1 phone waits for its code, 2 phone verified (form pending), 3 registered.</summary>
    public class Customer
    {
        public int Id { get; set; }
        public string Guid { get; set; } = System.Guid.NewGuid().ToString("N");
        public int Status { get; set; }
        public string Phone { get; set; }
        public int CountryId { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string DocumentId { get; set; }
        public string Image { get; set; }
        public int? City { get; set; }
        public DateTime? BirthDate { get; set; }
        public string PasswordDigest { get; set; }
        public string MobileSecret { get; set; } = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));
        public string DeviceToken { get; set; }
        public string NotificationToken { get; set; }
        public string ReferrerGuid { get; set; }
        public Code PendingCode { get; set; }
        public int CardFailures { get; set; }

        public string FullName => $"{Name} {LastName}".Trim();

        /// <summary>The per-user list the login Data carries; stable so the client's Mutant survives re-logins.</summary>
        public List<string> KeyList => new List<string> { Guid, MobileSecret };

        public byte[] Mutant => ZentaToCrypto.GenerateMobileKey(KeyList);
    }

    public class Code
    {
        public string Value { get; set; }
        public int Attempts { get; set; }
        public DateTime Expires { get; set; }

        public bool Matches(string digest) => digest != null && DateTime.UtcNow < Expires && ZentaToCrypto.GetDigest(Value) == digest;
    }

    public class Session
    {
        public string Token { get; set; }
        public string Kind { get; set; }
        public int CustomerId { get; set; }
        public DateTime Expires { get; set; }
        public string NewPhone { get; set; }
        public int NewCountryId { get; set; }
        public Code Code { get; set; }
        public bool Verified { get; set; }
    }

    public class Card
    {
        public int Id { get; set; }
        public int CustomerId { get; set; }
        public string Number { get; set; }
        public string Cvv { get; set; }
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
        public int? Day { get; set; }
        public string Holder { get; set; }
        public string Alias { get; set; }
        public bool IsDefault { get; set; }
        public int StatusId { get; set; }
        public int CardTypeId { get; set; }
        public SeedBin Bin { get; set; }
        public bool Gift { get; set; }
        public decimal Balance { get; set; }
        public int? Currency { get; set; }
        public string Color { get; set; }
        public string Image { get; set; }
        public string Terms { get; set; }
        public string ActivationCode { get; set; }
        public int Attempts { get; set; }
        public string ThreeDsNonce { get; set; }
        public bool Deleted { get; set; }

        public string Pan => Number.Length > 10 ? Number.Substring(0, 6) + new string('X', Number.Length - 10) + Number.Substring(Number.Length - 4) : Number;
        public bool Prepaid => CardTypeId == 3 || CardTypeId == 4 || Gift;
    }

    public class Wallet
    {
        public int Id { get; set; }
        public int CustomerId { get; set; }
        public int CurrencyId { get; set; }
        public long Balance { get; set; }
        public DateTime CreationDate { get; set; } = DateTime.UtcNow;
    }

    public class TxPart
    {
        public long Id { get; set; }
        public int? CardId { get; set; }
        public int? WalletId { get; set; }
        public decimal Amount { get; set; }
        public decimal Debited { get; set; }
    }

    /// <summary>Types: 1 store charge, 6 annulment request, 8 P2P, 10 customer payment, 14 wallet transfer, 16 recharge (the
    /// history's wallet item), 17 payout. Status: 1 pending, 2 canceled, 3 approved; an annulled payment is 2 with Reversed.
    /// Dates are UTC (the app shows them with ToLocalTime).</summary>
    public class Tx
    {
        public long Id { get; set; }
        public int Type { get; set; }
        public int Status { get; set; } = 1;
        public DateTime Date { get; set; } = DateTime.UtcNow;
        public int? StoreId { get; set; }
        public int PayerId { get; set; }
        public string PayerPhone { get; set; }
        public int ReceiverId { get; set; }
        public string ReceiverPhone { get; set; }
        public decimal Amount { get; set; }
        public decimal Tip { get; set; }
        public decimal Tax { get; set; }
        public int CurrencyId { get; set; }
        public string Reference { get; set; }
        public long? ParentId { get; set; }
        public string Authorization { get; set; }
        public SeedDeferred Deferred { get; set; }
        public List<TxPart> Parts { get; set; } = new List<TxPart>();
        public int? ReceiverCardId { get; set; }
        public int? ReceiverWalletId { get; set; }
        public int? BankAccountId { get; set; }
        public decimal Fee { get; set; }
        public bool Reversed { get; set; }
        public string Message { get; set; }
        public string LinkId { get; set; }

        public decimal Total => Amount + Tip + Tax;
        public bool Multiple => Parts.Count > 1;
    }

    public class CustomerLink
    {
        public string LinkId { get; set; }
        public int CustomerId { get; set; }
        public long Amount { get; set; }
        public string Currency { get; set; }
        public string Ref { get; set; }
    }

    /// <summary>Everything the server knows; every read and write of it happens under Sync.</summary>
    public class State
    {
        public readonly object Sync = new object();
        public Seed Seed;
        public TimeSpan AccessLifetime = TimeSpan.FromMinutes(30);
        public TimeSpan RefreshLifetime = TimeSpan.FromDays(30);
        public string BaseUrl;

        public readonly List<Customer> Customers = new List<Customer>();
        public readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
        public readonly List<Card> Cards = new List<Card>();
        public readonly List<Wallet> Wallets = new List<Wallet>();
        public readonly List<Tx> Transactions = new List<Tx>();
        public readonly List<ZentaTo.Customer.Vm.BankAccountResponseModel> BankAccounts = new List<ZentaTo.Customer.Vm.BankAccountResponseModel>();
        public readonly Dictionary<int, int> BankAccountOwners = new Dictionary<int, int>();
        public readonly List<SeedPaymentLink> PaymentLinks = new List<SeedPaymentLink>();
        public readonly List<CustomerLink> CustomerLinks = new List<CustomerLink>();
        public readonly Dictionary<string, int> ShopTokens = new Dictionary<string, int>();
        /// <summary>Device token → the customer who last logged in on it (several accounts may share a device).</summary>
        public readonly Dictionary<string, int> DeviceLogins = new Dictionary<string, int>();
        /// <summary>What the transaction status service answers while a test holds it: "pending" for every
        /// transaction, or "fail"; null answers each transaction's own state.</summary>
        public string StatusHold;

        private int _nextCustomer = 1;
        private int _nextCard = 1001;
        private int _nextWallet = 1;
        private long _nextTx = 100001;
        private int _nextAccount = 1;

        public State(Seed seed)
        {
            Seed = seed;
            PaymentLinks.AddRange(seed.PaymentLinks);
            foreach (var charge in seed.PendingCharges)
            {
                AddCharge(charge);
            }
        }

        public int NewCustomerId() => _nextCustomer++;
        public int NewCardId() => _nextCard++;
        public long NewTxId() => _nextTx++;
        public int NewAccountId() => _nextAccount++;

        public IEnumerable<SeedRegion> Countries => Seed.Regions;

        public IEnumerable<(SeedRegion Region, SeedRegion Parent, SeedRegion Country)> AllRegions()
        {
            foreach (var country in Seed.Regions)
            {
                yield return (country, null, country);
                foreach (var province in country.Children)
                {
                    yield return (province, country, country);
                    foreach (var city in province.Children)
                        yield return (city, province, country);
                }
            }
        }

        public SeedRegion Country(int id) => Seed.Regions.FirstOrDefault(x => x.Id == id);

        public SeedRegion CountryOfPhone(string phone) =>
            Seed.Regions.Where(x => phone != null && phone.StartsWith(x.Prefix.ToString())).OrderByDescending(x => x.Prefix.ToString().Length).FirstOrDefault();

        public SeedCurrency Currency(int id) => Seed.Currencies.FirstOrDefault(x => x.Id == id);

        public SeedCurrency Currency(string iso) => Seed.Currencies.FirstOrDefault(x => string.Equals(x.IsoCodeA, iso, StringComparison.OrdinalIgnoreCase));

        public SeedStore Store(int id) => Seed.Stores.FirstOrDefault(x => x.Id == id);

        public Customer Customer(int id) => Customers.FirstOrDefault(x => x.Id == id);

        public Customer CustomerByPhone(string phone) => Customers.FirstOrDefault(x => x.Phone == phone);

        public decimal Rate(int fromCurrency, int toCurrency)
        {
            if (fromCurrency == toCurrency)
                return 1m;
            var from = Currency(fromCurrency)?.IsoCodeA;
            var to = Currency(toCurrency)?.IsoCodeA;
            var direct = Seed.ExchangeRates.FirstOrDefault(x => x.From == from && x.To == to);
            if (direct != null)
                return direct.Rate;
            var inverse = Seed.ExchangeRates.FirstOrDefault(x => x.From == to && x.To == from);
            if (inverse != null && inverse.Rate != 0)
                return Math.Round(1m / inverse.Rate, 6);
            throw new ApiException(3020, $"No hay tipo de cambio de {from} a {to}");
        }

        public Wallet WalletFor(int customerId, int currencyId, bool create)
        {
            var wallet = Wallets.FirstOrDefault(x => x.CustomerId == customerId && x.CurrencyId == currencyId);
            if (wallet == null && create)
            {
                wallet = new Wallet { Id = _nextWallet++, CustomerId = customerId, CurrencyId = currencyId };
                Wallets.Add(wallet);
            }
            return wallet;
        }

        public Tx AddCharge(SeedCharge charge)
        {
            var store = Store(charge.StoreId) ?? throw new ApiException(2090, "Comercio no existe");
            var tx = new Tx
            {
                Id = NewTxId(),
                Type = charge.Type,
                StoreId = store.Id,
                PayerPhone = charge.Phone,
                PayerId = CustomerByPhone(charge.Phone)?.Id ?? 0,
                Amount = charge.Amount,
                Tax = charge.Tax,
                CurrencyId = charge.Currency != 0 ? charge.Currency : store.Currencies.FirstOrDefault(),
                Reference = charge.Reference,
                ParentId = charge.ParentId
            };
            if (tx.Type == 6)
            {
                var parent = Transactions.FirstOrDefault(x => x.Id == charge.ParentId && x.Status == 3)
                    ?? throw new ApiException(2091, "La transacción a anular no existe o no está aprobada");
                tx.Amount = parent.Amount;
                tx.Tip = parent.Tip;
                tx.Tax = parent.Tax;
                tx.CurrencyId = parent.CurrencyId;
                tx.StoreId = parent.StoreId;
            }
            Transactions.Add(tx);
            Program.Print($"[CHARGE] {(tx.Type == 6 ? "annulment request" : "store charge")} {tx.Id} for +{tx.PayerPhone}: {store.Name} {Currency(tx.CurrencyId)?.IsoCodeA} {Money(tx.Total)}");
            return tx;
        }

        public static string Money(decimal amount) => amount.ToString("0.00", CultureInfo.InvariantCulture);

        public static long Cents(decimal amount) => (long)Math.Round(amount * 100m, MidpointRounding.AwayFromZero);
    }

    public class ApiException : Exception
    {
        public int Code { get; }
        public int Status { get; }

        public ApiException(int code, string message, int status = 400) : base(message)
        {
            Code = code;
            Status = status;
        }
    }

    public class UnauthorizedException : Exception
    {
    }
}
