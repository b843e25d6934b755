using Android.Content;
using Android.Graphics;
using Android.Views;

using FFImageLoading;
using FFImageLoading.Cache;

using ZentaTo.Customer.Core.Model.Navigation;
using Android.Widget;
using System;

namespace ZentaTo.Customer.Droid.Adapters
{
    public class WalletDataAdapter : ArrayAdapter<WalletModel>
    {
        public WalletDataAdapter(Context context) : base(context, Resource.Layout.layout_row_wallet)
        {

        }

        /// <summary>
        /// Like CardsDataAdapter, this fills the convertView it receives, and inflates the row
        /// layout when convertView is null. Id, name and amount are set on every row.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = GetItem(position);

            if (convertView == null)
            {
                convertView = LayoutInflater.From(Context).Inflate(Resource.Layout.layout_row_wallet, parent, false);
            }

            var logo = convertView.FindViewById<ImageView>(Resource.Id.IvFile);
            var txtId = convertView.FindViewById<TextView>(Resource.Id.TxtWalletId);
            var txtName = convertView.FindViewById<TextView>(Resource.Id.TxtWalletName);
            var txtAmount = convertView.FindViewById<TextView>(Resource.Id.TxtAmount);

            txtId.Text = item.Id.ToString();
            txtName.Text = item.Name;
            txtAmount.Text = item.Amount;

            //encapsulamiento de color en las Configuraciones y elementos especiales en el View Billetera
            if (!string.IsNullOrEmpty(item.Color))
            {
                // A missing "#" is added and stored back into the item, so "FF0000" becomes
                // "#FF0000".
                if (!item.Color.StartsWith("#"))
                {
                    //Si es true, el color viene sin el "#".
                    item.Color = "#" + item.Color;
                }
                //Salida del substring " #"
                Color c = Color.White;
                //Intentar formatear el color que venga de el API.
                try
                {
                    // An unparsable color leaves the text white. Only name and amount take the
                    // color.
                    c = Color.ParseColor(item.Color);
                }
                catch
                {
                } //Fin try catch

                txtName.SetTextColor(c);
                txtAmount.SetTextColor(c);
            }

            return convertView;
        }
    }
}
