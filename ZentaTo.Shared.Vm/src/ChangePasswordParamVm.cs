/*
 * Adds the current password to the inherited new-password pair, so one object carries all three.
 */
namespace ZentaTo.Shared.Vm
{
    public class ChangePasswordParamVm : ChangeCustomerForgotPasswordParamVm
    {       
        public string CurrentPwd { get; set; }
    }
}
