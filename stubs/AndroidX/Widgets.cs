// Stand-in for AndroidX ConstraintLayout, SwipeRefreshLayout and ViewPager (Xamarin.AndroidX.*, not served for
// net10.0). ConstraintLayout is a plain container with its own layout params. SwipeRefreshLayout keeps Refreshing and
// raises Refresh when the device pulls it (PullToRefresh). ViewPager instantiates every page of its adapter when the
// adapter is set (pages in order), and changing CurrentItem raises PageSelected and the page-change listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context)
        {
        }

        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ConstraintLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override ViewGroup.LayoutParams MakeDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        /// <summary>
        /// These params hold only width, height and margins; the constraint attributes of the real
        /// ConstraintLayout.LayoutParams are absent, so children are not positioned by constraints.
        /// </summary>
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }
        }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual bool Refreshing { get; set; }

        public event EventHandler Refresh;

        // For the device: the user pulls the list down (shows the spinner and raises Refresh, unless disabled).
        public bool PullToRefresh()
        {
            if (!Enabled || Refreshing)
            {
                return false;
            }
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        protected PagerAdapter()
        {
        }

        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal event EventHandler Changed;

        public abstract int Count { get; }

        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) =>
            throw new Java.Lang.IllegalStateException("Required method instantiateItem was not overridden");

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) =>
            throw new Java.Lang.IllegalStateException("Required method destroyItem was not overridden");

        public virtual void StartUpdate(ViewGroup container)
        {
        }

        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        public void NotifyDataSetChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    public class ViewPager : ViewGroup
    {
        PagerAdapter _adapter;
        readonly List<Java.Lang.Object> _pages = new List<Java.Lang.Object>();
        readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();
        int _current;

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public event EventHandler AdapterChanged;

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    _adapter.Changed -= OnAdapterChanged;
                    DestroyPages();
                }
                _adapter = value;
                _current = 0;
                if (value != null)
                {
                    value.Changed += OnAdapterChanged;
                    Populate();
                }
                AdapterChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int CurrentItem
        {
            get => _current;
            set => SetCurrentItem(value, true);
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);

        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Remove(listener);

        /// <summary>
        /// smoothScroll is ignored and OnPageScrollStateChanged is never called; the real ViewPager
        /// animates and reports the dragging, settling and idle states.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            var count = _adapter?.Count ?? 0;
            if (count == 0)
            {
                return;
            }
            item = Math.Max(0, Math.Min(item, count - 1));
            if (item == _current)
            {
                return;
            }
            _current = item;
            _adapter.SetPrimaryItem(this, item, _pages.ElementAtOrDefault(item));
            foreach (var listener in _listeners.ToList())
            {
                listener.OnPageScrolled(item, 0f, 0);
                listener.OnPageSelected(item);
            }
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        void OnAdapterChanged(object sender, EventArgs e)
        {
            // Every page is destroyed and instantiated again; the real ViewPager asks the
            // adapter's GetItemPosition so it can keep pages that did not change.
            DestroyPages();
            _current = Math.Max(0, Math.Min(_current, (_adapter?.Count ?? 1) - 1));
            Populate();
            AdapterChanged?.Invoke(this, EventArgs.Empty);
        }

        void Populate()
        {
            _adapter.StartUpdate(this);
            // All pages are instantiated up front; the real ViewPager keeps only the current page
            // and its neighbours within the offscreen page limit.
            for (var position = 0; position < _adapter.Count; position++)
            {
                _pages.Add(_adapter.InstantiateItem(this, position));
            }
            if (_pages.Count > 0)
            {
                _adapter.SetPrimaryItem(this, _current, _pages[_current]);
            }
            _adapter.FinishUpdate(this);
        }

        void DestroyPages()
        {
            _adapter.StartUpdate(this);
            for (var position = _pages.Count - 1; position >= 0; position--)
            {
                _adapter.DestroyItem(this, position, _pages[position]);
            }
            _pages.Clear();
            _adapter.FinishUpdate(this);
        }

        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }
}
