using System;

namespace Acr.UserDialogs {
    /// <summary>
    /// An entry in an action sheet. Action and icon may be left null; the icon is stored exactly as
    /// given.
    /// </summary>
    public class ActionSheetOption {
        /// <summary>
        /// Text for the item
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Action to perform
        /// </summary>
        public Action Action { get; set; }

        public string ItemIcon{ get; set; }

        public ActionSheetOption(string text, Action action = null, string icon = null) {
            this.Text = text;
            this.Action = action;
            this.ItemIcon = icon;
        }
    }
}
