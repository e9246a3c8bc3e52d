/*
 * Declares an empty class that has only a parameterless constructor.
 */
namespace ChannelPlan
	{
	public class FreqTB
		{
		public FreqTB	()
			{
			}
		}
	}
