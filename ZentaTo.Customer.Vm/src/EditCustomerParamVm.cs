using System;

namespace ZentaTo.Customer.Vm
{
    /// <summary>
    /// Profile edit; Password is the digest of the current password, City is an id.
    /// </summary>
    public class EditCustomerParamVm
    {
        public string Name { get; set; }
        public string LastName { get; set; }
        public string DocumentId { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public int City { get; set; }
        public DateTime? BirthDate { get; set; }
    }
}
