/*
 * Holds the payment gateway configuration as a plain mutable object. Each public property reads
 * and writes one private field, or an automatic one for KenticoMajorVersion, with no validation,
 * conversion or side effects. Callers fill an instance through the setters and read the values
 * back later. No setting depends on another here, so the order of assignment does not matter and a
 * read returns whatever was last set. Unset values keep the language defaults: null for strings, 0
 * for ints and false for bools, except customTableClassName, which starts as an empty string.
 */
using System.Security.Cryptography;

namespace SagePayPaymentGateway
{
    /// <summary>
    /// Every member is a get/set pair, so an instance is only as complete as the code that fills
    /// it, and reading a property never throws, even if it was never assigned.
    /// </summary>
    public class SagePaySettings
    {
        //
        // Private variables
        //

        private string _Protocol;
        private string _ConnectTo;
        private string _YourSiteFQDN;
        private string _YourSiteInternalID;
        private string _YourSiteInternalFQDN;
        private string _VirtualDir;
        private string _VendorName;
        private string _PartnerID;
        /// <summary>
        /// _StoreToken, like _Apply3DSecure, _ApplyAVSCV2 and _AllowGiftAid below, is an int rather
        /// than a bool, so any integer is kept exactly as given and its meaning is left to the code
        /// that reads it.
        /// </summary>
        private int _StoreToken;
        private string _SagePayTokenProfile;
        private int _Apply3DSecure;
        private int _ApplyAVSCV2;
        private int _AllowGiftAid;
        private string _NotificationPage;
        private string _PaymentSuccessfulPage;
        private string _PaymentFailurePage;
        private string _PaymentConfirmationPage;
        private string _Currency;
        /// <summary>
        /// _TokenMode and _SagePayMode are independent flags, so both can be true or both false at
        /// once.
        /// </summary>
        private bool _TokenMode;
        private bool _SagePayMode;
        private string _SagePayProxyPage;
        private bool _ByPassSagePayProxyPage;
        /// <summary>
        /// The only field with an initializer: a new instance returns "" for customTableClassName
        /// instead of null, so a length test or concatenation works without a null check unless
        /// null is later assigned.
        /// </summary>
        private string _customTableClassName = "";

        //
        // Public variables
        //

        public string Protocol
        {
            get
            {
                return _Protocol;
            }
            set
            {
                _Protocol = value;
            }
        }

        /// <summary>
        /// ConnectTo is free-form text with no check against a fixed set of values, so any spelling
        /// or casing reaches the code that reads it unchanged.
        /// </summary>
        public string ConnectTo
        {
            get
            {
                return _ConnectTo;
            }
            set
            {
                _ConnectTo = value;
            }
        }

        public string YourSiteFQDN
        {
            get
            {
                return _YourSiteFQDN;
            }
            set
            {
                _YourSiteFQDN = value;
            }
        }

        public string YourSiteInternalID
        {
            get
            {
                return _YourSiteInternalID;
            }
            set
            {
                _YourSiteInternalID = value;
            }
        }

        public string YourSiteInternalFQDN
        {
            get
            {
                return _YourSiteInternalFQDN;
            }
            set
            {
                _YourSiteInternalFQDN = value;
            }
        }

        public string VirtualDir
        {
            get
            {
                return _VirtualDir;
            }
            set
            {
                _VirtualDir = value;
            }
        }

        public string VendorName
        {
            get
            {
                return _VendorName;
            }
            set
            {
                _VendorName = value;
            }
        }

        public string PartnerID
        {
            get
            {
                return _PartnerID;
            }
            set
            {
                _PartnerID = value;
            }
        }

        public bool SagePayMode
        {
            get
            {
                return _SagePayMode;
            }
            set
            {
                _SagePayMode = value;
            }
        }

        public bool TokenMode
        {
            get
            {
                return _TokenMode;
            }
            set
            {
                _TokenMode = value;
            }
        }

        /// <summary>
        /// The setter stores the value unchanged, so 5 or -1 is accepted just as 0 or 1 is.
        /// </summary>
        public int StoreToken
        {
            get
            {
                return _StoreToken;
            }
            set
            {
                _StoreToken = value;
            }
        }

        public string SagePayTokenProfile
        {
            get
            {
                return _SagePayTokenProfile;
            }
            set
            {
                _SagePayTokenProfile = value;
            }
        }

        public int Apply3DSecure
        {
            get
            {
                return _Apply3DSecure;
            }
            set
            {
                _Apply3DSecure = value;
            }
        }

        public int ApplyAVSCV2
        {
            get
            {
                return _ApplyAVSCV2;
            }
            set
            {
                _ApplyAVSCV2 = value;
            }
        }

        public int AllowGiftAid
        {
            get
            {
                return _AllowGiftAid;
            }
            set
            {
                _AllowGiftAid = value;
            }
        }

        public string NotificationPage
        {
            get
            {
                return _NotificationPage;
            }
            set
            {
                _NotificationPage = value;
            }
        }

        /// <summary>
        /// Unlike its neighbours this name starts lowercase, and since C# names are case sensitive,
        /// callers must spell it exactly this way.
        /// </summary>
        public string customTableClassName
        {
            get
            {
                return _customTableClassName;
            }
            set
            {
                _customTableClassName = value;
            }
        }


        public string PaymentSuccessfulPage
        {
            get
            {
                return _PaymentSuccessfulPage;
            }
            set
            {
                _PaymentSuccessfulPage = value;
            }
        }

        public string PaymentFailurePage
        {
            get
            {
                return _PaymentFailurePage;
            }
            set
            {
                _PaymentFailurePage = value;
            }
        }

        public string PaymentConfirmationPage
        {
            get
            {
                return _PaymentConfirmationPage;
            }
            set
            {
                _PaymentConfirmationPage = value;
            }
        }

        public string Currency
        {
            get
            {
                return _Currency;
            }
            set
            {
                _Currency = value;
            }
        }

        public string SagePayProxyPage
        {
            get
            {
                return _SagePayProxyPage;
            }
            set
            {
                _SagePayProxyPage = value;
            }
        }

        /// <summary>
        /// Kept separate from SagePayProxyPage: setting this to true does not clear the page value,
        /// and the page can still be set while this is true.
        /// </summary>
        public bool ByPassSagePayProxyPage
        {
            get
            {
                return _ByPassSagePayProxyPage;
            }
            set
            {
                _ByPassSagePayProxyPage = value;
            }
        }

        /// <summary>
        /// An auto-implemented property, so it has no entry in the field list above. It starts as
        /// null and stores the caller's string as is, for example "8" or "", with no parsing into a
        /// number.
        /// </summary>
        public string KenticoMajorVersion { get; set; }
    }
}
