using ATRemoteEndObjectModel;

namespace ATRemoteEndObjectModel
{
	/// <summary>
	/// Summary description for AT2500RemoteEndCreator.
	/// </summary>
	public class AT2500RemoteEndCreator
	{
		/// <summary>
		/// Creates a single instance of an AT2500 remote end class
		/// </summary>
		public static IAT2500RemoteEnd CreateIAT2500RemoteEndInstance()
		{
			return new AT25RemoteEnd();
		}
	}
}
