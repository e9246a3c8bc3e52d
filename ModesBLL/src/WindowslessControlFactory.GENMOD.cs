/*
 * Picks and builds the trace display for the given settings from their raw measurement type.
 */
using BrariLin;
using System.Drawing;

namespace ModesBLL
{
	public class WindowslessControlFactory
	{
		public static ITraceDisplayBLL CreateBLL(IBaseSettings settings, Rectangle InitialWindowRectangle)
		{
			ITraceDisplayBLL bll = null;
			// Any other mode, or mode 17 with an unlisted measurement type, leaves bll null, so
			// callers must check the result.
			if (settings.Mode == 17)
			{
				switch (settings.GetRawMeasurementsType())
				{
					case AT2500RawMeasurementsType.VideoWaveForm:
					// The zoomed waveform (a plain trace) shares the waveform logic.
					case AT2500RawMeasurementsType.SpectralTraceTDMA:
						bll = new VIDWaveFormBLL(settings, InitialWindowRectangle);
						break;
					case AT2500RawMeasurementsType.VideoVectorScope:
						bll = new VIDVectorScopeBLL(settings, InitialWindowRectangle);
						break;
				}
			}
			return bll;
		}
	}
}
