namespace Acr.UserDialogs
{
    /// <summary>
    /// This was copied from SVProgressHUD.  This is used to tell if the screen is masked during a progress dialog, which also determines
    /// if the user can interact with the background elements
    /// </summary>
    public enum MaskType
    {
        /// <summary>
        /// Allow user interaction while the HUD is displayed  
        /// </summary>
        Black,
        /// <summary>
        /// Prevent user interaction while the HUD is displayed
        /// </summary>
		Gradient,
		/// <summary>
		/// Clear and None have no summaries here. Their effect depends on the platform renderer.
		/// </summary>
		Clear,
        None
    }
}
