namespace MelneVel.SettingsInterfaces
{
	/// <summary>
	/// View options that are saved with a measurement.
	/// </summary>
	public interface IViewSettings
	{
		/// <summary>
		/// Gets or sets the type of the average.
		/// </summary>
		/// <value>The type of the average.</value>
		ushort AverageType { get; set; }
	}
}
