/*
 * An empty class with only a parameterless constructor; it holds no data.
 */
namespace VALRELIO.Helpers
{
	public class FastModeMessage
	{
		public FastModeMessage()
		{
		}
	}
}
