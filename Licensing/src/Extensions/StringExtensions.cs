namespace Licensing.Extensions
{
	/// <summary>
	/// String helpers of the licence codes.
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// Returns the text with the length characters at index replaced by the replacement
		/// </summary>
		public static string ReplaceAt(this string text, int index, int length, string replacement)
		{
			return text.Remove(index, length).Insert(index, replacement);
		}
	}
}
