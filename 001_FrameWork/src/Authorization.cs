using System;

namespace FrameWork
{
    public class Authorization
    {
        /// <summary>
        /// Convert.FromBase64String throws FormatException on malformed input and
        /// ArgumentNullException on null. Bytes that are not valid UTF-8 become replacement
        /// characters.
        /// </summary>
        public static string Base64decode(string encodedString)
        {
            // Convert encoded string to a byte array
            byte[] decodedBytes = Convert.FromBase64String(encodedString);

            // Convert byte array to a string using the UTF8 encoding
            string decodedString = System.Text.Encoding.UTF8.GetString(decodedBytes);

            // Return the decoded string
            return decodedString;
        }

        /// <summary>
        /// Round-trips with Base64decode, e.g. "hi" encodes to "aGk=".
        /// </summary>
        public static string Base64Encode(string plainText)
        {
            // Convert string to byte array using UTF8 encoding
            byte[] bytesToEncode = System.Text.Encoding.UTF8.GetBytes(plainText);

            // Encode the byte array to a base64 encoded string
            string encodedText = Convert.ToBase64String(bytesToEncode);

            // Return the encoded string
            return encodedText;
        }
    }
}
