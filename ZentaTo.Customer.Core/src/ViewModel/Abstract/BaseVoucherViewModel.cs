/*
 * Turns a VoucherResultModel into display strings for a payment receipt. RealPrepare pairs each
 * raw value with an uppercased resource label or a currency symbol, and each one is set through a
 * bindable property. The labels are read again on every access, so a change of language shows up
 * the next time they are read. The customer reference line is shown only when the model carries a
 * non-empty Reference.
 */
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Resources.Common;
using System;

namespace ZentaTo.Customer.Core.ViewModel.Abstract
{
    public class BaseVoucherViewModel : BaseViewModel<VoucherResultModel>
    {
        #region Private Vars

        private string? _address;
        private string? _phone;
        private string? _brand;
        private string? _pan;
        private string? _reference;
        private string? _hour;
        private string? _currency;
        private string? _tip;
        private string? _companyName;
        private string? _companyCode;
        private string? _autorization;
        private string? _date;
        private string? _total;
        private string? _customer;
        private string? _subtotal;
        private string? _referenceCustomer;
        /// <summary>
        /// Starts false and is set true only by RealPrepare when a reference is present. A later
        /// prepare without a reference leaves it as it was.
        /// </summary>
        private bool _referenceCustomerVisibility;

        #endregion

        #region Public Vars

        /// <summary>
        /// Each label is fetched and uppercased on every get. Nothing caches it.
        /// </summary>
        public string CardText => Utilities.GetStringResource(Strings.Card).ToUpper();
        public string TimeText => Utilities.GetStringResource(Strings.Time).ToUpper();
        /// <summary>
        /// TipText, SubtotalText and AuthorizationText are virtual, so a subclass can change the
        /// label. AuthorizationText is also used inside RealPrepare, so overriding it changes the
        /// composed Autorization string.
        /// </summary>
        public virtual string TipText => Utilities.GetStringResource(Strings.Tip).ToUpper();
        public virtual string SubtotalText => Utilities.GetStringResource(Strings.Subtotal).ToUpper();
        /// <summary>
        /// Adds " #", so the label ends up like "AUTHORIZATION #".
        /// </summary>
        public virtual string AuthorizationText => Utilities.GetStringResource(Strings.Authorization).ToUpper() + " #";
        public string DateText => Utilities.GetStringResource(Strings.Date).ToUpper();
        public string ReferenceText => Utilities.GetStringResource(Strings.Reference).ToUpper();

        #endregion

        #region Public Properties

        public string? CompanyName
        {
            get => _companyName;
            set => SetProperty(ref _companyName, value);
        }

        public string? Customer
        {
            get => _customer;
            set => SetProperty(ref _customer, value);
        }

        public string? Address
        {
            get => _address;
            set => SetProperty(ref _address, value);
        }

        public string? Phone
        {
            get => _phone;
            set => SetProperty(ref _phone, value);
        }

        public string? Brand
        {
            get => _brand;
            set => SetProperty(ref _brand, value);
        }

        public string? Pan
        {
            get => _pan;
            set => SetProperty(ref _pan, value);
        }

        public string? Date
        {
            get => _date;
            set => SetProperty(ref _date, value);
        }

        public string? Reference
        {
            get => _reference;
            set => SetProperty(ref _reference, value);
        }

        public string? Hour
        {
            get => _hour;
            set => SetProperty(ref _hour, value);
        }

        public string? Autorization
        {
            get => _autorization;
            set => SetProperty(ref _autorization, value);
        }

        public string? Currency
        {
            get => _currency;
            set => SetProperty(ref _currency, value);
        }

        public string? Tip
        {
            get => _tip;
            set => SetProperty(ref _tip, value);
        }

        public string? Subtotal
        {
            get => _subtotal;
            set => SetProperty(ref _subtotal, value);
        }

        public string? Total
        {
            get => _total;
            set => SetProperty(ref _total, value);
        }

        public string? CompanyCode
        {
            get => _companyCode;
            set => SetProperty(ref _companyCode, value);
        }

        public string? ReferenceCustomer
        {
            get => _referenceCustomer;
            set
            {
                _referenceCustomer = value;
                RaisePropertyChanged(() => ReferenceCustomer);
            }
        }

        public bool ReferenceCustomerVisibility
        {
            get => _referenceCustomerVisibility;
            set => SetProperty(ref _referenceCustomerVisibility, value);
        }

        #endregion

        /// <summary>
        /// Called through Prepare once the parameter has been deserialized. It assumes the
        /// parameter is not null, because its members are read without a check.
        /// </summary>
        protected override void RealPrepare(VoucherResultModel parameter)
        {
            var dataResult = parameter;
            CompanyName = dataResult.CompanyName;
            CompanyCode = dataResult.CompanyCode;
            Address = dataResult.Address;
            Phone = dataResult.Phone;
            Brand = dataResult.CardBrand;
            // The label and the value are joined with ":" and no space. A Card label of "Card" and
            // a Pan of "1234" give "CARD:1234".
            Pan = CardText + ":" + dataResult.Pan;
            Date = DateText + ":" + dataResult.Date;
            // The "REF:" prefix is a literal and does not come from the resources. It uses Ref,
            // which is a different field from the Reference checked below.
            Reference = "REF:" + dataResult.Ref;
            Hour = TimeText + ":" + dataResult.Time;
            // Gives, for example, "AUTHORIZATION # 556677": the label's own " #" followed by a
            // space and the code.
            Autorization = AuthorizationText + " " + dataResult.Authorization;
            // The three amounts share the model's symbol, separated by a space, so "$" and "5.00"
            // give "$ 5.00".
            Tip = dataResult.Symbol + " " + dataResult.Tip;
            Subtotal = dataResult.Symbol + " " + dataResult.Subtotal;
            Total = dataResult.Symbol + " " + dataResult.Total;
            Customer = dataResult.Customer;
            Currency = dataResult.Currency;

            // The visibility is raised before the text is filled, and both stay untouched when
            // Reference is null or empty.
            if (dataResult.Reference.IsNotNullOrEmpty())
            {
                ReferenceCustomerVisibility = true;
                ReferenceCustomer = ReferenceText + " : " + dataResult.Reference;
            }
        }
    }
}
