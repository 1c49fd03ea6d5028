/*
 * Tests SagePayPOST against an HttpListener opened on the address App.config gives for
 * SagePay.TEST.URL, which captures the url-encoded form and answers with a fixed OK reply. Each
 * test builds settings and a cart, registers once or twice, and checks the captured fields:
 * protocol, vendor, amount format, notification URL, trimmed and dropped billing fields, the
 * VendorTxCode pattern, token fields, and that LIVE posts nothing.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using SagePayPaymentGateway;
using Xunit;

public class SagePayPostTests
{
    const string Reply = "VPSProtocol=3.00\r\nStatus=OK\r\nStatusDetail=Registered.";

    /// <summary>
    /// Holds the last form the listener received and stays null when no post arrives. xUnit builds
    /// a new instance for each test, so it starts null every time.
    /// </summary>
    NameValueCollection Received;

    /// <summary>
    /// Calls SagePayPOST as the host does, with a listener on the address that App.config gives
    /// for TEST, which answers one post with Reply and keeps the form it received.
    /// </summary>
    string Register(SagePaySettings Settings, CartInfo Cart, string Token)
    {
        // Disposing the listener stops it, so a callback still waiting fails in EndGetContext and
        // returns without touching Received.
        using (var Listener = new HttpListener())
        {
            // HttpListener accepts a prefix only when it ends in a slash, so the configured TEST
            // address must end in one.
            Listener.Prefixes.Add(ConfigurationManager.AppSettings["SagePay.TEST.URL"]);
            Listener.Start();
            Listener.BeginGetContext(Result =>
            {
                HttpListenerContext Context;
                try { Context = Listener.EndGetContext(Result); }
                catch (Exception) { return; }
                // Not HttpUtility: under Mono, System.Web takes over the configuration that
                // Common.SystemURL reads.
                var Form = new NameValueCollection();
                using (var Reader = new StreamReader(Context.Request.InputStream))
                {
                    // Each pair is split at '='; because values are url-encoded, an '=' inside a
                    // value arrives as %3D and does not split it.
                    foreach (string Pair in Reader.ReadToEnd().Split('&'))
                    {
                        string[] Parts = Pair.Split('=');
                        Form.Add(WebUtility.UrlDecode(Parts[0]), WebUtility.UrlDecode(Parts[1]));
                    }
                }
                // Received is set before the response is written, so the form is already stored by
                // the time SagePayPOST gets the reply and returns.
                Received = Form;
                byte[] Bytes = Encoding.UTF8.GetBytes(Reply);
                Context.Response.OutputStream.Write(Bytes, 0, Bytes.Length);
                Context.Response.Close();
            }, null);
            return new SagePayPost().SagePayPOST(Settings, Cart, Token);
        }
    }

    /// <summary>
    /// Both a proxy page and a notification page are set, so the tests can tell which one ends up
    /// in NotificationURL.
    /// </summary>
    static SagePaySettings Settings()
    {
        return new SagePaySettings()
        {
            ConnectTo = "TEST",
            VendorName = "shop",
            YourSiteInternalID = "7",
            Currency = "GBP",
            YourSiteFQDN = "http://shop.example.com",
            SagePayProxyPage = "/SagePayProxy.aspx",
            NotificationPage = "/Notify.aspx"
        };
    }

    static CartInfo Cart()
    {
        // The padded surname and the empty Address2 let the tests check that values are trimmed
        // and that empty fields are left out of the post.
        return new CartInfo() { Amount = 12.5m, BillingSurname = "  Smith ", BillingAddress2 = "" };
    }

    [Fact]
    public void PostsOnePaymentRegistrationAndReturnsTheReply()
    {
        Assert.Equal(Reply, Register(Settings(), Cart(), null));

        Assert.Equal("3.00", Received["VPSProtocol"]);
        Assert.Equal("PAYMENT", Received["TxType"]);
        Assert.Equal("shop", Received["Vendor"]);
        // The 12.5m from Cart is expected with two decimals.
        Assert.Equal("12.50", Received["Amount"]);
        Assert.Equal("http://shop.example.com/SagePayProxy.aspx", Received["NotificationURL"]);
        Assert.Equal("Smith", Received["BillingSurname"]);
        Assert.Null(Received["BillingAddress2"]);
        // Expected shape: vendor name, twelve digits, a number, then YourSiteInternalID 7, joined
        // by hyphens.
        Assert.Matches(@"^shop-\d{12}-\d+-7$", Received["VendorTxCode"]);
    }

    [Fact]
    public void TokenModeSendsTheTokenOrAsksForOne()
    {
        SagePaySettings TokenSettings = Settings();
        TokenSettings.TokenMode = true;

        // The braces around the token are expected to be stripped, with CreateToken=0 and
        // StoreToken=1 sent alongside it.
        Register(TokenSettings, Cart(), "{ABC}");
        Assert.Equal("ABC", Received["Token"]);
        Assert.Equal("0", Received["CreateToken"]);
        Assert.Equal("1", Received["StoreToken"]);

        // With no token there is no Token field, and CreateToken=1 is sent instead.
        Register(TokenSettings, Cart(), null);
        Assert.Null(Received["Token"]);
        Assert.Equal("1", Received["CreateToken"]);
    }

    [Fact]
    public void ByPassSagePayProxyPageSendsTheNotificationPage()
    {
        SagePaySettings ByPass = Settings();
        ByPass.ByPassSagePayProxyPage = true;

        Register(ByPass, Cart(), null);

        Assert.Equal("http://shop.example.com/Notify.aspx", Received["NotificationURL"]);
    }

    [Fact]
    public void LiveIsRefusedBeforeAnythingIsPosted()
    {
        SagePaySettings Live = Settings();
        Live.ConnectTo = "LIVE";

        // ThrowsAny accepts any exception type, and Received staying null shows the listener got
        // no post.
        Assert.ThrowsAny<Exception>(() => Register(Live, Cart(), null));
        Assert.Null(Received);
    }
}
