using System;

namespace notifierlib
{
    /// <summary>
    /// Bitwise class to encrypt and decrypt the incoming string.
    /// </summary>
    public class EncDecOperation
    {
        /// <summary>
        /// method to encrypt the incoming string.
        /// </summary>
        /// <param name="input"></param>
        /// <returns>Encrypted string</returns>
        public static string EncryptString(string input)
        {
            byte[] bytes = null;

            try
            {
                var lstEncoded = new System.Collections.Generic.List<byte>();
                bytes = System.Text.Encoding.UTF8.GetBytes(input);
                foreach (var b in bytes)
                {
                    lstEncoded.Add((byte)~b);
                }

                return Convert.ToBase64String(lstEncoded.ToArray());
            }
            catch (Exception)
            {
                // Let’s do NOTHING here since this is just encryption up request...
            }
            finally
            {
                bytes = null;
            }

            return "";
        }

        /// <summary>
        /// method to decrypt encrypted string
        /// </summary>
        /// <param name="input"></param>
        /// <returns>decrypted string</returns>
        public static string DecryptString(string input)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(input);

                for (var i = 0; i < bytes.Length; i++)
                {
                    bytes[i] = (byte)~bytes[i];
                }

                return System.Text.Encoding.UTF8.GetString(bytes);
            }
            catch (Exception)
            {
                // Invalid input yields an empty string
            }

            return "";
        }
    }
}
