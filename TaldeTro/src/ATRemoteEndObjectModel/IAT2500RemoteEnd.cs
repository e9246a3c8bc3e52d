namespace ATRemoteEndObjectModel
{
	/// <summary>
	/// An AT2500 remote end: everything an AT2000 remote end does.
	/// </summary>
	public interface IAT2500RemoteEnd : IAT2000RemoteEnd
	{
	}
}
