using ATRemoteEndObjectModel;

namespace ATRemoteEndObjectModel
{
	/// <summary>
	/// Summary description for AT2000RemoteEndCreator.
	/// </summary>
	public class AT2000RemoteEndCreator
	{
		/// <summary>
		/// Creates a single instance of an AT2000RemoteEnd class
		/// </summary>
		public static IAT2000RemoteEnd CreateIAT2000RemoteEndInstance()
		{
			return new AT2RemoteEnd();
		}
	}
}
