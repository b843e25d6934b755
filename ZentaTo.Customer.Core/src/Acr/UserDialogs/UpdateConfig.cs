/*
 * Configures an update prompt with a message, a features text and yes/no button labels, and
 * reports the choice to OnAction as a bool. Its setters each assign one value and return the same
 * instance; SetOkText and SetCancelText write YesText and NoText.
 */
using System;

namespace Acr.UserDialogs {
    public class UpdateConfig : IAndroidStyleDialogConfig {
        public static string DefaultYes { get; set; } = "Yes";
        public static string DefaultNo { get; set; } = "No";
        public static int? DefaultAndroidStyleId { get; set; }

        public string Message { get; set; }
        public string Features { get; set; }
        public Action<bool> OnAction { get; set; }

        public UpdateConfig SetMessage(string message) {
            this.Message = message;
            return this;
        }

        public UpdateConfig SetFeatures(string features) {
            this.Features = features;
            return this;
        }

        public UpdateConfig SetAction(Action<bool> action) {
            this.OnAction = action;
            return this;
        }

        public UpdateConfig SetOkText(string text) {
            this.YesText = text;
            return this;
        }

        public UpdateConfig SetCancelText(string text) {
            this.NoText = text;
            return this;
        }

        public int? AndroidStyleId { get; set; } = DefaultAndroidStyleId;
        /// <summary>
        /// YesText and NoText take the static defaults at construction, because property
        /// initializers run before the empty constructor body.
        /// </summary>
        public string YesText { get; set; } = DefaultYes;
        public string NoText { get; set; } = DefaultNo;

        public UpdateConfig() { }

    }
}
