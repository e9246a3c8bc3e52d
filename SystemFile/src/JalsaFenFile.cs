using System;
using System.Reflection;

using ObroTo;
using ObroTo.Storage;
using System.IO;

namespace SystemFile
{
	/// <summary>
	/// This is just a wrapper for the JalsaFen class which will read and write the
	/// binary files describing the data behind a system.
	/// </summary>
	public class JalsaFenFile
	{
		/// <summary>
		/// Holds the loaded system; the System property casts it back to JalsaFen.
		/// </summary>
		private JalsaFenData mSystem = null;
		public const ushort FILE_VERSION = 0x0001;
		/// <summary>
		/// Sits between the error code and the message text, as in "Error 100*:* Unable to load
		/// ...".
		/// </summary>
		public const string ERROR_SEPARATOR = "*:*";

		FileTypes mType;
		ushort mVersion;
		string mFileName = "";

		public JalsaFenFile()
		{
		}
		#region Public Properties
		public FileTypes Type
		{
			get { return mType; }
		}
		public ushort Version
		{
			get { return mVersion; }
		}

		public JalsaFen System
		{
			get { return (JalsaFen)mSystem; }
			set { mSystem = value; }
		}
		public string FileName
		{
			get { return mFileName; }
			set { mFileName = value; }
		}
		#endregion

		public void Load(string fileName)
		{
			mFileName = fileName;
			// The file name is stored before loading starts, so it stays set even if Load throws.
			Load(new BlockStream(fileName, true));
		}

		public static BlockStream CreateBlockStream()
		{
			// New files are always written with type JalsaFen5632 and FILE_VERSION, whatever Type
			// and Version hold from an earlier Load.
			return new BlockStream( (ushort)FileTypes.JalsaFen5632, JalsaFenFile.FILE_VERSION);
		}

		
		public void Save(string fileName)
		{
			BlockStream bs = CreateBlockStream();
			System.Save(bs);
			bs.SaveAs(fileName);
			bs.Close();
		}

		public void Load(BlockStream bs)
		{
			// Set the file format to the system def.
			string sysDefStrFilePath = "SystemFile.xml";
			// A relative name is first resolved against the current directory, then against the
			// application folder.
			if(!File.Exists(sysDefStrFilePath))
			{
				string path = BrinoTro.GetApplicationPathFromCurrentModule();
				sysDefStrFilePath = path + global::System.IO.Path.DirectorySeparatorChar.ToString() + sysDefStrFilePath;
			}
			
			if(File.Exists(sysDefStrFilePath))
			{
				bs.Definition = new BinaryFileFormatDefinition(sysDefStrFilePath);
			}
			else
			{
				// When no definition file is found on disk, the copy embedded in the assembly is
				// used.
				bs.Definition = new BinaryFileFormatDefinition();
				if(!bs.Definition.LoadXml(GetSysDefFileFromManifest()))
				{
					string errorMsg = "Error 100" + ERROR_SEPARATOR +
						" Unable to load " + sysDefStrFilePath + " from file or manifest.";
					throw new Exception(errorMsg);
				}
			}

			// Read Header
			FileTypes fileType = (FileTypes)bs.Type;
			ushort fileVersion = bs.Version;

			BlockReader br = new BlockReader(bs);

			// Start reading the file.
			JalsaFen system = new JalsaFen();

			// Only JalsaFen5632 is accepted. Any other type throws before the fields are assigned,
			// so a failed Load leaves Type, Version and System unchanged.
			if(fileType == FileTypes.JalsaFen5632)
				system.StartLoad(br);
			else
			{
				string errorMsg = "Error 102" + ERROR_SEPARATOR +
					" Unknown File Type.";
				throw new Exception(errorMsg);
			}

			// Assign to class variables;.
			mType = fileType;
			// Version is kept as read from the header and is not compared with FILE_VERSION.
			mVersion = fileVersion;
			mSystem = system;
		}

		public static string GetSysDefFileFromManifest()
		{
			Stream s = null;
			string readStr = null;
			StreamReader sr = null;

			try
			{
				Assembly a = Assembly.GetExecutingAssembly();

				string asmFullName = a.FullName;
				string asmName = asmFullName;
				// Cuts the full name at the first comma to keep the simple name, e.g. "SystemFile,
				// Version=..." becomes "SystemFile".
				if(asmFullName.IndexOf(",") > 0)
					asmName = asmFullName.Substring(0, asmFullName.IndexOf(","));

				// A missing resource returns null, which makes the StreamReader throw; that
				// exception is reported as Error 101.
				s = a.GetManifestResourceStream(asmName + ".Resource_Files.SystemFile.xml");
				sr = new StreamReader(s);
				readStr = sr.ReadToEnd();
			}
			catch(Exception e)
			{
				string errorMsg = "Error 101" +
					ERROR_SEPARATOR + " Unable to load SystemFile.xml from manifest.";
				throw new Exception(errorMsg, e);
			}
			finally
			{
				// Closes the reader before the stream it wraps.
				if(sr != null)
					sr.Close();
				if(s != null)
					s.Close();
			}
			return readStr;
		}

	}
}
