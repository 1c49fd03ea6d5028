/*
 * Holds one order's amount, customer contact details and basket as plain get/set properties, with
 * no checks and no defaults. Every string therefore starts as null and Amount starts as zero.
 * SagePayPost.SagePayPOST reads the amount, the billing and delivery groups, the e-mail and the
 * basket from it. It copies each into the form field of the same name that it posts to the
 * gateway. That method drops null or empty values and trims the rest, so an unset property leaves
 * its field out of the request rather than sending a blank.
 */
namespace SagePayPaymentGateway
{
    public class CartInfo
    {
        /// <summary>
        /// Each backing field maps to exactly one property, and the properties add no logic, so a
        /// value read back is always the value last set.
        /// </summary>
        private int _OrderID;
        private int _CustomerID;
        private string _TransactionType;
        private string _VendorTxCode;
        private decimal _Amount;
        private string _Currency;
        private string _Description;
        private string _NotificationURL;
        private string _BillingSurname;
        private string _BillingFirstnames;
        private string _BillingAddress1;
        private string _BillingAddress2;
        private string _BillingCity;
        private string _BillingState;
        private string _BillingPostCode;
        private string _BillingCountry;
        private string _BillingPhone;
        private string _DeliverySurname;
        private string _DeliveryFirstnames;
        private string _DeliveryAddress1;
        private string _DeliveryAddress2;
        private string _DeliveryCity;
        private string _DeliveryState;
        private string _DeliveryPostCode;
        private string _DeliveryCountry;
        private string _DeliveryPhone;
        private string _CustomerEMail;
        private string _Basket;

        public int OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }

        public int CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        public string TransactionType
        {
            get { return _TransactionType; }
            set { _TransactionType = value; }
        }

        public string VendorTxCode
        {
            get { return _VendorTxCode; }
            set { _VendorTxCode = value; }
        }

        /// <summary>
        /// Amount stays a decimal until it is posted, and only then becomes text with two places
        /// and an invariant culture. For example, 12.5 is sent as "12.50" and 1234.567 as
        /// "1234.57", always with a dot and no thousands separator, whatever the server culture.
        /// </summary>
        public decimal Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }
        public string NotificationURL
        {
            get { return _NotificationURL; }
            set { _NotificationURL = value; }
        }

        public string Currency
        {
            get { return _Currency; }
            set { _Currency = value; }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// Each billing value is posted under its own property name with surrounding whitespace
        /// trimmed, and null or empty values are left out. A value of only spaces is not empty by
        /// that test, so it is trimmed to "" and still sent.
        /// </summary>
        public string BillingSurname
        {
            get { return _BillingSurname; }
            set { _BillingSurname = value; }
        }

        public string BillingFirstnames
        {
            get { return _BillingFirstnames; }
            set { _BillingFirstnames = value; }
        }

        public string BillingAddress1
        {
            get { return _BillingAddress1; }
            set { _BillingAddress1 = value; }
        }

        public string BillingAddress2
        {
            get { return _BillingAddress2; }
            set { _BillingAddress2 = value; }
        }

        public string BillingCity
        {
            get { return _BillingCity; }
            set { _BillingCity = value; }
        }

        public string BillingState
        {
            get { return _BillingState; }
            set { _BillingState = value; }
        }
        public string BillingPostCode
        {
            get { return _BillingPostCode; }
            set { _BillingPostCode = value; }
        }

        public string BillingCountry
        {
            get { return _BillingCountry; }
            set { _BillingCountry = value; }
        }

        public string BillingPhone
        {
            get { return _BillingPhone; }
            set { _BillingPhone = value; }
        }
        /// <summary>
        /// The delivery group takes the same path as billing. Nothing copies billing values across,
        /// so a caller who wants one address for both must set both groups.
        /// </summary>
        public string DeliverySurname
        {
            get { return _DeliverySurname; }
            set { _DeliverySurname = value; }
        }

        public string DeliveryFirstnames
        {
            get { return _DeliveryFirstnames; }
            set { _DeliveryFirstnames = value; }
        }

        public string DeliveryAddress1
        {
            get { return _DeliveryAddress1; }
            set { _DeliveryAddress1 = value; }
        }

        public string DeliveryAddress2
        {
            get { return _DeliveryAddress2; }
            set { _DeliveryAddress2 = value; }
        }

        public string DeliveryCity
        {
            get { return _DeliveryCity; }
            set { _DeliveryCity = value; }
        }
        public string DeliveryPostCode
        {
            get { return _DeliveryPostCode; }
            set { _DeliveryPostCode = value; }
        }

        public string DeliveryState
        {
            get { return _DeliveryState; }
            set { _DeliveryState = value; }
        }

        public string DeliveryCountry
        {
            get { return _DeliveryCountry; }
            set { _DeliveryCountry = value; }
        }

        public string DeliveryPhone
        {
            get { return _DeliveryPhone; }
            set { _DeliveryPhone = value; }
        }
        /// <summary>
        /// No format check is made on the e-mail here; it only passes the same null/empty filter
        /// and trim as every other posted value.
        /// </summary>
        public string CustomerEMail
        {
            get { return _CustomerEMail; }
            set { _CustomerEMail = value; }
        }

        /// <summary>
        /// Basket is sent as a single string under the "Basket" key, so the caller must already
        /// have built it in the form the gateway expects.
        /// </summary>
        public string Basket
        {
            get { return _Basket; }
            set { _Basket = value; }
        }
    }
}
