/*
 * Counts bytes written through the three-argument WriteBytes, throws once they pass a target
 * length, and can pad the rest with zero bytes; a target of zero or less turns off both the cap
 * and the padding.
 */
using ObroTo.Storage;

namespace BrariLin
{
    internal class BinExportHelper:FileWriteHelper
    {
        /// <summary>
        /// Starts at -1, so it holds the index of the last byte written; the default target of 199
        /// therefore admits 200 bytes.
        /// </summary>
        private int m_nCurrentPosition = -1;
        private int m_nTargetPosition = 199;

        public int TargetPosition
        {
            get
            {
                return m_nTargetPosition;
            }
            set
            {
                m_nTargetPosition = value;
            }
        }

        public int CurrentPosition
        {
            get
            {
                return m_nCurrentPosition;
            }
        }

        public void FillBalance()
        {
            if (TargetPosition > 0)
            {
                WriteBytes(new byte[TargetPosition - CurrentPosition]);
            }
        }

        private void IncrementPosition(int size)
        {
            m_nCurrentPosition += size;
            if (TargetPosition > 0 && m_nCurrentPosition > m_nTargetPosition)
                throw new System.Exception("Exceeded maximum length");
        }

        #region FileWriteHelper Members
        public override void WriteBytes(byte[] Array, int offset, int count)
        {
            // Counting comes before writing, so an over-long write throws before it reaches the
            // base writer.
            IncrementPosition(count);
            base.WriteBytes(Array, offset, count);

        }

        #endregion

    }
}
