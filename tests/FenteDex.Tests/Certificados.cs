using System;
using System.IO;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace FenteDex.Tests
{
    static class Certificados
    {
        /// <summary>A PKCS#12 (PFX) of a new RSA key and its self-signed certificate for CN=<paramref name="cn"/>.</summary>
        public static byte[] Pfx(string cn, string senha)
        {
            var chaves = new RsaKeyPairGenerator();
            chaves.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            var par = chaves.GenerateKeyPair();
            var gerador = new X509V3CertificateGenerator();
            // Issuer and subject are the same name and the certificate is signed with its own key,
            // so it is self-signed.
            gerador.SetSerialNumber(BigInteger.One);
            gerador.SetIssuerDN(new X509Name("CN=" + cn));
            gerador.SetSubjectDN(new X509Name("CN=" + cn));
            // Valid from one day before creation to one day after, so a PFX kept past that window
            // is expired.
            gerador.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gerador.SetNotAfter(DateTime.UtcNow.AddDays(1));
            gerador.SetPublicKey(par.Public);
            var pfx = new Pkcs12StoreBuilder().Build();
            // The key entry's alias is cn, with a chain of one certificate.
            pfx.SetKeyEntry(cn, new AsymmetricKeyEntry(par.Private),
                new[] { new X509CertificateEntry(gerador.Generate(new Asn1SignatureFactory("SHA256WITHRSA", par.Private))) });
            var bytes = new MemoryStream();
            pfx.Save(bytes, senha.ToCharArray(), new SecureRandom());
            return bytes.ToArray();
        }
    }
}
