/*
 * Tests the licence signer in two ways: Main runs in a temporary folder with scripted console
 * answers, and SignXml and VerifyXml run on a loaded copy of SagePayDefault.lic. Each test makes
 * its own RSA key. NewFolder copies the default licence beside an exported key pair, and RunMain
 * feeds the answers, captures output and switches the current directory for the run. The checks
 * cover the signed file's content, rejection of a changed or unsigned document, removal of earlier
 * signatures on re-signing, and the error when keypair.snk is missing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using Xunit;

// Console and the current directory belong to the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SignXMLTests
{
    /// <summary>
    /// One answer per line, consumed in order; the first test expects these to produce two
    /// DomainName elements, Username "vendor" and version "11".
    /// </summary>
    const string Answers = "example.com\ny\nwww.example.org\nn\nvendor\n11\n";

    static string NewFolder(RSACryptoServiceProvider Key)
    {
        string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(Folder);
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SagePayDefault.lic"), Path.Combine(Folder, "SagePayDefault.lic"));
        if (Key != null)
            File.WriteAllBytes(Path.Combine(Folder, "keypair.snk"), Key.ExportCspBlob(true));
        return Folder;
    }

    static string RunMain(string Folder)
    {
        string Before = Directory.GetCurrentDirectory();
        var Output = new StringWriter();
        TextWriter Out = Console.Out;
        Console.SetIn(new StringReader(Answers));
        Console.SetOut(Output);
        // Main runs inside the folder, and the tests look for SagePay.lic there afterwards.
        Directory.SetCurrentDirectory(Folder);
        try { SignXML.Main(); }
        finally
        {
            // The directory and Console.Out are restored even if Main throws; Console.In is left
            // on the answers, since every caller sets it again first.
            Directory.SetCurrentDirectory(Before);
            Console.SetOut(Out);
        }
        return Output.ToString();
    }

    static XmlDocument Signed(RSA Key)
    {
        // PreserveWhitespace keeps the loaded text exactly, so the signed content is not altered
        // by reformatting.
        var Doc = new XmlDocument() { PreserveWhitespace = true };
        Doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SagePayDefault.lic"));
        // SignXml is given the same console answers as Main.
        Console.SetIn(new StringReader(Answers));
        SignXML.SignXml(Doc, Key);
        return Doc;
    }

    [Fact]
    public void MainWritesASignedLicenceWithEveryAnswer()
    {
        var Key = new RSACryptoServiceProvider();
        string Folder = NewFolder(Key);

        RunMain(Folder);

        var Doc = new XmlDocument() { PreserveWhitespace = true };
        Doc.Load(Path.Combine(Folder, "SagePay.lic"));
        // The licence is verified with the same key that was written as keypair.snk.
        Assert.True(VerifyXML.VerifyXml(Doc, Key));
        XmlNodeList Domains = Doc.SelectNodes("/root/DomainName");
        Assert.Equal(2, Domains.Count);
        Assert.Equal("example.com", Domains[0].InnerText);
        Assert.Equal("www.example.org", Domains[1].InnerText);
        Assert.Equal("vendor", Doc.SelectSingleNode("/root/Username").InnerText);
        Assert.Equal("11", Doc.SelectSingleNode("/root/KenticoMajorVersion").InnerText);
        Assert.NotEmpty(Doc.SelectSingleNode("/root/LicenseCreatedDate").InnerText);
    }

    [Fact]
    public void VerifyXmlRefusesAChangedOrUnsignedLicence()
    {
        var Key = new RSACryptoServiceProvider();
        XmlDocument Doc = Signed(Key);
        // Changing one element after signing must make verification fail.
        Doc.SelectSingleNode("/root/KenticoMajorVersion").InnerText = "12";
        Assert.False(VerifyXML.VerifyXml(Doc, Key));

        var Unsigned = new XmlDocument();
        Unsigned.LoadXml("<root><DomainName>example.com</DomainName></root>");
        // A document with no Signature element throws CryptographicException instead of returning
        // false.
        Assert.Throws<CryptographicException>(() => VerifyXML.VerifyXml(Unsigned, Key));
    }

    [Fact]
    public void SigningAgainRemovesEveryEarlierSignature()
    {
        var Key = new RSACryptoServiceProvider();
        XmlDocument Doc = Signed(Key);
        // Copies the Signature from a second signing into the document, so it holds two before
        // re-signing.
        Doc.DocumentElement.AppendChild(Doc.ImportNode(Signed(Key).GetElementsByTagName("Signature")[0], true));
        Assert.Equal(2, Doc.GetElementsByTagName("Signature").Count);

        Console.SetIn(new StringReader(Answers));
        SignXML.SignXml(Doc, Key);

        Assert.Equal(1, Doc.GetElementsByTagName("Signature").Count);
        Assert.True(VerifyXML.VerifyXml(Doc, Key));
    }

    [Fact]
    public void MainWithNoKeyFilePrintsTheErrorAndWritesNothing()
    {
        string Folder = NewFolder(null);

        string Output = RunMain(Folder);

        Assert.Contains("keypair.snk", Output);
        // With no key file, no licence is written, and the printed error names keypair.snk.
        Assert.False(File.Exists(Path.Combine(Folder, "SagePay.lic")));
    }
}
