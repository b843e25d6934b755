// Stand-in for MvvmCross.DroidX (not served by any registry): the recycler view bound to a list (adapter, view
// holders bound to their item, item templates and template selectors, item click commands), the swipe-refresh layout
// running a command, and the Material bottom sheet dialog fragment bound to a view model.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MvvmCross.DroidX.RecyclerView.Model;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;

namespace MvvmCross.DroidX
{
    /// <summary>A swipe-refresh layout whose pull runs RefreshCommand (when it can execute).</summary>
    public class MvxSwipeRefreshLayout : SwipeRefreshLayout
    {
        public MvxSwipeRefreshLayout(Context context) : this(context, null)
        {
        }

        public MvxSwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) => Refresh += OnRefresh;

        protected MvxSwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) => Refresh += OnRefresh;

        public ICommand RefreshCommand { get; set; }

        private void OnRefresh(object sender, EventArgs e)
        {
            var command = RefreshCommand;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }
    }
}

namespace MvvmCross.DroidX.RecyclerView.Model
{
    public class MvxViewHolderBoundEventArgs
    {
        public MvxViewHolderBoundEventArgs(int itemPosition, object dataContext, AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder)
        {
            ItemPosition = itemPosition;
            DataContext = dataContext;
            Holder = holder;
        }

        public int ItemPosition { get; }
        public object DataContext { get; }
        public AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder Holder { get; }
    }
}

namespace MvvmCross.DroidX.RecyclerView.ItemTemplates
{
    public interface IMvxTemplateSelector
    {
        int ItemTemplateId { get; set; }
        int GetItemViewType(object forItemObject);
        int GetItemLayoutId(int fromViewType);
    }

    /// <summary>One template for every item.</summary>
    public class MvxDefaultTemplateSelector : IMvxTemplateSelector
    {
        public MvxDefaultTemplateSelector(int itemTemplateId) => ItemTemplateId = itemTemplateId;

        public int ItemTemplateId { get; set; }
        public int GetItemViewType(object forItemObject) => 0;
        public int GetItemLayoutId(int fromViewType) => ItemTemplateId;
    }

    /// <summary>A view type per item (SelectItemViewType), and a layout per view type (GetItemLayoutId).</summary>
    public abstract class MvxTemplateSelector<TItem> : IMvxTemplateSelector
    {
        public int ItemTemplateId { get; set; }

        public int GetItemViewType(object forItemObject) => SelectItemViewType((TItem)forItemObject);

        public abstract int GetItemLayoutId(int fromViewType);

        protected abstract int SelectItemViewType(TItem forItemObject);
    }
}

namespace MvvmCross.DroidX.RecyclerView
{
    /// <summary>
    /// In this stub the layout manager adds nothing to LinearLayoutManager, unlike MvvmCross's
    /// MvxGuardedLinearLayoutManager, which catches the index-out-of-bounds error RecyclerView can
    /// throw while laying out children after its adapter data changed.
    /// </summary>
    public class MvxGuardedLinearLayoutManager : LinearLayoutManager
    {
        public MvxGuardedLinearLayoutManager(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// A view holder bound to its item: DataContext is its binding context's data context (so bindings made on the
    /// item view follow the item); a tap / long tap on the item view raises Click / LongClick.
    /// </summary>
    public class MvxRecyclerViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder, IMvxBindingContextOwner
    {
        public MvxRecyclerViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView)
        {
            BindingContext = context;
            itemView.Click += OnItemViewClick;
            itemView.LongClick += OnItemViewLongClick;
        }

        public MvxRecyclerViewHolder(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
        {
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext?.DataContext;
            set
            {
                if (BindingContext != null)
                    BindingContext.DataContext = value;
            }
        }

        public int Id { get; set; }

        public event EventHandler<EventArgs> Click;
        public event EventHandler<EventArgs> LongClick;

        private void OnItemViewClick(object sender, EventArgs e) => Click?.Invoke(this, EventArgs.Empty);

        private void OnItemViewLongClick(object sender, View.LongClickEventArgs e)
        {
            e.Handled = LongClick != null;
            LongClick?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Shows ItemsSource: a holder per item, its view the item template (ItemTemplateSelector) inflated with its own
    /// binding context, bound to the item. Collection changes notify the recycler view (on the UI looper); a tap runs
    /// ItemClick (long tap ItemLongClick) with the item.
    /// </summary>
    public class MvxRecyclerAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        private IEnumerable _itemsSource;
        private IMvxTemplateSelector _itemTemplateSelector = new MvxDefaultTemplateSelector(0);

        public MvxRecyclerAdapter() : this((IMvxAndroidBindingContext)null)
        {
        }

        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext) =>
            BindingContext = bindingContext ?? new MvxAndroidBindingContext(null, null);

        public MvxRecyclerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) =>
            BindingContext = new MvxAndroidBindingContext(null, null);

        public IMvxAndroidBindingContext BindingContext { get; }

        public ICommand ItemClick { get; set; }
        public ICommand ItemLongClick { get; set; }

        public event Action<MvxViewHolderBoundEventArgs> MvxViewHolderBound;

        public IMvxTemplateSelector ItemTemplateSelector
        {
            get => _itemTemplateSelector;
            set
            {
                if (ReferenceEquals(_itemTemplateSelector, value))
                    return;
                _itemTemplateSelector = value;
                if (_itemsSource != null)
                    NotifyDataSetChanged();
            }
        }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (ReferenceEquals(_itemsSource, value))
                    return;
                if (_itemsSource is INotifyCollectionChanged oldObservable)
                    oldObservable.CollectionChanged -= OnItemsSourceCollectionChanged;
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged observable)
                    observable.CollectionChanged += OnItemsSourceCollectionChanged;
                NotifyDataSetChanged();
            }
        }

        public override int ItemCount => _itemsSource?.Cast<object>().Count() ?? 0;

        public virtual object GetItem(int viewPosition) => _itemsSource?.Cast<object>().ElementAtOrDefault(viewPosition);

        public override int GetItemViewType(int position) => ItemTemplateSelector.GetItemViewType(GetItem(position));

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            return new MvxRecyclerViewHolder(InflateViewForHolder(parent, viewType, itemBindingContext), itemBindingContext) { Id = viewType };
        }

        protected virtual View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext) =>
            bindingContext.BindingInflate(ItemTemplateSelector.GetItemLayoutId(viewType), parent, false);

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            var dataContext = GetItem(position);
            if (holder is MvxRecyclerViewHolder viewHolder)
            {
                viewHolder.DataContext = dataContext;
                viewHolder.Click -= OnItemViewClick;
                viewHolder.LongClick -= OnItemViewLongClick;
                viewHolder.Click += OnItemViewClick;
                viewHolder.LongClick += OnItemViewLongClick;
            }
            OnMvxViewHolderBound(new MvxViewHolderBoundEventArgs(position, dataContext, holder));
        }

        protected virtual void OnMvxViewHolderBound(MvxViewHolderBoundEventArgs obj) => MvxViewHolderBound?.Invoke(obj);

        protected virtual void OnItemViewClick(object sender, EventArgs e) => Execute(ItemClick, (sender as MvxRecyclerViewHolder)?.DataContext);

        protected virtual void OnItemViewLongClick(object sender, EventArgs e) => Execute(ItemLongClick, (sender as MvxRecyclerViewHolder)?.DataContext);

        private static void Execute(ICommand command, object item)
        {
            if (command != null && item != null && command.CanExecute(item))
                command.Execute(item);
        }

        /// <summary>
        /// Every collection change here refreshes the whole list with NotifyDataSetChanged,
        /// whatever the change's Action, unlike MvvmCross's MvxRecyclerAdapter, which turns adds,
        /// removes, moves and replaces into the matching NotifyItemRange calls.
        /// </summary>
        protected virtual void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Looper.MainLooper.IsCurrentThread)
                NotifyDataSetChanged();
            else
                Looper.MainLooper.Post(NotifyDataSetChanged);
        }
    }

    /// <summary>
    /// A recycler view whose adapter is an MvxRecyclerAdapter (a plain one unless the app sets its own; the list
    /// settings move to a new adapter). ItemsSource, ItemTemplateId, ItemClick and ItemLongClick go to the adapter.
    /// </summary>
    public class MvxRecyclerView : AndroidX.RecyclerView.Widget.RecyclerView
    {
        public MvxRecyclerView(Context context) : this(context, null)
        {
        }

        public MvxRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetLayoutManager(new MvxGuardedLinearLayoutManager(context));
            Adapter = new MvxRecyclerAdapter(new MvxAndroidBindingContext(context, new MvxSimpleLayoutInflaterHolder(LayoutInflater.From(context))));
            var templateId = MvxBindingAttribute.ReadItemTemplateId(attrs);
            // MvxTemplateSelector: the selector class ("Type, Assembly") that picks each item's layout, the
            // item template being its default.
            if (attrs?.GetAttributeValue(MvxBindingAttribute.ResAuto, "MvxTemplateSelector") is string selector)
            {
                ItemTemplateSelector = (IMvxTemplateSelector)Activator.CreateInstance(Type.GetType(selector, true));
                if (templateId != 0)
                    ItemTemplateSelector.ItemTemplateId = templateId;
            }
            else if (templateId != 0)
                ItemTemplateId = templateId;
        }

        protected MvxRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new MvxRecyclerAdapter Adapter
        {
            get => GetAdapter() as MvxRecyclerAdapter;
            set
            {
                var existing = Adapter;
                if (ReferenceEquals(existing, value))
                    return;
                if (existing != null && value != null)
                {
                    value.ItemTemplateSelector = existing.ItemTemplateSelector;
                    value.ItemClick ??= existing.ItemClick;
                    value.ItemLongClick ??= existing.ItemLongClick;
                    var items = existing.ItemsSource;
                    existing.ItemsSource = null;
                    value.ItemsSource ??= items;
                }
                SetAdapter(value);
            }
        }

        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public int ItemTemplateId
        {
            get => Adapter?.ItemTemplateSelector?.ItemTemplateId ?? 0;
            set => Adapter.ItemTemplateSelector = new MvxDefaultTemplateSelector(value);
        }

        public IMvxTemplateSelector ItemTemplateSelector
        {
            get => Adapter?.ItemTemplateSelector;
            set => Adapter.ItemTemplateSelector = value;
        }

        public ICommand ItemClick
        {
            get => Adapter?.ItemClick;
            set => Adapter.ItemClick = value;
        }

        public ICommand ItemLongClick
        {
            get => Adapter?.ItemLongClick;
            set => Adapter.ItemLongClick = value;
        }
    }
}

namespace MvvmCross.DroidX.Material
{
    /// <summary>A Material bottom sheet bound to a view model, with the fragment lifecycle of MvxFragment.</summary>
    public class MvxBottomSheetDialogFragment : Google.Android.Material.BottomSheet.BottomSheetDialogFragment, IMvxFragmentView, IMvxLayoutInflaterHolder
    {
        private LayoutInflater _inflater;

        public MvxBottomSheetDialogFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        protected MvxBottomSheetDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public LayoutInflater LayoutInflater => _inflater ?? Activity?.LayoutInflater;

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public virtual IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set => DataContext = value;
        }

        public void LoadViewModelFrom(MvxViewModelRequest request, IMvxBundle savedState = null) =>
            MvxFragmentViewHelper.LoadViewModelFrom(this, request, savedState);

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _inflater = inflater;
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        public override void OnStop()
        {
            base.OnStop();
            ViewModel?.ViewDisappeared();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext?.ClearAllBindings();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy(IsRemoving || Activity == null || Activity.IsFinishing);
        }
    }

    public class MvxBottomSheetDialogFragment<TViewModel> : MvxBottomSheetDialogFragment where TViewModel : class, IMvxViewModel
    {
        public MvxBottomSheetDialogFragment()
        {
        }

        protected MvxBottomSheetDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        public MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>() where TTarget : class, IMvxBindingContextOwner =>
            new MvxFluentBindingDescriptionSet<TTarget, TSource>((TTarget)(object)this);
    }
}
