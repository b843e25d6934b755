/*
 * MvvmCross recycler adapter for a list that keeps at most one row expanded. It creates
 * CustomViewHolder rows. On each bind it hooks up click handlers and asks the holder to sync its
 * expanded state. SelectedItem is the adapter position of the expanded row, and holders read and
 * write it directly.
 */
using System.Collections.Specialized;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.DroidX.RecyclerView.Model;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ZentaTo.Customer.Droid.CustomControls.Expandable
{
    [MvvmCross.Preserve(AllMembers = true)]
    public class CustomRecyclerAdapter : MvxRecyclerAdapter
    {
        private readonly MvxRecyclerView _recyclerView;
        /// <summary>
        /// Shared with CustomViewHolder: -1 means no row is open. It starts at 0, so the first row
        /// shows expanded at first display.
        /// </summary>
        public int SelectedItem;


        public CustomRecyclerAdapter(MvxRecyclerView recyclerView)
        {
            _recyclerView = recyclerView;
        }


        public CustomRecyclerAdapter(IMvxAndroidBindingContext bindingContext, MvxRecyclerView recyclerView) : base(bindingContext)
        {
            _recyclerView = recyclerView;
        }

        public CustomRecyclerAdapter(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = GetItem(position);
            var vh = (CustomViewHolder)holder;
            vh.DataContext = item;
            // Removing the handlers before adding them stops a recycled holder from collecting
            // duplicates, which would run the command once per extra subscription.
            vh.Click -= OnItemViewClick;
            vh.LongClick -= OnItemViewLongClick;
            vh.Click += OnItemViewClick;
            vh.LongClick += OnItemViewLongClick;
            // Raised before Bind, so subscribers see the holder already carrying its new
            // DataContext.
            OnMvxViewHolderBound(new MvxViewHolderBoundEventArgs(position, item, holder));
            ((CustomViewHolder)holder).Bind();
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            IMvxAndroidBindingContext bindingContext = new MvxAndroidBindingContext(((View)parent).Context, BindingContext.LayoutInflaterHolder);
            // Each holder gets the recycler so its click handler can find and collapse the row
            // that was open before.
            var vh = new CustomViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext, this, _recyclerView) { Id = viewType };

            return vh;
        }

        protected override void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // NewStartingIndex is 1 when items are inserted at the second position, for example
            // when appending to a one-item list; selection then returns to the first row. A Reset
            // reports -1 and leaves it unchanged.
            if (e.NewStartingIndex == 1)
            {
                SelectedItem = 0;
            }
            base.OnItemsSourceCollectionChanged(sender, e);
        }
    }
}
