/*
 * Creates, converts and stores the certificate files for a bank's Pix integration in one folder
 * per account and company, using the Chilkat library for keys, signing requests and PFX bundles.
 * The three GenerateCertificate_Step methods are called in order per bank. Each step reads what
 * the earlier ones wrote, by a fixed file name made from the bank and the file type. Every write
 * or read goes through ReadFile, so each method returns (full path, Base64 of file bytes) pairs
 * for the files it touched. The constructor first writes any certificates the caller already holds
 * into that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using FenteDex.Library.Extensions;
using FenteDex.Library.Pay.Enumerators;

namespace FenteDex.Helpers.PixHelper.Miscellaneous
{
    public class AutomationCertificates
    {
        /// <summary>
        /// Set only by the constructor; together with ContaId it names the storage folder.
        /// </summary>
        public string CnpjEmpresa { get; private set; }
        public int ContaId { get; private set; }

        #region Path Certificates

        /// <summary>
        /// Every access builds the path and creates any missing folders, so callers never check for
        /// them. For example, ContaId 7 and CnpjEmpresa "123" give
        /// BaseDirectory\Certificates\ContaId [7] EmpresaId [123].
        /// </summary>
        private string Path_DW_Certificate
        {
            get
            {
                var folderCerts = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Certificates");
                if (!Directory.Exists(folderCerts))
                    Directory.CreateDirectory(folderCerts);

                folderCerts = Path.Combine(folderCerts, $"ContaId [{ContaId}] EmpresaId [{CnpjEmpresa}]");
                if (!Directory.Exists(folderCerts))
                    Directory.CreateDirectory(folderCerts);

                return folderCerts;
            }
        }

        /// <summary>
        /// Fixed password used to encrypt the exported PEM, the generated SSH key and every .p12
        /// this class writes, and to read them back.
        /// </summary>
        public string SenhaPadraoCertificado { get => "<default-certificate-password>"; }

        #endregion Path Certificates

        #region Constructor

        /// <summary>
        /// The folder depends on both identifiers, so they are set before WriteAllCertificates
        /// touches the disk.
        /// </summary>
        public AutomationCertificates(string cnpjEmpresa, int contaId, List<KeyValuePair<string, string>> certificates, BancosEnum eBanco)
        {
            CnpjEmpresa = cnpjEmpresa;
            ContaId = contaId;
            WriteAllCertificates(certificates, eBanco);
        }

        #endregion Constructor

        #region Geração de Certificados

        /// <summary>
        /// Produces the bank's first files: for BRADESCO and SICOOB the PEM and PFX of an existing
        /// certificate, for SICRED a new key and signing request, for ITAU a public key. Any other
        /// bank returns an empty list.
        /// </summary>
        public List<KeyValuePair<string, string>> GenerateCertificate_Step_1_Assistente(BancosEnum idBanco, string emailEmpresa, byte[] Certificado, string senhaCert)
        {
            var certificados = new List<KeyValuePair<string, string>>();
            string sFile = string.Empty;

            //Unlock Chilkat
            Console.Write(new Chilkat.Global().UnlockBundle("<chilkat-unlock-code>"));

            var csr = new StringBuilder();
            var privatekey = new Chilkat.PrivateKey();
            var publickey = new Chilkat.PublicKey();

            switch (idBanco)
            {
                case BancosEnum.BRADESCO:
                case BancosEnum.SICOOB:
                    // Exportando o Certificado de A1 PFX para Pem mantendo as chaves últilizada anteriormente no processo
                    var pfx = new Chilkat.Pfx();
                    Console.Write(pfx.LoadPfxBytes(Certificado, senhaCert));

                    // The PEM is encrypted with aes128 under SenhaPadraoCertificado, so later
                    // readers must use that password.
                    csr.Append(pfx.ToPemEx(true, true, false, false, "aes128", SenhaPadraoCertificado));
                    WriteFile(certificados, CertificateEnum.pem, idBanco, out sFile, csr.ToString());

                    // Salvando o Pfx puro
                    csr.Clear();
                    // The caller's PFX bytes are stored unchanged, beside the PEM built from them.
                    WriteFile(certificados, CertificateEnum.pfx, idBanco, out sFile, Certificado);
                    break;

                case BancosEnum.SICRED:
                    var id_rsa_gen = new Chilkat.SshKey();
                    // Generates a 2048-bit RSA key with public exponent 65537.
                    id_rsa_gen.GenerateRsaKey(2048, 65537);
                    id_rsa_gen.UncommonOptions = "DES-EDE3-CBC";
                    id_rsa_gen.Password = SenhaPadraoCertificado;
                    csr.Append(id_rsa_gen.ToOpenSshPrivateKey(true));
                    WriteFile(certificados, CertificateEnum.key, idBanco, out sFile, csr.ToString());

                    // The key is read back from the file just written, with the same password, so
                    // the request is signed with the stored key that step 3 later pairs with the
                    // issued certificate.
                    privatekey.LoadAnyFormatFile(sFile, SenhaPadraoCertificado);

                    var certificateRequest = new Chilkat.Csr();
                    certificateRequest.Country = "BR";
                    certificateRequest.State = "Rio Grande do Sul";
                    certificateRequest.Locality = "Porto Alegre";
                    certificateRequest.Company = "Confederacao Interestadual das Cooperativas Ligadas ao Sicredi";
                    certificateRequest.CompanyDivision = "API PIX Sicredi";
                    certificateRequest.CommonName = "api-pix-beltadex";
                    certificateRequest.EmailAddress = emailEmpresa;

                    csr.Clear();
                    csr.Append(certificateRequest.GenCsrPem(privatekey));
                    WriteFile(certificados, CertificateEnum.csr, idBanco, out sFile, csr.ToString());
                    break;

                case BancosEnum.ITAU:

                    // Only the public key is saved here; step 2 generates a separate key pair for
                    // the ITAU signing request.
                    var rsa = new Chilkat.Rsa();
                    rsa.GenerateKey(2048);

                    privatekey.LoadXml(rsa.ExportPrivateKey());
                    rsa.ImportPrivateKey(privatekey.GetPkcs8Pem());
                    publickey.LoadXml(rsa.ExportPublicKey());
                    csr.Append(publickey.GetPem(false));

                    WriteFile(certificados, CertificateEnum.pem, idBanco, out sFile, csr.ToString());
                    break;
            }
            return certificados;
        }

        /// <summary>
        /// For ITAU, makes (or reuses) the signing request and returns its text through sContent.
        /// For SICRED, turns the certificate passed in sContent into the PEM file that step 3
        /// needs.
        /// </summary>
        public List<KeyValuePair<string, string>> GenerateCertificate_Step_2_Assistente(BancosEnum idBanco, string uf, string cidade, ref string sContent, string clientId = "", bool IsRenew = false)
        {
            var certificados = new List<KeyValuePair<string, string>>();
            string sFile = string.Empty;

            //Unlock Chilkat
            Console.Write(new Chilkat.Global().UnlockBundle("<chilkat-unlock-code>"));

            var csr = new StringBuilder();

            switch (idBanco)
            {
                case BancosEnum.ITAU:
                    // Yields the request path and adds the existing request to the list if one is
                    // there. With IsRenew and an existing file, the list gets two entries for that
                    // path, the old content first.
                    ReadFile(certificados, CertificateEnum.csr, idBanco, out sFile);
                    string nameFileSendItau = GetNameFile(CertificateEnum.csr, idBanco);
                    if (!LocalFileExist(sFile) || IsRenew)
                    {
                        var rsa = new Chilkat.Rsa();
                        rsa.GenerateKey(2048);

                        var privatekey = rsa.ExportPrivateKeyObj();

                        var certificateRequest = new Chilkat.Csr();
                        certificateRequest.Country = "BR";
                        certificateRequest.State = uf;
                        certificateRequest.Locality = cidade;
                        certificateRequest.CompanyDivision = "BELTADEX";
                        certificateRequest.CommonName = clientId;
                        csr.Append(certificateRequest.GenCsrPem(privatekey));

                        WriteFile(certificados, CertificateEnum.csr, idBanco, out sFile, csr.ToString());

                        csr.Clear();

                        // The key is stored as unencrypted PKCS#8 PEM, which is why step 3 loads
                        // it with an empty password.
                        csr.Append(privatekey.GetPkcs8Pem());
                        WriteFile(certificados, CertificateEnum.key, idBanco, out sFile, csr.ToString());
                    }

                    // The request file name is relative; both the existence check and the read
                    // resolve it inside the account folder.
                    if (LocalFileExist(nameFileSendItau))
                    {
                        Chilkat.FileAccess fileAccess = new Chilkat.FileAccess();
                        sContent = fileAccess.ReadEntireTextFile(LocalFile(nameFileSendItau), "utf-8");
                    }
                    break;

                case BancosEnum.SICRED:
                    ReadFile(certificados, CertificateEnum.pem, idBanco, out sFile);
                    // Runs only on the first call; once the PEM exists, sContent is ignored and
                    // the first ReadFile already listed the file.
                    if (!LocalFileExist(sFile))
                    {
                        var cert = new Chilkat.Cert();
                        X509Certificate2 x509 = X509Extensions.ToX509Certificate2(sContent, SenhaPadraoCertificado);
                        cert.LoadFromBinary(x509.GetRawCertData());

                        // sFile is already the full path, so the PEM is written straight into the
                        // account folder.
                        cert.ExportCertPemFile(sFile);

                        // Read again so the newly written PEM is added to the result.
                        ReadFile(certificados, CertificateEnum.pem, idBanco, out sFile);
                    }
                    break;
            }
            return certificados;
        }

        /// <summary>
        /// Joins the issued certificate with the stored private key into a password-protected .p12
        /// file and returns it.
        /// </summary>
        public List<KeyValuePair<string, string>> GenerateCertificate_Step_3_Assistente(BancosEnum idBanco, string certContentReceive)
        {
            var certificados = new List<KeyValuePair<string, string>>();
            string sFile = string.Empty;

            //Unlock Chilkat
            Console.Write(new Chilkat.Global().UnlockBundle("<chilkat-unlock-code>"));

            var cert = new Chilkat.Cert();
            var privatekey = new Chilkat.PrivateKey();
            var pfx = new Chilkat.Pfx();
            var certChain = new Chilkat.CertChain();
            switch (idBanco)
            {
                case BancosEnum.ITAU:

                    // Cert recebendo o cert.crt
                    WriteFile(certificados, CertificateEnum.crt, idBanco, out sFile, certContentReceive);
                    cert.LoadFromFile(sFile);

                    // Buscando a Nova Chave Privada Pem gerada acima
                    ReadFile(certificados, CertificateEnum.key, idBanco, out sFile);
                    privatekey.LoadAnyFormatFile(sFile, string.Empty);

                    certChain = cert.GetCertChain();
                    pfx.AddPrivateKey(privatekey, certChain);

                    // This call supplies the .p12 path before the file is written. If a .p12 from
                    // an earlier run exists, its old bytes are listed before the new ones.
                    ReadFile(certificados, CertificateEnum.p12, idBanco, out sFile);
                    pfx.ToFile(SenhaPadraoCertificado, sFile);

                    ReadFile(certificados, CertificateEnum.p12, idBanco, out sFile);
                    break;

                case BancosEnum.SICRED:
                    ReadFile(certificados, CertificateEnum.pem, idBanco, out sFile);
                    cert.LoadFromFile(sFile);

                    ReadFile(certificados, CertificateEnum.key, idBanco, out sFile);
                    // This is the key from step 1, so it needs the same default password.
                    privatekey.LoadAnyFormatFile(sFile, SenhaPadraoCertificado);

                    certChain = cert.GetCertChain();
                    pfx.AddPrivateKey(privatekey, certChain);

                    ReadFile(certificados, CertificateEnum.p12, idBanco, out sFile);
                    pfx.ToFile(SenhaPadraoCertificado, sFile);

                    ReadFile(certificados, CertificateEnum.p12, idBanco, out sFile);
                    break;
            }

            return certificados;
        }

        /// <summary>
        /// Splits text holding a client secret followed by a PEM certificate. It returns the
        /// certificate part and puts the secret in ClientSecret; empty or null input returns empty
        /// strings.
        /// </summary>
        public string GetKeyItau(string certContentReceive, out string ClientSecret)
        {
            ClientSecret = string.Empty;

            if (!string.IsNullOrEmpty(certContentReceive))
            {

                // The input must contain this header; otherwise indexOfKEY is -1 and Substring
                // throws ArgumentOutOfRangeException.
                var indexOfKEY = certContentReceive.IndexOf("-----BEGIN CERTIFICATE-----");
                var clientSecret = certContentReceive.Substring(0, indexOfKEY).Trim();

                // The separator is looked for in this order: a space, then ':', then '='. For
                // "secret: abc" followed by the header, the space at index 7 wins, the start
                // becomes 8, and ClientSecret is "abc".
                var indexOfKEYSep = clientSecret.IndexOf(" ");
                if (indexOfKEYSep < 0) indexOfKEYSep = clientSecret.IndexOf(":");
                if (indexOfKEYSep < 0) indexOfKEYSep = clientSecret.IndexOf("=");
                if (indexOfKEYSep < 0)
                {
                    // Handles text like "SecretXYZ" directly before the header. Every "Secret" is
                    // removed and both indexes move back, so the start becomes 0 and ClientSecret
                    // is "XYZ". If nothing matches, the start ends at 0 and the whole prefix
                    // becomes the secret.
                    indexOfKEYSep = clientSecret.IndexOf("Secret");
                    if (indexOfKEYSep >= 0)
                    {
                        certContentReceive = certContentReceive.Replace("Secret", string.Empty);
                        indexOfKEY -= "Secret".Length;
                        indexOfKEYSep--;
                    }
                }

                indexOfKEYSep++;
                ClientSecret = certContentReceive.Substring(indexOfKEYSep, indexOfKEY - indexOfKEYSep).Trim();
                certContentReceive = certContentReceive.Substring(indexOfKEY);

                return certContentReceive;
            }
            return string.Empty;
        }

        /// <summary>
        /// Fills a fixed HTML e-mail table with the company data and the two body texts.
        /// </summary>
        public string GetHtmlSendEmail(string cnpj, string razaoSocial, string nomeFantasia, string corpoEscrito, string corpoBase)
        {
            var html = "<table style=\"width:100%;font-size:13px;font-family:'Microsoft Sans Serif'\"> " +
                       "<tr> <td style=\"vertical-align:top\"> <p style=\"padding:10px;margin:0\"> <strong>Estabelecimento:</strong> {Cnpj} - {RazaoSocial} ({NomeFantasia}) </p> </td> </tr> " +
                       "<tr> <td colspan=\"2\"> <p style=\"text -align:left\">{CorpoEscrito}</p> </td> </tr> " +
                       "<tr> <td colspan=\"2\"> <p style=\"text-align:left\">{CorpoBaseEmail}</p> </td> </tr> " +
                       "<tr> <td colspan=\"2\" style=\"height:30px\">&nbsp;</td> </tr> " +
                       "<tr> <td colspan=\"2\"> <p style=\"text -align:center\">Atenciosamente,</p> <p style=\"text -align:center\">Relacionamento Norvale +.</p> </td> </tr> " +
                       "</table>";

            // Values are inserted as given, without HTML encoding. A null value removes its
            // placeholder, because string.Replace with a null replacement deletes the match.
            return html
                .Replace("{Cnpj}", cnpj)
                .Replace("{RazaoSocial}", razaoSocial)
                .Replace("{NomeFantasia}", nomeFantasia)
                .Replace("{CorpoEscrito}", corpoEscrito)
                .Replace("{CorpoBaseEmail}", corpoBase);
        }

        #endregion Geração de Certificados

        #region Métodos Privados

        /// <summary>
        /// The name is the bank description in upper case, '_', then the type description in upper
        /// case, '.', and the same in lower case. Descriptions "Itau" and "csr" would give
        /// "ITAU_CSR.csr".
        /// </summary>
        private string GetNameFile(CertificateEnum eCertificado, BancosEnum eBanco)
        {
            return $"{eBanco.GetEnumDescription().ToUpper()}_{eCertificado.GetEnumDescription().ToUpper()}.{eCertificado.GetEnumDescription().ToLower()}";
        }
        /// <summary>
        /// Path.Combine returns its second argument unchanged when that argument is rooted, so full
        /// paths passed here stay as they are.
        /// </summary>
        private string LocalFile(string sNameFile)
        {
            return Path.Combine(Path_DW_Certificate, sNameFile);
        }
        private bool LocalFileExist(string sNameFile)
        {
            return File.Exists(LocalFile(sNameFile));
        }
        /// <summary>
        /// Always sets sFile, even if the file is missing. It adds a (path, Base64 content) entry
        /// only when the file exists.
        /// </summary>
        private void ReadFile(List<KeyValuePair<string, string>> cert, CertificateEnum eCert, BancosEnum eBank, out string sFile)
        {
            sFile = Path.Combine(Path_DW_Certificate, GetNameFile(eCert, eBank));
            if (LocalFileExist(sFile))
            {
                byte[] conteudo = File.ReadAllBytes(sFile);
                cert.Add(new KeyValuePair<string, string>(sFile, Convert.ToBase64String(conteudo)));
            }
        }

        /// <summary>
        /// Each entry's key picks the file type by its ending, with p12 as the default. Each
        /// non-empty value is written as text under the bank's name for that type. A failure on one
        /// entry is swallowed, so the remaining entries are still written. The collected list is
        /// not returned.
        /// </summary>
        private void WriteAllCertificates(List<KeyValuePair<string, string>> certificates, BancosEnum eBanco)
        {
            var cert = new List<KeyValuePair<string, string>>();
            foreach (var certificate in certificates)
            {
                try
                {
                    var eCert = CertificateEnum.p12;

                    if (certificate.Key.ToUpper().EndsWith("CER")) eCert = CertificateEnum.cer;
                    else if (certificate.Key.ToUpper().EndsWith("CRT")) eCert = CertificateEnum.crt;
                    else if (certificate.Key.ToUpper().EndsWith("CSR")) eCert = CertificateEnum.csr;
                    else if (certificate.Key.ToUpper().EndsWith("KEY")) eCert = CertificateEnum.key;
                    else if (certificate.Key.ToUpper().EndsWith("P12")) eCert = CertificateEnum.p12;
                    else if (certificate.Key.ToUpper().EndsWith("PEM")) eCert = CertificateEnum.pem;
                    else if (certificate.Key.ToUpper().EndsWith("PFX")) eCert = CertificateEnum.pfx;

                    if (!string.IsNullOrEmpty(certificate.Value))
                    {
                        WriteFile(cert, eCert, eBanco, out string sFile, certificate.Value);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// The write replaces any existing file. The ReadFile call afterwards adds the new content
        /// to cert and sets sFile again.
        /// </summary>
        private void WriteFile(List<KeyValuePair<string, string>> cert, CertificateEnum eCert, BancosEnum eBank, out string sFile, string sContent)
        {
            sFile = Path.Combine(Path_DW_Certificate, GetNameFile(eCert, eBank));
            File.WriteAllText(LocalFile(sFile), sContent);
            ReadFile(cert, eCert, eBank, out sFile);
        }
        /// <summary>
        /// Same as the text overload, but writes the bytes exactly as given, as needed for binary
        /// PFX data.
        /// </summary>
        private void WriteFile(List<KeyValuePair<string, string>> cert, CertificateEnum eCert, BancosEnum eBank, out string sFile, byte[] conteudo)
        {
            sFile = Path.Combine(Path_DW_Certificate, GetNameFile(eCert, eBank));
            File.WriteAllBytes(LocalFile(sFile), conteudo);
            ReadFile(cert, eCert, eBank, out sFile);
        }

        #endregion Métodos Privados
    }
}
