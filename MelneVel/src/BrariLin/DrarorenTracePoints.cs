/*
 * Holds a 500-point trace as raw ushort steps, converting them to and from dBmV over a 70 dB
 * window that ends at a reference level, to and from a 1000-byte buffer, and mapping point indexes
 * to frequencies across a span.
 */
using System;

namespace BrariLin
{
    public class DrarorenTracePoints
    {
        private ushort[] Points = new ushort[500];
        public DrarorenTracePoints()
        {
        }

        public ushort this[int index]
        {
            get
            {
                return Points[index];
            }
            set
            {
                Points[index] = value;
            }
        }
        public double GetdBmV(int Index, int ReferenceLevel)
        {
            const double Range = 70;
            double offset = ReferenceLevel - Range;
            // Each of 1024 steps adds 70/1024 dB above the window floor: reference 40 and point
            // 512 give 35 - 30 = 5 dBmV.
            double val = Points[Index] * Range / 1024 + offset;
            return val;


        }
        public void SetdBmV(int Index, double dBmV, int ReferenceLevel)
        {
            const double Range = 70;
            double offset = ReferenceLevel - Range;
            // The cast drops the fraction, so a set followed by a get can come back up to one step
            // low.
            ushort val = (ushort)((dBmV - offset) * 1024 / Range);
            Points[Index] = val;


        }
        public double[] GetdBmVArray(int ReferenceLevel)
        {
            const double Range = 70;
            double offset = ReferenceLevel - Range;
            double dBPerStep = Range / 1024;
            double[] TraceValues = new double[500];
            for (int i = 0; i < 500; i++)
            {
                TraceValues[i] = Points[i] * dBPerStep + offset;
            }

            return TraceValues;


        }

        public byte[] ToByteArray()
        {
            byte[] buffer = new byte[1000];
            // Copies the array's memory layout, two bytes per point, in machine byte order.
            Buffer.BlockCopy(Points, 0, buffer, 0, 1000);

            return buffer;
        }

        public void FromByteArray(byte[] Bytes)
        {
            Buffer.BlockCopy(Bytes, 0, Points, 0, 1000);

        }
        public static double GetFrequencyOfPoint(int index, double CenterFrequency, double Span)
        {
            double Frequency = 0;
            double Start = CenterFrequency - Span / 2;
            // Points are span/500 apart from the left edge: center 100 with span 50 puts index 250
            // at 100.
            Frequency = (Start + index * Span / 500);

            return Frequency;
        }
    }
}
