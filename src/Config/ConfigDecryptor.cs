/*
 * Finds the first configuration line containing a marker from StringTable and takes the text after
 * its first '='. It decodes that text from Base64 and decrypts it with AES. The plaintext is split
 * on commas into entries. Entries matching the server or database markers are split on ':', and
 * their second piece, trimmed and with one lookup string removed, is stored in AppPaths.
 * ConexaoNqgSql later reads those values to build its connection string. The AES key is derived by
 * PBKDF2 from a passphrase and salt held as lookup-table strings. The IV is the UTF-8 bytes of a
 * third string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using Localization;

namespace Config
{
    internal class ConfigDecryptor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadSettingsFile()
        {
            var pegarChaveDorrinex = "";
            var linhas = System.IO.File.ReadAllLines(PathConfig.AppPaths.configFilePath);
            // An empty file sets nothing, and a missing file makes ReadAllLines throw
            // FileNotFoundException.
            if (linhas.Length != 0)
            {
                foreach (var linha in linhas)
                {
                    if (linha.Contains(StringTable.Get(0)))
                    {
                        // For "x = abc", '=' is at 2, the increment gives 3, and the trimmed
                        // remainder is "abc". With no '=', IndexOf returns -1, the increment gives
                        // 0, and the whole line is taken.
                        var posIgual = linha.IndexOf('=');
                        posIgual++;
                        pegarChaveDorrinex = linha.Substring(posIgual).Trim();
                        if (pegarChaveDorrinex.Length > 0)
                        {
                            var chaveDescriptografada = Decrypt(pegarChaveDorrinex);
                            var pegarConfig = chaveDescriptografada.Split(',');
                            foreach (var config in pegarConfig)
                            {
                                if (config.Contains(StringTable.Get(16)))
                                {
                                    var pegarDadosChave = config.Split(':');
                                    // Only the second piece is kept, so "a:b:c" yields "b". An
                                    // entry without ':' throws IndexOutOfRangeException.
                                    PathConfig.AppPaths.SetDatabaseServer(pegarDadosChave[1].Trim().Replace(StringTable.Get(32), ""));
                                }

                                if (config.Contains(StringTable.Get(38)))
                                {
                                    var pegarDadosChave2 = config.Split(':');
                                    PathConfig.AppPaths.SetDatabaseName(pegarDadosChave2[1].Trim().Replace(StringTable.Get(32), ""));
                                }

                                // Scanning stops once both values are non-empty. The & evaluates
                                // both getters every time.
                                if (!string.IsNullOrEmpty(PathConfig.AppPaths.GetDatabaseServer()) &
                                    !string.IsNullOrEmpty(PathConfig.AppPaths.GetDatabaseName()))
                                {
                                    break;
                                }
                            }
                        }

                        // Only the first matching line is handled, even when its value is empty.
                        break;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string Decrypt(string textoCifrado)
        {
            using (var aesCryptoServiceProvider = new AesCryptoServiceProvider())
            {
                var cryptoTransform = CreateTransform(aesCryptoServiceProvider, false);
                // Invalid Base64 throws FormatException. A wrong key or bad padding surfaces as
                // CryptographicException from TransformFinalBlock.
                var bytes = Convert.FromBase64String(textoCifrado);
                return Encoding.UTF8.GetString(cryptoTransform.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ICryptoTransform CreateTransform(AesCryptoServiceProvider aes, bool encrypt)
        {
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // PBKDF2 runs 65536 iterations, and GetBytes(16) yields a 128-bit key, so the cipher
            // is AES-128 in CBC mode with PKCS7 padding.
            var rfc2898DeriveBytes = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(passphrase), Encoding.UTF8.GetBytes(salt), 65536);
            var bytes = rfc2898DeriveBytes.GetBytes(16);
            // The IV string must encode to exactly 16 UTF-8 bytes, or this assignment throws
            // CryptographicException.
            aes.IV = Encoding.UTF8.GetBytes(iv);
            aes.Key = bytes;
            // The flag picks the encryptor or the decryptor. Decrypt always passes false.
            return encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigDecryptor()
        {
            iv = StringTable.Get(62);
            passphrase = StringTable.Get(98);
            salt = StringTable.Get(226);
        }

        private string iv;

        private string passphrase;

        private string salt;
    }
}
