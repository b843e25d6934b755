/*
 * Holds what a QR dialog needs: a link, an amount and a callback. Each of these has a chainable
 * setter that returns the same instance, while Message and Symbol can only be assigned directly.
 */
namespace Acr.UserDialogs
{
    using System;
    /// <summary>
    /// Configure the prompt alert
    /// </summary>
    public class QrConfig : IAndroidStyleDialogConfig
    {
        public QrConfig() { }

        /// <summary>
        /// Copied into AndroidStyleId when each instance is built, so a later change only reaches
        /// new configs.
        /// </summary>
        public static int? DefaultAndroidStyleId { get; set; }

        public Action OnAction { get; set; }
        public string QrLink { get; set; }
        public string Amount { get; set; }

        /// <summary>
        /// android only allows you to set a style
        /// </summary>
        public int? AndroidStyleId { get; set; } = DefaultAndroidStyleId;

        public string Message { get; set; }
        public string Symbol { get; set; }

        public QrConfig SetQrLink(string qrLink)
        {
            this.QrLink = qrLink;
            return this;
        }

        public QrConfig SetAmount(string amount)
        {
            this.Amount = amount;
            return this;
        }

        public QrConfig SetAction(Action action)
        {
            this.OnAction = action;
            return this;
        }
    }
}
