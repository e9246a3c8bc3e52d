/*
 * Path helpers for locating the running program: one takes the folder of the executing assembly's
 * first module, one asks the Win32 GetModuleFileName API for the process image path, and one trims
 * the last segment off a path string.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace ObroTo
{
	#region Summary
	/// <summary>
	/// Summary description for BrinoTro.
	/// </summary>
	#endregion

  public class BrinoTro
  {
    [DllImport("KERNEL32.DLL", EntryPoint="GetModuleFileName", CharSet=CharSet.Unicode, SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    public static extern int GetModuleFileName(IntPtr hmodule,
      [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2) ] byte[] path,
      int pathlen
    );

    public static string GetApplicationPathFromCurrentModule()
    {
      //return the folder that the assembly is in
      string dirPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
      return dirPath;
    }

    /// <summary>
    /// Example: "C:\a\b\" first loses its trailing separator, then is cut after the separator at
    /// index 4, giving "C:\a\". A path with no separator past index 0, such as "abc", comes back
    /// unchanged.
    /// </summary>
    public static string RemoveLastPathLeg(string path)
    {
      char[] dirSeps = new char[2];
      dirSeps[0] = Path.DirectorySeparatorChar;
      dirSeps[1] = Path.AltDirectorySeparatorChar;

      int posLastSeparator = path.LastIndexOfAny(dirSeps);

      if (posLastSeparator == path.Length - 1)
      {
        path = path.Substring(0, path.Length - 1);
        posLastSeparator = path.LastIndexOfAny(dirSeps);
      }

      if (posLastSeparator > 0)
        path = path.Substring(0, posLastSeparator) + Path.DirectorySeparatorChar;

      return path;
    }

    public static string GetApplicationPath()
    {
      string ReturnValue = String.Empty;
      char[]    dirSeps = new char[2];

      dirSeps[0] = Path.DirectorySeparatorChar;
      dirSeps[1] = Path.AltDirectorySeparatorChar;

      byte[] path = new byte[1024];
      // The buffer holds UTF-16 text at two bytes per character, so 1024 bytes give room for 512
      // characters.
      int pathlen = path.Length / 2;

      // Get the entire path file... /bla/bla/bla/file.ext
      GetModuleFileName(IntPtr.Zero, path, pathlen);
      ReturnValue = Encoding.Unicode.GetString(path);

      //Extract the app path
      ReturnValue = ReturnValue.Substring (0, ReturnValue.LastIndexOfAny(dirSeps)+1);      

      return ReturnValue;
    }
  }
}
