/*
 * Carries a new password and its confirmation; ChangePasswordParamVm inherits both.
 */
namespace ZentaTo.Shared.Vm
{
    public class ChangeCustomerForgotPasswordParamVm
    {       
        public string NewPwd { get; set; }
        public string ConfirmPwd { get; set; }
    }

}
