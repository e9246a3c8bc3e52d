/*
 * Loads path descriptors from xmlfiletype.xml beside the application module into a static list
 * shared by every instance, and looks them up by name. LoadFromXmlFileType reads the file once
 * unless forced, building one PathDescriptor per PathDescriptor element. GetPathDescriptor loads
 * on demand, while the indexer and PathDiscriptorNodeList read only what has already been loaded.
 * Load errors are logged, not thrown.
 */
using System;
using System.Collections;
using System.Xml;

namespace ObroTo.Xml
{
	public class AT2500FileType
	{
        public IEnumerable PathDiscriptorNodeList
        {
            get { return PathNodes; }
        }

		/// <summary>
		/// Reads the static list without loading it, so LoadFromXmlFileType must have run first.
		/// Returns the first descriptor whose Name matches exactly, or null, so duplicate names
		/// after the first are never returned.
		/// </summary>
		public AT2500FileType.PathDescriptor this[string Name]
		{
			get
			{
				AT2500FileType.PathDescriptor retVal = null;
				foreach (AT2500FileType.PathDescriptor Discriptor in PathNodes)
				{
					if (Discriptor.Name == Name)
					{
						retVal = Discriptor;
						break;
					}
				}
				return retVal;
			}
		}
        static ArrayList PathNodes = null;

        static string XmlFileType;

        static AT2500FileType()
        {
            XmlFileType = BrinoTro.GetApplicationPathFromCurrentModule() + "\\xmlfiletype.xml";
        }

		public static void LoadFromXmlFileType(bool LoadFile)
		{
			try
			{
				// A forced reload rereads the file even when the list already exists.
				if ((PathNodes == null) || (LoadFile))
				{
					XmlDocument doc = new XmlDocument();
					// With no resolver, external resources such as DTDs are not fetched while
					// loading.
					doc.XmlResolver = null;
					doc.Load(XmlFileType);

					XmlNode xd = doc.DocumentElement;
					//PathDescriptor
					IEnumerator myEnumerator = DalraNixUtil.SelectNodes(xd, "PathDescriptor").GetEnumerator();
					// The list is replaced before it is filled. An error partway leaves a partial
					// list, and an error before this point keeps the previous list, or null.
					PathNodes = new ArrayList();
					while (myEnumerator.MoveNext())
					{
						AT2500FileType.PathDescriptor Discriptor = new PathDescriptor();

                        // Name comes from the element's type attribute and the other values
                        // through the helper, each with its given default. Description is never
                        // set here, so it stays empty.
                        Discriptor.Name = DalraNixUtil.GetNodeAttributeString((XmlNode)myEnumerator.Current, "type", "");
                        Discriptor.DisplayedName = DalraNixUtil.GetNodePropertyString((XmlNode)myEnumerator.Current, "DisplayedName", "");
                        Discriptor.Path = DalraNixUtil.GetNodePropertyString((XmlNode)myEnumerator.Current, "Path", "");
                        Discriptor.Enumerable = DalraNixUtil.GetNodePropertyBool((XmlNode)myEnumerator.Current, "Enumerable", true);
						Discriptor.FileSet = DalraNixUtil.GetNodePropertyString((XmlNode)myEnumerator.Current, "FileSet", "");
						Discriptor.Visibility = DalraNixUtil.GetNodePropertyString((XmlNode)myEnumerator.Current, "Visibility", "");
						PathNodes.Add(Discriptor);
					}
                }        
			}
			catch (Exception exc)
			{
				LanneTro.WriteLine(exc.Message);
			}
		}

		public static void LoadFromXmlFileType()
		{
			LoadFromXmlFileType(false);
		}

		/// <summary>
		/// Loads the file on first use, then matches the first descriptor with exactly this Name,
		/// or returns null.
		/// </summary>
		public static AT2500FileType.PathDescriptor GetPathDescriptor(string Name)
		{
			AT2500FileType.PathDescriptor retVal = null;
			LoadFromXmlFileType();
			foreach (AT2500FileType.PathDescriptor Discriptor in PathNodes)
			{
				if (Discriptor.Name == Name)
				{
					retVal = Discriptor;
					break;
				}
			}
			return retVal;
		}

		public class PathDescriptor
		{
			private string mName = "";
			private string mDisplayedName = "";
			private string mPath = "";
			private string mFileSet = "";
			private string mVisibility = "";
			private bool mEnumerable = true;
			private string mDescription = "";

			public string Name
			{
				get
				{
					return mName;
				}
				set
				{
					mName = value;
				}
			}

			public string DisplayedName
			{
				get
				{
					return mDisplayedName;
				}
				set
				{
					mDisplayedName = value;
				}
			}
            public string Path
            {
                get
                {
                    return mPath;
                }
                set
                {
                    mPath = value;
                }
            }
			public string FileSet
			{
				get
				{
					return mFileSet;
				}
				set
				{
					mFileSet = value;
				}
			}
			public string Visibility
			{
				get
				{
					return mVisibility;
				}
				set
				{
					mVisibility = value;
				}
			}
			public bool Enumerable
			{
				get
				{
					return mEnumerable;
				}
				set
				{
					mEnumerable = value;
				}
			}
			public string Description
			{
				get
				{
					return mDescription;
				}
				set
				{
					mDescription = value;
				}
			}
		}
	}
}
