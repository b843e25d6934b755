/*
 * A one-way MvvmCross binding that applies a System.Drawing.Color to a TextView background as a
 * color filter.
 */
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;
using System;
using MvvmCross.Binding;
using System.Drawing;
using ZentaTo.Customer.Core.Helpers;

namespace ZentaTo.Customer.Droid.Helper
{
    internal class MvxBackgroundTintTextViewTargetBinding : MvxAndroidTargetBinding
    {
        protected TextView Text => (TextView)Target;

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public MvxBackgroundTintTextViewTargetBinding(TextView target) : base(target)
        {
        }

        public override Type TargetType => typeof(Color);

        protected override void SetValueImpl(object target, object value)
        {
            var editText = (TextView)target;
            // A null or non-Color value falls back to CoreConstants.OrangeLight.
            var color =  value is Color ? (Color)value : CoreConstants.OrangeLight;
            var androidColor = new Android.Graphics.Color(color.R, color.G, color.B, color.A);
            // The TextView must have a background drawable, since its Background is used directly.
            editText.Background.SetColorFilterExt(androidColor);
        }
    }
}
