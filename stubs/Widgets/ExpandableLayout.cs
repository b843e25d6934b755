// The expandable layout the app's list rows use (a C# port of a collapsible-container library whose file is missing
// from the repository; ZentaTo.Customer.Droid's ExpansionListener belongs to it). States: 0 collapsed, 1 collapsing,
// 2 expanding, 3 expanded. Nothing is animated: an animated change reports the moving state, then the final one, to
// the expansion listener; a collapsed layout is Gone.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace ZentaTo.Customer.Droid.CustomControls.Expandable
{
    public interface IOnExpansionUpdateListener
    {
        void OnExpansionUpdate(float expansionFraction, int state);
    }

    public class ExpandableLayout : FrameLayout
    {
        public const int Collapsed = 0;
        public const int Collapsing = 1;
        public const int Expanding = 2;
        public const int Expanded = 3;

        IOnExpansionUpdateListener _listener;
        float _expansion;

        public ExpandableLayout(Context context) : base(context)
        {
            Visibility = ViewStates.Gone;
        }

        public ExpandableLayout(Context context, IAttributeSet attrs) : this(context)
        {
        }

        protected ExpandableLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IInterpolator Interpolator { get; set; }

        public int Stat { get; set; }

        public bool IsExpanded => Stat == Expanding || Stat == Expanded;

        public float Expansion
        {
            get => _expansion;
            set
            {
                _expansion = value;
                if (value == 0f)
                {
                    Stat = Collapsed;
                }
                else if (value == 1f)
                {
                    Stat = Expanded;
                }
                Visibility = value == 0f && Stat == Collapsed ? ViewStates.Gone : ViewStates.Visible;
                _listener?.OnExpansionUpdate(value, Stat);
            }
        }

        public void SetOnExpansionUpdateListener(IOnExpansionUpdateListener listener) => _listener = listener;

        public void Expand(bool animate) => SetExpanded(true, animate);

        public void Collapse(bool animate) => SetExpanded(false, animate);

        public void Toggle(bool animate) => SetExpanded(!IsExpanded, animate);

        public void SetExpanded(bool expand, bool animate)
        {
            if (expand == IsExpanded && (animate || Expansion == (expand ? 1f : 0f)))
            {
                return;
            }
            if (animate)
            {
                Stat = expand ? Expanding : Collapsing;
                Visibility = ViewStates.Visible;
                _listener?.OnExpansionUpdate(_expansion, Stat);
            }
            Expansion = expand ? 1f : 0f;
        }
    }
}
