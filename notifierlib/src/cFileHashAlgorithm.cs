using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// Hashes a downloaded update for the comparison with the update ini's "hash".
/// </summary>
public class cFileHashAlgorithm
{
    /// <summary>
    /// The file's SHA-1 as 40 lower-case hex digits.
    /// </summary>
    public string getSha1(string filePath)
    {
        using (FileStream oStream = File.OpenRead(filePath))
        using (SHA1 oSha1 = SHA1.Create())
        {
            return BitConverter.ToString(oSha1.ComputeHash(oStream)).Replace("-", "").ToLower();
        }
    }
}
