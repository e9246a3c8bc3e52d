using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Reflection;


namespace ObroTo
{
	/// <summary>
	/// Summary description for AvResource.
	/// </summary>
	public class AvResource
	{
		private static ResourceManager mMgr;

		static AvResource() 
		{
			mMgr = null;

			if ( mMgr == null )
			{
				// Bound to the resource base name "ObroTo.ObroTo" in this assembly; a lookup of
				// a missing name returns null.
				mMgr = new ResourceManager("ObroTo.ObroTo", Assembly.GetExecutingAssembly() );
			}

		}

		private ResourceManager mInstMgr = null;
		
		public static ResourceManager Mgr { get{ return mMgr;} set{mMgr = value;}}
		public ResourceManager InstMgr { get{ return mInstMgr; } set{ mInstMgr = value;}}
		

		public AvResource (ResourceManager rm)
		{
			if (rm != null)
			{
				mInstMgr = rm;
			}
			else
			{
				mInstMgr = new ResourceManager("ObroTo.ObroTo", Assembly.GetExecutingAssembly() );
			}
		}

		/// <summary>
		/// Uses this instance's InstMgr; only a null InstMgr gives "???".
		/// </summary>
		public string GetString (string id)
		{
			if (InstMgr != null)
			{
				return InstMgr.GetString (id);
			}

			return "???";
		}
	}
}
