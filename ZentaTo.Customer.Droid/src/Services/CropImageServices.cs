/*
 * Lets the user crop an image on a separate Android screen and returns the cropped result as
 * bytes. CropImageServices starts CropImageActivity with the file path and a 1:1 aspect request,
 * then waits for the static MediaCroped event. Only one crop can be pending at a time, and it is
 * tracked through the shared _completionSource field.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Java.IO;
using Java.Lang;
using Org.BouncyCastle.Utilities.Encoders;
using ZentaTo.Customer.Core.Services.Cropper;
using ZentaTo.Customer.Cropper;
using ZentaTo.Customer.Droid.CustomControls.Cropper;
using Plugin.CurrentActivity;
using Environment = Android.OS.Environment;
using Exception = System.Exception;
using Matrix = Android.Graphics.Matrix;

namespace ZentaTo.Customer.Droid.Services
{
	public class CropImageServices : ICropImageServices
	{
		private int _requestId;
		private TaskCompletionSource<byte[]> _completionSource;

		/// <summary>
		/// Returns the current counter and then advances it, wrapping to 0 after int.MaxValue; for
		/// example, 5 is returned and the counter becomes 6.
		/// </summary>
		private int GetRequestId()
		{
			var id = _requestId;
			if (_requestId == int.MaxValue)
				_requestId = 0;
			else
				_requestId++;
			return id;
		}

		public Task<byte[]> CropImageFromOriginalToBytes(string filePath, bool isRegistar)
		{
			var requestId = GetRequestId();
			// The request id is kept only as the task's AsyncState.
			var ntcs = new TaskCompletionSource<byte[]>(requestId);

			// Claims the pending slot atomically; if a crop is already pending, this call
			// completes at once with null instead of opening a second screen.
			if (Interlocked.CompareExchange(ref _completionSource, ntcs, null) != null)
				return Task.FromResult<byte[]>(null);

			var currentAct = CrossCurrentActivity.Current;
			var activity = currentAct.Activity;

			var intent = new Intent(activity, typeof(CropImageActivity));
			intent.PutExtra("image-path", filePath);
			intent.PutExtra("scale", true);
			intent.PutExtra("aspectX", 1);
			intent.PutExtra("aspectY", 1);


			EventHandler<ViewEventArgs> handler = null;

			handler = (s, e) =>
			{
				// Frees the slot before completing, so code continuing from the returned task can
				// start a new crop. The handler also detaches itself, so it runs once per request.
				var tcs = Interlocked.Exchange(ref _completionSource, null);

				CropImageActivity.MediaCroped -= handler;

				// Any event value that is not a Bitmap completes the task with null.
				if (e.CastObject is Bitmap data)
					tcs.SetResult(data.BitmapToBytes());
				else
					tcs.SetResult(null);
			};

			CropImageActivity.MediaCroped += handler;
			activity.StartActivity(intent);
			return _completionSource.Task;
		}

		public string ImageFromBytes(byte[] bytes, double width, double height)
		{
			return string.Empty;
		}

		public byte[] ResizeImage(byte[] bytes, double width, double height)
		{
            return default(byte[]);
		}
	}
}
