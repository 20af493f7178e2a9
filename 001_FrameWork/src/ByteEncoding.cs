using System.Text;

namespace FrameWork
{
	/// <summary>
	/// An encoding that can be used to work with byte arrays as if they were strings
	/// </summary>
	public class ByteEncoding : Encoding
	{
		/// <summary>
		/// The instance of the byte encoding class
		/// </summary>
		public static readonly ByteEncoding Instance = new ByteEncoding();

		/// <summary>
		/// Private, so Instance is the only object of this type.
		/// </summary>
		private ByteEncoding()
		{
		}

		/// <summary>
		/// Calculates how many bytes are produced by encoding a set of chars
		/// </summary>
		/// <param name="chars">The chars to calculate the byte count of</param>
		/// <param name="index">Not used</param>
		/// <param name="count">The number of chars to examine</param>
		/// <returns>The number of bytes needed to encode the given chars</returns>
		public override int GetByteCount(char[] chars, int index, int count)
		{
			return count;
		}

		/// <summary>
		/// Encodes a set of characters into a set of bytes
		/// </summary>
		/// <param name="chars">The characters to encode</param>
		/// <param name="charIndex">The index to start encoding at</param>
		/// <param name="charCount">The number of chars to encode</param>
		/// <param name="bytes">The location to encode the chars to</param>
		/// <param name="byteIndex">The index in bytes to start writing to</param>
		/// <returns>The number of bytes used to encode chars to bytes</returns>
		/// <remarks>
		/// This method is backed by a direct cast from an int to
		/// a byte, allowing data loss.
		/// </remarks>
		public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
		{
			// bytes must have room for charCount entries from byteIndex; overrunning the end
			// throws IndexOutOfRangeException.
			for(int loop = 0; loop < charCount; loop++)
				bytes[byteIndex+loop] = (byte)chars[charIndex+loop];

			return charCount;
		}
	
		/// <summary>
		/// Calculates the number of characters produced by decoding a number of 
		/// bytes.
		/// </summary>
		/// <param name="bytes">The bytes to decode</param>
		/// <param name="index">Not used</param>
		/// <param name="count">The number of bytes to decode</param>
		/// <returns>The number of chars produced by the encoding</returns>
		public override int GetCharCount(byte[] bytes, int index, int count)
		{
			return count;
		}
	
		/// <summary>
		/// Decodes a set of chars from a byte array
		/// </summary>
		/// <param name="bytes">The byte array to extract the bytes from</param>
		/// <param name="byteIndex">The index to start at in the byte array</param>
		/// <param name="byteCount">The number of bytes to decode</param>
		/// <param name="chars">The character array to decode to</param>
		/// <param name="charIndex">The index to start writing at in the character array</param>
		/// <returns>The number of characters output</returns>
		/// <remarks>
		/// This method is backed by a direct cast from byte to char, possibly
		/// causing data loss.
		/// </remarks>
		public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
		{
			// Each byte maps to the char of the same value, so any byte array decodes and
			// re-encodes unchanged.
			for(int loop = 0; loop < byteCount; loop++)
				chars[charIndex+loop] = (char)bytes[byteIndex+loop];

			return byteCount;
		}
	
		/// <summary>
		/// Calculates the maximum number of characters produces by decoding a given number 
		/// of bytes
		/// </summary>
		/// <param name="byteCount">The number of bytes to decode</param>
		/// <returns>The number of characters in the output</returns>
		public override int GetMaxCharCount(int byteCount)
		{
			// Both maxima equal the input count because the mapping never expands or shrinks.
			return byteCount;
		}
	
		/// <summary>
		/// Calculates the maximum number of bytes produced by encoding a given number of
		/// characters
		/// </summary>
		/// <param name="charCount">The number of chars to encode</param>
		/// <returns>The number of bytes produced</returns>
		public override int GetMaxByteCount(int charCount)
		{
			return charCount;
		}
	}
}
