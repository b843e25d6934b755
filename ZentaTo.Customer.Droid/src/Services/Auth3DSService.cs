/*
 * Starts a 3-D Secure card authentication on Android and returns a task that completes when a
 * result is set. The model is sent as JSON to WebView3DSActivity, which is handed the same
 * TaskCompletionSource through its static Tcs property. If there is no current activity, the task
 * completes at once with null.
 */
using System.Threading.Tasks;

using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Droid.CustomControls;
using ZentaTo.Customer.Core.Model.Navigation;
using Android.App;
using Android.Content;
using Plugin.CurrentActivity;
using Newtonsoft.Json;

namespace ZentaTo.Customer.Droid.Services
{
    public class Auth3DSService : IAuth3DSService
	{
        private TaskCompletionSource<CardAuthorizationModel> _tcs;

        public Task<CardAuthorizationModel> Authenticate3DS(TresDSModel model)
        {
            // Each call creates a new source and overwrites WebView3DSActivity.Tcs, so the static
            // slot only ever holds the source of the latest call.
            _tcs = new TaskCompletionSource<CardAuthorizationModel>();

            var activity = CrossCurrentActivity.Current?.Activity;
            if (activity == null)
            {
                _tcs.TrySetResult(default(CardAuthorizationModel));
            }
            else
            {
                var intent = new Intent(activity, typeof(WebView3DSActivity));
                intent.PutExtra("parameter", JsonConvert.SerializeObject(model));
                WebView3DSActivity.Tcs = _tcs;
                activity.StartActivity(intent);
            }

            return _tcs.Task;
        }
    }
}
