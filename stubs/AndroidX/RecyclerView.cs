// Stand-in for AndroidX RecyclerView (Xamarin.AndroidX.RecyclerView, not served for net10.0). The list shows every
// item of its adapter as a child view: after the adapter is set or notifies a change (on the UI thread), each position
// gets a view holder of its view type (OnCreateViewHolder, reusing the previous pass's holders of that type) bound with
// OnBindViewHolder. The layout manager stands for the screen: VisibleItemCount items from the first visible position
// count as on screen. The device scrolls with ScrollToItem (a drag), which moves that window and reports
// OnScrollStateChanged/OnScrolled to the scroll listeners as a finger drag does.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        public const int ScrollStateSettling = 2;

        Adapter _adapter;
        LayoutManager _layout;
        readonly List<ViewHolder> _holders = new List<ViewHolder>();
        readonly List<OnScrollListener> _scrollListeners = new List<OnScrollListener>();
        readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
        bool _refreshPosted;

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool HasFixedSize { get; set; }

        public int ScrollState { get; private set; }

        // The holders on screen, in adapter order.
        public IReadOnlyList<ViewHolder> Holders => _holders;

        public IReadOnlyList<ItemDecoration> ItemDecorations => _decorations;

        public void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;

        public virtual Adapter GetAdapter() => _adapter;

        public virtual void SetAdapter(Adapter adapter)
        {
            if (_adapter == adapter)
            {
                return;
            }
            if (_adapter != null)
            {
                _adapter.Changed -= OnAdapterChanged;
                _adapter.OnDetachedFromRecyclerView(this);
            }
            _adapter = adapter;
            foreach (var holder in _holders)
            {
                holder.Reset();
            }
            _holders.Clear();
            RemoveAllViews();
            if (adapter != null)
            {
                adapter.Changed += OnAdapterChanged;
                adapter.OnAttachedToRecyclerView(this);
            }
            Relayout();
        }

        public virtual LayoutManager GetLayoutManager() => _layout;

        public virtual void SetLayoutManager(LayoutManager layout)
        {
            _layout = layout;
            if (layout != null)
            {
                layout.RecyclerView = this;
            }
            Relayout();
        }

        /// <summary>
        /// Decorations are only kept in the list; nothing here asks them for offsets or lets them
        /// draw, which the real RecyclerView does on its layout and draw passes.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor) => _decorations.Add(decor);

        public void AddOnScrollListener(OnScrollListener listener) => _scrollListeners.Add(listener);

        public void RemoveOnScrollListener(OnScrollListener listener) => _scrollListeners.Remove(listener);

        public void ClearOnScrollListeners() => _scrollListeners.Clear();

        public ViewHolder FindViewHolderForAdapterPosition(int position) => _holders.FirstOrDefault(h => h.AdapterPosition == position);

        public ViewHolder FindViewHolderForLayoutPosition(int position) => FindViewHolderForAdapterPosition(position);

        public ViewHolder GetChildViewHolder(View child) => _holders.FirstOrDefault(h => h.ItemView == child);

        public int GetChildAdapterPosition(View child) => GetChildViewHolder(child)?.AdapterPosition ?? NoPosition;

        public void ScrollToPosition(int position) => MoveWindow(position, null);

        public void SmoothScrollToPosition(int position) => MoveWindow(position, ScrollStateSettling);

        // For the device: a finger drag that brings the item at position into view.
        public void ScrollToItem(int position) => MoveWindow(position, ScrollStateDragging);

        void MoveWindow(int position, int? state)
        {
            if (_layout == null)
            {
                return;
            }
            var before = _layout.FirstVisible;
            _layout.ScrollTo(position);
            var delta = _layout.FirstVisible - before;
            if (state is int moving)
            {
                SetScrollState(moving);
            }
            foreach (var listener in _scrollListeners.ToList())
            {
                // dy here is the change in first visible position counted in items, and dx is
                // always 0; the real class reports the scroll distance in pixels.
                listener.OnScrolled(this, 0, delta);
            }
            // A settling or dragging scroll returns to idle within this same call, so a smooth
            // scroll ends at once instead of animating over later frames as in the real class.
            if (state != null)
            {
                SetScrollState(ScrollStateIdle);
            }
        }

        void SetScrollState(int state)
        {
            if (ScrollState == state)
            {
                return;
            }
            ScrollState = state;
            foreach (var listener in _scrollListeners.ToList())
            {
                listener.OnScrollStateChanged(this, state);
            }
        }

        void OnAdapterChanged(object sender, EventArgs e)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                Relayout();
                return;
            }
            if (_refreshPosted)
            {
                return;
            }
            _refreshPosted = true;
            Looper.MainLooper.Post(() =>
            {
                _refreshPosted = false;
                Relayout();
            });
        }

        // Rebuilds the children: one bound holder per adapter position.
        void Relayout()
        {
            var previous = _holders.ToList();
            _holders.Clear();
            RemoveAllViews();
            var adapter = _adapter;
            if (adapter == null || _layout == null)
            {
                foreach (var holder in previous)
                {
                    holder.Reset();
                }
                return;
            }
            var count = adapter.ItemCount;
            // Every position gets a created or reused holder and a child view, not only the
            // on-screen window; the real RecyclerView binds only what it lays out, plus its
            // caches, so here OnBindViewHolder also runs for items never shown.
            for (var position = 0; position < count; position++)
            {
                var type = adapter.GetItemViewType(position);
                var holder = previous.FirstOrDefault(h => h.ItemViewType == type);
                if (holder != null)
                {
                    previous.Remove(holder);
                }
                else
                {
                    holder = adapter.OnCreateViewHolder(this, type);
                    holder.ItemViewType = type;
                }
                holder.AdapterPosition = position;
                holder.ItemId = adapter.GetItemId(position);
                // The payload list is always empty, even after NotifyItemChanged with a payload,
                // which the real class passes on to this overload for a partial rebind.
                adapter.OnBindViewHolder(holder, position, new List<Java.Lang.Object>());
                (holder.ItemView.Parent as ViewGroup)?.RemoveView(holder.ItemView);
                AddView(holder.ItemView);
                _holders.Add(holder);
                adapter.OnViewAttachedToWindow(holder);
            }
            foreach (var holder in previous)
            {
                adapter.OnViewDetachedFromWindow(holder);
                adapter.OnViewRecycled(holder);
                holder.Reset();
            }
            _layout.OnLayoutChildren(new Recycler(), new State(count));
        }

        public abstract class Adapter : Java.Lang.Object
        {
            protected Adapter()
            {
            }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            internal event EventHandler Changed;

            public bool HasStableIds { get; set; }

            public abstract int ItemCount { get; }

            public virtual int GetItemViewType(int position) => 0;

            public virtual long GetItemId(int position) => -1;

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);

            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder)
            {
            }

            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder)
            {
            }

            public virtual void OnViewRecycled(Java.Lang.Object holder)
            {
            }

            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView)
            {
            }

            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView)
            {
            }

            public void NotifyDataSetChanged() => Changed?.Invoke(this, EventArgs.Empty);

            /// <summary>
            /// Each item or range notification falls back to a full NotifyDataSetChanged, so every
            /// holder is rebound; the real adapter passes the positions on, so only those items are
            /// rebound and animated.
            /// </summary>
            public void NotifyItemChanged(int position) => NotifyDataSetChanged();

            public void NotifyItemChanged(int position, Java.Lang.Object payload) => NotifyDataSetChanged();

            public void NotifyItemInserted(int position) => NotifyDataSetChanged();

            public void NotifyItemRemoved(int position) => NotifyDataSetChanged();

            public void NotifyItemMoved(int fromPosition, int toPosition) => NotifyDataSetChanged();

            public void NotifyItemRangeChanged(int positionStart, int itemCount) => NotifyDataSetChanged();

            public void NotifyItemRangeInserted(int positionStart, int itemCount) => NotifyDataSetChanged();

            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => NotifyDataSetChanged();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            }

            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public View ItemView { get; }

            public int AdapterPosition { get; internal set; } = NoPosition;

            public int LayoutPosition => AdapterPosition;

            public int BindingAdapterPosition => AdapterPosition;

            public int AbsoluteAdapterPosition => AdapterPosition;

            public int ItemViewType { get; internal set; }

            public long ItemId { get; internal set; } = -1;

            public bool IsRecyclable { get; set; } = true;

            internal void Reset() => AdapterPosition = NoPosition;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            // How many items the device's screen shows at once.
            public static int VisibleItemCount { get; set; } = 10;

            protected LayoutManager()
            {
            }

            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            internal RecyclerView RecyclerView { get; set; }

            internal int FirstVisible { get; private set; }

            public int ItemCount => RecyclerView?.GetAdapter()?.ItemCount ?? 0;

            // Views on screen.
            public int ChildCount => Math.Max(0, Math.Min(VisibleItemCount, ItemCount - FirstVisible));

            internal void ScrollTo(int position)
            {
                var first = FirstVisible;
                if (position < first)
                {
                    first = position;
                }
                else if (position >= first + VisibleItemCount)
                {
                    first = position - VisibleItemCount + 1;
                }
                FirstVisible = Math.Max(0, Math.Min(first, ItemCount - VisibleItemCount));
            }

            public virtual void OnLayoutChildren(Recycler recycler, State state)
            {
                FirstVisible = Math.Max(0, Math.Min(FirstVisible, ItemCount - VisibleItemCount));
            }
        }

        public sealed class Recycler : Java.Lang.Object
        {
        }

        public sealed class State : Java.Lang.Object
        {
            internal State(int itemCount)
            {
                ItemCount = itemCount;
            }

            public int ItemCount { get; }
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
            }

            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState)
            {
            }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Context = context;
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; }

        public int Orientation { get; set; }

        public bool ReverseLayout { get; set; }

        public int FindFirstVisibleItemPosition() => ItemCount == 0 ? RecyclerView.NoPosition : FirstVisible;

        /// <summary>
        /// This gives the same result as FindFirstVisibleItemPosition, since items are never partly
        /// visible here; the real method skips an item that is only partly on screen.
        /// </summary>
        public int FindFirstCompletelyVisibleItemPosition() => FindFirstVisibleItemPosition();

        public int FindLastVisibleItemPosition() => ItemCount == 0 ? RecyclerView.NoPosition : FirstVisible + ChildCount - 1;

        public int FindLastCompletelyVisibleItemPosition() => FindLastVisibleItemPosition();
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public DividerItemDecoration(Context context, int orientation)
        {
            Orientation = orientation;
        }

        public int Orientation { get; }
    }
}
