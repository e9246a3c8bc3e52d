namespace ObroTo.DataStructures
{
    /// <summary>
    /// One sample of a high/low trace: the position X and the lowest and highest values seen
    /// there.
    /// </summary>
    public class HiLoPoint
    {
        private float mX = 0;
        private float mMin = 0;
        private float mMax = 0;

        public HiLoPoint() { }

        public float X
        {
            get { return mX; }
            set { mX = value; }
        }

        public float Min
        {
            get { return mMin; }
            set { mMin = value; }
        }

        public float Max
        {
            get { return mMax; }
            set { mMax = value; }
        }
    }
}
