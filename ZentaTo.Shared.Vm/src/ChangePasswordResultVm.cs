namespace ZentaTo.Shared.Vm
{
    /// <summary>
    /// Carries a verification token plus the company type after a password change.
    /// </summary>
    public class ChangePasswordResultVm
    {       
        /// <summary>
        /// Token de Verificación
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Tipo de Compañia
        /// </summary>
        public int CompanyTypeId { get; set; }
    }
}
