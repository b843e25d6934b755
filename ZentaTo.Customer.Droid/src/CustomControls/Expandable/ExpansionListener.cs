/*
 * Reports one expand or collapse animation back to an ExpandableLayout: OnAnimationStart sets Stat
 * to 1 for a target of 0 and to 2 otherwise, and OnAnimationEnd sets Stat to 0 or 3 and stores the
 * target expansion.
 */
using Android.Animation;

using MvvmCross;

namespace ZentaTo.Customer.Droid.CustomControls.Expandable
{
    [Preserve(AllMembers = true)]
    public class ExpansionListener : Java.Lang.Object, Animator.IAnimatorListener
    {
        private readonly int _targetExpansion;
        private ExpandableLayout _layout;
        private bool _canceled;

        public ExpansionListener(int targetExpansion, ExpandableLayout expandableLayout)
        {
            _targetExpansion = targetExpansion;
            _layout = expandableLayout;
        }

        public void OnAnimationCancel(Animator animation)
        {
            // The flag is never reset, so after a cancel this instance never writes to the layout
            // on end.
            _canceled = true;
        }

        public void OnAnimationEnd(Animator animation)
        {
            if (!_canceled)
            {
                _layout.Stat = _targetExpansion == 0 ? 0 : 3;
                _layout.Expansion = _targetExpansion;
            }
        }

        public void OnAnimationRepeat(Animator animation)
        {

        }

        public void OnAnimationStart(Animator animation)
        {
            _layout.Stat = _targetExpansion == 0 ? 1 : 2;
        }
    }
}
