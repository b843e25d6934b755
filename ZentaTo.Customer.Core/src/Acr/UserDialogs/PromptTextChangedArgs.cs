namespace Acr.UserDialogs {
    /// <summary>
    /// IsValid starts true, so a handler that never sets it accepts the text.
    /// </summary>
    public class PromptTextChangedArgs {
        /// <summary>
        /// The value of the text changed
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// Dialog will set this
        /// </summary>
        public bool IsValid { get; set; } = true;
    }
}
