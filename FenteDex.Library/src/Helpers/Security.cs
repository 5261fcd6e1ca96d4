using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using FenteDex.Library.Extensions;

namespace FenteDex.Library.Helpers
{
    public static class Security
    {
        /// <summary>
        /// SHA-1 do texto em hexadecimal (40 caracteres).
        /// </summary>
        public static string GetHash(string value)
        {
            using (var sha = SHA1.Create())
                return Hex(sha.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty)));
        }

        /// <summary>
        /// Chave derivada do código com o sal informado.
        /// </summary>
        public static string EncoderKey(string codigo, string salt)
        {
            using (var sha = SHA256.Create())
                return Hex(sha.ComputeHash(Encoding.UTF8.GetBytes(codigo + "|" + salt)));
        }

        /// <summary>
        /// Senha de suporte do dia da data informada (hoje quando vazia).
        /// </summary>
        public static string GetSupportPassport(string data)
        {
            var dia = string.IsNullOrWhiteSpace(data) ? DateTime.Now : data.ToDateTime() ?? throw new FormatException("Data inválida: " + data);
            using (var sha = SHA256.Create())
                return Hex(sha.ComputeHash(Encoding.UTF8.GetBytes("SUPORTE|" + dia.ToString("yyyyMMdd")))).Substring(0, 8);
        }

        /// <summary>
        /// Confere a senha de suporte com a do dia da data do cliente.
        /// </summary>
        public static bool CompareSupportPassport(this string password, string data) =>
            !string.IsNullOrEmpty(password) && string.Equals(password, GetSupportPassport(data), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Identificação do equipamento: Key com os dados da máquina, Value com o id (hash deles).
        /// </summary>
        public static KeyValuePair<string, string> GetDeviceFingerPrint()
        {
            var macs = NetworkInterface.GetAllNetworkInterfaces()
                .Where(a => a.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(a => a.GetPhysicalAddress().ToString())
                .Where(a => !string.IsNullOrEmpty(a))
                .OrderBy(a => a);
            var dados = string.Join("|", new[] { Environment.MachineName, Environment.OSVersion.Platform.ToString(), Environment.ProcessorCount.ToString() }.Concat(macs));
            return new KeyValuePair<string, string>(Convert.ToBase64String(Encoding.UTF8.GetBytes(dados)), GetHash(dados).Substring(0, 16).ToUpper());
        }

        /// <summary>
        /// Primeiro IPv4 da máquina que não é de loopback.
        /// </summary>
        public static string GetLocalIPAddress() =>
            Dns.GetHostAddresses(Dns.GetHostName())
               .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a))?.ToString()
            ?? IPAddress.Loopback.ToString();

        private static string Hex(byte[] bytes) => BitConverter.ToString(bytes).Replace("-", string.Empty).ToLower();
    }
}
