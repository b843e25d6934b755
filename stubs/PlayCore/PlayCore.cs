// Stand-in for Google Play Core (its Java library and bindings are not served by any registry; no Play Store here):
// the tasks and in-app review that ZentaTo.Customer.Droid calls, and the asset-pack types the Play Core binding names
// but does not hold. Tasks complete at once: their listeners run from the UI thread's queue. The review flow "shows"
// nothing; it is recorded in ReviewManagerFactory.LaunchedFlows for the device.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Com.Google.Android.Play.Core.Tasks
{
    public interface IOnCompleteListener : IJavaObject
    {
        void OnComplete(Task p0);
    }

    public interface IOnSuccessListener : IJavaObject
    {
        void OnSuccess(Java.Lang.Object p0);
    }

    public interface IOnFailureListener : IJavaObject
    {
        void OnFailure(Java.Lang.Exception p0);
    }

    public class Task : Java.Lang.Object
    {
        readonly Java.Lang.Object _result;

        Task(Java.Lang.Object result, Java.Lang.Exception exception)
        {
            _result = result;
            Exception = exception;
        }

        public static Task FromResult(Java.Lang.Object result) => new Task(result, null);

        public static Task FromException(Java.Lang.Exception exception) => new Task(null, exception);

        public bool IsComplete => true;

        public bool IsSuccessful => Exception == null;

        public Java.Lang.Exception Exception { get; }

        public Java.Lang.Object Result => Exception == null ? _result : throw new Java.Lang.RuntimeException(Exception.Message);

        // The result when it is of that class (or a subclass); throws what the task failed with.
        public Java.Lang.Object GetResult(Java.Lang.Class exceptionType)
        {
            if (Exception != null)
            {
                throw Exception;
            }
            return _result;
        }

        public Task AddOnCompleteListener(IOnCompleteListener listener)
        {
            Looper.MainLooper.Post(() => listener.OnComplete(this));
            return this;
        }

        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            if (IsSuccessful)
            {
                Looper.MainLooper.Post(() => listener.OnSuccess(_result));
            }
            return this;
        }

        public Task AddOnFailureListener(IOnFailureListener listener)
        {
            if (!IsSuccessful)
            {
                Looper.MainLooper.Post(() => listener.OnFailure(Exception));
            }
            return this;
        }
    }
}

namespace Com.Google.Android.Play.Core.Review
{
    using Com.Google.Android.Play.Core.Tasks;

    public sealed class ReviewInfo : Java.Lang.Object
    {
        internal ReviewInfo()
        {
        }
    }

    public interface IReviewManager : IJavaObject
    {
        Task RequestReviewFlow();
        Task LaunchReviewFlow(Activity activity, ReviewInfo reviewInfo);
    }

    public static class ReviewManagerFactory
    {
        static readonly List<Activity> _launched = new List<Activity>();

        // The activities a review flow was launched over, oldest first.
        public static IReadOnlyList<Activity> LaunchedFlows
        {
            get
            {
                lock (_launched)
                {
                    return _launched.ToArray();
                }
            }
        }

        public static event Action<Activity> ReviewFlowLaunched;

        public static IReviewManager Create(Context context) => new ReviewManager();

        sealed class ReviewManager : Java.Lang.Object, IReviewManager
        {
            public Task RequestReviewFlow() => Task.FromResult(new ReviewInfo());

            public Task LaunchReviewFlow(Activity activity, ReviewInfo reviewInfo)
            {
                lock (_launched)
                {
                    _launched.Add(activity);
                }
                ReviewFlowLaunched?.Invoke(activity);
                return Task.FromResult(null);
            }
        }
    }
}

namespace Com.Google.Android.Play.Core.Assetpacks
{
    public interface IAssetPackStateUpdateListener : IJavaObject
    {
        void OnStateUpdate(Java.Lang.Object p0);
    }

    public abstract class AssetPackLocation : Java.Lang.Object
    {
        protected AssetPackLocation()
        {
        }

        protected AssetPackLocation(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public abstract class AssetLocation : Java.Lang.Object
    {
        protected AssetLocation()
        {
        }

        protected AssetLocation(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
