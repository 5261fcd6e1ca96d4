using System;
using System.Linq;
using System.Security.Cryptography;

namespace FenteDex.Library.Extensions
{
    public static class SecurityExtensions
    {
        /// <summary>
        /// The count is written into each hash, so changing it affects only new hashes; old ones
        /// verify with their own count.
        /// </summary>
        private const int Iteracoes = 10000;

        /// <summary>
        /// Hash PBKDF2 (SHA-256) da senha: "iterações.sal.hash", em base64.
        /// </summary>
        public static string CreatePasswordHash(this string password)
        {
            var salt = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            return $"{Iteracoes}.{Convert.ToBase64String(salt)}.{Convert.ToBase64String(Derivar(password, salt, Iteracoes))}";
        }

        /// <summary>
        /// Confere a senha com o hash de <see cref="CreatePasswordHash"/>.
        /// </summary>
        public static bool VerifyPassword(this string password, string passwordHash)
        {
            var partes = (passwordHash ?? string.Empty).Split('.');
            // A null password, a wrong part count or a non-numeric count gives false, but bad
            // base64 in the other parts throws.
            if (password == null || partes.Length != 3 || !int.TryParse(partes[0], out int iteracoes))
                return false;
            var esperado = Convert.FromBase64String(partes[2]);
            var atual = Derivar(password, Convert.FromBase64String(partes[1]), iteracoes);
            // Every byte is compared, without stopping at the first difference.
            return atual.Length == esperado.Length && atual.Zip(esperado, (a, b) => a ^ b).All(x => x == 0);
        }

        private static byte[] Derivar(string password, byte[] salt, int iteracoes)
        {
            using (var kdf = new Rfc2898DeriveBytes(password, salt, iteracoes, HashAlgorithmName.SHA256))
                return kdf.GetBytes(32);
        }
    }
}
