/*
 * Pairs a list of stored deferral records with the id of the selected one.
 */
using ZentaTo.Customer.Core.Model.Database;
using System.Collections.Generic;
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class DeferredList
    {
        public List<DeferredDbRealm> Deferreds { get; set; }
        public int DeferredId { get; set; }
    }
}
