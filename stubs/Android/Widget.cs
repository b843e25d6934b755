// Stand-in for Mono.Android (not served by any registry; no Android runtime here): Android.Widget — the members the
// project calls. Text views keep their text and raise the text-change events and text watchers when it changes
// (input filters apply as on Android); compound buttons keep their checked state; image views keep what was set;
// adapters feed their views; toasts go to Toast.Shown.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    /// <summary>
    /// Imitates the Android.Widget views the app uses so their state can be read back without a
    /// device. Layouts only keep their layout parameters. Text views route every change through
    /// ReplaceText, which raises the before, on and after events and watchers. Compound buttons and
    /// radio groups keep their checked state. Adapter views rebuild one child per item whenever
    /// their BaseAdapter raises DataSetChanged, and Toast.Show records each toast in Shown. Nothing
    /// is drawn or scrolled on a screen, and most setters just store their value.
    /// </summary>
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected internal override ViewGroup.LayoutParams MakeDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height)
            {
                Gravity = gravity;
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Orientation Orientation { get; set; }

        internal override Orientation? Stacking => Orientation;

        internal override float WeightOf(View child) => (child.LayoutParameters as LayoutParams)?.Weight ?? 0;

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            var made = base.GenerateLayoutParams(attrs);
            if (made is LayoutParams linear && float.TryParse(attrs?.GetAttributeValue(Android.Content.Res.Apk.AndroidNamespace, "layout_weight"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var weight))
            {
                linear.Weight = weight;
            }
            return made;
        }

        public GravityFlags Gravity { get; set; }

        public float WeightSum { get; set; }

        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        protected internal override ViewGroup.LayoutParams MakeDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                Weight = weight;
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public enum LayoutRules
    {
        LeftOf = 0,
        RightOf = 1,
        Above = 2,
        Below = 3,
        AlignParentLeft = 9,
        AlignParentTop = 10,
        AlignParentRight = 11,
        AlignParentBottom = 12,
        CenterInParent = 13,
        CenterHorizontal = 14,
        CenterVertical = 15,
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected internal override ViewGroup.LayoutParams MakeDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

        public new class LayoutParams : MarginLayoutParams
        {
            readonly Dictionary<LayoutRules, int> _rules = new Dictionary<LayoutRules, int>();

            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            public IReadOnlyDictionary<LayoutRules, int> Rules => _rules;

            public void AddRule(LayoutRules verb) => _rules[verb] = -1;

            public void AddRule(LayoutRules verb, int subject) => _rules[verb] = subject;

            public void RemoveRule(LayoutRules verb) => _rules.Remove(verb);
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ScrollY { get; private set; }

        /// <summary>
        /// Drops x and stores y unclamped, unlike Android's ScrollView, which clamps the scroll to
        /// the child's extent. SmoothScrollTo jumps at once in the same way.
        /// </summary>
        public void ScrollTo(int x, int y) => ScrollY = y;

        public void SmoothScrollTo(int x, int y) => ScrollY = y;

        /// <summary>
        /// Returns true and leaves ScrollY as it is, unlike Android, where fullScroll scrolls to
        /// the top or bottom.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) => true;
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context)
        {
        }

        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ScrollX { get; private set; }

        /// <summary>
        /// Drops y and stores x unclamped, unlike Android's HorizontalScrollView, which clamps to
        /// the child's extent. SmoothScrollTo jumps at once.
        /// </summary>
        public void ScrollTo(int x, int y) => ScrollX = x;

        public void SmoothScrollTo(int x, int y) => ScrollX = x;
    }

    public class TextView : View
    {
        string _text = string.Empty;
        Java.Lang.ICharSequence _formatted;
        IInputFilter[] _filters = new IInputFilter[0];
        readonly List<ITextWatcher> _watchers = new List<ITextWatcher>();
        Color _textColor = Color.Black;
        ColorStateList _textColors;

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        // Setting the text runs the input filters (as setText does), then raises the change events and watchers
        // when the text differs.
        public virtual string Text
        {
            get => _text;
            set => SetText(value, null);
        }

        // The text's size at the screen's density: its longest line's characters wide, its lines high.
        internal override int ContentWidth => Math.Max((int)((_text ?? Hint ?? "").Split('\n').Max(l => l.Length) * TextSize * 0.55f * Context.Resources.DisplayMetrics.Density), MinimumWidth);

        internal override int ContentHeight => Math.Max((int)(((_text ?? "").Count(c => c == '\n') + 1) * TextSize * 1.2f * Context.Resources.DisplayMetrics.Density), MinimumHeight);

        public virtual Java.Lang.ICharSequence TextFormatted
        {
            get => _formatted ?? new Java.Lang.String(_text);
            set => SetText(value?.ToString(), value);
        }

        public void SetText(string text, BufferType type) => Text = text;

        public void SetText(int resid) => Text = Context?.GetString(resid);

        public void SetText(Java.Lang.ICharSequence text, BufferType type) => TextFormatted = text;

        void SetText(string value, Java.Lang.ICharSequence formatted)
        {
            value ??= string.Empty;
            foreach (var filter in _filters)
            {
                var result = filter.FilterFormatted(new Java.Lang.String(value), 0, value.Length, new SpannedString(string.Empty), 0, 0);
                if (result != null)
                {
                    value = result.ToString();
                    formatted = null;
                }
            }
            ReplaceText(0, _text.Length, value);
            _formatted = formatted;
        }

        // Replaces [start, end) of the text by replacement and raises the change events (before, on, after).
        protected void ReplaceText(int start, int end, string replacement)
        {
            var old = _text;
            var updated = old.Substring(0, start) + replacement + old.Substring(end);
            if (updated == old)
            {
                return;
            }
            var oldSeq = new Java.Lang.String(old);
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(oldSeq, start, end - start, replacement.Length));
            foreach (var watcher in _watchers.ToList())
            {
                watcher.BeforeTextChanged(oldSeq, start, end - start, replacement.Length);
            }
            _text = updated;
            _formatted = null;
            OnTextSet(start + replacement.Length);
            var newSeq = new Java.Lang.String(updated);
            TextChanged?.Invoke(this, new TextChangedEventArgs(newSeq, start, end - start, replacement.Length));
            foreach (var watcher in _watchers.ToList())
            {
                watcher.OnTextChanged(newSeq, start, end - start, replacement.Length);
            }
            var editable = new Editable(this);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
            foreach (var watcher in _watchers.ToList())
            {
                watcher.AfterTextChanged(editable);
            }
        }

        internal virtual void OnTextSet(int cursor)
        {
        }

        public IEditable EditableText => new Editable(this);

        public int Length() => _text.Length;

        public string Hint { get; set; }

        public Java.Lang.ICharSequence HintFormatted
        {
            get => Hint == null ? null : new Java.Lang.String(Hint);
            set => Hint = value?.ToString();
        }

        public InputTypes InputType { get; set; } = InputTypes.ClassText;

        public ImeAction ImeOptions { get; set; }

        public IMovementMethod MovementMethod { get; set; }

        public Typeface Typeface { get; set; } = Typeface.Default;

        public TypefaceStyle TypefaceStyle { get; private set; }

        public float TextSize { get; set; } = 14f;

        public GravityFlags Gravity { get; set; }

        public bool AllCaps { get; private set; }

        public int MaxLines { get; private set; } = int.MaxValue;

        public TextUtils.TruncateAt Ellipsize { get; set; }

        public PaintFlags PaintFlags { get; set; }

        public int CurrentTextColor => _textColor.ToArgb();

        public ColorStateList TextColors => _textColors ?? new ColorStateList(_textColor);

        public Color HintTextColor { get; private set; }

        public void SetTextColor(Color color)
        {
            _textColor = color;
            _textColors = null;
        }

        public void SetTextColor(ColorStateList colors)
        {
            _textColors = colors;
            _textColor = colors?.DefaultColor ?? Color.Black;
        }

        public void SetHintTextColor(Color color) => HintTextColor = color;

        /// <summary>
        /// The unit is ignored and size is stored as given, unlike Android, which converts it by
        /// the unit before using it.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;

        public void SetTypeface(Typeface tf, TypefaceStyle style)
        {
            Typeface = tf;
            TypefaceStyle = style;
        }

        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        /// <summary>
        /// Only the maximum is set, unlike Android's setLines, which also sets the minimum so the
        /// view is exactly that many lines tall.
        /// </summary>
        public void SetLines(int lines) => MaxLines = lines;

        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;

        public void SetFilters(IInputFilter[] filters) => _filters = filters ?? new IInputFilter[0];

        public IInputFilter[] GetFilters() => _filters;

        public void AddTextChangedListener(ITextWatcher watcher) => _watchers.Add(watcher);

        public void RemoveTextChangedListener(ITextWatcher watcher) => _watchers.Remove(watcher);

        /// <summary>
        /// Both overloads keep nothing, unlike Android, which shows the given drawables beside the
        /// text.
        /// </summary>
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom)
        {
        }

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
        }

        // The user presses the keyboard's action key; raises EditorAction, true when handled.
        public bool OnEditorAction(ImeAction actionCode)
        {
            if (EditorAction == null)
            {
                return false;
            }
            var args = new EditorActionEventArgs(true, actionCode, null);
            EditorAction(this, args);
            return args.Handled;
        }

        public override string ToString() => base.ToString() + " \"" + _text + "\"";

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        // The text view's text as an editable sequence; edits go through the view (and raise its events).
        sealed class Editable : Java.Lang.Object, IEditable
        {
            readonly TextView _owner;

            public Editable(TextView owner)
            {
                _owner = owner;
            }

            public char CharAt(int index) => _owner._text[index];

            public int Length() => _owner._text.Length;

            public Java.Lang.ICharSequence SubSequence(int start, int end) => new Java.Lang.String(_owner._text.Substring(start, end - start));

            public IEditable Append(string text)
            {
                _owner.ReplaceText(_owner._text.Length, _owner._text.Length, text ?? string.Empty);
                return this;
            }

            public IEditable Replace(int st, int en, string text)
            {
                _owner.ReplaceText(st, en, text ?? string.Empty);
                return this;
            }

            public IEditable Insert(int where, string text) => Replace(where, where, text);

            public IEditable Delete(int st, int en) => Replace(st, en, string.Empty);

            public void Clear() => _owner.ReplaceText(0, _owner._text.Length, string.Empty);

            public override string ToString() => _owner._text;

            public IEnumerator<char> GetEnumerator() => _owner._text.GetEnumerator();

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Focusable = true;
            FocusableInTouchMode = true;
        }

        public EditText(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int SelectionStart { get; private set; }

        public int SelectionEnd { get; private set; }

        // Message shown on the field by SetError (null when none).
        public string Error { get; set; }

        public void SetError(string error, Drawable icon) => Error = error;

        public void SetSelection(int index) => SetSelection(index, index);

        public void SetSelection(int start, int stop)
        {
            if (start < 0 || stop > Text.Length || start > stop)
            {
                // Android throws Java's IndexOutOfBoundsException here, but this stub throws
                // .NET's IndexOutOfRangeException, so a handler written for the Java type won't
                // catch it.
                throw new IndexOutOfRangeException("setSelection(" + start + ", " + stop + ") out of bounds for length " + Text.Length);
            }
            SelectionStart = start;
            SelectionEnd = stop;
        }

        public void SelectAll() => SetSelection(0, Text.Length);

        // Setting the text puts the cursor at its start (as on Android); typing moves it after what was typed.
        internal override void OnTextSet(int cursor)
        {
            SelectionStart = SelectionEnd = _typing ? cursor : 0;
        }

        bool _typing;

        // For the device: the user types text at the cursor (replacing the selection), one character at a time,
        // each through the input filters, as the keyboard does.
        public void Type(string text)
        {
            RequestFocus();
            foreach (var c in text ?? string.Empty)
            {
                var source = new Java.Lang.String(c.ToString());
                var start = Math.Min(SelectionStart, Text.Length);
                var end = Math.Min(Math.Max(SelectionEnd, start), Text.Length);
                var replacement = c.ToString();
                var accepted = true;
                foreach (var filter in GetFilters())
                {
                    var result = filter.FilterFormatted(source, 0, 1, new SpannedString(Text), start, end);
                    if (result != null)
                    {
                        replacement = result.ToString();
                        accepted = replacement.Length > 0;
                    }
                }
                if (!accepted)
                {
                    continue;
                }
                _typing = true;
                try
                {
                    ReplaceText(start, end, replacement);
                }
                finally
                {
                    _typing = false;
                }
            }
        }

        // For the device: the user deletes the character before the cursor (or the selection).
        public void Backspace()
        {
            var start = Math.Min(SelectionStart, Text.Length);
            var end = Math.Min(Math.Max(SelectionEnd, start), Text.Length);
            if (start == end)
            {
                if (start == 0)
                {
                    return;
                }
                start--;
            }
            _typing = true;
            try
            {
                ReplaceText(start, end, string.Empty);
                SelectionStart = SelectionEnd = start;
            }
            finally
            {
                _typing = false;
            }
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
        }

        public Button(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public abstract class CompoundButton : Button, ICheckable
    {
        bool _checked;

        protected CompoundButton(Context context) : base(context)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value)
                {
                    return;
                }
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public virtual void Toggle() => Checked = !Checked;

        // A tap toggles the state, then raises Click.
        public override bool PerformClick()
        {
            Toggle();
            base.PerformClick();
            return true;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public interface ICheckable : IJavaObject
    {
        bool Checked { get; set; }
        void Toggle();
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected Switch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // A radio button can't be unchecked by tapping it.
        public override void Toggle()
        {
            if (!Checked)
            {
                Checked = true;
            }
        }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context)
        {
        }

        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public int CheckedRadioButtonId { get; private set; } = NoId;

        public override void OnViewAdded(View child)
        {
            if (child is RadioButton radio)
            {
                radio.CheckedChange += (sender, e) =>
                {
                    if (e.IsChecked)
                    {
                        Check(radio.Id);
                    }
                };
            }
        }

        public void Check(int id)
        {
            if (CheckedRadioButtonId == id)
            {
                return;
            }
            CheckedRadioButtonId = id;
            foreach (var radio in Children.OfType<RadioButton>().Where(r => r.Id != id))
            {
                radio.Checked = false;
            }
            if (Children.OfType<RadioButton>().FirstOrDefault(r => r.Id == id) is RadioButton selected)
            {
                selected.Checked = true;
            }
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public void ClearCheck() => Check(NoId);

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; }
        }
    }

    public enum ImageViewScaleType
    {
        Matrix = 0,
        FitXy = 1,
        FitStart = 2,
        FitCenter = 3,
        FitEnd = 4,
        Center = 5,
        CenterCrop = 6,
        CenterInside = 7,
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        Drawable _drawable;

        // What the view shows: the drawable set (a resource, a bitmap or another drawable); a new one lays the window
        // out again (the view's size follows the picture).
        public virtual Drawable Drawable
        {
            get => _drawable;
            private set
            {
                _drawable = value;
                RequestLayout();
            }
        }

        internal override int ContentWidth => Math.Max(Drawable?.IntrinsicWidth ?? 0, MinimumWidth);

        internal override int ContentHeight => Math.Max(Drawable?.IntrinsicHeight ?? 0, MinimumHeight);

        // Draws the picture at the view's top left.
        public override void Draw(Canvas canvas) => Drawable?.Draw(canvas);

        public int ImageResource => (Drawable as ResourceDrawable)?.ResourceId ?? 0;

        public Bitmap ImageBitmap => (Drawable as BitmapDrawable)?.Bitmap;

        public Android.Net.Uri ImageUri { get; private set; }

        public ColorFilter ColorFilter { get; private set; }

        public ColorStateList ImageTintList { get; set; }

        public ImageViewScaleType ScaleType { get; private set; } = ImageViewScaleType.FitCenter;

        public virtual void SetImageResource(int resId)
        {
            Drawable = resId == 0 ? null : new ResourceDrawable(resId);
            ImageUri = null;
        }

        public virtual void SetImageBitmap(Bitmap bm)
        {
            Drawable = bm == null ? null : new BitmapDrawable(bm);
            ImageUri = null;
        }

        public virtual void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
            ImageUri = null;
        }

        public virtual void SetImageURI(Android.Net.Uri uri)
        {
            // No image is loaded from the URI and Drawable becomes null, unlike Android, which
            // decodes the image and shows it.
            Drawable = null;
            ImageUri = uri;
        }

        public void SetColorFilter(ColorFilter cf) => ColorFilter = cf;

        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);

        public void SetColorFilter(Color color) => ColorFilter = new PorterDuffColorFilter(color, PorterDuff.Mode.SrcAtop);

        public void ClearColorFilter() => ColorFilter = null;

        public void SetScaleType(ImageViewScaleType scaleType) => ScaleType = scaleType;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            Clickable = true;
        }

        public ImageButton(Context context, IAttributeSet attrs) : this(context)
        {
        }

        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class ProgressBar : View
    {
        int _progress;

        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int Max { get; set; } = 100;

        public int Min { get; set; }

        public bool Indeterminate { get; set; }

        public Drawable ProgressDrawable { get; set; }

        public ColorStateList ProgressTintList { get; set; }

        public ColorStateList IndeterminateTintList { get; set; }

        public virtual int Progress
        {
            get => _progress;
            set => _progress = Math.Max(Min, Math.Min(Max, value));
        }

        public void SetProgress(int progress, bool animate) => Progress = progress;
    }

    public class NumberPicker : LinearLayout
    {
        public NumberPicker(Context context) : base(context)
        {
        }

        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        /// <summary>
        /// Value is stored as given, unlike Android, whose setValue clamps it into
        /// MinValue..MaxValue or wraps it when WrapSelectorWheel is set.
        /// </summary>
        public int Value { get; set; }
        public bool WrapSelectorWheel { get; set; }
        public string[] GetDisplayedValues() => DisplayedValues;
        public string[] DisplayedValues { get; set; }

        public IFormatter Formatter { get; private set; }

        public void SetFormatter(IFormatter formatter) => Formatter = formatter;

        public interface IFormatter : IJavaObject
        {
            string Format(int value);
        }
    }

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        protected BaseAdapter()
        {
        }

        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // Raised by NotifyDataSetChanged; adapter views refresh their items.
        public event EventHandler DataSetChanged;

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        public virtual bool IsEmpty => Count == 0;

        public virtual bool HasStableIds => false;

        public virtual void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);

        public virtual void NotifyDataSetInvalidated() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter()
        {
        }

        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Box(this[position]);
    }

    public abstract class ArrayAdapter : BaseAdapter
    {
        public override Java.Lang.Object GetItem(int position) => ItemObject(position);

        private protected abstract Java.Lang.Object ItemObject(int position);
    }

    // Items in a list; GetView (unless overridden) shows the item's text in a TextView.
    public class ArrayAdapter<T> : ArrayAdapter
    {
        readonly List<T> _items;

        public ArrayAdapter(Context context, int textViewResourceId) : this(context, textViewResourceId, new List<T>())
        {
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId) : this(context, resource, new List<T>())
        {
            TextViewResourceId = textViewResourceId;
        }

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            Context = context;
            LayoutResource = textViewResourceId;
            // The items are copied, unlike Android, whose ArrayAdapter keeps the caller's list, so
            // later changes made directly to that list aren't seen here.
            _items = objects?.ToList() ?? new List<T>();
        }

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : this(context, textViewResourceId, (IList<T>)objects)
        {
        }

        public Context Context { get; }

        // The layout the adapter was made with (named so as not to hide the app's Resource class in subclasses).
        public int LayoutResource { get; }

        public int TextViewResourceId { get; }

        public int DropDownViewResource { get; private set; }

        public IReadOnlyList<T> Items => _items;

        public override int Count => _items.Count;

        public new T GetItem(int position) => _items[position];

        public override long GetItemId(int position) => position;

        public int GetPosition(T item) => _items.IndexOf(item);

        public void Add(T item)
        {
            _items.Add(item);
            NotifyDataSetChanged();
        }

        public void AddAll(ICollection<T> collection)
        {
            _items.AddRange(collection);
            NotifyDataSetChanged();
        }

        public void AddAll(params T[] items) => AddAll((ICollection<T>)items);

        public void Insert(T item, int index)
        {
            _items.Insert(index, item);
            NotifyDataSetChanged();
        }

        public void Remove(T item)
        {
            _items.Remove(item);
            NotifyDataSetChanged();
        }

        public void Clear()
        {
            _items.Clear();
            NotifyDataSetChanged();
        }

        public void SetDropDownViewResource(int resource) => DropDownViewResource = resource;

        private protected override Java.Lang.Object ItemObject(int position) => Java.Lang.Object.Box(_items[position]);

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // No layout is inflated and a plain TextView is reused or made, unlike Android, which
            // inflates LayoutResource and finds TextViewResourceId in it.
            var view = convertView as TextView ?? new TextView(Context ?? parent?.Context);
            view.Text = _items[position]?.ToString();
            return view;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

        public abstract IAdapter RawAdapter { get; }

        public int SelectedItemPosition { get; private set; } = -1;

        public Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 && SelectedItemPosition < (RawAdapter?.Count ?? 0) ? RawAdapter.GetItem(SelectedItemPosition) : null;

        public virtual void SetSelection(int position)
        {
            if (SelectedItemPosition == position)
            {
                return;
            }
            SelectedItemPosition = position;
            var view = GetChildAt(position);
            if (position >= 0)
            {
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, RawAdapter?.GetItemId(position) ?? position));
            }
            else
            {
                NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
            }
        }

        // Rebuilds the children from the adapter (one view per item).
        protected void Refresh()
        {
            var adapter = RawAdapter;
            var old = Children.ToList();
            RemoveAllViews();
            if (adapter == null)
            {
                return;
            }
            for (var i = 0; i < adapter.Count; i++)
            {
                AddView(adapter.GetView(i, i < old.Count ? old[i] : null, this));
            }
        }

        // For the device: taps the item at position.
        public bool PerformItemClick(int position)
        {
            if (ItemClick == null)
            {
                return false;
            }
            ItemClick(this, new ItemClickEventArgs(this, GetChildAt(position), position, RawAdapter?.GetItemId(position) ?? position));
            return true;
        }

        public bool PerformItemLongClick(int position)
        {
            if (ItemLongClick == null)
            {
                return false;
            }
            var args = new ItemLongClickEventArgs(true, this, GetChildAt(position), position, RawAdapter?.GetItemId(position) ?? position);
            ItemLongClick(this, args);
            return args.Handled;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
            }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent)
            {
                Parent = parent;
            }

            public AdapterView Parent { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        T _adapter;

        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override IAdapter RawAdapter => _adapter;

        public virtual T Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter is BaseAdapter oldBase)
                {
                    oldBase.DataSetChanged -= OnDataSetChanged;
                }
                _adapter = value;
                if (_adapter is BaseAdapter newBase)
                {
                    newBase.DataSetChanged += OnDataSetChanged;
                }
                Refresh();
            }
        }

        void OnDataSetChanged(object sender, EventArgs e) => Refresh();
    }

    public class AbsListView : AdapterView<IListAdapter>
    {
        public AbsListView(Context context) : base(context)
        {
        }

        public AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class Spinner : AdapterView<ISpinnerAdapter>
    {
        public Spinner(Context context) : base(context)
        {
        }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        static readonly List<Toast> _shown = new List<Toast>();

        public Toast(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public string Text { get; private set; }
        public ToastLength Duration { get; set; }
        public GravityFlags Gravity { get; private set; }
        public View View { get; set; }

        // Every toast shown, oldest first (the device prints them).
        public static IReadOnlyList<Toast> Shown
        {
            get
            {
                lock (_shown)
                {
                    return _shown.ToList();
                }
            }
        }

        public static event Action<Toast> ToastShown;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { Text = text, Duration = duration };

        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.GetString(resId), duration);

        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => MakeText(context, text?.ToString(), duration);

        public void SetText(string text) => Text = text;

        /// <summary>
        /// The offsets are ignored, unlike Android, which moves the toast by them.
        /// </summary>
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) => Gravity = gravity;

        public void Show()
        {
            lock (_shown)
            {
                _shown.Add(this);
            }
            ToastShown?.Invoke(this);
        }

        /// <summary>
        /// Does nothing, so the toast stays in Shown, unlike Android, which hides it.
        /// </summary>
        public void Cancel()
        {
        }

        public override string ToString() => Text;
    }
}
