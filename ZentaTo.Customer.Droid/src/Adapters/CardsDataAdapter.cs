/*
 * Binds CardModel items to card rows: GetView writes text chosen by StatusId and IsExpired, tints
 * and dims the row from the model's hex color, picks a status tag through GetStatusIcon and loads
 * the card image. Status 3 rows show the PAN at full opacity, while other statuses show status
 * text in that slot and get dimmed styling. The image comes from FFImageLoading's disk cache when
 * a file is already stored under the MD5 of the image URL, and from the network otherwise.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;

using FFImageLoading;
using FFImageLoading.Cache;
using FFImageLoading.Work;

using ZentaTo.Customer.Core.Model.Navigation;
using Android.Widget;
using System;

namespace ZentaTo.Customer.Droid.Adapters
{
    /// <summary>
    /// Rows for payment cards. GetView fills the convertView it receives, and inflates a row when
    /// convertView is null.
    /// </summary>
    public class CardsDataAdapter : ArrayAdapter<CardModel>
    {
        public CardsDataAdapter(Context context) : base(context, Resource.Layout.layout_row_item)
        {

        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // GetItem reads the adapter's list, so position must be below Count; the item is used
            // without a null check.
            var item = GetItem(position);

            if (convertView == null)
            {
                convertView = LayoutInflater.From(Context).Inflate(Resource.Layout.layout_row_item, parent, false);
            }

            var logo = convertView.FindViewById<ImageView>(Resource.Id.IvFile);
            var txtId = convertView.FindViewById<TextView>(Resource.Id.TxtCardId);
            var txtPan = convertView.FindViewById<TextView>(Resource.Id.TxtCardPan);
            var txtName = convertView.FindViewById<TextView>(Resource.Id.TxtCardName);
            var txtHolder = convertView.FindViewById<TextView>(Resource.Id.TxtCardDescription);
            var txtStatusId = convertView.FindViewById<TextView>(Resource.Id.TxtCardStatus);
            var iconStatus = convertView.FindViewById<ImageView>(Resource.Id.IconTagStatus);
            var txtAmount = convertView.FindViewById<TextView>(Resource.Id.TxtAmount);

            txtId.Text = item.Id.ToString();
            // Only status 3 shows the card number; any other status puts the Status text in the
            // PAN slot, so StatusId 1 shows Status rather than Pan.
            txtPan.Text = item.StatusId == 3 ? item.Pan : item.Status;
            txtName.Text = item.Name;
            txtHolder.Text = item.Holder;
            // Expiry wins over status: an expired card shows card_expired whatever its StatusId,
            // status 3 shows Status, and the rest show the card_status_bal_block_cuote string with
            // every lowercase "s" removed by Replace.
            txtStatusId.Text =
                                item.IsExpired
                                ? convertView.Context.GetString(Resource.String.card_expired)
                                    : item.StatusId == 3
                                    ? item.Status
                                    : convertView.Context.GetString(Resource.String.card_status_bal_block_cuote).Replace("s", "");

            //Monto
            txtAmount.Visibility = item.AmountVisibility ? ViewStates.Visible : ViewStates.Gone;
            txtAmount.Text = item.Amount;

            //Si existe color en el response de historial de pagos o la agregue yo, ingresa. No deberia de tener la codificacion "#"
                if (!string.IsNullOrEmpty(item.Color))
                {
                    // Adding the prefix writes back to the model, so later binds of the same item
                    // find it already prefixed and skip this step; "1A2B3C" becomes "#1A2B3C".
                    if (!item.Color.StartsWith("#"))
                    {
                    item.Color = "#" + item.Color;
                }
                    //Salida del substring " #"
                    var c = Color.White;
                    //Intentar formatear el color que venga de el API.
                    try
                    {
                    // ParseColor throws on malformed input such as "#XYZ", and the empty catch
                    // then leaves the color white.
                    c = Color.ParseColor(item.Color);
                    }
                    catch
                    {
                    } 
                    var cardTextColor = c;

                txtStatusId.SetTextColor(cardTextColor);
                    // Status 3 gets the color at full strength; other statuses also get it, but
                    // with text at 0.8 alpha, the logo at 0.4 and the PAN slot in bold caps.
                    if (item.StatusId == 3)
                    {
                    txtPan.SetTextColor(cardTextColor);
                    txtName.SetTextColor(cardTextColor);
                    txtHolder.SetTextColor(cardTextColor);
                    txtAmount.SetTextColor(cardTextColor);
                    }
                    else
                    {
                    txtName.SetTextColor(cardTextColor);
                    txtHolder.SetTextColor(cardTextColor);
                    txtAmount.SetTextColor(cardTextColor);
                    txtName.Alpha = 0.8f;
                    txtHolder.Alpha = 0.8f;
                    txtAmount.Alpha = 0.8f;
                    logo.Alpha = 0.4f;
                    txtPan.SetTextColor(cardTextColor);
                    txtPan.SetAllCaps(true);
                    // The bold face is built from the status label's current typeface, so the PAN
                    // slot shares that label's font family.
                    txtPan.SetTypeface(txtStatusId.Typeface, TypefaceStyle.Bold);
                    }
                }
                    var statusIcon = GetStatusIcon(item.StatusId, item.IsExpired);
                    if (statusIcon != 0)
                    {
                        iconStatus.SetImageResource(statusIcon);
                    }
                    else
                    {
                        iconStatus.Visibility = ViewStates.Gone;
                    }
            // FFImageLoading's MD5 helper turns the image URL into the disk cache key, so the same
            // URL always maps to the same cached file.
            var keyFile = ImageService.Instance.Config.MD5Helper.MD5(item.Image);
            // GetResult blocks the calling thread until the cache lookup finishes, which keeps
            // GetView synchronous.
            var filePathFNB = ImageService.Instance.Config.DiskCache.GetFilePathAsync(keyFile).GetAwaiter().GetResult();
            // A found path skips the network; otherwise the URL load retries up to 3 times 5000 ms
            // apart, stores the result in the disk cache for the next lookup here, and downsamples
            // to 150 by 150.
            if (!string.IsNullOrEmpty((string)filePathFNB))
            {
                ImageService.Instance.LoadFile((string)filePathFNB).ErrorPlaceholder("placeholder_card.png", ImageSource.ApplicationBundle).LoadingPlaceholder("placeholder_card.png", ImageSource.ApplicationBundle).Into(logo);
            }
            else
                ImageService.Instance.LoadUrl(item.Image).Retry(3, 5000).WithCache(CacheType.Disk)
                .ErrorPlaceholder("placeholder_card.png", ImageSource.ApplicationBundle)
                .LoadingPlaceholder("placeholder_card.png", ImageSource.ApplicationBundle)
                .DownSample(150, 150)
                .BitmapOptimizations(true)
                .Into(logo);


            return convertView;
        }

        /// <summary>
        /// Expiry overrides StatusId; status 3 maps to the block tag, 7 to 11 to the expired tag,
        /// and every other value, listed or not, to the limit tag, so StatusId 6 falls to default
        /// and returns tag_limit_balance_h.
        /// </summary>
        private int GetStatusIcon(int statusId, bool isExpired)
        {
            if (isExpired)
            {
                return Resource.Drawable.tag_expired_h;
            }

            switch (statusId)
            {
                //Block
                case 3:
                    return Resource.Drawable.tag_balance_block_h;

                //Locked
                case 1:
                //Pending of Validation 
                case 2:
                //Pending of Annulment
                case 4:
                //Cancelled
                case 5:
                //Insufficiet balance
                case 12:
                //Withdrawal Limit Exceeded
                case 13:
                    return Resource.Drawable.tag_limit_balance_h;

                //No active
                case 7:
                //No active (Invalid origin)
                case 8:
                //Expired
                case 9:
                //No active (unknown)
                case 10:
                //No active (Lost or stolen)
                case 11:
                    return Resource.Drawable.tag_expired_h;

                default:
                    return Resource.Drawable.tag_limit_balance_h;
            }
        }
    }
}
