/*
 * Splits forgot-password input in two: the abstract base holds only the email, and
 * ForgotPasswordParamVm adds the verification code.
 */
namespace ZentaTo.Shared.Vm
{
   public class ForgotPasswordParamVm: ForgotPasswordEmailParamVm
    {
        /// <summary>
        /// Código de verificación
        /// </summary>
        public string Code { get; set; }
    }

    /// <summary>
    /// Being abstract, this type is only used through a subclass.
    /// </summary>
    public abstract class ForgotPasswordEmailParamVm
    {
        public string Email { get; set; }
    }

}
