/*
 * Drives the visibility and orientation of an ImageView from one integer in a one-way binding. A
 * single value either hides the image or shows it pointing up or flipped.
 */
using System;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace ZentaTo.Customer.Droid.Helper.Bindings
{
    public class MvxRotationVisibleImageViewTargetBinding : MvxAndroidTargetBinding
    {
        protected ImageView ImageView => (ImageView)Target;
        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public MvxRotationVisibleImageViewTargetBinding(ImageView target) : base(target)
        {
        }

        public override Type TargetType => typeof (int);
        /// <summary>
        /// A null or non-int value becomes 0, and anything above 2 also becomes 0, which hides the
        /// view with Gone. A value of 1 shows the view at rotation 0. Any other remaining value,
        /// such as 2 or a negative number, shows it rotated 180 degrees; for example -1 is shown
        /// flipped and 5 is hidden.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            var imageView = (ImageView) target;
            try
            {
                var result = value is int intValue ? intValue : 0;

                if (result > 2)
                    result = 0;

                if (result == 0)
                    // GONE
                    imageView.Visibility = global::Android.Views.ViewStates.Gone;
                else
                {
                    imageView.Visibility = global::Android.Views.ViewStates.Visible;
                    imageView.Rotation = result == 1 ? 0 : 180;
                }
            }
            catch (Exception e)
            {
                throw;
            }
        }
    }
}
