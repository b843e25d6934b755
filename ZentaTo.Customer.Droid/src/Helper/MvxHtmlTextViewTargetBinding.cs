/*
 * A one-way MvvmCross binding that shows a string in a TextView and turns URL-like parts into
 * clickable links. A null value leaves the current text unchanged.
 */
using MvvmCross.Platforms.Android.Binding.Target;
using System;
using Android.Widget;
using MvvmCross.Binding;
using System.Text.RegularExpressions;
using System.Linq;
using Android.Text.Method;

namespace ZentaTo.Customer.Droid.Helper    
{
    internal class MvxHtmlTextViewTargetBinding : MvxAndroidTargetBinding
    {
        protected TextView Text => (TextView)Target;

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public MvxHtmlTextViewTargetBinding(TextView target) : base(target)
        {
        }

        public override Type TargetType => typeof(string);

        protected override void SetValueImpl(object target, object value)
        {
            if (value != null)
            {
                var text = value.ToString();
                var editText = (TextView)target;
                var regx = new Regex(@"((http|https):\/\/)?[-a-zA-Z0-9@:%._\+~#=]{2,256}\.[a-z]{2,6}\b([-a-zA-Z0-9@:%_\+.~#?&//=]*)");
                var matches = regx.Matches(text);

                if (matches.Any())
                {
                    foreach (var url in matches)
                    {
                        var uriLink = url.ToString().Contains("http") ? url : $"http://{url}";
                        text = text.Replace(url.ToString(), $"<a href='{uriLink}'>{url}</a>");
                    }

                    editText.TextFormatted = text.ToHtml();
                    // LinkMovementMethod is what makes the anchors respond to taps.
                    editText.MovementMethod = LinkMovementMethod.Instance;
                }
                else
                {
                    // Text without links is set as plain text, with no HTML parsing.
                    editText.Text = text;
                }
            }
        }
    }
}
