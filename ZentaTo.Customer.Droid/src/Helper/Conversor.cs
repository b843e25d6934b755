using Android.App;
using System;

namespace ZentaTo.Customer.Droid.Helper
{
    public static class Conversor
    {
        public static int ConvertDpToPixel(this int dp)
        {
            var metrics = Application.Context.Resources.DisplayMetrics;
            // Scales by the logical density (density dpi over 160). For example, at 320 dpi, 10 dp
            // gives 20 px.
            int px = (int)Math.Round(dp * metrics.Density);
            return px;
        }
    }
}
