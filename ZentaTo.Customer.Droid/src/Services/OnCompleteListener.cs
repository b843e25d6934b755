/*
 * Adapts a Play Core task completion callback to a C# Action. The action runs only when the task
 * succeeded, and the parameterless constructor produces a listener that does nothing.
 */
using AndroidX.Core.Content;
using Com.Google.Android.Play.Core.Tasks;
using System;

namespace ZentaTo.Customer.Droid.Services
{
    public class OnCompleteListener : Java.Lang.Object, IOnCompleteListener
    {
        private Action<Task> _action;

        public OnCompleteListener()
        {
        }

        public OnCompleteListener(Action<Task> action)
        {
            _action = action;
        }

        public void OnComplete(Task p0)
        {
            if (p0.IsSuccessful)
                _action?.Invoke(p0);
            else
            {
                var exception = p0.Exception ?? new Exception("No se puedo efectuar la calificación");
            }
        }
    }
}
