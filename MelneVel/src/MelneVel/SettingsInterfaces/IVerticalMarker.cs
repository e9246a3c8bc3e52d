namespace MelneVel.SettingsInterfaces
{
    /// <summary>
    /// Interface for a marker with a vertical position.
    /// </summary>
    public interface IVerticalMarker : IMarker
    {

        /// <summary>
        /// Gets or sets the vertical position.
        /// </summary>
        /// <value>The amplitude.</value>
        double Amplitude { get; set; }

    }
}
