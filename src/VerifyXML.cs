using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;


/// <summary>
/// Runtime licence check for the gateway. Every failure is reported by throwing, not by a return
/// value.
/// </summary>
public class VerifyXML
{
    /// <summary>
    /// version is the CMS major version from settings. Reads HttpContext.Current, so this works
    /// only during a web request. Throws if the file is missing, the signature fails, the version
    /// differs or the host is not listed.
    /// </summary>
    public static void IsLicenceValid(string version)
    {
        RSACryptoServiceProvider Key = Encryption.EncryptionUtils.GetPublicKeyFromAssembly(Assembly.GetExecutingAssembly());
        // Load the signed XML file.
        var Doc = new XmlDocument();
        Doc.PreserveWhitespace = true;

		// SagePay.lic is looked for beside the executing assembly.
		var startupPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);

        Doc.Load(startupPath + "\\SagePay.lic");

        // Verify the signature of the signed XML.
        Console.WriteLine("Verifying signature...");
        bool result = VerifyXml(Doc, Key);

        // Display the results of the signature verification to the console.
        if (result)
        {
            Console.WriteLine("The XML signature is valid.");

            var licenceKentickoMajorVersion = Doc.SelectSingleNode("/root/KenticoMajorVersion")?.InnerText;
            // A licence without a KenticoMajorVersion element is accepted for any version.
            // Otherwise the match is an exact, case-sensitive string comparison.
            if (licenceKentickoMajorVersion != null && licenceKentickoMajorVersion != version)
                throw new Exception(string.Format("Invalid Kentico Version ({0}) for license. This license is only valid for ({1}). Please contact Contoso Support.", version, licenceKentickoMajorVersion));


            var dN = Doc.SelectNodes("/root/DomainName");
            string host = System.Web.HttpContext.Current.Request.Url.Host;
            var found = false;
            foreach (var o in dN)
            {
                var domainName = ((System.Xml.XmlNode)o).InnerText;
                if (domainName == host || domainName.Replace("www.", "") == host)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
                throw new Exception(string.Format("Invalid domain ({0}) for license. Please contact Contoso Support.", System.Web.HttpContext.Current.Request.Url.Host));
        }
        else
        {
            throw new Exception("The license is not valid. Please contact Contoso Support.");
        }

    }

    /// <summary>
    /// Returns false only when the signature does not check out. A null argument or a missing or
    /// duplicate Signature element throws instead.
    /// </summary>
    public static Boolean VerifyXml(XmlDocument Doc, RSA Key)
    {
        // Check arguments.
        if (Doc == null)
            throw new ArgumentException("Doc");
        if (Key == null)
            throw new ArgumentException("Key");

        // Create a new SignedXml object and pass it
        // the XML document class.
        SignedXml signedXml = new SignedXml(Doc);

        // Find the "Signature" node and create a new
        // XmlNodeList object.
        XmlNodeList nodeList = Doc.GetElementsByTagName("Signature");

        // Throw an exception if no signature was found.
        if (nodeList.Count <= 0)
        {
            throw new CryptographicException("Verification failed: No Signature was found in the document.");
        }

        // This example only supports one signature for
        // the entire XML document.  Throw an exception 
        // if more than one signature was found.
        if (nodeList.Count >= 2)
        {
            throw new CryptographicException("Verification failed: More that one signature was found for the document.");
        }
        // Load the first <signature> node.  
        signedXml.LoadXml((XmlElement)nodeList[0]);

        // Check the signature and return the result.
        return signedXml.CheckSignature(Key);
    }
}
