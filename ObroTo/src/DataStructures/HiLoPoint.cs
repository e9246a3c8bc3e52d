namespace ObroTo.DataStructures
{
    /// <summary>
    /// One point of a high/low trace: the lowest and highest value seen at X.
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
