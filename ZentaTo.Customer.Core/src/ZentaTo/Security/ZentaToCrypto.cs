/*
 * Provides the app's SHA-256 digests, the derivation of a client credential and a mobile key, and
 * authenticated password encryption. GetClientCredential turns a password into the Base64 secret
 * that serves as the encryption password, plus a 16-byte identifier that can be passed as the
 * non-secret payload to SimpleEncryptWithPassword. SimpleDecryptWithPassword must then be given
 * that payload's length so it can find the salts, the IV and the ciphertext. Each encryption
 * derives two separate keys through DeriveKey, one for AES and one for the HMAC, and every digest
 * goes through Hash with its own domain prefix.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace ZentaTo.Security
{
    /// <summary>
    /// Digests, key derivation and password-based encryption shared by the app and the backend.
    /// Encrypted messages are laid out as nonSecretPayload | cryptSalt | authSalt | IV | ciphertext
    /// | tag, where the AES-256-CBC key and the HMAC-SHA256 key are each derived with PBKDF2 from
    /// the password and their own salt, and the tag covers everything before it.
    /// </summary>
    public static class ZentaToCrypto
    {
        /// <summary>
        /// The salt, IV, key and tag sizes fix the layout offsets that encryption writes and
        /// decryption reads, so the two sides must agree on them.
        /// </summary>
        private const int SaltByteSize = 16;
        private const int IvByteSize = 16;
        private const int KeyByteSize = 32;
        private const int TagByteSize = 32;
        /// <summary>
        /// PBKDF2 round count. Encrypting and decrypting each run it twice, once per salt.
        /// </summary>
        private const int Iterations = 10000;
        /// <summary>
        /// Half of a 32-byte SHA-256 output; the credential identifier keeps only these first 16
        /// bytes.
        /// </summary>
        private const int CredentialPayloadByteSize = 16;

        /// <summary>
        /// Each domain prefix is hashed ahead of the data, so the same bytes hashed for different
        /// purposes give unrelated results.
        /// </summary>
        private static readonly byte[] DigestDomain = Encoding.UTF8.GetBytes("ZentaTo.Digest.v1:");
        private static readonly byte[] CredentialDomain = Encoding.UTF8.GetBytes("ZentaTo.Credential.v1:");
        private static readonly byte[] CredentialIdDomain = Encoding.UTF8.GetBytes("ZentaTo.CredentialId.v1:");
        private static readonly byte[] MobileKeyDomain = Encoding.UTF8.GetBytes("ZentaTo.MobileKey.v1:");

        /// <summary>
        /// Base64 of SHA-256 over a fixed domain prefix and the UTF-8 message; the same input
        /// always gives the same digest.
        /// </summary>
        public static string GetDigest(string msg)
        {
            if (msg == null)
                throw new ArgumentNullException(nameof(msg));

            return Convert.ToBase64String(Hash(DigestDomain, Encoding.UTF8.GetBytes(msg)));
        }

        /// <summary>
        /// Derives the encryption password (Item1) from pwd keyed by mutant, and a non-secret
        /// identifier of that password (Item2) that encryptions carry as their payload prefix.
        /// </summary>
        public static Tuple<string, byte[]> GetClientCredential(string pwd, byte[] mutant)
        {
            if (pwd == null)
                throw new ArgumentNullException(nameof(pwd));

            // A null mutant is keyed like an empty array, so both give the same credential for the
            // same pwd.
            var hmacKey = Hash(CredentialDomain, mutant ?? new byte[0]);
            byte[] secret;
            using (var hmac = new HMACSHA256(hmacKey))
            {
                secret = hmac.ComputeHash(Encoding.UTF8.GetBytes(pwd));
            }

            var payload = new byte[CredentialPayloadByteSize];
            // The identifier is hashed from the secret rather than copied from it, so carrying it
            // in the clear does not reveal the secret.
            Buffer.BlockCopy(Hash(CredentialIdDomain, secret), 0, payload, 0, CredentialPayloadByteSize);
            return new Tuple<string, byte[]>(Convert.ToBase64String(secret), payload);
        }

        /// <summary>
        /// Builds a 32-byte key from the list; each string is length-prefixed so that different
        /// lists never give the same input.
        /// </summary>
        public static byte[] GenerateMobileKey(List<string> paramStrings)
        {
            if (paramStrings == null)
                throw new ArgumentNullException(nameof(paramStrings));

            var data = new List<byte>(MobileKeyDomain);
            foreach (var item in paramStrings)
            {
                var bytes = Encoding.UTF8.GetBytes(item ?? string.Empty);
                // Writes the byte count big-endian. For example "ab" becomes 00 00 00 02 61 62. A
                // null item is encoded exactly like an empty string.
                data.Add((byte)(bytes.Length >> 24));
                data.Add((byte)(bytes.Length >> 16));
                data.Add((byte)(bytes.Length >> 8));
                data.Add((byte)bytes.Length);
                data.AddRange(bytes);
            }

            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(data.ToArray());
            }
        }

        /// <summary>
        /// Fresh random salts and a fresh IV on each call mean that encrypting the same message
        /// twice gives different output. Example: a 5-byte message with no payload pads to 16 bytes
        /// of ciphertext, so the body is 0+32+16+16=64 bytes and the result is 96.
        /// </summary>
        public static byte[] SimpleEncryptWithPassword(string secretMessage, string password, byte[] nonSecretPayload = null)
        {
            if (secretMessage == null)
                throw new ArgumentNullException(nameof(secretMessage));
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("Password required", nameof(password));

            nonSecretPayload = nonSecretPayload ?? new byte[0];
            var cryptSalt = RandomNumberGenerator.GetBytes(SaltByteSize);
            var authSalt = RandomNumberGenerator.GetBytes(SaltByteSize);
            var iv = RandomNumberGenerator.GetBytes(IvByteSize);

            byte[] cipherText;
            using (var aes = Aes.Create())
            {
                aes.Key = DeriveKey(password, cryptSalt);
                cipherText = aes.EncryptCbc(Encoding.UTF8.GetBytes(secretMessage), iv, PaddingMode.PKCS7);
            }

            // The sizes used here must match the offsets that SimpleDecryptWithPassword computes
            // from nonSecretPayloadLength.
            var bodyLength = nonSecretPayload.Length + 2 * SaltByteSize + IvByteSize + cipherText.Length;
            var result = new byte[bodyLength + TagByteSize];
            var offset = 0;
            foreach (var part in new[] { nonSecretPayload, cryptSalt, authSalt, iv, cipherText })
            {
                Buffer.BlockCopy(part, 0, result, offset, part.Length);
                offset += part.Length;
            }

            using (var hmac = new HMACSHA256(DeriveKey(password, authSalt)))
            {
                // The tag covers the payload, both salts, the IV and the ciphertext, so a change
                // to any of them makes decryption return null.
                var tag = hmac.ComputeHash(result, 0, bodyLength);
                Buffer.BlockCopy(tag, 0, result, bodyLength, TagByteSize);
            }

            return result;
        }

        /// <summary>
        /// Returns null when the message is too short, the tag does not match (wrong password or
        /// altered data) or the padding is bad.
        /// </summary>
        public static string SimpleDecryptWithPassword(byte[] encryptedMessage, string password, int nonSecretPayloadLength = 0)
        {
            if (encryptedMessage == null)
                throw new ArgumentNullException(nameof(encryptedMessage));
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("Password required", nameof(password));
            if (nonSecretPayloadLength < 0)
                throw new ArgumentOutOfRangeException(nameof(nonSecretPayloadLength));

            var headerLength = nonSecretPayloadLength + 2 * SaltByteSize + IvByteSize;
            var bodyLength = encryptedMessage.Length - TagByteSize;
            // With the 96-byte example above and a payload length of 0: bodyLength 64,
            // headerLength 48, cipherLength 16. Input shorter than the tag makes this negative,
            // and the check below returns null.
            var cipherLength = bodyLength - headerLength;
            // Requiring a positive multiple of the block size keeps every later Slice inside the
            // array.
            if (cipherLength < IvByteSize || cipherLength % IvByteSize != 0)
                return null;

            var authSalt = Slice(encryptedMessage, nonSecretPayloadLength + SaltByteSize, SaltByteSize);
            // The tag is checked before any decryption, so bad padding can only arise from data
            // that already passed authentication.
            using (var hmac = new HMACSHA256(DeriveKey(password, authSalt)))
            {
                var expected = hmac.ComputeHash(encryptedMessage, 0, bodyLength);
                var tag = Slice(encryptedMessage, bodyLength, TagByteSize);
                // FixedTimeEquals takes the same time no matter where the bytes differ.
                if (!CryptographicOperations.FixedTimeEquals(expected, tag))
                    return null;
            }

            var cryptSalt = Slice(encryptedMessage, nonSecretPayloadLength, SaltByteSize);
            var iv = Slice(encryptedMessage, nonSecretPayloadLength + 2 * SaltByteSize, IvByteSize);
            try
            {
                using (var aes = Aes.Create())
                {
                    aes.Key = DeriveKey(password, cryptSalt);
                    // The derived key is 32 bytes, so AES runs as AES-256.
                    var plain = aes.DecryptCbc(Slice(encryptedMessage, headerLength, cipherLength), iv, PaddingMode.PKCS7);
                    return Encoding.UTF8.GetString(plain);
                }
            }
            catch (CryptographicException)
            {
                // Covers padding failures, for example when the payload length is wrong or the
                // data was encrypted another way.
                return null;
            }
        }

        private static byte[] DeriveKey(string password, byte[] salt)
        {
            // Uses PBKDF2 with HMAC-SHA256 and returns 32 bytes, which is both the AES-256 key and
            // the HMAC key size.
            return Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA256, KeyByteSize);
        }

        private static byte[] Hash(byte[] domain, byte[] data)
        {
            var input = new byte[domain.Length + data.Length];
            Buffer.BlockCopy(domain, 0, input, 0, domain.Length);
            Buffer.BlockCopy(data, 0, input, domain.Length, data.Length);
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(input);
            }
        }

        private static byte[] Slice(byte[] source, int offset, int count)
        {
            var result = new byte[count];
            // Buffer.BlockCopy throws if offset plus count runs past source, so callers must check
            // lengths first.
            Buffer.BlockCopy(source, offset, result, 0, count);
            return result;
        }
    }
}
