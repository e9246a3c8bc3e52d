/*
 * Holds one channel reading: a name, a frequency stored as whole hertz, and a level stored as a
 * short counting tenths. FrequencyMHz and LevelF read and write those same fields in scaled form.
 */
namespace ObroTo.DataStructures
{
    public class ChannelMeasurement
    {
        private string mName = "";
        private uint mFrequency = 0;
        private short mLevel = 0;

        public ChannelMeasurement() { }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public uint Frequency
        {
            get { return mFrequency; }
            set { mFrequency = value; }
        }

        public float FrequencyMHz
        {
            get { return (float)((double)mFrequency / 1e6); }
            // The cast truncates toward zero, so fractions of a hertz are dropped. For example,
            // 100.5 gives 100500000.
            set { mFrequency = (uint)(value * 1e6F); }
        }

        public short LevelIncDmV
        {
            get { return mLevel; }
            set { mLevel = value; }
        }

        public float LevelF
        {
            get { return (float)(((double)mLevel) / 10.0); }
            // The scaled value is truncated, not rounded. For example, 12.34 becomes 123.4 and is
            // stored as 123.
            set { mLevel = (short)(((float)value) * 10.0F); }
        }
    }
}
