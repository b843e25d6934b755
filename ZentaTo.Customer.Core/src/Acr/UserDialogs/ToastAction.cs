using System;
using System.Drawing;

namespace Acr.UserDialogs {

    /// <summary>
    /// Fluent builder for a toast action. Every member starts null, so an unset color or action
    /// stays null.
    /// </summary>
    public class ToastAction {
        /// <summary>
        /// Text for the action
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// Text color for the action
        /// </summary>
        public Color? TextColor { get; set; }

        /// <summary>
        /// Action to perform
        /// </summary>
        public Action Action { get; set; }


        public ToastAction SetText(String text) {
            this.Text = text;
            return this;
        }

        /// <summary>
        /// Stores the color as a nullable value. No method here sets it back to null.
        /// </summary>
        public ToastAction SetTextColor(Color color) {
            this.TextColor = color;
            return this;
        }

        public ToastAction SetAction(Action action) {
            this.Action = action;
            return this;
        }
    }
}
