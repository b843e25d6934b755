/*
 * Holds the settings for an accept-or-cancel dialog. Instance defaults are copied from the static
 * Default properties when a config is constructed, so changing a static default affects only
 * configs created afterwards.
 */
using System;

namespace Acr.UserDialogs {
    public class ConfirmConfig : IStandardDialogConfig, IAndroidStyleDialogConfig {
        public static string DefaultOkText { get; set; } = "Ok";
        public static string DefaultCancelText { get; set; } = "Cancel";
        public static int? DefaultAndroidStyleId { get; set; }

        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = DefaultOkText;
        public string CancelText { get; set; } = DefaultCancelText;
        /// <summary>
        /// Stays null unless DefaultAndroidStyleId was set before construction.
        /// </summary>
        public int? AndroidStyleId { get; set; } = DefaultAndroidStyleId;

        /// <summary>
        /// Receives true when the user accepts, false when the user cancels.
        /// </summary>
        public Action<bool> OnAction { get; set; }
    }
}
