/*
 * Carries an expiration-date dialog's outcome: the confirmed flag plus the chosen date, exposed as
 * SelectedDate.
 */
using System;

namespace Acr.UserDialogs {
    public class ExpirationDatePromptResult : AbstractStandardDialogResult<DateTime> {
        public ExpirationDatePromptResult(bool ok, DateTime selectedDate) : base(ok, selectedDate) { }

        public DateTime SelectedDate => this.Value;
    }
}
