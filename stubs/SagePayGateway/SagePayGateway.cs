// Stand-in for the payment gateway's registration server, which can't be reached from here. It
// listens on 127.0.0.1, prints each posted form, checks the registration's fields and answers in
// the gateway's reply form. It takes no payments, sends no notifications and keeps nothing between
// posts.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

public class SagePayGateway
{
    private static readonly string[] RequiredFields = { "VPSProtocol", "TxType", "Vendor", "VendorTxCode", "Amount", "Currency", "Description", "NotificationURL" };

    /// <summary>
    /// The first argument is the port, 8088 when none is given.
    /// </summary>
    public static void Main(string[] args)
    {
        string Address = "http://127.0.0.1:" + (args.Length > 0 ? args[0] : "8088") + "/";
        var Listener = new HttpListener();
        Listener.Prefixes.Add(Address);
        Listener.Start();
        Console.WriteLine("Stand-in gateway listening on " + Address);

        while (true)
        {
            HttpListenerContext Context = Listener.GetContext();
            NameValueCollection Form;
            using (var Reader = new StreamReader(Context.Request.InputStream))
            {
                Form = HttpUtility.ParseQueryString(Reader.ReadToEnd());
            }
            Console.WriteLine("Received:");
            foreach (string Name in Form)
            {
                Console.WriteLine(Name + "=" + Form[Name]);
            }

            byte[] Reply = Encoding.UTF8.GetBytes(Register(Form, Address));
            Context.Response.ContentType = "text/plain";
            Context.Response.OutputStream.Write(Reply, 0, Reply.Length);
            Context.Response.Close();
        }
    }

    /// <summary>
    /// Lines of name=value separated by CRLF. A missing field, or an amount that is not a number
    /// above zero, gives Status=INVALID.
    /// </summary>
    private static string Register(NameValueCollection Form, string Address)
    {
        string Error = null;
        foreach (string Name in RequiredFields)
        {
            if (string.IsNullOrEmpty(Form[Name]))
            {
                Error = "The " + Name + " field is missing.";
                break;
            }
        }
        decimal Amount;
        if (Error == null && (!decimal.TryParse(Form["Amount"], NumberStyles.Number, CultureInfo.InvariantCulture, out Amount) || Amount <= 0))
        {
            Error = "The Amount field must be a number above zero.";
        }
        if (Error != null)
        {
            return "VPSProtocol=3.00\r\nStatus=INVALID\r\nStatusDetail=" + Error;
        }

        string VPSTxId = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
        string SecurityKey = Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper();
        return "VPSProtocol=3.00\r\nStatus=OK\r\nStatusDetail=Server transaction registered successfully." +
            "\r\nVPSTxId=" + VPSTxId +
            "\r\nSecurityKey=" + SecurityKey +
            "\r\nNextURL=" + Address + "pay?VPSTxId=" + HttpUtility.UrlEncode(VPSTxId);
    }
}
