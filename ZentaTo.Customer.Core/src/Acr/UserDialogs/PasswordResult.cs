/*
 * Carries a password prompt's outcome: the confirmed flag and the entered text as Text.
 */
using System;

namespace Acr.UserDialogs {
    public class PasswordResult : AbstractStandardDialogResult<String> {
        public PasswordResult(bool ok, String text) : base(ok, text) {
        }

        public String Text => this.Value;
    }
}
