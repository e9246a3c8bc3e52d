/*
 * Stand-in for AvCommSettings.dll. On Windows AvCommSetupUpdateXmlFromWinIni copies the device
 * settings of the older programs from win.ini into the device list; there is no win.ini here,
 * so there is nothing to copy and the device list stays as it is.
 */
void AvCommSetupUpdateXmlFromWinIni(void)
{
}
