using System;
using System.Reflection;
using System.Security.Cryptography;

namespace Encryption
{
    /// <summary>
    /// Reads the RSA keys that sign and check the licence file.
    /// </summary>
    public static class EncryptionUtils
    {
        /// <summary>
        /// A strong-name key file (as sn -k writes it) is a CryptoAPI private-key blob.
        /// </summary>
        public static RSACryptoServiceProvider GetRSAFromSnkFile(string path)
        {
            var Key = new RSACryptoServiceProvider();
            Key.ImportCspBlob(System.IO.File.ReadAllBytes(path));
            return Key;
        }

        /// <summary>
        /// The strong-name public key is a 12-byte header followed by a CryptoAPI public-key blob.
        /// An assembly with no strong name has no key, and null is returned.
        /// </summary>
        public static RSACryptoServiceProvider GetPublicKeyFromAssembly(Assembly assembly)
        {
            byte[] PublicKey = assembly.GetName().GetPublicKey();
            if (PublicKey == null || PublicKey.Length <= 12)
                return null;

            byte[] Blob = new byte[PublicKey.Length - 12];
            Array.Copy(PublicKey, 12, Blob, 0, Blob.Length);
            var Key = new RSACryptoServiceProvider();
            Key.ImportCspBlob(Blob);
            return Key;
        }
    }
}
