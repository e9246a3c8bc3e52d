// Stand-in for the maker's trace viewer traceview.exe, which WinCom2 starts on the traces it does
// not show itself: traceview "<file>.bin" 1 (201 for a QAM trace). It shows what it was handed:
// the file, the format argument and the header of the trace record that BrariLin's
// AT2000Trace.ExportToBinFile writes (also on standard output), and exits when its window closes.
using System;
using System.IO;
using System.Text;

namespace TraceView
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            StandIns.TextWindow.Run("traceview", Describe(args), 480);
        }

        // The record: short 0, Id char[9], Comment char[41], nine shorts of time (sec, min, hour,
        // day, month 0-11, year - 1900, ...), shorts tExt, Mode, Attenuation, IFOffset,
        // ReferenceOffset, double CenterFrequency, a 200-byte status union, 501 ushort points.
        private static string Describe(string[] args)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("File: ").Append(args.Length > 0 ? args[0] : "(none)").Append('\n');
            sb.Append("Format: ").Append(args.Length > 1 ? args[1] : "(none)")
              .Append(args.Length > 1 && args[1] == "201" ? " (QAM trace)" : " (trace record)").Append('\n');
            try
            {
                byte[] rec = File.ReadAllBytes(args[0]);
                sb.Append("Size: ").Append(rec.Length).Append(" bytes\n");
                if (rec.Length < 288 + 1002)
                    return sb.Append("No trace in this record.").ToString();
                Func<int, short> s16 = o => BitConverter.ToInt16(rec, o);
                sb.Append("Identifier: ").Append(Encoding.ASCII.GetString(rec, 2, 9).TrimEnd('\0')).Append('\n');
                sb.Append("Comment: ").Append(Encoding.ASCII.GetString(rec, 11, 41).TrimEnd('\0')).Append('\n');
                sb.AppendFormat("Date: {0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}\n",
                    s16(62) + 1900, s16(60) + 1, s16(58), s16(56), s16(54), s16(52));
                sb.AppendFormat("Mode: {0}, attenuator {1} dB, center frequency {2} MHz\n",
                    s16(72), s16(74), BitConverter.ToDouble(rec, 80) / 1e6);
                ushort min = ushort.MaxValue, max = 0;
                for (int i = 0; i < 501; i++)
                {
                    ushort v = BitConverter.ToUInt16(rec, 288 + 2 * i);
                    min = Math.Min(min, v);
                    max = Math.Max(max, v);
                }
                sb.AppendFormat("Points: 501, from {0} to {1}", min, max);
            }
            catch (Exception e)
            {
                sb.Append("Cannot read the file: ").Append(e.Message);
            }
            return sb.ToString();
        }
    }
}
