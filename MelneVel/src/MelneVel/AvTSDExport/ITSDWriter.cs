/*
 * Contract for objects that write themselves to a TSDWriterClass pass by pass, giving a test id
 * per pass plus identifier, time, channel name and frequency.
 */
using System;

namespace MelneVel.AvTSDExport
{
    public interface ITSDWriter
    {
        void WriteToTSD(TSDWriterClass wc, byte PassNumber);

        string Identifier
        {
            get;
            set;
        }

        string GetTestId(byte PassNumber);

        DateTime Time
        {
            get;
        }

        string ChannelName
        {
            get;
        }

        double Frequency
        {
            get;
        }
    }
}
