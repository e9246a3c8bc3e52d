/*
 * Holds one ResourceManager for the assembly's "QuareLix.QuareLix" resources in a static field,
 * created on the first construction and shared by all instances.
 */
using System.Reflection;
using System.Resources;

namespace QuareLix {
	/// <summary>
	/// Représente l'interface avec les resources
	/// </summary>
	public class AvResource {
		private static ResourceManager mResMgr = null;

		public AvResource() {
			if (mResMgr == null) {
				mResMgr = new ResourceManager("QuareLix.QuareLix", Assembly.GetExecutingAssembly());
			}
		}

		public ResourceManager Mgr {
			get { return mResMgr; }
		}
	}
}
