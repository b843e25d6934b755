/*
 * Describes a password prompt through settable properties and chainable setters that each assign
 * one value and return the same instance. The static defaults for button texts, Android style and
 * maximum length are copied into the instance properties when it is constructed, so changing a
 * default afterwards only affects configs created later. The dialog reports its outcome through
 * OnAction as a PasswordResult, and OnTextChanged receives each text change.
 */
using System;

namespace Acr.UserDialogs {
    public class PasswordConfig : IStandardDialogConfig, IAndroidStyleDialogConfig {
        public PasswordConfig() {
        }

        public static string DefaultOkText { get; set; } = "Ok";
        public static string DefaultCancelText { get; set; } = "Cancel";
        public static int? DefaultAndroidStyleId { get; set; }
        public static int? DefaultMaxLength { get; set; }

        public string Title { get; set; }
        public Action<PasswordResult> OnAction { get; set; }
        public bool IsSms { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null, unlike Title and Text.
        /// </summary>
        public string Message { get; set; } = string.Empty;
        public bool IsCancellable { get; set; } = true;
        public string OkText { get; set; } = DefaultOkText;
        public string CancelText { get; set; } = DefaultCancelText;
        public int? AndroidStyleId { get; set; } = DefaultAndroidStyleId;
        /// <summary>
        /// Null unless DefaultMaxLength was set before this instance was built.
        /// </summary>
        public int? MaxLength { get; set; } = DefaultMaxLength;
        public string Text { get; set; }
        public Action<PromptTextChangedArgs> OnTextChanged { get; set; }
        public InputType InputType { get; set; }
        public string Placeholder { get; set; }

        public PasswordConfig SetAction(Action<PasswordResult> action) {
            this.OnAction = action;
            return this;
        }

        public PasswordConfig SetTitle(String title) {
            this.Title = title;
            return this;
        }

        public PasswordConfig SetMessage(String message) {
            this.Message = message;
            return this;
        }

        public PasswordConfig SetCancellable(bool cancel) {
            this.IsCancellable = cancel;
            return this;
        }
        public PasswordConfig SetOkText(String text) {
            this.OkText = text;
            return this;
        }

        public PasswordConfig SetText(String text) {
            this.Text = text;
            return this;
        }

        public PasswordConfig SetCancelText(String cancelText) {
            // Setting a cancel text also makes the dialog cancellable, which undoes an earlier
            // SetCancellable(false); if SetCancellable(false) is called afterwards, that later
            // call wins.
            this.IsCancellable = true;
            this.CancelText = cancelText;
            return this;
        }

        public PasswordConfig SetOnTextChanged(Action<PromptTextChangedArgs> onChange) {
            this.OnTextChanged = onChange;
            return this;
        }

        public PasswordConfig SetInputMode(InputType inputType) {
            this.InputType = inputType;
            return this;
        }

        public PasswordConfig SetPlaceholder(string placeholder) {
            this.Placeholder = placeholder;
            return this;
        }

        /// <summary>
        /// Takes a plain int, so this setter cannot clear the limit back to null; assign MaxLength
        /// directly for that.
        /// </summary>
        public PasswordConfig SetMaxLength(int maxLength) {
            this.MaxLength = maxLength;
            return this;
        }
    }
}
