/*
 * Gives shared code access to hashing and password-based encryption on Android. GetShaHash
 * computes its result here; every other method passes its arguments unchanged to ZentaToCrypto and
 * returns what it gives back.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Utilities.Encoders;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Security;

namespace ZentaTo.Customer.Droid.Services
{
    public class CryptoServices : ICryptoServices
    {
        public string GetShaHash(string input)
        {
            using (var sha256 = new SHA256Managed())
            {
                // The input is encoded as UTF-8 before hashing, and the 32-byte SHA-256 digest
                // becomes a 64-character hex string. A null input throws from GetBytes.
                var hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(input));
                return Hex.ToHexString(hash);
            }
        }

        public Tuple<string, byte[]> GetClientCredential(string pwd, byte[] mutant)
        {
            return ZentaToCrypto.GetClientCredential(pwd, mutant);
        }

        public byte[] SimpleEncryptWithPassword(string secretMessage, string password, byte[] nonSecretPayload = null)
        {
            return ZentaToCrypto.SimpleEncryptWithPassword(secretMessage, password, nonSecretPayload);
        }

        public string GetDigest(string msg)
        {
            return ZentaToCrypto.GetDigest(msg);
        }

        public string SimpleDecryptWithPassword(byte[] encryptedMessage, string password, int nonSecretPayloadLength = 0)
        {
            return ZentaToCrypto.SimpleDecryptWithPassword(encryptedMessage, password, nonSecretPayloadLength);
        }

        public byte[] GenerateMobileKey(List<string> paramStrings)
        {
            return ZentaToCrypto.GenerateMobileKey(paramStrings);
        }
    }
}
