using System;

namespace Acr.UserDialogs {
    public class PromptConfig : IStandardDialogConfig, IAndroidStyleDialogConfig {
        public static string DefaultOkText { get; set; } = "Ok";
        public static string DefaultCancelText { get; set; } = "Cancel";
        public static int? DefaultAndroidStyleId { get; set; }

        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = DefaultOkText;
        public string CancelText { get; set; } = DefaultCancelText;
        public int? AndroidStyleId { get; set; } = DefaultAndroidStyleId;
        public string Placeholder { get; set; }

        /// <summary>
        /// Initial text of the field.
        /// </summary>
        public string Text { get; set; }
        public InputType InputType { get; set; }

        /// <summary>
        /// Null means no limit.
        /// </summary>
        public int? MaxLength { get; set; }

        /// <summary>
        /// Called on every change; the OK button is enabled only while args.IsValid stays true.
        /// </summary>
        public Action<PromptTextChangedArgs> OnTextChanged { get; set; }
        public Action<PromptResult> OnAction { get; set; }
    }
}
