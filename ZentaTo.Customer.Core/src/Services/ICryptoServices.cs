/*
 * Crypto helpers: a SHA hash and a digest of strings, password-based encryption and decryption
 * between text and bytes, a client credential from a password and the mutant bytes, and a mobile
 * key built from a list of strings.
 */
using System;
using System.Collections.Generic;

namespace ZentaTo.Customer.Core.Services
{
    public interface ICryptoServices
    {
        string GetShaHash(string input);
        Tuple<string, byte[]> GetClientCredential(string pwd, byte[] mutant);
        byte[] SimpleEncryptWithPassword(string secretMessage, string password, byte[] nonSecretPayload = null);
        string GetDigest(string msg);
        string SimpleDecryptWithPassword(byte[] encryptedMessage, string password, int nonSecretPayloadLength = 0);
        byte[] GenerateMobileKey(List<string> paramStrings);
    }
}
