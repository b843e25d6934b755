/*
 * Row holder that expands and collapses its ExpandableLayout while keeping only one row open
 * through the adapter's SelectedItem. A tap on the header collapses the row recorded in
 * SelectedItem if it is on screen. It then either clears the selection, when the open row itself
 * was tapped, or expands this row and records its position. Bind restores the state without
 * animation when a holder is reused, and an expansion update with state 2 scrolls the list to this
 * row.
 */
using System;
using Android.Runtime;
using Android.Views;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System.Windows.Input;

namespace ZentaTo.Customer.Droid.CustomControls.Expandable
{
    [MvvmCross.Preserve(AllMembers = true)]
    public class CustomViewHolder : MvxRecyclerViewHolder, View.IOnClickListener, IOnExpansionUpdateListener
    {
        private CustomRecyclerAdapter _adapter;
        private MvxRecyclerView _recycler;
        public ExpandableLayout ExpandableLayout { get; set; }

        public ConstraintLayout ExpandLy { get; set; }

        public CustomViewHolder(View itemView, IMvxAndroidBindingContext context, CustomRecyclerAdapter adapter, MvxRecyclerView recycler) : base(itemView, context)
        {
            ExpandableLayout = itemView.FindViewById<ExpandableLayout>(Resource.Id.expandable_layout);
            ExpandableLayout.Interpolator = new Android.Views.Animations.OvershootInterpolator();
            ExpandableLayout.SetOnExpansionUpdateListener(this);

            ExpandLy = itemView.FindViewById<ConstraintLayout>(Resource.Id.props_con_ly);
            ExpandLy.SetOnClickListener(this);
            // A tap on the expandable body runs the adapter's ItemClick with this row's data. The
            // lambda reads _adapter only at tap time, so it works even though _adapter is assigned
            // below.
            ExpandableLayout.Click += (object sender, EventArgs ev) =>
            {
                ICommand command = _adapter.ItemClick;
                if (command != null && DataContext != null && command.CanExecute(DataContext))
                {
                    command.Execute(DataContext);
                }
            };
            _adapter = adapter;
            _recycler = recycler;
        }

        public CustomViewHolder(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
        {
        }

        public void Bind()
        {
            // Position is compared on every bind, so a recycled holder shows collapsed unless it
            // sits at SelectedItem; the change is not animated so rows do not visibly jump while
            // scrolling.
            var position = AdapterPosition;
            var selected = position == _adapter.SelectedItem;
            ExpandLy.Selected = selected;
            ExpandableLayout.SetExpanded(selected, false);
        }

        public void OnClick(View v)
        {
            // Null when SelectedItem is -1 or that row is off screen; an off-screen row is then
            // collapsed by Bind when it comes back into view.
            var holder = (CustomViewHolder)_recycler.FindViewHolderForAdapterPosition(_adapter.SelectedItem);
            if (holder != null)
            {
                holder.ExpandLy.Selected = false;
                holder.ExpandableLayout.Collapse(true);
            }
            var pos = AdapterPosition;
            // Example: with SelectedItem 3, tapping row 3 collapses it above and leaves -1, while
            // tapping row 5 collapses row 3, expands row 5 and stores 5.
            if (pos == _adapter.SelectedItem)
            {
                _adapter.SelectedItem = -1;
            }
            else
            {
                ExpandLy.Selected = true;
                ExpandableLayout.Expand(true);
                _adapter.SelectedItem = pos;
            }
        }

        public void OnExpansionUpdate(float expansionFraction, int state)
        {
            try
            {
                // Only state value 2 triggers the scroll to this row's position; any exception
                // thrown by the scroll is caught and dropped.
                if (state == 2)
                {
                    _recycler.SmoothScrollToPosition(AdapterPosition);
                }
            }
            catch (Exception) { }
        }
    }
}
