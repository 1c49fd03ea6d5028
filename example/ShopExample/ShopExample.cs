/*
 * Builds gateway settings and a fixed customer cart from the command-line arguments, registers one
 * payment through SagePayPost, and prints either the gateway's reply or the exception's message.
 */
using System;
using System.Globalization;
using SagePayPaymentGateway;

/// <summary>
/// The shop's part: fills the settings and the cart, registers one payment and prints the
/// gateway's reply. Arguments: mode (LIVE, TEST or SIMULATOR), amount, and an optional token.
/// </summary>
public class ShopExample
{
    public static void Main(string[] args)
    {
        // The token is the third argument and stays null when absent, and TokenMode below is
        // derived from it, so token mode is on exactly when a token was passed.
        string Token = args.Length > 2 ? args[2] : null;

        // args[0] is passed as given, and Common.SystemURL knows only LIVE, TEST and SIMULATOR.
        var Settings = new SagePaySettings()
        {
            ConnectTo = args[0],
            VendorName = "exampleshop",
            YourSiteInternalID = "1",
            Currency = "GBP",
            YourSiteFQDN = "http://shop.example.com",
            SagePayProxyPage = "/SagePayProxy.aspx",
            TokenMode = Token != null
        };

        // Parsing with the invariant culture reads "12.50" the same under any machine locale; a
        // missing or non-numeric args[1] throws here, outside the try below.
        var Cart = new CartInfo()
        {
            Amount = decimal.Parse(args[1], CultureInfo.InvariantCulture),
            BillingSurname = "Smith",
            BillingFirstnames = "Anna",
            BillingAddress1 = "1 High Street",
            BillingAddress2 = "",
            BillingCity = "London",
            BillingPostCode = "W1A 1AA",
            BillingCountry = "GB",
            DeliverySurname = "Smith",
            DeliveryFirstnames = "Anna",
            DeliveryAddress1 = "1 High Street",
            DeliveryCity = "London",
            DeliveryPostCode = "W1A 1AA",
            DeliveryCountry = "GB",
            CustomerEMail = "anna.smith@example.com"
        };

        // Only the registration call is guarded, and any exception it raises is reduced to its
        // message on the console.
        try
        {
            Console.WriteLine(new SagePayPost().SagePayPOST(Settings, Cart, Token));
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
    }
}
