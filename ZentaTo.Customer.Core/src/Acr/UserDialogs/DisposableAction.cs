/*
 * Wraps an optional callback so a using block or a Dispose call runs it; a null callback makes
 * disposal do nothing.
 */
using System;

namespace Acr.UserDialogs
{
    public class DisposableAction : IDisposable {
        readonly Action action;

        public DisposableAction(Action action = null) {
            this.action = action;
        }

        public void Dispose() {
            this.action?.Invoke();
            GC.SuppressFinalize(this);
        }
    }
}
