/*
 * Holds a dialog's outcome, the accept flag and the produced value, both set once through the
 * protected constructor and read-only afterwards.
 */
namespace Acr.UserDialogs {
    public abstract class AbstractStandardDialogResult<T> : IStandardDialogResult<T> {
        protected AbstractStandardDialogResult(bool ok, T value) {
            this.Ok = ok;
            this.Value = value;
        }

        public bool Ok { get; }
        public T Value { get; }
    }
}
