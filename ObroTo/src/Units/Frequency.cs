/*
 * Keeps a frequency as whole hertz in one unsigned field; the kHz, MHz and GHz properties read and
 * write scaled views of it.
 */
using System;

namespace ObroTo.Units
{
    public struct Frequency
    {
        private UInt32 mFrequency;

        public UInt32 Hertz
        {
            get
            {
                return mFrequency;
            }
            set
            {
                mFrequency = value;
            }
        }

        public double KiloHertz
        {
            get
            {
                return ((double)mFrequency) / 1000;
            }
            set
            {
                // The cast drops any fraction of a hertz, so setting 1.2345 kHz stores 1234 Hz.
                mFrequency = (UInt32)(value * 1000);
            }
        }

        public double MegaHertz
        {
            get
            {
                return ((double)mFrequency) / 1000000;
            }
            set
            {
                mFrequency = (UInt32)(value * 1000000);
            }
        }

        public double GigaHertz
        {
            get
            {
                // The field tops out at 4294967295 Hz, so this never reads above about 4.29 GHz.
                return ((double)mFrequency) / 1000000000;
            }
            set
            {
                mFrequency = (UInt32)(value * 1000000000);
            }
        }
    }
}
