// Stand-in for Google Play services' Tasks API (Xamarin.GooglePlayServices.Tasks, not served for net10.0):
// Android.Gms.Tasks.Task completes once with a result or an exception; its listeners run on the UI thread
// (Looper.MainLooper), posted after completion, also when they are added to a task that has already completed.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Gms.Tasks
{
    public interface IOnCompleteListener : IJavaObject
    {
        void OnComplete(Task task);
    }

    public interface IOnSuccessListener : IJavaObject
    {
        void OnSuccess(Java.Lang.Object result);
    }

    public interface IOnFailureListener : IJavaObject
    {
        void OnFailure(Java.Lang.Exception e);
    }

    public class Task : Java.Lang.Object
    {
        /// <summary>
        /// A task here ends only with a result or an exception. The real Tasks API also has a
        /// canceled state, IsCanceled.
        /// </summary>
        readonly List<Action> _pending = new List<Action>();

        public bool IsComplete { get; private set; }
        public bool IsSuccessful => IsComplete && Exception == null;
        public Java.Lang.Object Result { get; private set; }
        public Java.Lang.Exception Exception { get; private set; }

        /// <summary>
        /// The real API has no such member on Task: these factories are Tasks.FromResult and
        /// Tasks.FromException on the static Tasks class.
        /// </summary>
        public static Task FromResult(Java.Lang.Object result)
        {
            var task = new Task();
            task.Complete(result, null);
            return task;
        }

        public static Task FromException(Java.Lang.Exception exception)
        {
            var task = new Task();
            task.Complete(null, exception);
            return task;
        }

        internal bool Complete(Java.Lang.Object result, Java.Lang.Exception exception)
        {
            List<Action> listeners;
            lock (_pending)
            {
                if (IsComplete)
                {
                    return false;
                }
                Result = result;
                Exception = exception;
                IsComplete = true;
                listeners = new List<Action>(_pending);
                _pending.Clear();
            }
            foreach (var listener in listeners)
            {
                Looper.MainLooper.Post(listener);
            }
            return true;
        }

        Task Add(Action listener)
        {
            lock (_pending)
            {
                if (!IsComplete)
                {
                    _pending.Add(listener);
                    return this;
                }
            }
            Looper.MainLooper.Post(listener);
            return this;
        }

        public Task AddOnCompleteListener(IOnCompleteListener listener) => Add(() => listener.OnComplete(this));

        public Task AddOnSuccessListener(IOnSuccessListener listener) => Add(() =>
        {
            if (IsSuccessful)
            {
                listener.OnSuccess(Result);
            }
        });

        public Task AddOnFailureListener(IOnFailureListener listener) => Add(() =>
        {
            if (!IsSuccessful)
            {
                listener.OnFailure(Exception);
            }
        });
    }

    public class TaskCompletionSource : Java.Lang.Object
    {
        public Task Task { get; } = new Task();

        public void SetResult(Java.Lang.Object result)
        {
            if (!Task.Complete(result, null))
            {
                throw new Java.Lang.IllegalStateException("Task is already complete");
            }
        }

        public void SetException(Java.Lang.Exception exception)
        {
            if (!Task.Complete(null, exception))
            {
                throw new Java.Lang.IllegalStateException("Task is already complete");
            }
        }

        public bool TrySetResult(Java.Lang.Object result) => Task.Complete(result, null);

        public bool TrySetException(Java.Lang.Exception exception) => Task.Complete(null, exception);
    }
}

namespace Android.Gms.Extensions
{
    using Android.Gms.Tasks;

    public static class TasksExtensions
    {
        // Awaitable form of a Play services task.
        public static System.Threading.Tasks.Task<Java.Lang.Object> AsAsync(this Task task)
        {
            var source = new System.Threading.Tasks.TaskCompletionSource<Java.Lang.Object>();
            task.AddOnCompleteListener(new CompleteListener(t =>
            {
                if (t.IsSuccessful)
                {
                    source.TrySetResult(t.Result);
                }
                else
                {
                    source.TrySetException(t.Exception);
                }
            }));
            return source.Task;
        }

        sealed class CompleteListener : Java.Lang.Object, IOnCompleteListener
        {
            readonly Action<Task> _action;

            public CompleteListener(Action<Task> action)
            {
                _action = action;
            }

            public void OnComplete(Task task) => _action(task);
        }
    }
}
