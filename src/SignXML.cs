/*
 * Console tool that fills a licence template with customer details and signs it with an enveloped
 * XML digital signature. Main loads the RSA key pair and the template, calls SignXml, and saves
 * the result under a new file name. SignXml strips any old signatures, prompts for domains, a
 * username and a major version, and stamps the creation time. It then signs the whole document.
 * VerifyXML later checks this signature with the assembly's public key and compares the version
 * and domains against the running site.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

public class SignXML
{

    public static void Main()
    {
        try
        {
            RSACryptoServiceProvider Key = Encryption.EncryptionUtils.GetRSAFromSnkFile("keypair.snk");
            // Whitespace is preserved because the signature digest covers it. Reformatting the
            // saved file afterwards would make verification fail.
            var Doc = new XmlDocument() { PreserveWhitespace = true };
            Doc.Load("SagePayDefault.lic");
            SignXml(Doc, Key);
            Console.WriteLine("XML file signed.");
            Doc.Save("SagePay.lic");
        }
        catch (Exception e)
        {
            // Any failure, such as a missing file or a missing template node, is only printed, and
            // the Save above is skipped, so no licence file is written.
            Console.WriteLine(e.Message);
        }

    }

    public static void SignXml(XmlDocument xmlDoc, RSA Key)
    {
        string DomainName;
        string Username;
        string MajorVersion;

        // Check arguments.
        if (xmlDoc == null)
            throw new ArgumentException("xmlDoc not found");
        if (Key == null)
            throw new ArgumentException("Key not found");

        XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Signature");
        // The loop runs backwards because the node list is live and shrinks as nodes are removed.
        // Leaving an old signature would make VerifyXml reject the file for having two.
        for (int i = nodeList.Count - 1; i >= 0; i--)
        {
            nodeList[i].ParentNode.RemoveChild(nodeList[i]);
        }

        Console.WriteLine("Please Enter Domain Name for License File:");
        DomainName = Console.ReadLine();
        // The template must already contain this element and the Username, LicenseCreatedDate and
        // KenticoMajorVersion elements. Otherwise SelectSingleNode returns null and setting
        // InnerText throws.
        xmlDoc.SelectSingleNode("/root/DomainName").InnerText = DomainName;

        while (true)
        {
            Console.WriteLine("Enter Another Domain? (Y/N)");
            // Only "y" or "Y" adds another domain; any other answer ends the loop. Extra
            // DomainName elements go at the end of root, and the verifier accepts a match on any
            // of them.
            if (Console.ReadLine().ToLower() != "y") { break; }
            Console.WriteLine("Enter Additional Domain:");
            string AdditionalDomain = Console.ReadLine();
            var root = xmlDoc.SelectSingleNode("/root");
            XmlNode ChildNode = xmlDoc.CreateNode(XmlNodeType.Element, "DomainName", xmlDoc.NamespaceURI);
            ChildNode.InnerText = AdditionalDomain;
            root.AppendChild(ChildNode);
        }

        Console.WriteLine("Please Enter Username Name for License File:");
        Username = Console.ReadLine();
        xmlDoc.SelectSingleNode("/root/Username").InnerText = Username;

        xmlDoc.SelectSingleNode("/root/LicenseCreatedDate").InnerText = DateTime.Now.ToString();

        Console.WriteLine("Please Enter the Major version number for the kentico instance (e.g. \"10\" or \"11\")");
        MajorVersion = Console.ReadLine();
        xmlDoc.SelectSingleNode("/root/KenticoMajorVersion").InnerText = MajorVersion;

        SignedXml signedXml = new SignedXml(xmlDoc);
        signedXml.SigningKey = Key;

        Reference reference = new Reference();
        // An empty Uri references the whole document, and the enveloped transform leaves the
        // signature out of its own digest. That is why the signature can be appended only after
        // ComputeSignature.
        reference.Uri = "";

        XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
        reference.AddTransform(env);

        signedXml.AddReference(reference);
        signedXml.ComputeSignature();

        // Get the XML representation of the signature and save
        // it to an XmlElement object.
        XmlElement xmlDigitalSignature = signedXml.GetXml();

        // Append the element to the XML document.
        xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));
    }

}
