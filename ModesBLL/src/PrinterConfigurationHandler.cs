/*
 * A callback that takes printer settings and returns the settings to use.
 */
using System.Drawing.Printing;

namespace ModesBLL
{
	public delegate PrinterSettings PrinterConfigurationHandler(PrinterSettings sourceSettings);
}
