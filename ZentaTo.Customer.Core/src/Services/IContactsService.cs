/*
 * Returns phone contacts as an enumerable of PhoneContactModel items.
 */
using ZentaTo.Customer.Core.Models;
using System.Collections.Generic;

namespace ZentaTo.Customer.Core.Services
{
    public interface IContactsService
    {
        IEnumerable<PhoneContactModel> GetAllContacts();
    }
}
