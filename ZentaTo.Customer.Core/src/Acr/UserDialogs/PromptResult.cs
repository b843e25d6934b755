/*
 * A prompt dialog's result, built from an ok flag and its text.
 */
using System;

namespace Acr.UserDialogs {
    public class PromptResult : AbstractStandardDialogResult<String> {
        public PromptResult(bool ok, String text) : base(ok, text) {
        }

        public String Text => this.Value;
    }
}
