/*
 * Adds no behaviour to AT2RemoteEnd; its static factory returns a new instance typed as
 * IAT2500RemoteEnd.
 */
namespace ATRemoteEndObjectModel
{
	internal class AT25RemoteEnd : AT2RemoteEnd, IAT2500RemoteEnd, IAT2000RemoteEnd
	{
		public static IAT2500RemoteEnd CreateAT25RemoteEndInstance()
		{
			return new AT25RemoteEnd();
		}

		public AT25RemoteEnd()
		{
		}
	}
}
