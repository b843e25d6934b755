/*
 * Copies Realm-backed database records into plain CurrencyDb, RegionDb, WalletDb and CardDb
 * objects, field by field. List converters return an empty list for null or empty input and build
 * one new object per item. The wallet and card list converters go through the single-item
 * converters, which return null for a null record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaTo.Customer.Core.Model.Database;

namespace ZentaTo.Customer.Core.Helpers
{
	public static class ExtensionsDb
	{
		/// <summary>
		/// The result is never null. Each item becomes a new CurrencyDb, with Min cast to decimal.
		/// </summary>
		public static List<CurrencyDb> ToCurrencyList(this IEnumerable<CurrencyDbRealm> list)
		{
            var ret = new List<CurrencyDb>();
			if (list != null && list.Any())
			{
				foreach (var currency in list)
				{
					ret.Add(new CurrencyDb
					{
						Default = currency.Default,
						Id = currency.Id,
						Min = (Decimal)currency.Min,
						Name = currency.Name,
						Symbol = currency.Symbol
					});
				}
			}
			return ret;
        }

		public static List<RegionDb> ToRegionList(this IEnumerable<RegionDbRealm> list)
		{
            var ret = new List<RegionDb>();
			if (list != null && list.Any())
			{
				foreach (var item in list)
				{
					ret.Add(new RegionDb
					{
						Id = item.Id,
						Name = item.Name,
						Iso = item.Iso,
						ParentId = item.ParentId,
						PlusPrefix = item.PlusPrefix,
						Prefix = item.Prefix
					});
				}
			}
			return ret;
        }

		public static List<WalletDb> ToWalletList(this IEnumerable<WalletDbRealm> list)
		{
			var ret = new List<WalletDb>();
			if (list != null && list.Any())
			{
				foreach (var item in list)
				{
					// A null item in the source becomes a null entry, because ToWalletDb returns
					// null for it.
					ret.Add(item.ToWalletDb());
				}
			}
			return ret;
		}

		public static WalletDb ToWalletDb(this WalletDbRealm w)
		{
			if (w == null)
				return null;
			
			// MinWithdraw is cast to decimal; the other fields are copied as they are.
			return new WalletDb
			{
				Id = w.Id,
				Balance = w.Balance,
				Color = w.Color,
				Currency = w.Currency,
	            CurrencyName = w.CurrencyName,
				MinWithdraw = (decimal)w.MinWithdraw,
				Symbol = w.Symbol
			};
		}

		public static List<CardDb> ToCardList(this IEnumerable<CardDbRealm> list)
		{
			var ret = new List<CardDb>();
			if (list != null && list.Any())
			{
				foreach (var item in list)
				{
					ret.Add(item.ToCardDb());
				}
			}
			return ret;
		}

		public static CardDb ToCardDb(this CardDbRealm w)
		{
			if (w == null)
				return null;

			// Every listed card field, including Pan and Cvv, is copied into the new CardDb.
			return new CardDb
			{
				Id = w.Id,
				Balance = w.Balance,
				Color = w.Color,
				Currency = w.Currency,
				AdditionalGiftCards = w.AdditionalGiftCards,
				Alias = w.Alias,
				Bank = w.Bank,
				CardTypeId = w.CardTypeId,
				ConfigId = w.ConfigId,
				Cvv = w.Cvv,
				ExpirationDate = w.ExpirationDate,
				Holder = w.Holder,
				ImageName = w.ImageName,
				IsDefault = w.IsDefault,
				IsGiftCard = w.IsGiftCard,
				Message = w.Message,
				Pan = w.Pan,
				ParentId = w.ParentId,
				StatusId = w.StatusId
			};
		}
	}
}
