/*
 * Lazily creates one ResourceManager for the AvChannelPlan.AvChannelPlanRes resources and reuses
 * it on later reads.
 */
using System.Resources;
using System.Reflection;

namespace AvChannelPlan
{
    public class AvResManager
    {
        public ResourceManager ResManager
        {
            get
            {
                if (mResMgr == null)
                {
                    // GetType() is the runtime type, so a subclass would look in its own assembly.
                    mResMgr = new ResourceManager("AvChannelPlan.AvChannelPlanRes", GetType().Assembly);
                }
                return mResMgr;
            }
        }
        private ResourceManager mResMgr = null;
    }
}
