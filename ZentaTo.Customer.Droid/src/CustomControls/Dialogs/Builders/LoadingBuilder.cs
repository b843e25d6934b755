/*
 * Build returns whatever CreateDialog produces.
 */
using Android.App;

namespace ZentaTo.Customer.Droid.CustomControls.Dialogs.Builders
{
    public partial class LoadingBuilder
    {
        public Dialog Build()
        {
            return CreateDialog();
        }
    }
}
