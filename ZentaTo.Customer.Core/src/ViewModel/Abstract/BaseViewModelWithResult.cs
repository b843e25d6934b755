/*
 * A screen base class that receives a typed parameter and closes with a typed result. Init turns a
 * JSON string into the parameter with the converter registered in the IoC container, then passes
 * it to Prepare and awaits Initialize. Prepare hands the parameter to the subclass's RealPrepare.
 * The result goes back through the navigation service's Close.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Exceptions;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using ZentaTo.Customer.Core.Helpers;

namespace ZentaTo.Customer.Core.ViewModel.Abstract
{
    public abstract class BaseViewModel<TParameter, TResult> : BaseViewModel, IMvxViewModel<TParameter, TResult>
        where TParameter : class
        where TResult : class
    {
        /// <summary>
        /// A null or empty string skips deserialization, Prepare and Initialize alike.
        /// </summary>
        public async Task Init(string? parameter)
        {
            if (!string.IsNullOrEmpty(parameter))
            {
                // Fails with an exception when no JSON converter is registered, rather than
                // leaving the parameter unset.
                if (!Mvx.IoCProvider.TryResolve(out IMvxJsonConverter serializer))
                    throw new MvxIoCResolveException(
                        "There is no implementation of IMvxJsonConverter registered. You need to use the MvvmCross Json plugin or create your own implementation of IMvxJsonConverter.");

                var parametro = serializer.DeserializeObject<TParameter>(parameter);
                Prepare(parametro);
                await Initialize();
            }
        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        protected abstract void RealPrepare(TParameter parameter);

        public void Prepare(TParameter parameter)
        {
            RealPrepare(parameter);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Cancels only when the view is finishing and the task has not already ended, so a
            // caller awaiting the task gets a cancellation instead of waiting for a result that
            // will never come.
            if (viewFinishing &&
                CloseCompletionSource != null
                && !CloseCompletionSource.Task.IsCompleted
                && !CloseCompletionSource.Task.IsFaulted)
                CloseCompletionSource?.TrySetCanceled();

            base.ViewDestroy(viewFinishing);
        }

        protected async Task CloseResultAsync(TResult? data)
        {
            await NavigationService.Close(this, data, CancellationToken.None);
        }
    }
}
