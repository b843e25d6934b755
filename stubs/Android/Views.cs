// Stand-in for Mono.Android (not served by any registry; no Android runtime here): Android.Views (+ Animations,
// InputMethods), Android.Animation and Android.Resource — the members the project calls. Views keep what is set on
// them and raise their events; LayoutInflater builds view trees from the app's layout files (Apk), and
// FindViewById finds a view in the tree (null when absent).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;
using Android.Widget;

namespace Android
{
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Content = 16908290;
            public const int Home = 16908332;
            public const int Text1 = 16908308;
            public const int Text2 = 16908309;
            public const int Empty = 16908292;
            public const int List = 16908298;
        }

        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public sealed class Attribute
        {
            public const int SelectableItemBackground = 16843534;
        }
    }
}

namespace Android.Views
{
    public interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }
    }

    public interface IViewManager : IJavaObject
    {
        void AddView(View view, ViewGroup.LayoutParams @params);
        void RemoveView(View view);
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Center = 17,
        CenterHorizontal = 1,
        CenterVertical = 16,
        Left = 3,
        Right = 5,
        Top = 48,
        Bottom = 80,
        Start = 8388611,
        End = 8388613,
        FillHorizontal = 7,
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648,
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        StateAlwaysVisible = 5,
        AdjustResize = 16,
        AdjustPan = 32,
        AdjustNothing = 48,
    }

    [Flags]
    public enum StatusBarVisibility
    {
        Visible = 0,
        Hidden = 1,
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LowProfile = 1,
        HideNavigation = 2,
        Fullscreen = 4,
        LayoutStable = 256,
        LayoutHideNavigation = 512,
        LayoutFullscreen = 1024,
        Immersive = 2048,
        ImmersiveSticky = 4096,
        LightStatusBar = 8192,
    }

    public enum WindowFeatures
    {
        OptionsPanel = 0,
        NoTitle = 1,
        ActionBar = 8,
        ContentTransitions = 12,
        ActivityTransitions = 13,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 0x2,
        NotFocusable = 0x8,
        NotTouchable = 0x10,
        KeepScreenOn = 0x80,
        LayoutNoLimits = 0x200,
        Fullscreen = 0x400,
        Secure = 0x2000,
        TranslucentStatus = 0x4000000,
        TranslucentNavigation = 0x8000000,
        DrawsSystemBarBackgrounds = int.MinValue,
    }

    public enum Keycode
    {
        Unknown = 0,
        Home = 3,
        Back = 4,
        Num0 = 7,
        Num1 = 8,
        Num2 = 9,
        Num3 = 10,
        Num4 = 11,
        Num5 = 12,
        Num6 = 13,
        Num7 = 14,
        Num8 = 15,
        Num9 = 16,
        DpadUp = 19,
        DpadDown = 20,
        Tab = 61,
        Space = 62,
        Enter = 66,
        Del = 67,
        Menu = 82,
        Search = 84,
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
        Multiple = 2,
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        /// <summary>
        /// Always 0 in this stub, where Android counts auto-repeated key presses.
        /// </summary>
        public int RepeatCount => 0;
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action, float x = 0, float y = 0)
        {
            Action = action;
            RawX = x;
            RawY = y;
        }

        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action;
        public float RawX { get; }
        public float RawY { get; }

        /// <summary>
        /// Returns the raw screen coordinate in this stub. Android's getX and getY are relative to
        /// the view that receives the event.
        /// </summary>
        public float GetX() => RawX;

        public float GetY() => RawY;
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        int GroupId { get; }
        bool IsChecked { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        string TitleFormatted { get; }
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetTitle(string title);
        IMenuItem SetIcon(int iconRes);
    }

    public interface IMenu : IJavaObject
    {
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        IMenuItem Add(int groupId, int itemId, int order, string title);
        void RemoveItem(int id);
        void Clear();
    }

    public class MenuInflater : Java.Lang.Object
    {
        /// <summary>
        /// Adds no items in this stub, unlike Android, which fills the menu from the menu resource.
        /// </summary>
        public void Inflate(int menuRes, IMenu menu)
        {
        }
    }

    public interface IWindowManager : IViewManager
    {
        Display DefaultDisplay { get; }
    }

    public sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public static readonly WindowManagerImpl Default = new WindowManagerImpl();

        public Display DefaultDisplay { get; } = new Display();

        /// <summary>
        /// Neither adds nor removes anything in this stub. Android shows or removes the view as a
        /// separate window.
        /// </summary>
        public void AddView(View view, ViewGroup.LayoutParams @params)
        {
        }

        public void RemoveView(View view)
        {
        }
    }

    public class Display : Java.Lang.Object
    {
        public void GetMetrics(DisplayMetrics outMetrics)
        {
            var metrics = Android.App.Application.Instance.Resources.DisplayMetrics;
            outMetrics.WidthPixels = metrics.WidthPixels;
            outMetrics.HeightPixels = metrics.HeightPixels;
            outMetrics.Density = metrics.Density;
            outMetrics.DensityDpi = metrics.DensityDpi;
            outMetrics.ScaledDensity = metrics.ScaledDensity;
            outMetrics.Xdpi = metrics.Xdpi;
            outMetrics.Ydpi = metrics.Ydpi;
        }

        /// <summary>
        /// Same as GetMetrics in this stub, where Android also counts the area taken by the system
        /// bars.
        /// </summary>
        public void GetRealMetrics(DisplayMetrics outMetrics) => GetMetrics(outMetrics);

        public void GetSize(Point outSize)
        {
            var metrics = Android.App.Application.Instance.Resources.DisplayMetrics;
            outSize.X = metrics.WidthPixels;
            outSize.Y = metrics.HeightPixels;
        }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() : base(Android.App.Application.Instance)
        {
        }

        /// <summary>
        /// The theme id is ignored in this stub, and SetTheme below does nothing. Android styles
        /// views made with this context by that theme.
        /// </summary>
        public ContextThemeWrapper(Context @base, int themeResId) : base(@base)
        {
        }

        public ContextThemeWrapper(IntPtr handle, JniHandleOwnership transfer) : this()
        {
        }

        public virtual void SetTheme(int resid)
        {
        }
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        readonly List<IOnGlobalLayoutListener> _listeners = new List<IOnGlobalLayoutListener>();

        public interface IOnGlobalLayoutListener : IJavaObject
        {
            void OnGlobalLayout();
        }

        public event EventHandler GlobalLayout;

        public bool IsAlive => true;

        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _listeners.Add(listener);

        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _listeners.Remove(listener);

        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener listener) => _listeners.Remove(listener);

        // Raised by the window after its views have been laid out (after the activity resumes).
        public void DispatchOnGlobalLayout()
        {
            GlobalLayout?.Invoke(this, EventArgs.Empty);
            foreach (var listener in _listeners.ToList())
            {
                listener.OnGlobalLayout();
            }
        }
    }

    internal sealed class WindowToken : Java.Lang.Object, IBinder
    {
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;

        ViewStates _visibility;
        bool _enabled = true;
        ViewGroup.LayoutParams _layoutParams;
        ViewTreeObserver _observer;
        IOnClickListener _clickListener;
        IOnLongClickListener _longClickListener;
        IOnTouchListener _touchListener;
        IOnFocusChangeListener _focusListener;
        Dictionary<int, Java.Lang.Object> _keyedTags;

        public View(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The attributes are ignored here. LayoutInflater.Apply sets the few this stub knows after
        /// construction, whereas Android views read them in their own constructors.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context)
        {
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; internal set; }

        public int Id { get; set; } = NoId;

        public Java.Lang.Object Tag { get; set; }

        public string ContentDescription { get; set; }

        public string TransitionName { get; set; }

        public virtual ViewStates Visibility
        {
            get => _visibility;
            set
            {
                if (_visibility != value)
                {
                    _visibility = value;
                    RequestLayout();
                }
            }
        }

        public virtual bool Enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        public bool IsShown
        {
            get
            {
                // Here a visible chain that ends in a view with no parent counts as shown. Android
                // returns false for a view that is not attached to a window.
                for (var view = this; view != null; view = view.Parent as View)
                {
                    if (view.Visibility != ViewStates.Visible)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public float Alpha { get; set; } = 1f;
        public float Rotation { get; set; }
        public float RotationX { get; set; }
        public float RotationY { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float TranslationZ { get; set; }
        public float Elevation { get; set; }
        public float PivotX { get; set; }
        public float PivotY { get; set; }
        public virtual bool Selected { get; set; }
        public bool Activated { get; set; }
        public bool Pressed { get; set; }
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public bool HapticFeedbackEnabled { get; set; } = true;
        public bool SoundEffectsEnabled { get; set; } = true;
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int MinimumHeight { get; set; }
        public int MinimumWidth { get; set; }
        public float GetX() => Left + TranslationX;
        public float GetY() => Top + TranslationY;

        public virtual Drawable Background { get; set; }

        public ColorStateList BackgroundTintList { get; set; }

        // Resource id given to SetBackgroundResource (0 if none); the colour given to SetBackgroundColor.
        public int BackgroundResource => (Background as ResourceDrawable)?.ResourceId ?? 0;

        public virtual void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public virtual void SetBackgroundResource(int resid) => Background = resid == 0 ? null : new ResourceDrawable(resid);

        public void SetBackgroundDrawable(Drawable background) => Background = background;

        public IViewParent Parent { get; internal set; }

        public View RootView
        {
            get
            {
                var view = this;
                while (view.Parent is View parent)
                {
                    view = parent;
                }
                return view;
            }
        }

        // The window this view's tree is shown in (null when detached).
        public Window Window => (RootView as Window.DecorFrame)?.Window;

        public IBinder WindowToken => Window?.Token;

        public IBinder ApplicationWindowToken => WindowToken;

        public bool IsAttachedToWindow => Window != null;

        public ViewTreeObserver ViewTreeObserver => RootView == this ? _observer ??= new ViewTreeObserver() : RootView.ViewTreeObserver;

        // Layout parameters: the ones set (by the inflater, from the layout file), else what the parent makes by
        // default; null for a view that has neither.
        public virtual ViewGroup.LayoutParams LayoutParameters
        {
            get => _layoutParams ??= (Parent as ViewGroup)?.MakeDefaultLayoutParams();
            set
            {
                _layoutParams = value;
                RequestLayout();
            }
        }

        internal bool HasLayoutParameters => _layoutParams != null;

        public Android.Views.Animations.Animation Animation { get; private set; }

        /// <summary>
        /// Gives a blank bitmap of the view's size, at least 1 by 1, since nothing is drawn in this
        /// stub. Android renders the view into it.
        /// </summary>
        public Bitmap DrawingCache => DrawingCacheEnabled ? Bitmap.CreateBitmap(Math.Max(1, Width), Math.Max(1, Height), Bitmap.Config.Argb8888) : null;

        public bool DrawingCacheEnabled { get; set; }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<KeyEventArgs> KeyPress;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        public void SetOnClickListener(IOnClickListener l)
        {
            _clickListener = l;
            Clickable = true;
        }

        public void SetOnLongClickListener(IOnLongClickListener l)
        {
            _longClickListener = l;
            LongClickable = true;
        }

        public void SetOnTouchListener(IOnTouchListener l) => _touchListener = l;

        public void SetOnFocusChangeListener(IOnFocusChangeListener l) => _focusListener = l;

        public bool HasOnClickListeners => _clickListener != null || Click != null;

        // A tap: raises Click and calls the click listener; false when the view has neither.
        public virtual bool PerformClick()
        {
            var handled = false;
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
                handled = true;
            }
            if (_clickListener != null)
            {
                _clickListener.OnClick(this);
                handled = true;
            }
            return handled;
        }

        public virtual bool PerformLongClick()
        {
            if (LongClick != null)
            {
                var args = new LongClickEventArgs(true);
                LongClick(this, args);
                return args.Handled;
            }
            return _longClickListener?.OnLongClick(this) ?? false;
        }

        // Raises Touch (or the touch listener); true when handled.
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                return args.Handled;
            }
            // A touch listener that returns false does not reach OnTouchEvent here, unlike
            // Android, which then calls onTouchEvent. Events are also never passed on to a
            // ViewGroup's children.
            return _touchListener?.OnTouch(this, e) ?? OnTouchEvent(e);
        }

        /// <summary>
        /// Always false in this stub, where Android's default handles touches on clickable views
        /// and performs the click on release.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e) => false;

        // A key pressed while this view has focus: raises KeyPress (Down then Up); true when a handler took it.
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            // Only this view's KeyPress handlers see the key here. A ViewGroup does not pass it on
            // to its focused child as Android does.
            if (KeyPress != null)
            {
                var args = new KeyEventArgs(true, e.KeyCode, e);
                KeyPress(this, args);
                return args.Handled;
            }
            return false;
        }

        public bool PressKey(Keycode code)
        {
            var down = DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, code));
            var up = DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, code));
            return down || up;
        }

        public bool IsFocused => Window?.CurrentFocus == this || _detachedFocus;

        bool _detachedFocus;

        public virtual bool HasFocus => IsFocused || (this is ViewGroup group && group.Children.Any(c => c.HasFocus));

        /// <summary>
        /// Focuses any view here, whether Focusable or not. Android returns false for a view that
        /// cannot take focus.
        /// </summary>
        public virtual bool RequestFocus()
        {
            if (IsFocused)
            {
                return true;
            }
            var window = Window;
            var previous = window?.CurrentFocus;
            if (window != null)
            {
                window.CurrentFocus = this;
            }
            else
            {
                _detachedFocus = true;
            }
            previous?.OnFocusChanged(false);
            OnFocusChanged(true);
            return true;
        }

        public virtual void ClearFocus()
        {
            if (!IsFocused)
            {
                return;
            }
            _detachedFocus = false;
            if (Window is Window window)
            {
                window.CurrentFocus = null;
            }
            OnFocusChanged(false);
        }

        void OnFocusChanged(bool hasFocus)
        {
            if (!hasFocus)
            {
                _detachedFocus = false;
            }
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, hasFocus));
            _focusListener?.OnFocusChange(this, hasFocus);
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        /// <summary>
        /// Start and end always map to left and right here, as they do on Android only in a
        /// left-to-right layout.
        /// </summary>
        public void SetPaddingRelative(int start, int top, int end, int bottom) => SetPadding(start, top, end, bottom);

        // Measuring and layout as Android's traversal does them for a shown window (Window.PerformTraversal): a view
        // takes the size its parent's measure spec gives (exact, or at most, or what its content wants).
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            SetMeasuredDimension(ResolveSize(ContentWidth, widthMeasureSpec), ResolveSize(ContentHeight, heightMeasureSpec));

        // The size the view's content wants (a picture, a text); its minimum size for a plain view.
        internal virtual int ContentWidth => MinimumWidth;

        internal virtual int ContentHeight => MinimumHeight;

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        public static int ResolveSize(int size, int measureSpec) => MeasureSpec.GetMode(measureSpec) switch
        {
            MeasureSpecMode.Exactly => MeasureSpec.GetSize(measureSpec),
            MeasureSpecMode.AtMost => Math.Min(size, MeasureSpec.GetSize(measureSpec)),
            _ => size,
        };

        public void Layout(int l, int t, int r, int b)
        {
            var changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            OnLayout(changed, l, t, r, b);
            if (changed)
            {
                LayoutChange?.Invoke(this, new LayoutChangeEventArgs(l, t, r, b));
            }
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        public virtual void Draw(Canvas canvas)
        {
        }

        /// <summary>
        /// Does nothing in this stub, where Android schedules a redraw; Draw and ForceLayout are
        /// empty too.
        /// </summary>
        public void Invalidate()
        {
        }

        // A new layout pass of the window the view is shown in.
        public void RequestLayout() => Window?.ScheduleTraversal();

        public void ForceLayout()
        {
        }

        public bool Post(Action action)
        {
            Looper.MainLooper.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Looper.MainLooper.PostDelayed(action, delayMillis);
            return true;
        }

        public virtual void StartAnimation(Android.Views.Animations.Animation animation)
        {
            Animation = animation;
            animation?.Start();
        }

        public void ClearAnimation()
        {
            Animation?.Cancel();
            Animation = null;
        }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        public void SetTag(int key, Java.Lang.Object tag) => (_keyedTags ??= new Dictionary<int, Java.Lang.Object>())[key] = tag;

        public Java.Lang.Object GetTag(int key) => _keyedTags != null && _keyedTags.TryGetValue(key, out var tag) ? tag : null;

        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant) => true;

        public T FindViewById<T>(int id) where T : View => ViewLookup.Find<T>(this, id);

        public View FindViewById(int id) => ViewLookup.Find<View>(this, id);

        public View FindViewWithTag(Java.Lang.Object tag) => ViewLookup.All(this).FirstOrDefault(v => Equals(v.Tag, tag));

        // Called by the inflater once the view and its children have been inflated.
        protected virtual void OnFinishInflate()
        {
        }

        internal void FinishInflate() => OnFinishInflate();

        public override string ToString() => GetType().Name + "#" + Id;

        public interface IOnClickListener : IJavaObject
        {
            void OnClick(View v);
        }

        public interface IOnLongClickListener : IJavaObject
        {
            bool OnLongClick(View v);
        }

        public interface IOnTouchListener : IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public interface IOnFocusChangeListener : IJavaObject
        {
            void OnFocusChange(View v, bool hasFocus);
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool handled, bool hasFocus)
            {
                Handled = handled;
                HasFocus = hasFocus;
            }

            public bool Handled { get; set; }
            public bool HasFocus { get; }
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e)
            {
                Handled = handled;
                KeyCode = keyCode;
                Event = e;
            }

            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }

        public class LayoutChangeEventArgs : EventArgs
        {
            public LayoutChangeEventArgs(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }

            public int Left { get; }
            public int Top { get; }
            public int Right { get; }
            public int Bottom { get; }
        }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;

            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;

            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000));
        }
    }

    public enum FocusSearchDirection
    {
        Up = 33,
        Down = 130,
    }

    public enum FeedbackConstants
    {
        LongPress = 0,
        VirtualKey = 1,
        KeyboardTap = 3,
    }

    /// <summary>
    /// Each Animate() call makes a new animator in this stub, while Android reuses one per view.
    /// Duration, start delay and interpolator are ignored.
    /// </summary>
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View _view;
        readonly List<Action> _changes = new List<Action>();
        Action _end;

        internal ViewPropertyAnimator(View view)
        {
            _view = view;
            // Run is posted at once, so the final values land on the next turn of the main looper
            // whether or not Start is called. Android also starts on its own, but animates over
            // the duration.
            Looper.MainLooper.Post(Run);
        }

        ViewPropertyAnimator Add(Action change)
        {
            _changes.Add(change);
            return this;
        }

        public ViewPropertyAnimator Alpha(float value) => Add(() => _view.Alpha = value);
        public ViewPropertyAnimator Rotation(float value) => Add(() => _view.Rotation = value);
        public ViewPropertyAnimator ScaleX(float value) => Add(() => _view.ScaleX = value);
        public ViewPropertyAnimator ScaleY(float value) => Add(() => _view.ScaleY = value);
        public ViewPropertyAnimator TranslationX(float value) => Add(() => _view.TranslationX = value);
        public ViewPropertyAnimator TranslationY(float value) => Add(() => _view.TranslationY = value);
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public ViewPropertyAnimator SetStartDelay(long delay) => this;
        public ViewPropertyAnimator SetInterpolator(ITimeInterpolator interpolator) => this;

        public ViewPropertyAnimator WithEndAction(Action action)
        {
            _end = action;
            return this;
        }

        public void Start()
        {
        }

        /// <summary>
        /// The end action still runs after Cancel here, unlike Android, which runs withEndAction
        /// only when the animation ends normally.
        /// </summary>
        public void Cancel() => _changes.Clear();

        // Animations end at once: the final values are applied on the UI thread.
        void Run()
        {
            foreach (var change in _changes)
            {
                change();
            }
            _end?.Invoke();
        }
    }

    public interface ITimeInterpolator : IJavaObject
    {
        float GetInterpolation(float input);
    }

    public class ViewGroup : View, IViewParent, IViewManager
    {
        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IReadOnlyList<View> Children => _children;

        public int ChildCount => _children.Count;

        public bool ClipChildren { get; set; } = true;

        public bool ClipToPadding { get; set; } = true;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public int IndexOfChild(View child) => _children.IndexOf(child);

        // The layout params a child of this layout gets by default (LinearLayout, RelativeLayout... make theirs).
        protected internal virtual LayoutParams MakeDefaultLayoutParams() => new MarginLayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);

        // How the children are placed: one after the other (a LinearLayout's orientation), else over each other.
        internal virtual Android.Widget.Orientation? Stacking => null;

        // The children measured within this layout's specs (their layout params' width and height), those with a
        // weight (a LinearLayout's) sharing what the others leave along the stacking direction; this layout is sized
        // around them.
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var shown = _children.Where(c => c.Visibility != ViewStates.Gone).ToList();
            var weighted = shown.Where(c => WeightOf(c) > 0).ToList();
            var vertical = Stacking == Android.Widget.Orientation.Vertical;
            var horizontal = Stacking == Android.Widget.Orientation.Horizontal;
            foreach (var child in shown.Except(weighted))
            {
                var lp = child.LayoutParameters;
                // Margins in the children's layout params are not counted here, unlike Android's
                // LinearLayout and FrameLayout, which add them to the space a child takes.
                child.Measure(GetChildMeasureSpec(widthMeasureSpec, PaddingLeft + PaddingRight, lp.Width), GetChildMeasureSpec(heightMeasureSpec, PaddingTop + PaddingBottom, lp.Height));
            }
            var left = Math.Max(0, vertical
                ? MeasureSpec.GetSize(heightMeasureSpec) - PaddingTop - PaddingBottom - shown.Except(weighted).Sum(c => c.MeasuredHeight)
                : MeasureSpec.GetSize(widthMeasureSpec) - PaddingLeft - PaddingRight - shown.Except(weighted).Sum(c => c.MeasuredWidth));
            var total = weighted.Sum(WeightOf);
            foreach (var child in weighted)
            {
                var lp = child.LayoutParameters;
                var share = MeasureSpec.MakeMeasureSpec((int)(left * WeightOf(child) / total), MeasureSpecMode.Exactly);
                child.Measure(vertical ? GetChildMeasureSpec(widthMeasureSpec, PaddingLeft + PaddingRight, lp.Width) : share, vertical ? share : GetChildMeasureSpec(heightMeasureSpec, PaddingTop + PaddingBottom, lp.Height));
            }
            var width = horizontal ? shown.Sum(c => c.MeasuredWidth) : shown.Select(c => c.MeasuredWidth).DefaultIfEmpty().Max();
            var height = vertical ? shown.Sum(c => c.MeasuredHeight) : shown.Select(c => c.MeasuredHeight).DefaultIfEmpty().Max();
            SetMeasuredDimension(ResolveSize(width + PaddingLeft + PaddingRight, widthMeasureSpec), ResolveSize(height + PaddingTop + PaddingBottom, heightMeasureSpec));
        }

        internal virtual float WeightOf(View child) => 0;

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            int x = PaddingLeft, y = PaddingTop;
            foreach (var child in _children.Where(c => c.Visibility != ViewStates.Gone))
            {
                child.Layout(x, y, x + child.MeasuredWidth, y + child.MeasuredHeight);
                x += Stacking == Android.Widget.Orientation.Horizontal ? child.MeasuredWidth : 0;
                y += Stacking == Android.Widget.Orientation.Vertical ? child.MeasuredHeight : 0;
            }
        }

        // Android's ViewGroup.getChildMeasureSpec: a child's spec from the parent's spec and the child's size.
        public static int GetChildMeasureSpec(int spec, int padding, int childDimension)
        {
            var size = Math.Max(0, MeasureSpec.GetSize(spec) - padding);
            var mode = MeasureSpec.GetMode(spec);
            if (childDimension >= 0)
            {
                return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
            }
            if (mode == MeasureSpecMode.Unspecified)
            {
                return MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            }
            return MeasureSpec.MakeMeasureSpec(size, childDimension == LayoutParams.MatchParent && mode == MeasureSpecMode.Exactly ? MeasureSpecMode.Exactly : MeasureSpecMode.AtMost);
        }

        // The layout params of this layout's class for a child inflated with these attributes (layout_width/height).
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            var made = MakeDefaultLayoutParams();
            made.Width = LayoutInflater.Dimension(attrs?.GetAttributeValue(Android.Content.Res.Apk.AndroidNamespace, "layout_width"), made.Width);
            made.Height = LayoutInflater.Dimension(attrs?.GetAttributeValue(Android.Content.Res.Apk.AndroidNamespace, "layout_height"), made.Height);
            return made;
        }

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            if (child.Parent is ViewGroup old)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            // An index past the end appends here, where Android throws IndexOutOfBoundsException.
            // A negative index appends on both.
            if (index < 0 || index > _children.Count)
            {
                _children.Add(child);
            }
            else
            {
                _children.Insert(index, child);
            }
            child.Parent = this;
            OnViewAdded(child);
            RequestLayout();
        }

        public virtual void AddView(View child, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child, -1);
        }

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child, index);
        }

        public void AddView(View child, int width, int height) => AddView(child, new LayoutParams(width, height));

        public virtual void RemoveView(View view)
        {
            if (_children.Remove(view))
            {
                view.Parent = null;
                OnViewRemoved(view);
                RequestLayout();
            }
        }

        public void RemoveViewAt(int index) => RemoveView(GetChildAt(index));

        public virtual void RemoveAllViews()
        {
            foreach (var child in _children.ToList())
            {
                RemoveView(child);
            }
        }

        /// <summary>
        /// Also requests a layout pass here, where Android's removeAllViewsInLayout does not.
        /// </summary>
        public void RemoveAllViewsInLayout() => RemoveAllViews();

        public virtual void OnViewAdded(View child)
        {
        }

        public virtual void OnViewRemoved(View child)
        {
        }

        internal void ReplaceChild(View old, View replacement)
        {
            var index = _children.IndexOf(old);
            RemoveView(old);
            AddView(replacement, index);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source) : this(source.Width, source.Height)
            {
            }

            /// <summary>
            /// The attributes are ignored in this stub, which gives match_parent by wrap_content.
            /// Android reads layout_width and layout_height and throws when one is missing.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs) : this(MatchParent, WrapContent)
            {
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams margins)
                {
                    SetMargins(margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin);
                }
            }

            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            /// <summary>
            /// Start and end margins are simply the left and right ones here. Android keeps them
            /// apart and resolves them by layout direction.
            /// </summary>
            public int MarginStart
            {
                get => LeftMargin;
                set => LeftMargin = value;
            }

            public int MarginEnd
            {
                get => RightMargin;
                set => RightMargin = value;
            }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    // FindViewById: the first view with that id in the tree, depth first (the view, then its children in order); null
    // when there is none, and an InvalidCastException when it is not of the type asked (as JavaCast does).
    public static class ViewLookup
    {
        public static IEnumerable<View> All(View root)
        {
            yield return root;
            if (root is ViewGroup group)
            {
                foreach (var child in group.Children.ToList())
                {
                    foreach (var view in All(child))
                    {
                        yield return view;
                    }
                }
            }
        }

        public static View Traverse(View root, int id) => All(root).FirstOrDefault(v => v.Id == id);

        public static T Find<T>(View root, int id) where T : View
        {
            if (id == View.NoId || id == 0)
            {
                return null;
            }
            var found = Traverse(root, id);
            return found == null ? null : found as T ?? throw new InvalidCastException($"Unable to convert instance of type '{found.GetType().FullName}' to type '{typeof(T).FullName}'.");
        }
    }

    // The attributes of a layout file's element, as the view's constructor and the inflater read them.
    internal sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly List<XAttribute> _attributes;

        public XmlAttributeSet(XElement element)
        {
            _attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
        }

        public int AttributeCount => _attributes.Count;

        public string GetAttributeName(int index) => _attributes[index].Name.LocalName;

        public string GetAttributeValue(int index) => _attributes[index].Value;

        public string GetAttributeValue(string namespaceUri, string name) =>
            _attributes.FirstOrDefault(a => a.Name.LocalName == name && a.Name.NamespaceName == (namespaceUri ?? string.Empty))?.Value;

        // The id of a "@type/name" value ("@+id/name" too), else the default.
        public int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue) =>
            LayoutInflater.ResourceId(GetAttributeValue(namespaceUri, attribute)) is int id && id != 0 ? id : defaultValue;
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message)
        {
        }
    }

    // Builds a layout file's views (Apk.Layout) as Android's inflater does: each element's class by its name (a short
    // name is an android.widget/android.view/android.webkit class, else the full class name), made with its
    // (Context, IAttributeSet) constructor, given its id, visibility, text, orientation and background, and its
    // layout params from the parent's class; <include> and <merge> are followed.
    public class LayoutInflater : Java.Lang.Object
    {
        // android.widget, android.view and android.webkit, as their C# namespaces.
        static readonly string[] FrameworkPackages = { "Android.Widget.", "Android.Views.", "Android.Webkit." };
        static readonly object _gate = new object();
        static Dictionary<string, Type> _classes;
        static int _scannedAssemblies;

        LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        /// <summary>
        /// Makes a new inflater on each call here, while Android hands out the context's one
        /// inflater service. ViewInflated handlers added to one inflater are therefore not seen by
        /// the next From.
        /// </summary>
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        // Raised for each view this inflater makes, once its attributes are applied (before its children): the
        // binding inflater of MvvmCross binds the view here.
        public event Action<View, IAttributeSet> ViewInflated;

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        // The layout's root view; attached to root when asked (then root is returned, as on Android).
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var context = Context ?? root?.Context;
            var xml = Layout(context, resource);
            if (xml.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }
                InflateChildren(xml, root);
                return root;
            }
            var attrs = new XmlAttributeSet(xml);
            var view = InflateTree(xml, context, attrs);
            if (root != null && attachToRoot)
            {
                root.AddView(view, root.GenerateLayoutParams(attrs));
                return root;
            }
            if (root != null)
            {
                view.LayoutParameters = root.GenerateLayoutParams(attrs);
            }
            return view;
        }

        public LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(newContext) { ViewInflated = ViewInflated };

        static XElement Layout(Context context, int resource)
        {
            var resources = (context ?? Android.App.Application.Context).Resources;
            return (resources.GetResourceTypeName(resource) == "Layout" ? Apk.Layout(resources.GetResourceEntryName(resource)) : null)
                ?? throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x") + " is not a layout");
        }

        void InflateChildren(XElement xml, View parent)
        {
            foreach (var child in xml.Elements())
            {
                // <requestFocus> is skipped here, where Android gives focus to the enclosing view.
                if (child.Name.LocalName == "requestFocus")
                {
                    continue;
                }
                var group = parent as ViewGroup ?? throw new InflateException($"<{child.Name.LocalName}> inside <{xml.Name.LocalName}>, which is not a ViewGroup");
                if (child.Name.LocalName == "include")
                {
                    Include(child, group);
                    continue;
                }
                var attrs = new XmlAttributeSet(child);
                group.AddView(InflateTree(child, group.Context, attrs), group.GenerateLayoutParams(attrs));
            }
        }

        // <include layout="@layout/x">: the layout's views in the parent; the include's id, visibility and
        // layout_width/height replace the included root's.
        void Include(XElement include, ViewGroup parent)
        {
            var includeAttrs = new XmlAttributeSet(include);
            var xml = Layout(parent.Context, ResourceId(include.Attribute("layout")?.Value));
            if (xml.Name.LocalName == "merge")
            {
                InflateChildren(xml, parent);
                return;
            }
            var attrs = new XmlAttributeSet(xml);
            var view = InflateTree(xml, parent.Context, attrs);
            var sized = includeAttrs.GetAttributeValue(Apk.AndroidNamespace, "layout_width") != null && includeAttrs.GetAttributeValue(Apk.AndroidNamespace, "layout_height") != null;
            var layoutParams = parent.GenerateLayoutParams(sized ? includeAttrs : attrs);
            if (ResourceId(includeAttrs.GetAttributeValue(Apk.AndroidNamespace, "id")) is var id && id != 0)
            {
                view.Id = id;
            }
            if (includeAttrs.GetAttributeValue(Apk.AndroidNamespace, "visibility") is string visibility)
            {
                view.Visibility = Visibility(visibility);
            }
            parent.AddView(view, layoutParams);
        }

        // The element's view with its children inflated.
        View InflateTree(XElement xml, Context context, XmlAttributeSet attrs)
        {
            var view = CreateView(xml, context, attrs);
            InflateChildren(xml, view);
            view.FinishInflate();
            return view;
        }

        View CreateView(XElement xml, Context context, XmlAttributeSet attrs)
        {
            var type = ClassFor(xml.Name.LocalName) ?? throw new InflateException("Binary XML file: Error inflating class " + xml.Name.LocalName);
            var view = Construct(type, context, attrs);
            Apply(view, attrs);
            ViewInflated?.Invoke(view, attrs);
            return view;
        }

        // The framework attributes the project's layouts use, as the views' constructors read them on Android.
        static void Apply(View view, IAttributeSet attrs)
        {
            // Only the attributes below are applied. Padding, gravity, text size and every other
            // attribute are ignored in this stub.
            string Value(string name) => attrs.GetAttributeValue(Apk.AndroidNamespace, name);
            var resources = view.Context.Resources;
            if (ResourceId(Value("id")) is var id && id != 0)
            {
                view.Id = id;
            }
            if (Value("visibility") is string visibility)
            {
                view.Visibility = Visibility(visibility);
            }
            if (Value("enabled") == "false")
            {
                view.Enabled = false;
            }
            if (Value("background") is string background)
            {
                view.Background = background.StartsWith("#") ? new ColorDrawable(Color.ParseColor(background))
                    : background == "@android:color/white" ? new ColorDrawable(Color.White)
                    : background == "@android:color/transparent" ? new ColorDrawable(Color.Transparent)
                    : new ResourceDrawable(ResourceId(background));
            }
            if (view is TextView text)
            {
                if (Value("text") is string value)
                {
                    text.Text = value.StartsWith("@string/") ? resources.GetString(ResourceId(value)) : value;
                }
                if (Value("hint") is string hint)
                {
                    text.Hint = hint.StartsWith("@string/") ? resources.GetString(ResourceId(hint)) : hint;
                }
            }
            if (view is CompoundButton button && Value("checked") == "true")
            {
                button.Checked = true;
            }
            if (view is LinearLayout linear)
            {
                linear.Orientation = Value("orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            }
            if (view is ViewStub stub)
            {
                stub.LayoutResource = ResourceId(Value("layout"));
                if (ResourceId(Value("inflatedId")) is var inflatedId && inflatedId != 0)
                {
                    stub.InflatedId = inflatedId;
                }
            }
        }

        static ViewStates Visibility(string value) => value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;

        // The app's resource id of "@type/name" or "@+id/name" (0 for anything else).
        internal static int ResourceId(string value)
        {
            if (value == null || !value.StartsWith("@") || !value.Contains('/'))
            {
                return 0;
            }
            var slash = value.IndexOf('/');
            var type = value.Substring(1, slash - 1).TrimStart('+');
            var context = Android.App.Application.Context;
            return context.Resources.GetIdentifier(value.Substring(slash + 1), type, context.PackageName);
        }

        // A layout_width/height value in pixels (match_parent -1, wrap_content -2, dp and sp by the screen density).
        internal static int Dimension(string value, int fallback)
        {
            switch (value)
            {
                case null:
                    return fallback;
                case "match_parent":
                case "fill_parent":
                    return ViewGroup.LayoutParams.MatchParent;
                case "wrap_content":
                    return ViewGroup.LayoutParams.WrapContent;
            }
            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            var size = float.Parse(number, System.Globalization.CultureInfo.InvariantCulture);
            // sp is scaled by Density here, not by the font scale as on Android, and any unit
            // other than px counts as dp. With density 2, "16dp" gives (int)(32 + 0.5) = 32 and
            // "15sp" gives (int)(30 + 0.5) = 30.
            return value.EndsWith("px") ? (int)size : (int)(size * Android.App.Application.Context.Resources.DisplayMetrics.Density + 0.5f);
        }

        // The view class an element names.
        static Type ClassFor(string name)
        {
            lock (_gate)
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (_classes == null || assemblies.Length != _scannedAssemblies)
                {
                    _scannedAssemblies = assemblies.Length;
                    // Names match without regard to case so that Java's lower-case packages find
                    // the C# namespaces, unlike Android, which loads classes by their exact names.
                    _classes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                    foreach (var assembly in assemblies.Where(a => !a.IsDynamic))
                    {
                        Type[] types;
                        try
                        {
                            types = assembly.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            types = e.Types.Where(t => t != null).ToArray();
                        }
                        foreach (var type in types.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && t.FullName != null))
                        {
                            _classes.TryAdd(type.FullName, type);
                        }
                    }
                }
                // A full name is also tried without a leading "com.", which Android does not do.
                var names = name.Contains('.') ? new[] { name, name.StartsWith("com.") ? name.Substring(4) : null } : FrameworkPackages.Select(p => p + name);
                return names.Where(n => n != null).Select(n => _classes.TryGetValue(n, out var type) ? type : null).FirstOrDefault(t => t != null);
            }
        }

        static View Construct(Type type, Context context, IAttributeSet attrs)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var ctors = type.GetConstructors(flags);
            ConstructorInfo Ctor(params Type[] types) => ctors.FirstOrDefault(c => c.GetParameters().Select(p => p.ParameterType).SequenceEqual(types));
            try
            {
                if (Ctor(typeof(Context), typeof(IAttributeSet)) is ConstructorInfo c2)
                {
                    return (View)c2.Invoke(new object[] { context, attrs });
                }
                // Falls back to a (Context) constructor here, where Android requires the (Context,
                // AttributeSet) one and fails otherwise.
                if (Ctor(typeof(Context)) is ConstructorInfo c1)
                {
                    return (View)c1.Invoke(new object[] { context });
                }
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            throw new InflateException("No (Context, IAttributeSet) constructor on " + type.FullName);
        }
    }

    /// <summary>
    /// A ViewStub starts Visible here and takes part in measuring, while Android keeps a ViewStub
    /// gone, taking no space, until it is inflated.
    /// </summary>
    public class ViewStub : View
    {
        public ViewStub(Context context) : base(context)
        {
        }

        public ViewStub(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int LayoutResource { get; set; }

        public int InflatedId { get; set; } = NoId;

        // Replaces the stub in its parent by the layout's root view, which takes the stub's layout params.
        public View Inflate()
        {
            var parent = Parent as ViewGroup ?? throw new Java.Lang.IllegalStateException("ViewStub must have a non-null ViewGroup viewParent");
            if (LayoutResource == 0)
            {
                throw new Java.Lang.IllegalArgumentException("ViewStub must have a valid layoutResource");
            }
            var view = LayoutInflater.From(Context).Inflate(LayoutResource, parent, false);
            if (InflatedId != NoId)
            {
                view.Id = InflatedId;
            }
            var index = parent.IndexOfChild(this);
            parent.RemoveView(this);
            parent.AddView(view, index, LayoutParameters);
            return view;
        }
    }

    public class Window : Java.Lang.Object
    {
        readonly DecorFrame _decor;

        internal Window(Context context)
        {
            Context = context;
            _decor = new DecorFrame(context, this);
            ContentParent = new FrameLayout(context) { Id = Android.Resource.Id.Content };
            _decor.AddView(ContentParent);
        }

        public Context Context { get; }

        public View DecorView => _decor;

        // The FrameLayout with id android.R.id.content that holds the content view.
        public ViewGroup ContentParent { get; }

        // The view given to SetContentView (the layout's root for a layout id), null before.
        public View ContentView { get; private set; }

        internal IBinder Token { get; } = new WindowToken();

        public View CurrentFocus { get; internal set; }

        public WindowManagerFlags Flags { get; private set; }

        public SoftInput SoftInputMode { get; private set; }

        public Color StatusBarColor { get; set; }

        public Color NavigationBarColor { get; set; }

        public Drawable BackgroundDrawable { get; private set; }

        public (int Width, int Height) Size { get; private set; } = (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

        public GravityFlags Gravity { get; private set; }

        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();

        bool _traversalScheduled;

        internal void ScheduleTraversal()
        {
            if (!_traversalScheduled)
            {
                _traversalScheduled = true;
                Looper.MainLooper.Post(PerformTraversal);
            }
        }

        // Measures the window's views to the device's screen and lays them out, as Android does when it shows them.
        public void PerformTraversal()
        {
            _traversalScheduled = false;
            var metrics = Android.App.Application.Instance.Resources.DisplayMetrics;
            // The window is always measured to the full screen here. Unlike Android's window
            // manager, the size given to SetLayout and the gravity are not used.
            _decor.Measure(View.MeasureSpec.MakeMeasureSpec(metrics.WidthPixels, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(metrics.HeightPixels, MeasureSpecMode.Exactly));
            _decor.Layout(0, 0, _decor.MeasuredWidth, _decor.MeasuredHeight);
        }

        // The layout inflated into the content frame, as Android's window does.
        public void SetContentView(int layoutResID)
        {
            ContentParent.RemoveAllViews();
            LayoutInflater.From(Context).Inflate(layoutResID, ContentParent, true);
            ContentView = ContentParent.GetChildAt(0);
        }

        public void SetContentView(View view)
        {
            ContentParent.RemoveAllViews();
            ContentView = view;
            // The view gets no layout params here, so the content frame's default ones apply.
            // Android's setContentView(View) gives match_parent both ways.
            ContentParent.AddView(view);
        }

        public T FindViewById<T>(int id) where T : View => _decor.FindViewById<T>(id);

        public View FindViewById(int id) => _decor.FindViewById(id);

        /// <summary>
        /// Flags, soft input mode and gravity are kept apart from Attributes in this stub: these
        /// setters never change its Flags, SoftInputMode or Gravity. On Android they are the same
        /// window attributes.
        /// </summary>
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;

        public void SetLayout(int width, int height) => Size = (width, height);

        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;

        public void SetStatusBarColor(Color color) => StatusBarColor = color;

        public void SetNavigationBarColor(Color color) => NavigationBarColor = color;

        public void SetBackgroundDrawable(Drawable drawable) => BackgroundDrawable = drawable;

        public void SetBackgroundDrawableResource(int resId) => BackgroundDrawable = new ResourceDrawable(resId);

        /// <summary>
        /// Always true here, whatever the feature and whenever it is called. Android throws
        /// AndroidRuntimeException once content has been added.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId) => true;

        public void SetWindowAnimations(int resId)
        {
        }

        internal sealed class DecorFrame : FrameLayout
        {
            public DecorFrame(Context context, Window window) : base(context)
            {
                Window = window;
            }

            public new Window Window { get; }
        }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent)
        {
        }

        public float DimAmount { get; set; }
        public GravityFlags Gravity { get; set; }
        public WindowManagerFlags Flags { get; set; }
        public SoftInput SoftInputMode { get; set; }
        public int WindowAnimations { get; set; }
    }
}

namespace Android.Views.Animations
{
    public interface IInterpolator : Android.Views.ITimeInterpolator
    {
    }

    public class OvershootInterpolator : Java.Lang.Object, IInterpolator
    {
        readonly float _tension;

        public OvershootInterpolator() : this(2f)
        {
        }

        public OvershootInterpolator(float tension)
        {
            _tension = tension;
        }

        public float GetInterpolation(float t)
        {
            t -= 1f;
            return t * t * ((_tension + 1) * t + _tension) + 1f;
        }
    }

    public class LinearInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation(float input) => input;
    }

    public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation(float input) => (float)(Math.Cos((input + 1) * Math.PI) / 2.0) + 0.5f;
    }

    // An animation ends as soon as it starts (nothing is drawn); listeners hear start and end.
    public class Animation : Java.Lang.Object
    {
        public Animation()
        {
        }

        public Animation(int resourceId)
        {
            ResourceId = resourceId;
        }

        public int ResourceId { get; }
        public long Duration { get; set; }
        public bool FillAfter { get; set; }
        public int RepeatCount { get; set; }
        public IInterpolator Interpolator { get; set; }
        public bool HasStarted { get; private set; }
        public bool HasEnded { get; private set; }
        public bool IsInitialized { get; private set; }

        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        public void Initialize(int width, int height, int parentWidth, int parentHeight) => IsInitialized = true;

        internal void Start()
        {
            IsInitialized = true;
            HasStarted = true;
            HasEnded = false;
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            Looper.MainLooper.Post(() =>
            {
                if (HasStarted && !HasEnded)
                {
                    HasEnded = true;
                    AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
                }
            });
        }

        public void Cancel()
        {
            if (HasStarted && !HasEnded)
            {
                HasEnded = true;
                AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
            }
        }

        public void Reset()
        {
            HasStarted = false;
            HasEnded = false;
            IsInitialized = false;
        }

        public class AnimationStartEventArgs : EventArgs
        {
            public AnimationStartEventArgs(Animation animation)
            {
                Animation = animation;
            }

            public Animation Animation { get; }
        }

        public class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation)
            {
                Animation = animation;
            }

            public Animation Animation { get; }
        }
    }

    public static class AnimationUtils
    {
        /// <summary>
        /// Reads no resource here. Any id, even one that names no animation, gives an empty
        /// Animation with zero duration, while Android loads the animation and throws
        /// Resources.NotFoundException for an unknown id.
        /// </summary>
        public static Animation LoadAnimation(Context context, int id) => new Animation(id);
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2,
    }

    public enum ImeAction
    {
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
    }

    // Tracks whether the soft keyboard is shown.
    public class InputMethodManager : Java.Lang.Object
    {
        public bool IsKeyboardShown { get; private set; }

        public bool IsAcceptingText => IsKeyboardShown;

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            var was = IsKeyboardShown;
            IsKeyboardShown = false;
            return was;
        }

        /// <summary>
        /// Shows the keyboard for any view here, focused or not, and ignores the flags.
        /// ToggleSoftInput likewise just flips the state, while Android acts only for the view that
        /// has input focus.
        /// </summary>
        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            IsKeyboardShown = true;
            return true;
        }

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => IsKeyboardShown = !IsKeyboardShown;
    }
}

namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object
    {
        readonly List<IAnimatorListener> _listeners = new List<IAnimatorListener>();

        public interface IAnimatorListener : IJavaObject
        {
            void OnAnimationStart(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationCancel(Animator animation);
            void OnAnimationRepeat(Animator animation);
        }

        public virtual long Duration { get; set; }

        public bool IsRunning { get; private set; }

        public void AddListener(IAnimatorListener listener) => _listeners.Add(listener);

        public void RemoveListener(IAnimatorListener listener) => _listeners.Remove(listener);

        public void RemoveAllListeners() => _listeners.Clear();

        public virtual Animator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        /// <summary>
        /// The interpolator is ignored in this stub, as there are no intermediate frames.
        /// </summary>
        public virtual void SetInterpolator(Android.Views.ITimeInterpolator interpolator)
        {
        }

        // Runs to its end at once on the UI thread (there is no frame clock).
        public virtual void Start()
        {
            IsRunning = true;
            foreach (var listener in _listeners.ToList())
            {
                listener.OnAnimationStart(this);
            }
            Looper.MainLooper.Post(() =>
            {
                if (!IsRunning)
                {
                    return;
                }
                RunToEnd();
                IsRunning = false;
                foreach (var listener in _listeners.ToList())
                {
                    listener.OnAnimationEnd(this);
                }
            });
        }

        protected virtual void RunToEnd()
        {
        }

        public virtual void Cancel()
        {
            if (!IsRunning)
            {
                return;
            }
            IsRunning = false;
            foreach (var listener in _listeners.ToList())
            {
                // Each listener hears cancel and then end before the next listener is told.
                // Android tells every listener of the cancel first and then every one of the end.
                listener.OnAnimationCancel(this);
                listener.OnAnimationEnd(this);
            }
        }

        public virtual void End()
        {
            if (IsRunning)
            {
                RunToEnd();
                IsRunning = false;
                foreach (var listener in _listeners.ToList())
                {
                    listener.OnAnimationEnd(this);
                }
            }
        }
    }

    public class ValueAnimator : Animator
    {
        float[] _floats = new float[0];
        int[] _ints = new int[0];

        public object AnimatedValue { get; private set; }

        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator { _floats = values };

        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { _ints = values };

        public override Animator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        /// <summary>
        /// Update is raised once, with the last value, here, where Android raises it on every frame
        /// of the animation.
        /// </summary>
        protected override void RunToEnd()
        {
            AnimatedValue = _floats.Length > 0 ? _floats[_floats.Length - 1] : _ints.Length > 0 ? _ints[_ints.Length - 1] : (object)null;
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
        }

        public class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation)
            {
                Animation = animation;
            }

            public ValueAnimator Animation { get; }
        }
    }
}
