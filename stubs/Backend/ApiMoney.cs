// Stand-in for the ZentaTo backend: stores, payments (customer- and store-initiated), annulments, P2P, wallets,
// transfers, recharges, bank accounts, payouts, transaction lists, summaries, vouchers and receipts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using ZentaTo.Customer.Vm;
using ZentaTo.Shared.Vm;

namespace ZentaTo.Backend
{
    public static partial class Api
    {
        public static void MapMoney()
        {
            // Stores
            Program.Map("GET", "api/stores/autopay", "access", c =>
            {
                var region = c.QueryInt("regionId", 0);
                var search = c.Query("search") ?? string.Empty;
                double.TryParse(c.Query("lat"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lat);
                double.TryParse(c.Query("lng"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lng);
                var stores = c.S.Seed.Stores.Where(x => x.Autopay && (region == 0 || x.RegionId == region)
                        && (search.Length == 0 || x.Name.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0))
                    .Select(x => new { Store = x, Distance = lat == 0 && lng == 0 ? 0 : Distance(lat, lng, x.Lat, x.Lng) })
                    .OrderBy(x => x.Distance).ThenBy(x => x.Store.Name).ToList();
                return new AutopayStoreList
                {
                    Total = stores.Count,
                    Stores = stores.Skip(c.QueryInt("offset", 0)).Take(c.QueryInt("limit", 10)).Select(x => StoreVm(c, x.Store, (decimal)x.Distance)).ToList()
                };
            });
            Program.Map("GET", "api/stores/{id:int}/autopay", "access", c => StoreVm(c, Store(c, c.RouteInt("id")), 0));
            Program.Map("GET", "api/stores/summary/{id:int}", "access", c =>
            {
                var store = Store(c, c.RouteInt("id"));
                return new StoreSummaryVm
                {
                    Id = store.Id, Name = store.Name, CompanyName = store.Name, Image = store.Image, Address = store.Address, PhoneNumber1 = store.Phone,
                    Latitude = (decimal)store.Lat, Longitude = (decimal)store.Lng, RegionId = store.RegionId, RegionName = c.S.Country(store.RegionId)?.Name,
                    Autopay = store.Autopay, Currencies = store.Currencies, Promotions = new List<PromotionBaseResult>()
                };
            });
            Program.Map("GET", "api/transactions/cs/stores/latest", "access", c =>
            {
                var stores = c.S.Transactions.Where(x => x.PayerId == c.Customer.Id && x.StoreId != null && x.Status == 3 && (x.Type == 10 || x.Type == 1))
                    .OrderByDescending(x => x.Id).Select(x => x.StoreId.Value).Distinct().Select(id => c.S.Store(id)).ToList();
                return new LatestAutopayStoreList
                {
                    Total = stores.Count,
                    Stores = stores.Take(c.QueryInt("limit", 10)).Select(x => new LatestAutopayStore { Id = x.Id, Name = x.Name, Image = x.Image, Address = x.Address }).ToList()
                };
            });

            // Customer-initiated store payments
            Program.Map("POST", "api/transactions/cs/pay", "access", c =>
            {
                var p = c.Body<CustomerPushTransactionParamVm>();
                var tx = NewStorePayment(c, p.StoreId, p.Currency, p.Amount, p.Tip, p.Tax, p.Password, p.LinkId, p.Reference);
                tx.Deferred = Deferred(c, tx, p.PaymentTypeId, p.DeferredId);
                Settle(c, tx, () => new List<TxPart> { Charge(c, tx, p.CardId, p.EncCvv, p.Password, tx.Total, tx.Deferred != null) });
                return tx.Id;
            });
            Program.Map("POST", "api/transactions/cs/pay/multiple", "access", c =>
            {
                var p = c.Body<CustomerPushTransactionMParamVm>();
                var tx = NewStorePayment(c, p.StoreId, p.Currency, p.Amount, p.Tip, p.Tax, p.Password, p.LinkId, p.Reference);
                Settle(c, tx, () => ChargeSplit(c, tx, p.Cards, p.Password));
                return tx.Id;
            });
            Program.Map("POST", "api/transactions/cs/service/validate", "access", c =>
            {
                var p = c.Body<ValidateTokenParamVm>();
                return c.S.ShopTokens.TryGetValue(p.Token ?? string.Empty, out var storeId) && storeId == p.Id;
            });
            Program.Map("POST", "api/transactions/cs/token/validate", "access", c =>
            {
                var p = c.Body<ValidateTokenParamVm>();
                var link = c.S.PaymentLinks.FirstOrDefault(x => x.Token == p.Token) ?? throw new ApiException(3080, "El enlace de pago no es válido o ya fue usado");
                return new ValidatePaymentTokenResultVm
                {
                    Id = link.StoreId, Amount = link.Amount, Tax = link.Tax, Currency = link.Currency, Service = link.Service, LinkId = link.Token, Reference = link.Reference
                };
            });
            Program.Map("POST", "api/transactions/cs/email", "access", c => Receipt(c, c.Body<ConfimationMailParamVm>().Id, null, c.Body<ConfimationMailParamVm>().Mail, 0));
            Program.Map("POST", "api/transactions/cs/sms", "access", c =>
            {
                var p = c.Body<ConfirmationSmsParamVm>();
                return Receipt(c, p.Id, p.PhoneNumber, null, p.RegionId);
            });

            // Store-initiated charges and annulment requests
            Program.Map("POST", "api/transactions/sc/pay", "access", c =>
            {
                var p = c.Body<CustomerResponseScTransactionParamVm>();
                var tx = PendingFor(c, p.TransactionId, 1);
                CheckPassword(c.Customer, p.Password);
                tx.Deferred = Deferred(c, tx, p.PaymentTypeId, p.DeferredId);
                Settle(c, tx, () => new List<TxPart> { Charge(c, tx, p.CardId, p.Cvv, p.Password, tx.Total, tx.Deferred != null) });
                return tx.Status == 3;
            });
            Program.Map("POST", "api/transactions/sc/pay/multiple", "access", c =>
            {
                var p = c.Body<CustomerResponseScTransactionMParamVm>();
                var tx = PendingFor(c, p.TransactionId, 1);
                CheckPassword(c.Customer, p.Password);
                Settle(c, tx, () => ChargeSplit(c, tx, p.Cards, p.Password));
                return tx.Status == 3;
            });
            Program.Map("POST", "api/transactions/sc/annul", "access", c =>
            {
                var p = c.Body<AnnulmentParamVm>();
                var tx = PendingFor(c, p.TransactionId, 6);
                CheckPassword(c.Customer, p.Password);
                var parent = c.S.Transactions.FirstOrDefault(x => x.Id == tx.ParentId);
                if (parent == null || parent.Status != 3 || parent.Reversed)
                {
                    tx.Status = 2;
                    throw new ApiException(2063, "La transacción ya fue anulada o no puede anularse");
                }
                Refund(c.S, parent);
                parent.Status = 2;
                parent.Message = "Transacción anulada";
                tx.Status = 3;
                tx.Authorization = Authorization();
                Program.Print($"[TX] annulment {tx.Id} approved: transaction {parent.Id} reversed");
                return true;
            });
            Program.Map("GET", "api/transactions/sc/{id:long}/cancel", "access", c =>
            {
                var tx = c.S.Transactions.FirstOrDefault(x => x.Id == c.RouteLong("id") && (x.Type == 1 || x.Type == 6 || x.Type == 10) && (x.PayerId == c.Customer.Id))
                    ?? throw new ApiException(2060, "La transacción no existe");
                Pending(tx);
                tx.Status = 2;
                Program.Print($"[TX] {tx.Id} canceled by +{c.Customer.Phone}");
                return true;
            });
            Program.Map("GET", "api/transactions/sc/{id:long}/status", "access", c =>
            {
                var tx = Visible(c, c.RouteLong("id"));
                if (c.S.StatusHold == "fail")
                    throw new ApiException(1000, "Servicio no disponible");
                // Balance is what the app writes back to the payer it used: the ZentaTo/gift card, or else the wallet (units).
                var prepaid = tx.Parts.Select(x => c.S.Cards.FirstOrDefault(k => k.Id == x.CardId)).LastOrDefault(x => x != null && x.Prepaid);
                var wallet = c.S.Wallets.FirstOrDefault(w => w.Id == tx.Parts.LastOrDefault(x => x.WalletId != null)?.WalletId);
                return new TransactionStatusVm
                {
                    Id = tx.Id, Status = c.S.StatusHold == "pending" ? 1 : tx.Status, Message = tx.Message,
                    Balance = prepaid != null ? State.Money(prepaid.Balance) : wallet != null ? State.Money(wallet.Balance / 100m) : null,
                    Multiple = tx.Multiple, ShowVoucher = ShowVoucher(tx)
                };
            });
            Program.Map("GET", "api/transactions/sc/cards", "access", c =>
            {
                SeedStore store;
                if (long.TryParse(c.Query("transactionId"), out var txId))
                    store = c.S.Store(Visible(c, txId).StoreId ?? 0);
                else
                    store = c.QueryInt("storeId", 0) == 0 ? null : Store(c, c.QueryInt("storeId", 0));
                return CardOptions(c, store).Select(x => new
                {
                    x.CardId,
                    DeferredsWithInteset = x.DeferredsWithInteset.Select(d => new { d.Description, d.Period, d.DeferredByProcessorId }),
                    DeferredsWithoutInteset = x.DeferredsWithoutInteset.Select(d => new { d.Description, d.Period, d.DeferredByProcessorId })
                }).ToList();
            });
            Program.Map("GET", "api/transactions/{id:long}/voucher/{tz:int}", "access", c => Voucher(c, Visible(c, c.RouteLong("id")), c.RouteInt("tz")));

            // Lists and summaries
            Program.Map("GET", "api/customers/transactions/{limit:int}", "access", c =>
            {
                var list = History(c);
                return new TransactionByCustomerListResultVm
                {
                    Total = list.Count,
                    Transactions = list.Skip(c.QueryInt("offset", 0)).Take(c.RouteInt("limit")).Select(tx => ListItem(c, tx, new TransactionByCustomerResultVm())).ToList()
                };
            });
            Program.Map("GET", "api/v3/customers/transactions/{limit:int}", "access", c =>
            {
                var list = History(c);
                return new CompleteTransactionByCustomerListResultVm
                {
                    Total = list.Count,
                    Transactions = list.Skip(c.QueryInt("offset", 0)).Take(c.RouteInt("limit")).Select(tx => CompleteItem(c, tx)).ToList()
                };
            });
            Program.Map("GET", "api/customers/transactions/{id:long}/summary", "access", c => Summary(c, Visible(c, c.RouteLong("id"))));
            Program.Map("GET", "api/customers/transactions/{id:long}/summary/mult", "access", c =>
            {
                var tx = Visible(c, c.RouteLong("id"));
                return new TransactionSummaryMultByCustomerVm
                {
                    Status = tx.Status, Message = tx.Message, Auth = tx.Authorization, Date = tx.Date, Reversed = tx.Reversed, Ref = tx.Reference,
                    Amount = tx.Total, ShowVoucher = ShowVoucher(tx),
                    Gift = tx.Parts.Any(p => c.S.Cards.FirstOrDefault(k => k.Id == p.CardId)?.Gift == true),
                    Transactions = tx.Parts.Select(p =>
                    {
                        var card = c.S.Cards.FirstOrDefault(k => k.Id == p.CardId);
                        return new TransactionSummaryMultItem
                        {
                            Id = p.Id, Amount = State.Money(p.Amount), Auth = tx.Authorization, Brand = card?.Bin?.Brand, BrandId = card?.Bin?.BrandId ?? 0,
                            Pan = p.WalletId != null ? "Billetera" : card?.Pan, Message = tx.Message, CardType = card?.CardTypeId ?? 0, Wallet = p.WalletId != null, ShowVoucher = ShowVoucher(tx),
                            IsZentaToGiftCard = card?.Gift == true, GiftCard = card?.Gift == true, StatusId = tx.Status
                        };
                    }).ToList()
                };
            });

            // P2P: the sender's card is debited at send (prepaid balances really move), the receiver accepts to a card
            Program.Map("GET", "api/p2p/searchreceivers/{phone}", "access", c => P2PSearch(c, c.Route("phone")));
            Program.Map("GET", "api/p2p/searchreceiver/{phone}", "access", c => P2PSearch(c, c.Route("phone")));
            Program.Map("POST", "api/p2p/send", "access", c =>
            {
                var p = c.Body<SendP2PParamVm>();
                CheckPassword(c.Customer, p.Password);
                var receiver = int.TryParse(p.ReceiverId, out var rid) ? c.S.Customer(rid) : null;
                if (receiver == null || receiver.Status != 3 || receiver.Id == c.Customer.Id)
                    throw new ApiException(2024, "El destinatario no está registrado");
                if (p.Amount < 0.10m)
                    throw new ApiException(3022, "Monto no válido");
                if (!CommonCards(c.S, c.Customer, receiver).Contains(p.CardId))
                    throw new ApiException(3071, "La tarjeta no puede usarse para enviar a este cliente");
                var tx = new Tx { Id = c.S.NewTxId(), Type = 8, PayerId = c.Customer.Id, ReceiverId = receiver.Id, Amount = p.Amount, CurrencyId = CurrencyOrDefault(c, p.CurrencyId) };
                tx.Parts.Add(Charge(c, tx, p.CardId, null, p.Password, tx.Amount, false, true));
                c.S.Transactions.Add(tx);
                Program.Print($"[P2P] {tx.Id}: +{c.Customer.Phone} sends {State.Money(tx.Amount)} to +{receiver.Phone} (waiting for acceptance)");
                return (int)tx.Id;
            });
            Program.Map("POST", "api/p2p/accept", "access", c =>
            {
                var p = c.Body<AcceptP2PParamVm>();
                var tx = c.S.Transactions.FirstOrDefault(x => x.Id == p.TransactionId && x.Type == 8 && x.ReceiverId == c.Customer.Id)
                    ?? throw new ApiException(2060, "La transacción no existe");
                if (tx.Status != 1)
                    throw new ApiException(2029, "La transacción ya fue procesada");
                CheckPassword(c.Customer, p.Password);
                var card = OwnCard(c, p.CardId);
                if (card.StatusId != 3)
                    throw new ApiException(3054, "La tarjeta no está activa");
                if (card.Prepaid)
                    card.Balance += Exchange(c.S, tx.Amount, tx.CurrencyId, card.Currency ?? tx.CurrencyId);
                tx.ReceiverCardId = card.Id;
                tx.Status = 3;
                tx.Authorization = Authorization();
                Program.Print($"[P2P] {tx.Id} accepted by +{c.Customer.Phone} to card {card.Pan}");
                return true;
            });
            Program.Map("GET", "api/p2p/{id:long}/cancel", "access", c =>
            {
                var tx = c.S.Transactions.FirstOrDefault(x => x.Id == c.RouteLong("id") && x.Type == 8 && (x.ReceiverId == c.Customer.Id || x.PayerId == c.Customer.Id))
                    ?? throw new ApiException(2060, "La transacción no existe");
                if (tx.Status != 1)
                    throw new ApiException(2029, "La transacción ya fue procesada");
                Refund(c.S, tx);
                tx.Status = 2;
                Program.Print($"[P2P] {tx.Id} canceled by +{c.Customer.Phone}");
                return true;
            });
            Program.Map("GET", "api/p2p/{id:long}/commoncards", "access", c =>
            {
                var tx = c.S.Transactions.FirstOrDefault(x => x.Id == c.RouteLong("id") && x.Type == 8 && x.ReceiverId == c.Customer.Id)
                    ?? throw new ApiException(2060, "La transacción no existe");
                var brand = c.S.Cards.FirstOrDefault(x => x.Id == tx.Parts.FirstOrDefault()?.CardId)?.Bin?.BrandId;
                return ActiveCards(c.S, c.Customer).Where(x => !x.Gift && (brand == null || x.Bin == null || x.Bin.BrandId == brand || x.Prepaid)).Select(x => x.Id).ToList();
            });

            // Wallets
            Program.Map("GET", "api/userwallets/wallets", "access", c =>
                c.S.Wallets.Where(x => x.CustomerId == c.Customer.Id).OrderBy(x => x.Id).Select(x =>
                {
                    var currency = c.S.Currency(x.CurrencyId);
                    return new UserWalletsResponse
                    {
                        Id = x.Id, CreationDate = x.CreationDate, Description = $"Billetera {currency.IsoCodeA}", WithdrawalsMin = currency.Min,
                        Balance = new MoneyVm { Amount = x.Balance, Currency = currency.IsoCodeA, Symbol = currency.Symbol, CurrencyId = currency.Id }
                    };
                }).ToList());
            Program.Map("POST", "api/wallets/recharge", "access", c =>
            {
                var p = c.Body<RechargeWalletParamVm>();
                CheckPassword(c.Customer, p.Password);
                var currency = c.S.Currency(p.CurrencyId) ?? throw new ApiException(3021, "Moneda no válida");
                if (p.Amount < 0.10m)
                    throw new ApiException(3022, "Monto no válido");
                var tx = new Tx { Id = c.S.NewTxId(), Type = 16, PayerId = c.Customer.Id, ReceiverId = c.Customer.Id, Amount = p.Amount, CurrencyId = currency.Id, Reference = p.Tag };
                var card = OwnCard(c, p.CardId);
                if (card.Prepaid)
                    throw new ApiException(3072, "No puedes recargar con esta tarjeta");
                tx.Parts.Add(Charge(c, tx, p.CardId, p.Cvv, p.Password, tx.Amount, false));
                var wallet = c.S.WalletFor(c.Customer.Id, currency.Id, true);
                wallet.Balance += State.Cents(p.Amount);
                tx.ReceiverWalletId = wallet.Id;
                Approve(c.S, tx);
                Program.Print($"[WALLET] +{c.Customer.Phone} recharged {currency.IsoCodeA} {State.Money(p.Amount)} from card {card.Pan}");
                return true;
            });
            Program.Map("POST", "api/wallets/transfer", "access", c => Transfer(c, c.Body<TransferWalletParamVm>()));
            Program.Map("GET", "api/wallets/search/customer/{phone}", "access", c =>
            {
                var phone = new string((c.Route("phone") ?? string.Empty).Where(char.IsDigit).ToArray());
                return PersonVm(c, c.S.Customers.FirstOrDefault(x => x.Phone == phone && x.Status == 3), phone);
            });
            Program.Map("GET", "api/wallets/search/customer/id/{id}", "access", c =>
            {
                var person = int.TryParse(c.Route("id"), out var id) ? c.S.Customer(id) : null;
                if (person == null || person.Status != 3)
                    throw new ApiException(2024, "El cliente no existe");
                return PersonVm(c, person, person.Phone);
            });
            Program.Map("GET", "api/wallets/exchangerates/{from}/to/{to}", "access", c =>
            {
                var from = c.S.Currency(c.Route("from")) ?? throw new ApiException(3021, "Moneda no válida");
                var to = c.S.Currency(c.Route("to")) ?? throw new ApiException(3021, "Moneda no válida");
                return new ExchangeItemVm { CurrencyId = to.Id, Currency = to.IsoCodeA, Rate = c.S.Rate(from.Id, to.Id) };
            });
            Program.Map("GET", "api/wallets/customers/latest", "access", c =>
            {
                var people = c.S.Transactions.Where(x => x.Type == 14 && x.PayerId == c.Customer.Id && x.ReceiverId != 0 && x.Status == 3)
                    .OrderByDescending(x => x.Id).GroupBy(x => x.ReceiverId).Select(g => new { Customer = c.S.Customer(g.Key), Order = g.First().Id }).ToList();
                return new LatestTransferCustomerList
                {
                    Total = people.Count,
                    Customers = people.Select(x => new LatestTransferCustomer
                    {
                        CustomerId = x.Customer.Id.ToString(), Name = x.Customer.Name, LastName = x.Customer.LastName, PhoneNumber = x.Customer.Phone,
                        Image = Photo(x.Customer), Order = x.Order
                    }).ToList()
                };
            });
            Program.Map("POST", "api/wallets/sms", "access", c =>
            {
                var p = c.Body<ConfirmationSmsParamVm>();
                return Receipt(c, p.Id, p.PhoneNumber, null, p.RegionId);
            });
            Program.Map("POST", "api/wallets/email", "access", c => Receipt(c, c.Body<ConfimationMailParamVm>().Id, null, c.Body<ConfimationMailParamVm>().Mail, 0));

            // Bank accounts and payouts
            Program.Map("GET", "api/wallets/bankaccounts", "access", c =>
            {
                var mine = c.S.BankAccounts.Where(x => c.S.BankAccountOwners[x.Id] == c.Customer.Id).ToList();
                return new BankAccountListModel { Total = mine.Count, Accounts = mine };
            });
            Program.Map("GET", "api/wallets/bankaccounts/{id:int}", "access", c => OwnAccount(c, c.RouteInt("id")));
            Program.Map("POST", "api/wallets/bankaccounts", "access", c =>
            {
                var p = c.Body<BankAccountRequest>();
                if (string.IsNullOrWhiteSpace(p.AccountNumber) || string.IsNullOrWhiteSpace(p.OwnerName) || string.IsNullOrWhiteSpace(p.DocumentId))
                    throw new ApiException(3040, "Completa los datos de la cuenta");
                var bank = c.S.Seed.Banks.FirstOrDefault(x => x.Id == p.BankId) ?? throw new ApiException(3041, "Banco no válido");
                // The client sends CurrencyId only when the country has more than one currency (0 = its default).
                var currency = c.S.Currency(p.CurrencyId) ?? c.S.Currency(c.S.Country(bank.RegionId)?.Currencies.FirstOrDefault() ?? 0) ?? throw new ApiException(3021, "Moneda no válida");
                var region = c.S.AllRegions().FirstOrDefault(x => x.Region.Id == p.RegionId);
                var account = c.S.BankAccounts.FirstOrDefault(x => c.S.BankAccountOwners[x.Id] == c.Customer.Id && x.AccountNumber == p.AccountNumber && x.BankId == p.BankId);
                if (account == null)
                {
                    account = new BankAccountResponseModel { Id = c.S.NewAccountId() };
                    c.S.BankAccounts.Add(account);
                    c.S.BankAccountOwners[account.Id] = c.Customer.Id;
                }
                account.AccountNumber = p.AccountNumber;
                account.OwnerName = p.OwnerName;
                account.AccountTypeId = p.AccountTypeId;
                account.AccountType = c.S.Seed.AccountTypes.FirstOrDefault(x => x.Id == p.AccountTypeId)?.Name;
                account.BankId = bank.Id;
                account.BankName = bank.Name;
                account.BIC = bank.Bic;
                account.DocumentId = p.DocumentId;
                account.DocumentTypeId = p.DocumentTypeId;
                account.DocumentType = c.S.Seed.IdTypes.FirstOrDefault(x => x.Id == p.DocumentTypeId)?.Name;
                account.RegionId = region.Region?.Id ?? bank.RegionId;
                account.RegionName = region.Region?.Name ?? c.S.Country(bank.RegionId)?.Name;
                account.Address = p.Address;
                account.CurrencyId = currency.Id;
                account.Currency = currency.IsoCodeA;
                account.MissingData = string.IsNullOrWhiteSpace(p.Address) || account.AccountType == null || account.DocumentType == null;
                return account.Id;
            });
            Program.Map("GET", "api/payouts/fee/{walletId:int}/{accountId:int}", "access", c =>
            {
                var wallet = OwnWallet(c, c.RouteInt("walletId"));
                OwnAccount(c, c.RouteInt("accountId"));
                return new FeeVm { WithdrawalsFee = c.S.Country(c.Customer.CountryId)?.WithdrawalsFee ?? 0, WithdrawalsMin = c.S.Currency(wallet.CurrencyId).Min };
            });
            Program.Map("POST", "api/payouts", "access", c =>
            {
                var p = c.Body<PayoutRequestModel>();
                CheckPassword(c.Customer, p.Password);
                var wallet = OwnWallet(c, p.WalletId);
                var account = OwnAccount(c, p.BankAccountId);
                var currency = c.S.Currency(wallet.CurrencyId);
                if (account.MissingData)
                    throw new ApiException(3042, "Completa los datos de la cuenta bancaria");
                if (p.Amount < State.Cents(currency.Min))
                    throw new ApiException(3043, $"El monto mínimo es {currency.IsoCodeA} {State.Money(currency.Min)}");
                if (p.Amount > wallet.Balance)
                    throw new ApiException(3060, "Saldo insuficiente");
                var amount = p.Amount / 100m;
                var fee = Math.Round(amount * (c.S.Country(c.Customer.CountryId)?.WithdrawalsFee ?? 0) / 100m, 2);
                wallet.Balance -= p.Amount;
                var tx = new Tx
                {
                    Id = c.S.NewTxId(), Type = 17, PayerId = c.Customer.Id, Amount = amount, CurrencyId = currency.Id, Reference = p.Reference,
                    BankAccountId = account.Id, Fee = fee
                };
                tx.Parts.Add(new TxPart { Id = tx.Id, WalletId = wallet.Id, Amount = amount, Debited = amount });
                Approve(c.S, tx);
                Program.Print($"[BANK] wire {tx.Authorization} of {currency.IsoCodeA} {State.Money(amount - fee)} (fee {State.Money(fee)}) to {account.BankName} {account.AccountNumber} ({account.OwnerName})");
                return new PayoutResponseModel
                {
                    Id = tx.Id, CreationDate = tx.Date, DebitedWalletId = wallet.Id, BankAccountId = account.Id, BankWireRef = tx.Authorization,
                    DebitedFunds = new Money { Currency = currency.Id, CurrencyIso = currency.IsoCodeA, Amount = amount },
                    Fees = new Money { Currency = currency.Id, CurrencyIso = currency.IsoCodeA, Amount = fee }
                };
            });
        }

        private const string CoreEmptyImage = "http://abc.png";

        /// <summary>The app reads CoreEmptyImage (or an empty image) as "number not registered", so a customer without a photo gets a default one.</summary>
        private static string Photo(Customer c) => c.Image ?? "profile.png";

        private static SeedStore Store(Call c, int id) => c.S.Store(id) ?? throw new ApiException(2090, "El comercio no existe");

        private static AutopayStore StoreVm(Call c, SeedStore x, decimal distance) => new AutopayStore
        {
            Id = x.Id, Name = x.Name, Image = x.Image, Address = x.Address, CategoryImage = x.CategoryImage, Distance = Math.Round(distance, 2),
            Autopay = x.Autopay, Tip = x.Tip, ManualTax = x.ManualTax, ServiceUrl = x.ServiceUrl, ShowWebView = x.ShowWebView, StoreGuid = x.StoreGuid,
            Currencies = x.Currencies.Select((id, i) => c.S.Currency(id)).Select((cur, i) => new AutoPayCurrency { Id = cur.Id, IsoCodeA = cur.IsoCodeA, Symbol = cur.Symbol, Min = cur.Min, Default = i == 0 }).ToList(),
            Cards = CardOptions(c, x)
        };

        private static List<Card> ActiveCards(State s, Customer customer) =>
            s.Cards.Where(x => x.CustomerId == customer.Id && !x.Deleted && x.StatusId == 3).ToList();

        private static List<DeferredsToSelectResultVm> CardOptions(Call c, SeedStore store) =>
            ActiveCards(c.S, c.Customer).Select(card =>
            {
                var plans = card.Bin?.Deferred == true && store != null ? store.Deferreds : new List<SeedDeferred>();
                DeferredModel Plan(SeedDeferred d) => new DeferredModel { Description = d.Description, Period = d.Period, GracePeriod = d.GracePeriod, Interest = d.Interest, DeferredByProcessorId = d.Id };
                return new DeferredsToSelectResultVm
                {
                    CardId = card.Id,
                    Deferred = plans.Count > 0,
                    DeferredsWithInteset = plans.Where(d => d.Interest).Select(Plan).ToList(),
                    DeferredsWithoutInteset = plans.Where(d => !d.Interest).Select(Plan).ToList()
                };
            }).ToList();

        private static Tx NewStorePayment(Call c, int storeId, int currencyId, decimal amount, decimal tip, decimal tax, string password, string linkId, string reference)
        {
            var store = Store(c, storeId);
            CheckPassword(c.Customer, password);
            if (!store.Currencies.Contains(currencyId))
                throw new ApiException(3021, "El comercio no acepta esa moneda");
            if (amount <= 0 || tip < 0 || tax < 0)
                throw new ApiException(3022, "Monto no válido");
            var link = string.IsNullOrEmpty(linkId) ? null : c.S.PaymentLinks.FirstOrDefault(x => x.Token == linkId);
            if (!string.IsNullOrEmpty(linkId) && (link == null || link.StoreId != storeId))
                throw new ApiException(3080, "El enlace de pago no es válido o ya fue usado");
            if (link != null)
                c.S.PaymentLinks.Remove(link);
            return new Tx
            {
                Id = c.S.NewTxId(), Type = 10, StoreId = store.Id, PayerId = c.Customer.Id, PayerPhone = c.Customer.Phone, Amount = amount, Tip = tip, Tax = tax,
                CurrencyId = currencyId, Reference = reference ?? link?.Reference, LinkId = linkId
            };
        }

        private static SeedDeferred Deferred(Call c, Tx tx, int paymentTypeId, int deferredId)
        {
            if (deferredId == 0)
                return null;
            return c.S.Store(tx.StoreId ?? 0)?.Deferreds.FirstOrDefault(x => x.Id == deferredId) ?? throw new ApiException(3070, "Plan de diferido no válido");
        }

        /// <summary>Runs the charge; the transaction ends approved, or the error is returned and nothing moved.</summary>
        private static void Settle(Call c, Tx tx, Func<List<TxPart>> charge)
        {
            var parts = charge();
            tx.Parts = parts;
            Approve(c.S, tx);
            Program.Print($"[TX] {tx.Id} approved: +{c.Customer.Phone} paid {c.S.Store(tx.StoreId ?? 0)?.Name} {c.S.Currency(tx.CurrencyId).IsoCodeA} {State.Money(tx.Total)}"
                + (tx.Deferred != null ? $" ({tx.Deferred.Description})" : string.Empty));
        }

        private static void Approve(State s, Tx tx)
        {
            tx.Status = 3;
            tx.Authorization = Authorization();
            tx.Message = "Transacción aprobada";
            tx.Date = DateTime.UtcNow;
            if (!s.Transactions.Contains(tx))
                s.Transactions.Add(tx);
        }

        private static string Authorization() => RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");

        private static Tx PendingFor(Call c, long id, int type)
        {
            var tx = c.S.Transactions.FirstOrDefault(x => x.Id == id && x.Type == type && x.PayerId == c.Customer.Id) ?? throw new ApiException(2060, "La transacción no existe");
            Pending(tx);
            return tx;
        }

        private static void Pending(Tx tx)
        {
            if (tx.Status == 3)
                throw new ApiException(2066, "La transacción ya fue aprobada");
            if (tx.Status == 2)
                throw new ApiException(2067, "La transacción ya fue cancelada");
        }

        private static Tx Visible(Call c, long id) =>
            c.S.Transactions.FirstOrDefault(x => x.Id == id && (x.PayerId == c.Customer.Id || x.ReceiverId == c.Customer.Id)) ?? throw new ApiException(2060, "La transacción no existe");

        private static int CurrencyOrDefault(Call c, int currencyId) =>
            c.S.Currency(currencyId)?.Id ?? c.S.Country(c.Customer.CountryId)?.Currencies.FirstOrDefault() ?? throw new ApiException(3021, "Moneda no válida");

        private static decimal Exchange(State s, decimal amount, int from, int to) => Math.Round(amount * s.Rate(from, to), 2);

        /// <summary>Debits a card or a wallet (a wallet id with no CVV). Prepaid/gift cards and wallets need balance; other cards need the CVV.</summary>
        private static TxPart Charge(Call c, Tx tx, int id, byte[] cvv, string password, decimal amount, bool deferred, bool skipCvv = false)
        {
            var wallet = (cvv == null || cvv.Length == 0) && !c.S.Cards.Any(x => x.Id == id && x.CustomerId == c.Customer.Id && !x.Deleted)
                ? c.S.Wallets.FirstOrDefault(x => x.Id == id && x.CustomerId == c.Customer.Id)
                : null;
            if (wallet != null)
            {
                var debit = Exchange(c.S, amount, tx.CurrencyId, wallet.CurrencyId);
                if (State.Cents(debit) > wallet.Balance)
                    throw new ApiException(3060, "Saldo insuficiente en la billetera");
                wallet.Balance -= State.Cents(debit);
                return new TxPart { Id = tx.Id, WalletId = wallet.Id, Amount = amount, Debited = debit };
            }

            var card = c.S.Cards.FirstOrDefault(x => x.Id == id && x.CustomerId == c.Customer.Id && !x.Deleted) ?? throw new ApiException(2030, "La tarjeta no existe");
            if (card.StatusId == 10)
                throw new ApiException(3108, "La tarjeta está bloqueada");
            if (card.StatusId != 3)
                throw new ApiException(3054, "La tarjeta no está activa");
            if (new DateTime(card.ExpirationYear < 100 ? card.ExpirationYear + 2000 : card.ExpirationYear, Math.Max(1, card.ExpirationMonth), 1).AddMonths(1) <= DateTime.Today)
                throw new ApiException(3055, "La tarjeta está vencida");
            if (deferred && card.Bin?.Deferred != true)
                throw new ApiException(3070, "La tarjeta no admite diferidos");
            if (card.Prepaid)
            {
                var debit = Exchange(c.S, amount, tx.CurrencyId, card.Currency ?? tx.CurrencyId);
                if (debit > card.Balance)
                    throw new ApiException(3060, "Saldo insuficiente en la tarjeta");
                card.Balance -= debit;
                return new TxPart { Id = tx.Id, CardId = card.Id, Amount = amount, Debited = debit };
            }
            if (!skipCvv)
            {
                string plain;
                try
                {
                    plain = Decrypt(c.Customer, password, cvv);
                }
                catch (ApiException)
                {
                    plain = null;
                }
                if (plain != card.Cvv)
                {
                    card.Attempts++;
                    if (card.Attempts >= 3)
                    {
                        card.StatusId = 10;
                        throw new ApiException(3108, "La tarjeta fue bloqueada por intentos fallidos");
                    }
                    throw new ApiException(3050, "El código de seguridad no es correcto");
                }
                card.Attempts = 0;
            }
            return new TxPart { Id = tx.Id, CardId = card.Id, Amount = amount, Debited = amount };
        }

        /// <summary>First entry (wallet or ZentaTo card) pays what its balance covers, the second pays the rest.</summary>
        private static List<TxPart> ChargeSplit(Call c, Tx tx, List<PaymentCardVm> cards, string password)
        {
            if (cards == null || cards.Count == 0)
                throw new ApiException(3073, "No hay medios de pago");
            var parts = new List<TxPart>();
            var remaining = tx.Total;
            try
            {
                for (var i = 0; i < cards.Count && remaining > 0; i++)
                {
                    var entry = cards[i];
                    var take = i == cards.Count - 1 ? remaining : Math.Min(remaining, Available(c, tx, entry));
                    if (take <= 0)
                        continue;
                    var part = Charge(c, tx, entry.CardId, entry.Cvv, password, take, false);
                    part.Id = parts.Count == 0 ? tx.Id : c.S.NewTxId();
                    parts.Add(part);
                    remaining -= take;
                }
            }
            catch (ApiException)
            {
                Refund(c.S, new Tx { Parts = parts });
                throw;
            }
            return parts;
        }

        private static decimal Available(Call c, Tx tx, PaymentCardVm entry)
        {
            var wallet = (entry.Cvv == null || entry.Cvv.Length == 0) ? c.S.Wallets.FirstOrDefault(x => x.Id == entry.CardId && x.CustomerId == c.Customer.Id) : null;
            if (wallet != null)
                return Math.Floor(wallet.Balance / c.S.Rate(tx.CurrencyId, wallet.CurrencyId)) / 100m;
            var card = c.S.Cards.FirstOrDefault(x => x.Id == entry.CardId && x.CustomerId == c.Customer.Id);
            return card != null && card.Prepaid ? Math.Floor(card.Balance * 100m / c.S.Rate(tx.CurrencyId, card.Currency ?? tx.CurrencyId)) / 100m : decimal.MaxValue;
        }

        /// <summary>Gives back what the parts debited (wallets and prepaid cards) and takes back what a P2P receiver got.</summary>
        private static void Refund(State s, Tx tx)
        {
            foreach (var part in tx.Parts)
            {
                var wallet = s.Wallets.FirstOrDefault(x => x.Id == part.WalletId);
                if (wallet != null)
                    wallet.Balance += State.Cents(part.Debited);
                var card = s.Cards.FirstOrDefault(x => x.Id == part.CardId);
                if (card != null && card.Prepaid)
                    card.Balance += part.Debited;
            }
            tx.Reversed = tx.Status == 3;
        }

        private static List<int> CommonCards(State s, Customer sender, Customer receiver)
        {
            var brands = ActiveCards(s, receiver).Where(x => !x.Gift).Select(x => x.Bin?.BrandId ?? 0).ToList();
            return ActiveCards(s, sender).Where(x => !x.Gift && brands.Count > 0 && (x.Prepaid || brands.Contains(x.Bin?.BrandId ?? 0) || brands.Contains(0))).Select(x => x.Id).ToList();
        }

        private static CustomersP2PResultVm P2PSearch(Call c, string phone)
        {
            phone = new string((phone ?? string.Empty).Where(char.IsDigit).ToArray());
            var receiver = c.S.Customers.FirstOrDefault(x => x.Phone == phone && x.Status == 3);
            if (receiver == null || receiver.Id == c.Customer.Id)
                throw new ApiException(2024, "El número no está registrado en ZentaTo");
            return new CustomersP2PResultVm
            {
                Total = 1,
                Customers = new List<CustomerP2PResultVm>
                {
                    new CustomerP2PResultVm { Id = receiver.Id.ToString(), Name = receiver.FullName, Image = Photo(receiver), PhoneNumber = receiver.Phone, Cards = CommonCards(c.S, c.Customer, receiver) }
                }
            };
        }

        private static CustomerWalletSearchModel PersonVm(Call c, Customer person, string phone)
        {
            if (person?.Id == c.Customer.Id)
                throw new ApiException(3030, "No puedes transferirte a ti mismo");
            var country = person != null ? c.S.Country(person.CountryId) : c.S.CountryOfPhone(phone);
            if (country == null)
                throw new ApiException(2011, "Número de teléfono no válido");
            return new CustomerWalletSearchModel
            {
                CustomerId = person?.Id.ToString(),
                Name = person?.Name ?? phone,
                LastName = person?.LastName,
                PhoneNumber = phone,
                Image = person == null ? CoreEmptyImage : Photo(person),
                Order = 0,
                CountryId = country.Id,
                Currencies = CountryCurrencies(c.S, country),
                Cards = CardOptions(c, null)
            };
        }

        private static TransferResultVm Transfer(Call c, TransferWalletParamVm p)
        {
            CheckPassword(c.Customer, p.Password);
            var currency = c.S.Currency(p.CurrencyId) ?? throw new ApiException(3021, "Moneda no válida");
            if (p.Amount < currency.Min)
                throw new ApiException(3022, $"El monto mínimo es {currency.IsoCodeA} {State.Money(currency.Min)}");
            Customer receiver = null;
            string phone = null;
            if (!string.IsNullOrEmpty(p.CustomerId))
            {
                receiver = int.TryParse(p.CustomerId, out var id) ? c.S.Customer(id) : null;
                if (receiver == null || receiver.Status != 3)
                    throw new ApiException(2024, "El cliente no existe");
                phone = receiver.Phone;
            }
            else
            {
                phone = new string((p.PhoneNumber ?? string.Empty).Where(char.IsDigit).ToArray());
                var country = c.S.Country(p.CreditedRegionId);
                if (country != null && !phone.StartsWith(country.Prefix.ToString()))
                    phone = country.Prefix + phone.TrimStart('0');
                if (phone.Length < 8)
                    throw new ApiException(2011, "Número de teléfono no válido");
                receiver = c.S.Customers.FirstOrDefault(x => x.Phone == phone && x.Status == 3);
            }
            if (receiver?.Id == c.Customer.Id)
                throw new ApiException(3030, "No puedes transferirte a ti mismo");
            var link = string.IsNullOrEmpty(p.LinkId) ? null : c.S.CustomerLinks.FirstOrDefault(x => x.LinkId == p.LinkId);
            if (link != null && link.CustomerId != receiver?.Id)
                throw new ApiException(3080, "El enlace de cobro no corresponde al destinatario");

            var tx = new Tx
            {
                Id = c.S.NewTxId(), Type = 14, PayerId = c.Customer.Id, PayerPhone = c.Customer.Phone, ReceiverId = receiver?.Id ?? 0, ReceiverPhone = phone,
                Amount = p.Amount, CurrencyId = currency.Id, Reference = p.Ref, LinkId = p.LinkId
            };
            var sources = new List<PaymentCardVm>();
            if (p.DebitedWalletId != 0)
                sources.Add(new PaymentCardVm { CardId = p.DebitedWalletId });
            if (p.CardId != 0)
                sources.Add(new PaymentCardVm { CardId = p.CardId, Cvv = p.Cvv });
            if (p.DeferredId != 0 && p.CardId != 0)
                tx.Deferred = c.S.Seed.Stores.SelectMany(x => x.Deferreds).FirstOrDefault(x => x.Id == p.DeferredId);
            tx.Parts = ChargeSplit(c, tx, sources, p.Password);
            if (receiver != null)
            {
                var wallet = c.S.WalletFor(receiver.Id, currency.Id, true);
                wallet.Balance += State.Cents(p.Amount);
                tx.ReceiverWalletId = wallet.Id;
            }
            if (link != null)
                c.S.CustomerLinks.Remove(link);
            Approve(c.S, tx);
            Program.Print($"[WALLET] transfer {tx.Id}: +{c.Customer.Phone} -> +{phone} {currency.IsoCodeA} {State.Money(p.Amount)}"
                + (receiver == null ? " (held until the number registers)" : string.Empty));
            return new TransferResultVm { TransactionId = tx.Id, Success = true };
        }

        private static Wallet OwnWallet(Call c, int id) =>
            c.S.Wallets.FirstOrDefault(x => x.Id == id && x.CustomerId == c.Customer.Id) ?? throw new ApiException(3031, "La billetera no existe");

        private static BankAccountResponseModel OwnAccount(Call c, int id) =>
            c.S.BankAccounts.FirstOrDefault(x => x.Id == id && c.S.BankAccountOwners[x.Id] == c.Customer.Id) ?? throw new ApiException(3044, "La cuenta bancaria no existe");

        private static bool Receipt(Call c, long id, string phone, string mail, int regionId)
        {
            var tx = Visible(c, id);
            var currency = c.S.Currency(tx.CurrencyId);
            var text = $"ZentaTo: transacción {tx.Id} {Describe(c, tx)} {currency.IsoCodeA} {State.Money(tx.Total)} el {tx.Date.ToLocalTime():dd/MM/yyyy HH:mm}, autorización {tx.Authorization}, estado {(tx.Reversed ? "Anulada" : StatusText(tx.Status))}";
            if (mail != null)
            {
                if (!mail.Contains("@"))
                    throw new ApiException(3090, "Correo electrónico no válido");
                Program.Print($"[EMAIL] to {mail}: {text}");
            }
            else
            {
                var digits = new string((phone ?? string.Empty).Where(char.IsDigit).ToArray());
                var prefix = c.S.Country(regionId)?.Prefix.ToString() ?? string.Empty;
                if (digits.Length < 6)
                    throw new ApiException(2011, "Número de teléfono no válido");
                Program.Print($"[SMS] to +{(digits.StartsWith(prefix) ? digits : prefix + digits.TrimStart('0'))}: {text}");
            }
            return true;
        }

        private static string StatusText(int status) => status == 3 ? "Aprobada" : status == 2 ? "Cancelada" : "Pendiente";

        private static string Describe(Call c, Tx tx)
        {
            var store = c.S.Store(tx.StoreId ?? 0);
            if (store != null)
                return store.Name;
            var other = c.S.Customer(tx.PayerId == c.Customer.Id ? tx.ReceiverId : tx.PayerId);
            return tx.Type == 16 ? "Recarga de billetera" : tx.Type == 17 ? "Retiro a cuenta bancaria" : other?.FullName ?? "+" + tx.ReceiverPhone;
        }

        private static bool ShowVoucher(Tx tx) => (tx.Status == 3 || tx.Reversed) && tx.StoreId != null && (tx.Type == 1 || tx.Type == 10);

        /// <summary>Pending items are the ones waiting for this customer: store charges and annulment requests to pay, P2P to accept.
        /// An answered annulment request is not listed: its payment shows as annulled.</summary>
        private static List<Tx> History(Call c)
        {
            var me = c.Customer.Id;
            var status = c.QueryInt("status", -1);
            var type = c.QueryInt("type", -1);
            var name = c.Query("storeName");
            return c.S.Transactions.Where(tx =>
                    (tx.Type != 6 || tx.Status == 1)
                    && (status == 1
                        ? tx.Status == 1 && (((tx.Type == 1 || tx.Type == 6) && tx.PayerId == me) || (tx.Type == 8 && tx.ReceiverId == me))
                        : (tx.PayerId == me || tx.ReceiverId == me) && (status == -1 || tx.Status == status) && !(tx.Type == 10 && tx.Status == 1))
                    && (type == -1 || tx.Type == type)
                    && (string.IsNullOrEmpty(name) || Describe(c, tx).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0))
                .OrderByDescending(x => x.Date).ThenByDescending(x => x.Id).ToList();
        }

        private static T ListItem<T>(Call c, Tx tx, T item) where T : TransactionByCustomerResultVm
        {
            FillBase(c, tx, item);
            item.Receiver = tx.ReceiverId == c.Customer.Id && tx.PayerId != c.Customer.Id;
            item.CatImage = c.S.Store(tx.StoreId ?? 0)?.CategoryImage;
            item.ShowVoucher = ShowVoucher(tx);
            return item;
        }

        private static void FillBase(Call c, Tx tx, TransactionResultVm item)
        {
            var store = c.S.Store(tx.StoreId ?? 0);
            var other = c.S.Customer(tx.PayerId == c.Customer.Id ? tx.ReceiverId : tx.PayerId);
            item.Id = tx.Id;
            item.Name = Describe(c, tx);
            item.Amount = tx.Total;
            item.Currency = c.S.Currency(tx.CurrencyId)?.IsoCodeA;
            item.Date = tx.Date;
            item.Image = store?.Image ?? other?.Image ?? CoreEmptyImage;
            item.Type = tx.Type;
            item.Test = store?.Test ?? false;
            item.Reference = tx.Reference;
        }

        private static TransactionCompleteByCustomerResultVm CompleteItem(Call c, Tx tx)
        {
            var item = new TransactionCompleteByCustomerResultVm();
            FillBase(c, tx, item);
            // The history opens a receipt only for its "Payment" type (1), so customer payments (10) are listed as 1 too.
            if (tx.Type == 10)
                item.Type = 1;
            var card = c.S.Cards.FirstOrDefault(k => k.Id == (tx.PayerId == c.Customer.Id ? tx.Parts.LastOrDefault()?.CardId : tx.ReceiverCardId));
            item.Brand = card?.Bin?.BrandId ?? 0;
            item.Deferred = tx.Deferred?.Description;
            item.Period = tx.Deferred?.Period ?? 0;
            item.Pan = card?.Pan;
            item.CardType = card?.CardTypeId ?? 0;
            item.Event = tx.Reversed ? "Anulada" : StatusText(tx.Status);
            item.EventId = tx.Reversed ? 4 : tx.Status;
            item.ProcessorResponseCode = tx.Status == 3 ? "00" : tx.Status == 2 ? "05" : null;
            item.Receiver = tx.ReceiverId == c.Customer.Id && tx.PayerId != c.Customer.Id;
            item.StatusId = tx.Status;
            item.Status = StatusText(tx.Status);
            item.Authorization = tx.Authorization;
            item.CatImage = c.S.Store(tx.StoreId ?? 0)?.CategoryImage;
            item.GiftCard = card?.Gift == true;
            item.Wallet = tx.Parts.Any(x => x.WalletId != null) || tx.ReceiverWalletId != null && item.Receiver;
            item.ShowVoucher = ShowVoucher(tx);
            return item;
        }

        private static TransactionSummaryByCustomerVm Summary(Call c, Tx tx)
        {
            var card = c.S.Cards.FirstOrDefault(k => k.Id == (tx.PayerId == c.Customer.Id ? tx.Parts.LastOrDefault()?.CardId : tx.ReceiverCardId));
            return new TransactionSummaryByCustomerVm
            {
                Brand = card?.Bin?.Brand, BrandId = card?.Bin?.BrandId ?? 0, Pan = card?.Pan, CardType = card?.CardTypeId ?? 0, Deferred = tx.Deferred?.Description,
                Message = tx.Message ?? StatusText(tx.Status), Reversed = tx.Reversed, Test = c.S.Store(tx.StoreId ?? 0)?.Test ?? false, Gift = card?.Gift == true,
                Status = tx.Status, CardId = card?.Id, Authorization = tx.Authorization, Date = tx.Date, Amount = tx.Total,
                Wallet = tx.Parts.Any(x => x.WalletId != null), Ref = tx.Reference, ShowVoucher = ShowVoucher(tx)
            };
        }

        private static TransactionVoucherResultVm Voucher(Call c, Tx tx, int utcOffsetHours)
        {
            var store = c.S.Store(tx.StoreId ?? 0) ?? throw new ApiException(2061, "La transacción no tiene comprobante");
            var currency = c.S.Currency(tx.CurrencyId);
            var card = c.S.Cards.FirstOrDefault(k => k.Id == tx.Parts.LastOrDefault()?.CardId);
            var date = tx.Date.AddHours(utcOffsetHours);
            var iva = store.IvaPercentage;
            var base12 = iva > 0 ? tx.Amount : 0m;
            var base0 = iva > 0 ? 0m : tx.Amount;
            var interest = tx.Deferred?.Interest == true ? Math.Round(tx.Total * 0.0125m * tx.Deferred.Period, 2) : 0m;
            return new TransactionVoucherResultVm
            {
                TransactionId = tx.Id, CompanyName = store.Name, Address = store.Address, Phone = store.Phone, City = store.City,
                CardBrand = card?.Bin?.Brand ?? (tx.Parts.Any(x => x.WalletId != null) ? "Billetera" : null), Pan = card?.Pan,
                Ref = tx.Reference, Reference = tx.Reference, Date = date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                Time = date.ToString("HH:mm:ss", CultureInfo.InvariantCulture), Authorization = tx.Authorization,
                Base12 = State.Money(base12), Base0 = State.Money(base0), Subtotal = State.Money(tx.Amount), Interest = State.Money(interest),
                DeferredDescription = tx.Deferred?.Description, Iva = State.Money(tx.Tax), Service = State.Money(0), Tip = State.Money(tx.Tip),
                Total = State.Money(tx.Total), TotalWithInterest = State.Money(tx.Total + interest), Customer = c.S.Customer(tx.PayerId)?.FullName,
                Currency = currency.IsoCodeA, Symbol = currency.Symbol, CatRegionId = store.RegionId, Iso = c.S.Country(store.RegionId)?.Iso,
                MerchantCode = store.MerchantCode, TerminalCode = "ZT" + store.Id.ToString("D6"), IvaPercentage = iva, CompanyCode = store.MerchantCode,
                Taxes = new List<TaxResultVm> { new TaxResultVm { Name = "IVA", Value = iva + "%", Amount = State.Money(tx.Tax), Tax = State.Money(tx.Tax) } }
            };
        }

        private static double Distance(double lat1, double lng1, double lat2, double lng2)
        {
            const double r = 6371.0;
            double Rad(double d) => d * Math.PI / 180.0;
            var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lng2 - lng1) / 2), 2);
            return 2 * r * Math.Asin(Math.Sqrt(a));
        }
    }
}
