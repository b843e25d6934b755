/*
 * Adds endless scrolling to a RecyclerView. The extension attaches a listener whose LoadMoreEvent
 * runs the given command when the last items come into view. The same listener pauses
 * FFImageLoading work while the user drags and resumes it when scrolling stops.
 */
using System;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using System.Windows.Input;
using FFImageLoading;

namespace ZentaTo.Customer.Droid.Helper
{
    public static class MvxRecyclerViewExtensions
    {
        public static void AddOnScrollFetchItemsListener(this MvxRecyclerView recyclerView, LinearLayoutManager linearLayoutManager, ICommand loadmore)
        {
            var scrollListener = new RecyclerViewOnScrollListener(linearLayoutManager);
            // The command runs with a null parameter, and CanExecute is not consulted.
            scrollListener.LoadMoreEvent += (object sender, EventArgs e) => loadmore.Execute(null);
            recyclerView.AddOnScrollListener(scrollListener);
        }
    }

    public class RecyclerViewOnScrollListener : RecyclerView.OnScrollListener
    {
        private readonly LinearLayoutManager _layoutManager;
        public delegate void LoadMoreEventHandler(object sender, EventArgs e);
        public event LoadMoreEventHandler LoadMoreEvent;

        public RecyclerViewOnScrollListener(LinearLayoutManager layoutManager)
        {
            _layoutManager = layoutManager;
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);
            var visibleItemCount = _layoutManager.ChildCount;
            var totalItemCount = _layoutManager.ItemCount;
            var pastVisiblesItems = _layoutManager.FindFirstCompletelyVisibleItemPosition();

            // For example, with 20 items, 5 attached children and the first fully visible position
            // 15, 5 + 15 >= 20 holds, so the event fires. The condition fires on every scroll
            // callback that meets it, not once per page. Lists under 10 items never trigger it,
            // and position -1, meaning nothing is fully visible, is excluded.
            if ((visibleItemCount + pastVisiblesItems >= totalItemCount) && ((pastVisiblesItems >= 0 && totalItemCount >= 10)))
            {
                // The event is raised without a null check, so a handler must be attached first,
                // as the extension method does.
                LoadMoreEvent(this, null);
            }
        }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);
            // Settling is not handled, so a pause set during dragging lasts until the list becomes
            // idle.
            switch (newState)
            {
                case RecyclerView.ScrollStateIdle:
                    ImageService.Instance.SetPauseWork(false);
                    break;
                case RecyclerView.ScrollStateDragging:
                    ImageService.Instance.SetPauseWork(true);
                    break;
            }
        }
    }
}
