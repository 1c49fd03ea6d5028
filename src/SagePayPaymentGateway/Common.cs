using System.Configuration;

namespace SagePayPaymentGateway
{
    /// <summary>
    /// Gateway addresses for each connection mode.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// The registration address for LIVE, TEST or SIMULATOR. An appSettings entry
        /// "SagePay.{mode}.URL" takes the place of the published address; any other mode gives null.
        /// </summary>
        public static string SystemURL(string strConnectTo)
        {
            string strSetting = ConfigurationManager.AppSettings["SagePay." + strConnectTo + ".URL"];
            if (!string.IsNullOrEmpty(strSetting))
                return strSetting;

            switch (strConnectTo)
            {
                case "LIVE":
                    return "https://live.sagepay.com/gateway/service/vspserver-register.vsp";
                case "TEST":
                    return "https://test.sagepay.com/gateway/service/vspserver-register.vsp";
                case "SIMULATOR":
                    return "https://test.sagepay.com/Simulator/VSPServerGateway.asp?Service=VendorRegisterTx";
                default:
                    return null;
            }
        }
    }
}
