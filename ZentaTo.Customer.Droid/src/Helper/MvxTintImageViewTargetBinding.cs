/*
 * A one-way MvvmCross binding that tints an ImageView with a bound System.Drawing.Color.
 */
using System;
using System.Drawing;
using Android.Graphics;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace ZentaTo.Customer.Droid.Helper
{
    public class MvxTintImageViewTargetBinding : MvxAndroidTargetBinding
    {
        protected ImageView ImageView => (ImageView)Target;

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public MvxTintImageViewTargetBinding(ImageView target) : base(target)
        {
        }

        public override Type TargetType => typeof(Android.Graphics.Color);

        protected override void SetValueImpl(object target, object value)
        {
            var imageV = (ImageView)target;
            // Any value that is not a System.Drawing.Color, including null, becomes opaque gray
            // (153, 153, 153).
            var color = (value is System.Drawing.Color) ? (System.Drawing.Color)value : System.Drawing.Color.FromArgb(153, 153, 153);
            var androidColor = new Android.Graphics.Color(color.R, color.G, color.B, color.A);
            // SrcAtop recolors only the image's non-transparent pixels and keeps its alpha, so the
            // shape of an icon stays intact.
            imageV.SetColorFilter(new PorterDuffColorFilter(androidColor, PorterDuff.Mode.SrcAtop));
        }
    }
}
