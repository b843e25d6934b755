using System;

namespace Acr.UserDialogs {
    public class AlertConfig : IStandardDialogConfig, IAndroidStyleDialogConfig {
        public static string DefaultOkText { get; set; } = "Ok";
        public static int? DefaultAndroidStyleId { get; set; }

        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = DefaultOkText;
        public int? AndroidStyleId { get; set; } = DefaultAndroidStyleId;
        public Action OnAction { get; set; }

        /// <summary>
        /// Shows the dialog in its error ("ups") style, like the ups flag of IUserDialogs.Alert.
        /// </summary>
        public bool Ups { get; set; }
    }
}
