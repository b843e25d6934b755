/*
 * Carries a date dialog's outcome: whether it was confirmed, and the picked date through
 * SelectedDate.
 */
using System;

namespace Acr.UserDialogs {
    public class DatePromptResult : AbstractStandardDialogResult<DateTime> {
        public DatePromptResult(bool ok, DateTime selectedDate) : base(ok, selectedDate) {
        }

        public DateTime SelectedDate => this.Value;
    }
}
