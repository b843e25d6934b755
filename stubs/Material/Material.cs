// Stand-in for Material Components (Xamarin.Google.Android.Material, not served for net10.0): the widgets and dialogs
// the app uses. BottomNavigationView's menu has no menu resource to read, so an item is made on its first lookup
// (as views are); the device taps one with SelectItem(itemId), which asks the listener and checks it (one checked
// item at a time). TabLayout.SetupWithViewPager makes one tab per page, each shown as a child view (a tap selects
// it and moves the pager). TextInputLayout.EditText is its first EditText child.
// Bottom sheets are dialogs (they show in Dialog.Showing); Snackbar.Shown keeps the snackbars shown.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.ViewPager.Widget;

namespace Google.Android.Material.BottomNavigation
{
    public class BottomNavigationView : FrameLayout
    {
        readonly NavigationMenu _menu;
        IOnNavigationItemSelectedListener _listener;

        public BottomNavigationView(Context context) : base(context)
        {
            _menu = new NavigationMenu(context);
        }

        public BottomNavigationView(Context context, IAttributeSet attrs) : this(context)
        {
        }

        protected BottomNavigationView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IMenu Menu => _menu;

        // The menu resource inflated (0 if none).
        public int MenuResource { get; private set; }

        /// <summary>
        /// With nothing checked this gives 0. The real view checks the first menu item when its
        /// menu is inflated, so it always has a selected id.
        /// </summary>
        public int SelectedItemId => _menu.Items.FirstOrDefault(i => i.IsChecked)?.ItemId ?? 0;

        /// <summary>
        /// No resource is read: the id is recorded and every item is removed. The real view adds
        /// all items of the menu resource and checks the first one.
        /// </summary>
        public void InflateMenu(int resId)
        {
            MenuResource = resId;
            _menu.Clear();
        }

        public void SetOnNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener) => _listener = listener;

        // For the device: a tap on the item; it becomes the checked one unless the listener refuses it.
        public bool SelectItem(int itemId)
        {
            var item = _menu.FindItem(itemId);
            if (_listener != null && !_listener.OnNavigationItemSelected(item))
            {
                return false;
            }
            item.SetChecked(true);
            return true;
        }

        public interface IOnNavigationItemSelectedListener : IJavaObject
        {
            bool OnNavigationItemSelected(IMenuItem item);
        }

        sealed class NavigationMenu : Java.Lang.Object, IMenu
        {
            readonly Context _context;

            public NavigationMenu(Context context)
            {
                _context = context;
            }

            public List<NavigationItem> Items { get; } = new List<NavigationItem>();

            /// <summary>
            /// Android's Menu.findItem gives null for an unknown id. Here an unknown id instead
            /// adds and returns a new item.
            /// </summary>
            public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id) ?? (IMenuItem)Add(0, id, Items.Count, Title(id));

            string Title(int id)
            {
                try
                {
                    return _context?.Resources.GetResourceEntryName(id);
                }
                catch (global::Android.Content.Res.Resources.NotFoundException)
                {
                    return id.ToString();
                }
            }

            public IMenuItem GetItem(int index) => Items[index];

            public int Size() => Items.Count;

            /// <summary>
            /// The order argument is ignored, so items stay in the order they were added. A real
            /// menu sorts its items by order.
            /// </summary>
            public IMenuItem Add(int groupId, int itemId, int order, string title)
            {
                var item = new NavigationItem(this, groupId, itemId, title);
                Items.Add(item);
                return item;
            }

            public void RemoveItem(int id) => Items.RemoveAll(i => i.ItemId == id);

            public void Clear() => Items.Clear();
        }

        sealed class NavigationItem : Java.Lang.Object, IMenuItem
        {
            readonly NavigationMenu _menu;

            public NavigationItem(NavigationMenu menu, int groupId, int itemId, string title)
            {
                _menu = menu;
                GroupId = groupId;
                ItemId = itemId;
                TitleFormatted = title;
            }

            public int ItemId { get; }
            public int GroupId { get; }
            public bool IsChecked { get; private set; }
            public bool IsVisible { get; private set; } = true;
            public bool IsEnabled { get; private set; } = true;
            public string TitleFormatted { get; private set; }

            public IMenuItem SetChecked(bool @checked)
            {
                if (@checked)
                {
                    foreach (var other in _menu.Items)
                    {
                        other.IsChecked = false;
                    }
                }
                IsChecked = @checked;
                return this;
            }

            public IMenuItem SetVisible(bool visible)
            {
                IsVisible = visible;
                return this;
            }

            public IMenuItem SetEnabled(bool enabled)
            {
                IsEnabled = enabled;
                return this;
            }

            public IMenuItem SetTitle(string title)
            {
                TitleFormatted = title;
                return this;
            }

            /// <summary>
            /// The icon resource is ignored. The real item stores it and shows it.
            /// </summary>
            public IMenuItem SetIcon(int iconRes) => this;

            public override string ToString() => TitleFormatted;
        }
    }
}

namespace Google.Android.Material.BottomSheet
{
    public class BottomSheetDialog : AppCompatDialog
    {
        public BottomSheetDialog(Context context) : base(context)
        {
        }

        public BottomSheetDialog(Context context, int theme) : base(context, theme)
        {
        }
    }

    public class BottomSheetDialogFragment : AppCompatDialogFragment
    {
        public BottomSheetDialogFragment()
        {
        }

        protected BottomSheetDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new BottomSheetDialog(RequireContext(), Theme);
    }
}

namespace Google.Android.Material.Button
{
    public class MaterialButton : global::Android.Widget.Button
    {
        public MaterialButton(Context context) : base(context)
        {
        }

        public MaterialButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Google.Android.Material.Dialog
{
    public class MaterialAlertDialogBuilder : global::Android.App.AlertDialog.Builder
    {
        public MaterialAlertDialogBuilder(Context context) : base(context)
        {
        }
    }
}

namespace Google.Android.Material.Snackbar
{
    public sealed class Snackbar : Java.Lang.Object
    {
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        static readonly List<Snackbar> _shown = new List<Snackbar>();

        Snackbar(View view, string text, int duration)
        {
            View = view;
            Text = text;
            Duration = duration;
        }

        // Every snackbar shown, oldest first.
        public static IReadOnlyList<Snackbar> Shown
        {
            get
            {
                lock (_shown)
                {
                    return _shown.ToList();
                }
            }
        }

        public View View { get; }
        public string Text { get; }
        public int Duration { get; }

        /// <summary>
        /// No parent check is made. The real Snackbar.Make throws IllegalArgumentException when the
        /// view has no suitable parent to show in.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text, duration);

        /// <summary>
        /// The snackbar is only recorded and is never dismissed, whatever its duration. The real
        /// one queues behind any snackbar on screen, shows for its duration, then hides.
        /// </summary>
        public void Show()
        {
            lock (_shown)
            {
                _shown.Add(this);
            }
        }

        public override string ToString() => Text;
    }
}

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context)
        {
        }

        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected FloatingActionButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace Google.Android.Material.Tabs
{
    public class TabLayout : HorizontalScrollView
    {
        readonly List<Tab> _tabs = new List<Tab>();
        readonly LinearLayout _strip;
        ViewPager _pager;

        public TabLayout(Context context) : base(context)
        {
            _strip = new LinearLayout(context);
            AddView(_strip);
        }

        public TabLayout(Context context, IAttributeSet attrs) : this(context)
        {
        }

        protected TabLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int TabCount => _tabs.Count;

        public int SelectedTabPosition => _tabs.FindIndex(t => t.IsSelected);

        public event EventHandler<TabSelectedEventArgs> TabSelected;

        public Tab GetTabAt(int index) => index >= 0 && index < _tabs.Count ? _tabs[index] : null;

        public Tab NewTab() => new Tab(this);

        public void AddTab(Tab tab)
        {
            tab.Position = _tabs.Count;
            _tabs.Add(tab);
            _strip.AddView(tab.View);
            if (_tabs.Count == 1)
            {
                tab.IsSelected = true;
            }
        }

        public void RemoveAllTabs()
        {
            _tabs.Clear();
            _strip.RemoveAllViews();
        }

        public void SetupWithViewPager(ViewPager viewPager)
        {
            if (_pager != null)
            {
                _pager.PageSelected -= OnPageSelected;
                _pager.AdapterChanged -= OnPagesChanged;
            }
            _pager = viewPager;
            if (viewPager != null)
            {
                viewPager.PageSelected += OnPageSelected;
                viewPager.AdapterChanged += OnPagesChanged;
            }
            OnPagesChanged(this, EventArgs.Empty);
        }

        void OnPagesChanged(object sender, EventArgs e)
        {
            RemoveAllTabs();
            var adapter = _pager?.Adapter;
            if (adapter == null)
            {
                return;
            }
            for (var i = 0; i < adapter.Count; i++)
            {
                AddTab(NewTab().SetText(adapter.GetPageTitleFormatted(i)?.ToString()));
            }
            Mark(_pager.CurrentItem);
        }

        void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e) => Mark(e.Position);

        void Mark(int position)
        {
            foreach (var tab in _tabs)
            {
                tab.IsSelected = tab.Position == position;
            }
        }

        /// <summary>
        /// TabSelected fires even when the tab was already selected. The real TabLayout reports
        /// that case as a reselection (TabReselected) instead.
        /// </summary>
        internal void Select(Tab tab)
        {
            Mark(tab.Position);
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
            if (_pager != null)
            {
                _pager.CurrentItem = tab.Position;
            }
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab)
            {
                Tab = tab;
            }

            public Tab Tab { get; }
        }

        public class Tab : Java.Lang.Object
        {
            readonly TabLayout _parent;

            internal Tab(TabLayout parent)
            {
                _parent = parent;
                View = new TabView(parent.Context, this);
            }

            public int Position { get; internal set; }

            public bool IsSelected
            {
                get => View.Selected;
                internal set => View.Selected = value;
            }

            public string Text { get; private set; }

            public View CustomView { get; private set; }

            // The tab's view in the strip (holds the text, or the custom view).
            public TabView View { get; }

            public Tab SetText(string text)
            {
                Text = text;
                View.Label.Text = text;
                return this;
            }

            public Tab SetCustomView(View view)
            {
                CustomView = view;
                View.RemoveAllViews();
                if (view != null)
                {
                    (view.Parent as ViewGroup)?.RemoveView(view);
                    View.AddView(view);
                }
                else
                {
                    View.AddView(View.Label);
                }
                return this;
            }

            public void Select() => _parent.Select(this);

            public override string ToString() => Text;
        }

        public class TabView : LinearLayout
        {
            readonly Tab _tab;

            internal TabView(Context context, Tab tab) : base(context)
            {
                _tab = tab;
                Label = new TextView(context);
                AddView(Label);
            }

            internal TextView Label { get; }

            public Tab Tab => _tab;

            public override bool PerformClick()
            {
                _tab.Select();
                base.PerformClick();
                return true;
            }
        }
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context)
        {
        }

        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected TextInputLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The hint is only stored here. The real layout shows it as the floating label over its
        /// EditText.
        /// </summary>
        public string Hint { get; set; }

        public EditText EditText => ViewLookup.All(this).OfType<EditText>().FirstOrDefault();
    }

    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context)
        {
        }

        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected TextInputEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
