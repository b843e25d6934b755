/*
 * Reads the device's phone contacts through the Android contacts provider and returns them as
 * PhoneContactModel items sorted by name. A single query over phone rows fetches the id, display
 * name, normalized number and thumbnail URI. Rows without a normalized number are skipped, spaces
 * are stripped from numbers, and only the first contact read for each number is kept. The query
 * runs on the application context resolved from MvvmCross.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Provider;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Plugin.CurrentActivity;
using ZentaTo.Customer.Core.Models;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Droid.Helper;

namespace ZentaTo.Customer.Droid.Services
{
    public class ContactsService : IContactsService
    {
        private Activity _activity;

        public IEnumerable<PhoneContactModel> GetAllContacts()
        {
            var androidContext = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext;
            _activity = CrossCurrentActivity.Current.Activity;

            var ListContactsPhone = new List<PhoneContactModel>();

            string[] projection = {
                ContactsContract.CommonDataKinds.Phone.InterfaceConsts.Id,
                ContactsContract.CommonDataKinds.Phone.InterfaceConsts.DisplayName,
                ContactsContract.CommonDataKinds.Phone.NormalizedNumber,
                ContactsContract.CommonDataKinds.Phone.InterfaceConsts.PhotoThumbnailUri
              };

            // The selection keeps only contacts flagged with a phone number; when the provider
            // returns a null cursor, the method returns an empty list.
            using (var loalerCursor = androidContext.ContentResolver.Query(ContactsContract.CommonDataKinds.Phone.ContentUri, projection, "HAS_PHONE_NUMBER <> 0", null, null))
            {
                if (loalerCursor != null)
                {
                    var idColumn = loalerCursor.GetColumnIndex(projection[0]);
                    var nameColumn = loalerCursor.GetColumnIndex(projection[1]);
                    var phoneColumn = loalerCursor.GetColumnIndex(projection[2]);
                    // The indexes follow the projection order, so reordering the projection array
                    // changes which column each index reads.
                    var phonotoColumn = loalerCursor.GetColumnIndex(projection[3]);
                    while (loalerCursor.MoveToNext())
                    {
                        string phone = loalerCursor.GetString(phoneColumn);
                        // Rows whose normalized number is null are dropped entirely, even if they
                        // have a name.
                        if (phone != null)
                        {
                            long id = loalerCursor.GetLong(idColumn);
                            string name = loalerCursor.GetString(nameColumn);
                            string photo = loalerCursor.GetString(phonotoColumn);

                            var contact = new PhoneContactModel
                            {
                                Name = name,
                                PhoneNumber = phone.Replace(" ", "")
                            };

                            if (!string.IsNullOrEmpty(photo))
                            {
                                contact.ImageUrl = photo;
                            }

                            // This check scans the list once per row, so the first row read for a
                            // number wins whatever its name, and later contacts sharing that
                            // number are dropped.
                            if (!ListContactsPhone.Any(x => x.PhoneNumber == contact.PhoneNumber))
                            {
                                ListContactsPhone.Add(contact);
                            }
                        }
                    }

                    loalerCursor.Close();
                }
            }

            // Ordering uses Name with the default comparer; names are not trimmed or normalized
            // first.
            var list = ListContactsPhone.Distinct().OrderBy(x => x.Name).ToList();
            return list;
        }
    }
}
