// Stand-in for Xamarin.Essentials (the served net10.0 build throws for every call): the members the code calls that
// need no Android types. The device host has a single UI thread of its own, so main-thread work runs inline.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread => true;

        public static void BeginInvokeOnMainThread(Action action) => action();

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            action();
            return Task.CompletedTask;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => funcTask();
    }
}
