/*
 * Names the display modes; Unknown is the zero value and so the default.
 */
namespace ModesBLL
{
	public enum ModeIdentifiers
	{
		Unknown,
		VideoWaveForm,
		VideoVectorScope,
	}
}
