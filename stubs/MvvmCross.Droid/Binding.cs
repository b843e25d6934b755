// Stand-in for MvvmCross's Android binding (not served by any registry): MvvmCross.Platforms.Android.Binding -
// binding contexts that inflate layouts through the Android stand-in's LayoutInflater and bind their views' MvxBind
// attributes, the framework's target bindings for views (Visibility, Click, colours, drawable id, Checked), the radio
// group bound to a list, and the Visibility / Color plugin converters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Converters;
using MvvmCross.Exceptions;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }
        View BindingInflate(int resourceId, ViewGroup viewGroup);
        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    /// <summary>A binding context that inflates layouts with its holder's inflater, binding each view's MvxBind
    /// attribute to its data context (and to a later one).</summary>
    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        public MvxAndroidBindingContext(Context droidContext, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null) : base(source)
        {
            DroidContext = droidContext;
            LayoutInflaterHolder = layoutInflaterHolder;
        }

        public Context DroidContext { get; }

        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }

        public View BindingInflate(int resourceId, ViewGroup viewGroup) => BindingInflate(resourceId, viewGroup, viewGroup != null);

        public virtual View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var context = DroidContext ?? viewGroup?.Context ?? global::Android.App.Application.Context;
            var inflater = (LayoutInflaterHolder?.LayoutInflater ?? LayoutInflater.From(context)).CloneInContext(context);
            inflater.ViewInflated += (view, attrs) => MvxBindingAttribute.Bind(this, view, attrs.GetAttributeValue(MvxBindingAttribute.ResAuto, "MvxBind"));
            return inflater.Inflate(resourceId, viewGroup, attachToRoot);
        }
    }

    /// <summary>
    /// The MvxBind attribute of a layout's view: "Target Source[, Converter=Name][, ConverterParameter=Value]
    /// [, Mode=TwoWay][, FallbackValue=Value]; …", each bound through IMvxBinder and registered in the context.
    /// </summary>
    public static class MvxBindingAttribute
    {
        public const string ResAuto = "http://schemas.android.com/apk/res-auto";

        public static void Bind(IMvxBindingContext context, object target, string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return;
            var binder = Mvx.IoCProvider.TryResolve(out IMvxBinder registered) ? registered : new MvxBinder();
            foreach (var description in Parse(text))
            {
                var binding = binder.Bind(context.DataContext, target, description);
                if (binding != null)
                    context.RegisterBinding(target, binding);
            }
        }

        /// <summary>
        /// This stub parses only the plain form "Target Source" followed by the Converter,
        /// ConverterParameter, FallbackValue and Mode clauses, and any other key throws.
        /// MvvmCross's own MvxBind parser also accepts the Tibet form, where the source is an
        /// expression such as a converter call on a property, for example "Text Length(Name)". Here
        /// such a source would be kept as its raw text for SourcePath.
        /// </summary>
        public static IEnumerable<MvxBindingDescription> Parse(string text)
        {
            foreach (var part in Split(text, ';').Select(p => p.Trim()).Where(p => p.Length > 0))
            {
                var space = part.IndexOfAny(new[] { ' ', '\t', ',' });
                var description = new MvxBindingDescription { TargetName = space < 0 ? part : part.Substring(0, space) };
                var clauses = space < 0 ? new List<string>() : Split(part.Substring(space), ',').Select(c => c.Trim()).ToList();
                if (clauses.Count > 0 && !clauses[0].Contains('='))
                {
                    description.SourcePath = clauses[0];
                    clauses.RemoveAt(0);
                }
                foreach (var clause in clauses.Where(c => c.Length > 0))
                {
                    var equals = clause.IndexOf('=');
                    var key = clause.Substring(0, equals).Trim();
                    var value = Unquote(clause.Substring(equals + 1).Trim());
                    switch (key)
                    {
                        case "Converter":
                            description.ConverterName = value;
                            break;
                        case "ConverterParameter":
                            description.ConverterParameter = value;
                            break;
                        case "FallbackValue":
                            description.FallbackValue = value;
                            break;
                        case "Mode":
                            description.Mode = (MvxBindingMode)Enum.Parse(typeof(MvxBindingMode), value);
                            break;
                        default:
                            throw new MvxException($"Unknown binding clause {key} in \"{text}\"");
                    }
                }
                yield return description;
            }
        }

        private static string Unquote(string value) =>
            value.Length >= 2 && (value[0] == '\'' || value[0] == '"') && value[value.Length - 1] == value[0] ? value.Substring(1, value.Length - 2) : value;

        // Splits at the separator outside quotes.
        private static List<string> Split(string text, char separator)
        {
            var parts = new List<string>();
            var start = 0;
            char quote = '\0';
            for (var i = 0; i < text.Length; i++)
            {
                if (quote != '\0')
                {
                    if (text[i] == quote)
                        quote = '\0';
                }
                else if (text[i] == '\'' || text[i] == '"')
                    quote = text[i];
                else if (text[i] == separator)
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts;
        }

        /// <summary>The layout id of a list's MvxItemTemplate attribute ("@layout/name"), 0 when it has none.</summary>
        public static int ReadItemTemplateId(IAttributeSet attrs) =>
            attrs?.GetAttributeResourceValue(ResAuto, "MvxItemTemplate", 0) ?? 0;
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup) =>
            ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup);

        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot) =>
            ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup, attachToRoot);
    }

    /// <summary>Holds a given inflater (a fragment's, a list's parent's).</summary>
    public class MvxSimpleLayoutInflaterHolder : IMvxLayoutInflaterHolder
    {
        public MvxSimpleLayoutInflaterHolder(LayoutInflater layoutInflater) => LayoutInflater = layoutInflater;

        public LayoutInflater LayoutInflater { get; }
    }
}

namespace MvvmCross.Platforms.Android.Binding.Target
{
    public abstract class MvxAndroidTargetBinding : MvxConvertingTargetBinding
    {
        protected MvxAndroidTargetBinding(object target) : base(target)
        {
        }
    }

    internal static class MvxAndroidColorHelper
    {
        public static Color? ToColor(object value) => value switch
        {
            Color color => color,
            System.Drawing.Color color => new Color(color.R, color.G, color.B, color.A),
            int argb => new Color(argb),
            _ => null,
        };
    }

    /// <summary>"Visibility" on any view: a ViewStates as is; a bool (or other value) visible when true / non-null.</summary>
    public class MvxViewVisibilityTargetBinding : MvxAndroidTargetBinding
    {
        public MvxViewVisibilityTargetBinding(View target) : base(target)
        {
        }

        public override Type TargetType => typeof(object);

        protected override void SetValueImpl(object target, object value) =>
            ((View)target).Visibility = value switch
            {
                ViewStates states => states,
                bool visible => visible ? ViewStates.Visible : ViewStates.Gone,
                null => ViewStates.Gone,
                _ => ViewStates.Visible,
            };
    }

    /// <summary>"Click" on any view: a tap executes the command when it can; the view is enabled while the command can execute.</summary>
    public class MvxViewClickTargetBinding : MvxAndroidTargetBinding
    {
        private ICommand _command;

        public MvxViewClickTargetBinding(View target) : base(target) => target.Click += OnClick;

        public override Type TargetType => typeof(ICommand);

        private void OnClick(object sender, EventArgs e)
        {
            var command = _command;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        protected override void SetValueImpl(object target, object value)
        {
            if (_command != null)
                _command.CanExecuteChanged -= OnCanExecuteChanged;
            _command = value as ICommand;
            if (_command != null)
                _command.CanExecuteChanged += OnCanExecuteChanged;
            RefreshEnabled();
        }

        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            if (Looper.MainLooper.IsCurrentThread)
                RefreshEnabled();
            else
                Looper.MainLooper.Post(RefreshEnabled);
        }

        private void RefreshEnabled()
        {
            if (Target is View view)
                view.Enabled = _command?.CanExecute(null) ?? false;
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (Target is View view)
                    view.Click -= OnClick;
                if (_command != null)
                    _command.CanExecuteChanged -= OnCanExecuteChanged;
                _command = null;
            }
            base.Dispose(isDisposing);
        }
    }

    public class MvxViewBackgroundColorTargetBinding : MvxAndroidTargetBinding
    {
        public MvxViewBackgroundColorTargetBinding(View target) : base(target)
        {
        }

        public override Type TargetType => typeof(object);

        protected override void SetValueImpl(object target, object value)
        {
            if (MvxAndroidColorHelper.ToColor(value) is Color color)
                ((View)target).SetBackgroundColor(color);
        }
    }

    public class MvxTextViewTextColorTargetBinding : MvxAndroidTargetBinding
    {
        public MvxTextViewTextColorTargetBinding(TextView target) : base(target)
        {
        }

        public override Type TargetType => typeof(object);

        protected override void SetValueImpl(object target, object value)
        {
            if (MvxAndroidColorHelper.ToColor(value) is Color color)
                ((TextView)target).SetTextColor(color);
        }
    }

    public class MvxImageViewDrawableIdTargetBinding : MvxAndroidTargetBinding
    {
        public MvxImageViewDrawableIdTargetBinding(ImageView target) : base(target)
        {
        }

        public override Type TargetType => typeof(int);

        protected override void SetValueImpl(object target, object value) => ((ImageView)target).SetImageResource((int)value);
    }

    /// <summary>"Checked" on a compound button (switch, check box, radio button), two-way through CheckedChange.</summary>
    public class MvxCompoundButtonCheckedTargetBinding : MvxAndroidTargetBinding
    {
        private bool _subscribed;

        public MvxCompoundButtonCheckedTargetBinding(CompoundButton target) : base(target)
        {
        }

        public override Type TargetType => typeof(bool);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value) => ((CompoundButton)target).Checked = (bool)value;

        public override void SubscribeToEvents()
        {
            if (_subscribed || !(Target is CompoundButton button))
                return;
            button.CheckedChange += OnCheckedChange;
            _subscribed = true;
        }

        private void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e) => FireValueChanged(e.IsChecked);

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && _subscribed && Target is CompoundButton button)
                button.CheckedChange -= OnCheckedChange;
            _subscribed = false;
            base.Dispose(isDisposing);
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    /// <summary>
    /// A list item's view: the item template inflated inside, with the item as its data context (its own binding
    /// context, so bindings made on it follow the item).
    /// </summary>
    public class MvxListItemView : FrameLayout, IMvxBindingContextOwner
    {
        public MvxListItemView(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object dataContext, int templateId) : base(context)
        {
            BindingContext = new MvxAndroidBindingContext(context, layoutInflaterHolder, dataContext);
            TemplateId = templateId;
            if (templateId != 0)
            {
                ((IMvxAndroidBindingContext)BindingContext).BindingInflate(templateId, this, true);
                Content = GetChildAt(0);
            }
        }

        public IMvxBindingContext BindingContext { get; set; }

        public int TemplateId { get; }

        public View Content { get; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }
    }

    /// <summary>
    /// A radio group showing ItemsSource: one MvxListItemView per item (template ItemTemplateId), rebuilt when the
    /// source or its collection changes. Tapping an item selects it: SelectedItem changes and SelectedItemChanged is
    /// raised (so "SelectedItem" binds two-way).
    /// </summary>
    public class MvxRadioGroup : RadioGroup, IMvxLayoutInflaterHolder
    {
        private IEnumerable _itemsSource;
        private object _selectedItem;

        public MvxRadioGroup(Context context) : base(context)
        {
        }

        public MvxRadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ItemTemplateId = MvxBindingAttribute.ReadItemTemplateId(attrs);
        }

        public int ItemTemplateId { get; set; }

        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        public event EventHandler SelectedItemChanged;

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (ReferenceEquals(_itemsSource, value))
                    return;
                if (_itemsSource is INotifyCollectionChanged oldObservable)
                    oldObservable.CollectionChanged -= OnCollectionChanged;
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged observable)
                    observable.CollectionChanged += OnCollectionChanged;
                Rebuild();
            }
        }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value))
                    return;
                _selectedItem = value;
                ShowSelection();
                SelectedItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        private void Rebuild()
        {
            RemoveAllViews();
            if (_itemsSource == null)
                return;
            foreach (var item in _itemsSource.Cast<object>().ToList())
            {
                var itemView = new MvxListItemView(Context, this, item, ItemTemplateId);
                itemView.Click += (s, e) => SelectedItem = item;
                AddView(itemView);
            }
            ShowSelection();
        }

        private void ShowSelection()
        {
            for (var i = 0; i < ChildCount; i++)
                if (GetChildAt(i) is MvxListItemView itemView)
                {
                    itemView.Selected = Equals(itemView.DataContext, _selectedItem);
                    if (itemView.Content is CompoundButton button)
                        button.Checked = itemView.Selected;
                }
        }
    }

    public class MvxAppCompatRadioGroup : MvxRadioGroup
    {
        public MvxAppCompatRadioGroup(Context context) : base(context)
        {
        }

        public MvxAppCompatRadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace MvvmCross.Plugin.Visibility
{
    /// <summary>True-ish values (true, a positive number, a non-empty string, any other object) give Visible, else Gone.</summary>
    public class MvxVisibilityValueConverter : MvxValueConverter
    {
        protected static bool IsATrueValue(object value) => value switch
        {
            null => false,
            bool b => b,
            int i => i > 0,
            long l => l > 0,
            double d => d > 0,
            decimal m => m > 0,
            string s => !string.IsNullOrEmpty(s),
            _ => true,
        };

        protected virtual bool Visible(object value) => IsATrueValue(value);

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            Visible(value) ? ViewStates.Visible : ViewStates.Gone;
    }

    public class MvxInvertedVisibilityValueConverter : MvxVisibilityValueConverter
    {
        protected override bool Visible(object value) => !IsATrueValue(value);
    }
}

namespace MvvmCross.Plugin.Color
{
    public class MvxAndroidColor : IMvxNativeColor
    {
        public object ToNative(System.Drawing.Color color) => new global::Android.Graphics.Color(color.R, color.G, color.B, color.A);
    }

    /// <summary>A System.Drawing.Color (or Android colour) as an Android colour.</summary>
    public class MvxNativeColorValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
        {
            System.Drawing.Color color => new global::Android.Graphics.Color(color.R, color.G, color.B, color.A),
            global::Android.Graphics.Color color => color,
            _ => MvxBindingConstant.UnsetValue,
        };
    }

    /// <summary>A "#RGB", "#RRGGBB" or "#RRGGBBAA" string (alpha last) as an Android colour.</summary>
    public class MvxRGBAValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = (value as string)?.Trim().TrimStart('#');
            if (string.IsNullOrEmpty(text) || !uint.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var number))
                return MvxBindingConstant.UnsetValue;
            switch (text.Length)
            {
                case 3:
                    return new global::Android.Graphics.Color((int)((number >> 8) & 0xF) * 17, (int)((number >> 4) & 0xF) * 17, (int)(number & 0xF) * 17, 255);
                case 6:
                    return new global::Android.Graphics.Color((int)(number >> 16) & 0xFF, (int)(number >> 8) & 0xFF, (int)number & 0xFF, 255);
                case 8:
                    return new global::Android.Graphics.Color((int)(number >> 24) & 0xFF, (int)(number >> 16) & 0xFF, (int)(number >> 8) & 0xFF, (int)number & 0xFF);
                default:
                    return MvxBindingConstant.UnsetValue;
            }
        }
    }
}
