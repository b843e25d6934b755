/*
 * Display data for a single purchase transaction: status, time, card, authorization, deferral and
 * visibility flags.
 */
using FFImageLoading.Work;
using System;
using System.Collections.Generic;
using System.Drawing;
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class PurchaseTransactionModel : PurchaseBaseModel
    {
        public int StatusId { get; set; }
        public DateTime DateTime { get; set; }
        public virtual double DownsampleWidth => 75;
        public string CardPan { get; set; }
        public string AuthorizatioNumber { get; set; }
        /// <summary>
        /// Deferred and both visibility flags have internal setters, so only code in this assembly
        /// can change them.
        /// </summary>
        public string Deferred { get; internal set; }
        public bool VisibilityDeferred { get; internal set; }
        public bool VisibilityAthorization { get; internal set; }
        /// <summary>
        /// Not set here, so it stays null until something assigns it.
        /// </summary>
        public List<ITransformation> Transformations { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// This is System.Drawing.Color, not a platform UI color type.
        /// </summary>
        public Color TextColor { get; set; }
        public bool CardVisibility { get; set; }
        public string Store { get; set; }
        public bool GiftVisibility { get; set; }
        public int SenderVisibility { get; set; }
    }
}
