/*
 * Reads one string from the application's appSettings and returns the given default when the key
 * is missing, the read throws, or the value is null or empty.
 */
using System;
using System.Configuration;
namespace ObroTo
{
	/// <summary>
	/// Summary description for AppConfigFile.
	/// </summary>
	public abstract class AppConfigFile
	{
		public static string GetConfigurationString(string key,string Default)
		{
			string ret = Default;
			System.Configuration.AppSettingsReader asr = new System.Configuration.AppSettingsReader();
			try
			{
                ret = (string)asr.GetValue(key, typeof(string));
			}
			catch(System.Exception)
			{
			}
			if(ret == null || ret == "")
			{
				ret = Default;
			}
			return ret;
		}
	}
}
