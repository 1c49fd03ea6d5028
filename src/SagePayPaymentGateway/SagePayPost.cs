/*
 * Builds a payment registration request from a cart and gateway settings, posts it as a form to
 * the URL chosen by Settings.ConnectTo, and returns the raw response text. SagePayPOST first makes
 * a new VendorTxCode, fixes the transaction type and resolves token mode. In live mode it then
 * runs the licence check, which throws and stops the call on failure. Next it fills the form
 * fields, drops the empty ones and uploads the rest. The public VendorTxCode and TransactionType
 * properties are overwritten on each call, so the caller can read them afterwards to match the
 * gateway's reply.
 */
using System;
using System.Text;
using System.Collections.Specialized;
using System.Net;
using System.Globalization;
using VB = Microsoft.VisualBasic;

namespace SagePayPaymentGateway
{
    public class SagePayPost
    {
        private string Token { get; set; }
        private bool TokenMode { get; set; }
        public string TransactionType { get; set; }
        public string VendorTxCode { get; set; }

        private string ReferrerID = "00000000-0000-0000-0000-000000000000";


        /// <summary>
        /// Builds "vendor-YYMMDDhhmmss-random-siteid". Each two-digit part pads with "00" and keeps
        /// the last two characters, so month 3 gives "003" and then "03", while a four-digit year
        /// keeps only its last two digits. The random part is Rnd() scaled to 0–100000 and rounded
        /// without padding, so its length varies.
        /// </summary>
        private string GetVendorTxCode(string strVendorName, string SiteID)
        {
            return strVendorName +
                "-" + VB.Strings.Right("" + VB.DateAndTime.DatePart("yyyy", VB.DateAndTime.Now), 2) +
                VB.Strings.Right("00" + VB.DateAndTime.DatePart("m", VB.DateAndTime.Now), 2) +
                VB.Strings.Right("00" + VB.DateAndTime.DatePart("d", VB.DateAndTime.Now), 2) +
                VB.Strings.Right("00" + VB.DateAndTime.DatePart("h", VB.DateAndTime.Now), 2) +
                VB.Strings.Right("00" + VB.DateAndTime.DatePart("n", VB.DateAndTime.Now), 2) +
                VB.Strings.Right("00" + VB.DateAndTime.DatePart("s", VB.DateAndTime.Now), 2) +
                "-" + Convert.ToString(Math.Round(VB.VBMath.Rnd() * 100000f)) +
                "-" + SiteID;
        }

        public string SagePayPOST(SagePaySettings Settings, CartInfo CartInfo, string strToken)
        {
            // set variables
            this.VendorTxCode = GetVendorTxCode(Settings.VendorName, Settings.YourSiteInternalID);
            this.TransactionType = "PAYMENT";
            this.TokenMode = Settings.TokenMode;
            // Outside token mode any passed token is discarded. That makes isNew true below, so no
            // Token field is sent and CreateToken becomes "0".
            this.Token = this.TokenMode ? strToken : string.Empty;

            // The licence check runs only when ConnectTo is exactly "LIVE" (case-sensitive).
            // IsLicenceValid throws when the signature, version or host does not match, so in that
            // case nothing is posted.
            if (Settings.ConnectTo == "LIVE")
            {
                VerifyXML.IsLicenceValid(Settings.KenticoMajorVersion);
            }

            var isNew = string.IsNullOrEmpty(Token);

            // Bundle the various fields into the NameValueCollection.
            NameValueCollection post_values = new NameValueCollection();
            // The protocol version is fixed here. The field names below must match what that
            // protocol version accepts.
            post_values.Add("VPSProtocol", "3.00");
            post_values.Add("TxType", TransactionType);
            post_values.Add("Vendor", Settings.VendorName);
            post_values.Add("VendorTxCode", VendorTxCode);
            // Formatting with "F2" and the invariant culture always gives two decimals with a dot,
            // e.g. 10m becomes "10.00".
            post_values.Add("Amount", CartInfo.Amount.ToString("F2", CultureInfo.InvariantCulture));
            post_values.Add("Currency", Settings.Currency);
            post_values.Add("Description", "Thank you for using our services.");
            // The FQDN and the chosen page are joined with no separator added, so the settings
            // themselves must supply the slash between them.
            post_values.Add("NotificationURL", Settings.YourSiteFQDN + (Settings.ByPassSagePayProxyPage ? Settings.NotificationPage : Settings.SagePayProxyPage));

            if (TokenMode && !isNew)
            {
                // Only braces at either end are stripped, e.g. "{X}" becomes "X"; braces inside
                // the token are kept.
                post_values.Add("Token", Token.Trim(new char[] { '{', '}' }));
            }


            // billing info
            post_values.Add("BillingSurname", CartInfo.BillingSurname);
            post_values.Add("BillingFirstnames", CartInfo.BillingFirstnames);
            post_values.Add("BillingAddress1", CartInfo.BillingAddress1);
            post_values.Add("BillingAddress2", CartInfo.BillingAddress2);
            post_values.Add("BillingCity", CartInfo.BillingCity);
            post_values.Add("BillingPostCode", CartInfo.BillingPostCode);
            post_values.Add("BillingCountry", CartInfo.BillingCountry);
            post_values.Add("BillingState", CartInfo.BillingState);
            post_values.Add("BillingPhone", CartInfo.BillingPhone);

            // delivery info
            post_values.Add("DeliverySurname", CartInfo.DeliverySurname);
            post_values.Add("DeliveryFirstnames", CartInfo.DeliveryFirstnames);
            post_values.Add("DeliveryAddress1", CartInfo.DeliveryAddress1);
            post_values.Add("DeliveryAddress2", CartInfo.DeliveryAddress2);
            post_values.Add("DeliveryCity", CartInfo.DeliveryCity);
            post_values.Add("DeliveryPostCode", CartInfo.DeliveryPostCode);
            post_values.Add("DeliveryCountry", CartInfo.DeliveryCountry);
            post_values.Add("DeliveryState", CartInfo.DeliveryState);
            post_values.Add("DeliveryPhone", CartInfo.DeliveryPhone);

            post_values.Add("CustomerEMail", CartInfo.CustomerEMail);
            post_values.Add("Basket", CartInfo.Basket);


            post_values.Add("AllowGiftAid", Settings.AllowGiftAid.ToString());
            post_values.Add("ApplyAVSCV2", Settings.ApplyAVSCV2.ToString());
            post_values.Add("Apply3DSecure", Settings.Apply3DSecure.ToString());

            post_values.Add("Profile", Settings.SagePayTokenProfile);
            // CreateToken is "1" only when in token mode with no stored token yet; it is "0" when
            // a token exists or token mode is off. StoreToken is "1" whenever token mode is on.
            post_values.Add("CreateToken", this.TokenMode ? isNew ? "1" : "0" : "0");
            post_values.Add("StoreToken", this.TokenMode ? "1" : "0");
            post_values.Add("ReferrerID", this.ReferrerID);

            // Uses the request thread's culture, so en-GB gives "en". The value depends on
            // whatever culture the thread has at call time.
            post_values.Add("Language", System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName);

            // remove all empty values
            NameValueCollection post_values_pared = new NameValueCollection();
            // Copies non-empty values in insertion order with each value trimmed. Every key above
            // is added once, so the indexer returns a single value rather than a comma-joined
            // list.
            foreach (string item in post_values)
            {
                if (!string.IsNullOrEmpty(post_values[item]))
                {
                    post_values_pared.Add(item, post_values[item].Trim());
                }
            }

            // The response.
            string response = string.Empty;

            // Create a connection to the SagePay site.
            using (WebClient client = new WebClient())
            {
                // WebClient.UploadValues sends a form-encoded POST. Network or HTTP errors surface
                // as WebException, and nothing here catches them.
                byte[] response_array = client.UploadValues(Common.SystemURL(Settings.ConnectTo), post_values_pared);

                // Encoding the response.
                response = System.Text.Encoding.Default.GetString(response_array);
            }

            // The response is returned unparsed, decoded with Encoding.Default. The caller has to
            // split out the gateway's status fields itself.
            return response;
        }
    }


}
