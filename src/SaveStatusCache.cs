/*
 * Declares SaveStatusCache, a class with only an empty parameterless constructor.
 */
namespace BelvaNex
{
	public class SaveStatusCache
	{
		public SaveStatusCache ()
		{
		}
	}
}
