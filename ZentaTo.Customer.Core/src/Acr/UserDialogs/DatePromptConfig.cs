/*
 * Holds the settings for a single-date prompt. Button texts and style id are copied from the
 * static defaults at construction, so later changes to those defaults leave existing configs
 * untouched.
 */
using System;

namespace Acr.UserDialogs {
    public class DatePromptConfig : IAndroidStyleDialogConfig {
        public static string DefaultOkText { get; set; } = "Ok";
        public static string DefaultCancelText { get; set; } = "Cancel";
        public static int? DefaultAndroidStyleId { get; set; }

        public string Title { get; set; }
        public string OkText { get; set; } = DefaultOkText;
        public string CancelText { get; set; } = DefaultCancelText;
        public int? AndroidStyleId { get; set; } = DefaultAndroidStyleId;
        public DateTime? SelectedDate { get; set; }
        /// <summary>
        /// When used by UserDialogsImpl, a null bound is not checked, and an OK date outside a set
        /// bound is refused.
        /// </summary>
        public DateTime? MinimumDate { get; set; }
        public DateTime? MaximumDate { get; set; }
        public Action<DatePromptResult> OnAction { get; set; }
    }
}
