/*
 * Differs from CustomerRegisterParamVm by taking City as a string with a PlaceId and by adding an
 * int DocumentType; BirthDate stays nullable.
 */
using System;

namespace ZentaTo.Customer.Vm
{
    public class CustomerRegisterV2ParamVm : CustomerCompleteWebRegistrationParamVm
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string NotificationToken { get; set; }       
        public string City { get; set; }
        public string PlaceId { get; set; }
        public DateTime? BirthDate { get; set; }    
        public int DocumentType { get; set; }
    }
}
