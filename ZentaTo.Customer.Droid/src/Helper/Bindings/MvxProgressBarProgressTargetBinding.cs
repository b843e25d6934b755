/*
 * Binds an integer source value one way onto the Progress of an Android ProgressBar. TargetType
 * reports int to the MvvmCross binding engine, and SetValueImpl casts the incoming value and
 * assigns it to the bar. Dispose releases the subscription field, if one is set, before passing
 * control to the base class.
 */
using System;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace ZentaTo.Customer.Droid.Helper.Bindings
{
    public class MvxProgressBarProgressTargetBinding : MvxAndroidTargetBinding
    {
        private IDisposable _subscription;

        protected ProgressBar ProgressBar
        {
            get
            {
                return base.Target as ProgressBar;
            }
        }

        public MvxProgressBarProgressTargetBinding(ProgressBar target)
          : base((object)target)
        {
        }

        public override Type TargetType
        {
            get
            {
                return typeof(int);
            }
        }

        /// <summary>
        /// The unboxing cast works only for a boxed int, so a null or non-int value reaching here
        /// throws. The ProgressBar itself handles values outside its range.
        /// </summary>
        protected override void SetValueImpl(object target, object toSet)
        {
            ((ProgressBar)target).Progress = (int)toSet;
        }

        public override MvxBindingMode DefaultMode
        {
            get
            {
                return MvxBindingMode.OneWay;
            }
        }

        /// <summary>
        /// The subscription is disposed and cleared only on the explicit dispose path. Nulling it
        /// means a second Dispose call skips it.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (_subscription != null)
                {
                    _subscription.Dispose();
                    _subscription = null;
                }
            }
            base.Dispose(isDisposing);
        }
    }
}
