/*
 * Provides two startup payloads holding profile fields, a guid, a referred link, company
 * currencies and cards. InitialDataV2 differs only in holding City as a string instead of a
 * nullable int.
 */
using ZentaTo.Shared.Vm;
using System;
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class InitialData
    {
        public string Name { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string DocumetId { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// City is a nullable int, so a missing city is null rather than 0.
        /// </summary>
        public int? City { get; set; }
        public DateTime? BirthDate { get; set; }
        public string Guid { get; set; }
        public string ReferredLink { get; set; }
        public List<CompanyCurrency> Currencies { get; set; }
        public List<GetCardResultVm> Cards { get; set; }
    }

    public class InitialDataV2
    {
        public string Name { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string DocumetId { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// A City held as text matches the string City in CustomerRegisterV2ParamVm.
        /// </summary>
        public string City { get; set; }
        public DateTime? BirthDate { get; set; }
        public string Guid { get; set; }
        public string ReferredLink { get; set; }
        public List<CompanyCurrency> Currencies { get; set; }
        public List<GetCardResultVm> Cards { get; set; }
    }
}
