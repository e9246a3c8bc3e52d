using System.Reflection;

// Company and product name the folders of the saved settings and device list; the form tells a
// release build from others by the configuration.
[assembly: AssemblyTitle("WinCom2")]
[assembly: AssemblyCompany("BrasaTor")]
[assembly: AssemblyProduct("ReVeal WinCOM")]
#if DEBUG
[assembly: AssemblyConfiguration("Debug")]
#else
[assembly: AssemblyConfiguration("Release")]
#endif
[assembly: AssemblyVersion("2.0.0.0")]
