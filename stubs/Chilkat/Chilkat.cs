// Stand-in for the Chilkat .NET library (commercial and native, not served): not the real thing.
// Only the members that FenteDex.Helpers.PixHelper's Miscellaneous/AutomationCertificates.cs calls, handing the work on to
// BouncyCastle.Cryptography. The licence call stays in force: UnlockBundle takes no code as valid.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace Chilkat
{
    /// <summary>Licence of the library: no unlock code is taken as valid.</summary>
    public class Global
    {
        public bool UnlockBundle(string unlockCode) => false;
    }

    /// <summary>RSA private key (PEM, PKCS#8, XML).</summary>
    public class PrivateKey
    {
        internal RsaPrivateCrtKeyParameters Key;

        /// <summary>Loads a PEM key file (PKCS#1 or PKCS#8, encrypted or not) or a DER PKCS#8 file.</summary>
        public bool LoadAnyFormatFile(string path, string password)
        {
            var text = File.ReadAllText(path);
            Key = text.Contains("-----BEGIN")
                ? Pem.ReadKey(text, password)
                : (RsaPrivateCrtKeyParameters)PrivateKeyFactory.CreateKey(File.ReadAllBytes(path));
            return true;
        }

        /// <summary>Loads the RSAKeyValue XML that Rsa.ExportPrivateKey writes.</summary>
        public bool LoadXml(string xml)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(xml);
                Key = (RsaPrivateCrtKeyParameters)DotNetUtilities.GetRsaKeyPair(rsa.ExportParameters(true)).Private;
            }
            return true;
        }

        public string GetPkcs8Pem() => Pem.Write(new Pkcs8Generator(Key).Generate());
    }

    /// <summary>RSA public key.</summary>
    public class PublicKey
    {
        internal RsaKeyParameters Key;

        /// <summary>Loads the RSAKeyValue XML that Rsa.ExportPublicKey writes.</summary>
        public bool LoadXml(string xml)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(xml);
                Key = DotNetUtilities.GetRsaPublicKey(rsa.ExportParameters(false));
            }
            return true;
        }

        /// <summary>SubjectPublicKeyInfo "PUBLIC KEY" PEM (the only call asks for it: preferPkcs1 false).</summary>
        public string GetPem(bool preferPkcs1) => Pem.Write(Key);
    }

    /// <summary>RSA key pair: generation and export as XML.</summary>
    public class Rsa
    {
        private RsaPrivateCrtKeyParameters _key;

        public bool GenerateKey(int numBits)
        {
            _key = Pem.Generate(numBits, 65537);
            return true;
        }

        public string ExportPrivateKey() => ToXml(true);

        public string ExportPublicKey() => ToXml(false);

        public PrivateKey ExportPrivateKeyObj() => new PrivateKey { Key = _key };

        /// <summary>Imports a private key PEM (PKCS#1 or PKCS#8, not encrypted).</summary>
        public bool ImportPrivateKey(string pem)
        {
            _key = Pem.ReadKey(pem, null);
            return true;
        }

        private string ToXml(bool includePrivate)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(DotNetUtilities.ToRSAParameters(_key));
                return rsa.ToXmlString(includePrivate);
            }
        }
    }

    /// <summary>RSA key written as an OpenSSH (PEM "RSA PRIVATE KEY") private key.</summary>
    public class SshKey
    {
        private RsaPrivateCrtKeyParameters _key;

        /// <summary>PEM cipher of the encrypted key, e.g. "DES-EDE3-CBC".</summary>
        public string UncommonOptions { get; set; }

        public string Password { get; set; }

        public bool GenerateRsaKey(int numBits, int exponent)
        {
            _key = Pem.Generate(numBits, exponent);
            return true;
        }

        /// <summary>With bEncrypt, the key is encrypted with Password under the UncommonOptions cipher.</summary>
        public string ToOpenSshPrivateKey(bool bEncrypt) => bEncrypt
            ? Pem.Write(new MiscPemGenerator(_key, UncommonOptions, Password.ToCharArray(), new SecureRandom()))
            : Pem.Write(_key);
    }

    /// <summary>PKCS#10 certificate signing request.</summary>
    public class Csr
    {
        public string Country { get; set; }
        public string State { get; set; }
        public string Locality { get; set; }
        public string Company { get; set; }
        public string CompanyDivision { get; set; }
        public string CommonName { get; set; }
        public string EmailAddress { get; set; }

        /// <summary>Request signed with SHA-256/RSA by the key; subject fields left empty are not written.</summary>
        public string GenCsrPem(PrivateKey privKey)
        {
            var fields = new[]
            {
                (X509Name.C, Country), (X509Name.ST, State), (X509Name.L, Locality), (X509Name.O, Company),
                (X509Name.OU, CompanyDivision), (X509Name.CN, CommonName), (X509Name.EmailAddress, EmailAddress)
            }.Where(f => !string.IsNullOrEmpty(f.Item2)).ToList();
            var subject = new X509Name(fields.Select(f => f.Item1).ToList(), fields.Select(f => f.Item2).ToList());
            var publicKey = new RsaKeyParameters(false, privKey.Key.Modulus, privKey.Key.PublicExponent);
            return Pem.Write(new Pkcs10CertificationRequest("SHA256WITHRSA", subject, publicKey, null, privKey.Key));
        }
    }

    /// <summary>X.509 certificate.</summary>
    public class Cert
    {
        internal X509Certificate Certificate;

        /// <summary>
        /// DER or PEM bytes. Text before the PEM block is skipped (the Itaú reply puts the client
        /// secret before the certificate).
        /// </summary>
        public bool LoadFromBinary(byte[] data)
        {
            var pem = Encoding.ASCII.GetString(data).IndexOf("-----BEGIN");
            Certificate = new X509CertificateParser().ReadCertificate(pem > 0 ? data.Skip(pem).ToArray() : data);
            return Certificate != null;
        }

        /// <summary>DER or PEM file.</summary>
        public bool LoadFromFile(string path) => LoadFromBinary(File.ReadAllBytes(path));

        public bool ExportCertPemFile(string path)
        {
            File.WriteAllText(path, Pem.Write(Certificate));
            return true;
        }

        /// <summary>
        /// The chain holds the certificate itself: no certificate store is searched for its issuers.
        /// </summary>
        public CertChain GetCertChain() => new CertChain { Certificates = { Certificate } };
    }

    public class CertChain
    {
        internal List<X509Certificate> Certificates = new List<X509Certificate>();
    }

    /// <summary>PKCS#12 (PFX) container.</summary>
    public class Pfx
    {
        private Pkcs12Store _store = new Pkcs12StoreBuilder().Build();

        public bool LoadPfxBytes(byte[] pfxData, string password)
        {
            _store.Load(new MemoryStream(pfxData), (password ?? string.Empty).ToCharArray());
            return true;
        }

        public bool AddPrivateKey(PrivateKey privKey, CertChain certChain)
        {
            var alias = certChain.Certificates[0].SubjectDN.ToString();
            _store.SetKeyEntry(alias, new AsymmetricKeyEntry(privKey.Key),
                certChain.Certificates.Select(c => new X509CertificateEntry(c)).ToArray());
            return true;
        }

        public bool ToFile(string password, string path)
        {
            using (var file = File.Create(path))
                _store.Save(file, password.ToCharArray(), new SecureRandom());
            return true;
        }

        /// <summary>
        /// PEM of the container: with includeKeys its private keys, encrypted with password under
        /// encryptAlg ("aes128" is AES-128-CBC), then the certificates of each key chain, the first
        /// one (the key's own) unless excludeCerts, the others unless excludeCaCerts. Bag attribute
        /// lines (extendedAttrs) are not written.
        /// </summary>
        public string ToPemEx(bool extendedAttrs, bool includeKeys, bool excludeCerts, bool excludeCaCerts, string encryptAlg, string password)
        {
            var pem = new StringBuilder();
            var cipher = encryptAlg.StartsWith("aes") ? $"AES-{encryptAlg.Substring(3)}-CBC" : encryptAlg;
            foreach (string alias in _store.Aliases.Cast<string>().Where(_store.IsKeyEntry))
            {
                if (includeKeys)
                    pem.Append(Pem.Write(new MiscPemGenerator(_store.GetKey(alias).Key, cipher, password.ToCharArray(), new SecureRandom())));
                var chain = _store.GetCertificateChain(alias) ?? new X509CertificateEntry[0];
                for (int i = 0; i < chain.Length; i++)
                    if (i == 0 ? !excludeCerts : !excludeCaCerts)
                        pem.Append(Pem.Write(chain[i].Certificate));
            }
            return pem.ToString();
        }
    }

    /// <summary>Text files.</summary>
    public class FileAccess
    {
        public string ReadEntireTextFile(string path, string charset) => File.ReadAllText(path, Encoding.GetEncoding(charset));
    }

    /// <summary>PEM reading and writing and RSA key generation, through BouncyCastle.</summary>
    internal static class Pem
    {
        internal static RsaPrivateCrtKeyParameters Generate(int numBits, int exponent)
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new RsaKeyGenerationParameters(BigInteger.ValueOf(exponent), new SecureRandom(), numBits, 100));
            return (RsaPrivateCrtKeyParameters)generator.GenerateKeyPair().Private;
        }

        internal static RsaPrivateCrtKeyParameters ReadKey(string pem, string password)
        {
            var obj = new PemReader(new StringReader(pem), new Password(password)).ReadObject();
            return (RsaPrivateCrtKeyParameters)(obj is AsymmetricCipherKeyPair pair ? pair.Private : obj);
        }

        internal static string Write(object obj)
        {
            var text = new StringWriter();
            var writer = new PemWriter(text);
            if (obj is Org.BouncyCastle.Utilities.IO.Pem.PemObjectGenerator generator) writer.WriteObject(generator);
            else writer.WriteObject(obj);
            writer.Writer.Flush();
            return text.ToString();
        }

        private class Password : IPasswordFinder
        {
            private readonly string _password;
            public Password(string password) { _password = password; }
            public char[] GetPassword() => (_password ?? string.Empty).ToCharArray();
        }
    }
}
