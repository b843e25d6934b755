/*
 * Extends the web registration fields with email, password, notification token, a nullable int
 * City and a nullable BirthDate.
 */
using System;

namespace ZentaTo.Customer.Vm
{
    public class CustomerRegisterParamVm : CustomerCompleteWebRegistrationParamVm
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string NotificationToken { get; set; }       
        public int? City { get; set; }
        public DateTime? BirthDate { get; set; }    
    }
}
