namespace MelneVel
{
	/// <summary>
	/// Limits of the unit's file system.
	/// </summary>
	public class miscConstants
	{
		/// <summary>
		/// Longest file path, terminator included: the file transfer gives a name one length byte.
		/// </summary>
		public const int AT2KMaxFilePathSize = 256;
	}
}
