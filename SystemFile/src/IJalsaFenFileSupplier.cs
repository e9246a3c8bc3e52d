namespace SystemFile
{
	/// <summary>
	/// A caller of any test framework shall implement this interface so that the tests are able to get current 
	/// channelplan, channel etc information from the calling program.
	/// </summary>
	public interface IJalsaFenFileSupplier
	{
		/// <summary>
		/// Gets / Sets current channel plan of the caller
		/// </summary>
		ChannelPlan.AvChannelPlan CurrentChannelPlan{get; set;}
		/// <summary>
		/// Gets / Sets current channel of the caller
		/// </summary>
		ChannelPlan.AvChannel CurrentChannel{get; set;}
	}
}
