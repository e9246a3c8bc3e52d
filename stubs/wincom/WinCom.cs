// Stand-in for the maker's older communication program wincom.exe. WinCom2 starts it with no
// argument (Tools > Launch WinCom 2000) or with the settings file it wrote for a device that
// wincom.exe serves (WinCom2Form.SaveWinCom2000Settings). It shows what it was handed: the
// settings file, field by field (also on standard output), and exits when its window closes.
using System;
using System.IO;
using System.Text;

namespace WinCom
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            StandIns.TextWindow.Run("wincom", Describe(args), 420);
        }

        // Strings are characters ended by CR LF; numbers are little-endian uint (ushort for the ids).
        private static string Describe(string[] args)
        {
            if (args.Length == 0)
                return "Started with no settings file.";
            StringBuilder sb = new StringBuilder("Settings file: " + args[0] + "\n");
            try
            {
                using (BinaryReader r = new BinaryReader(File.OpenRead(args[0])))
                {
                    Func<string> line = () =>
                    {
                        StringBuilder s = new StringBuilder();
                        for (char c = r.ReadChar(); c != '\r'; c = r.ReadChar())
                            s.Append(c);
                        r.ReadChar();
                        return s.ToString();
                    };
                    sb.Append("Device: ").Append(line()).Append('\n');
                    sb.Append("Connection type: ").Append(r.ReadUInt32()).Append('\n');
                    sb.Append("Serial port: ").Append((int)r.ReadUInt32()).Append('\n');
                    sb.Append("Address: ").Append(line()).Append('\n');
                    sb.Append("Port: ").Append(r.ReadUInt32()).Append('\n');
                    sb.Append("Baud rate: ").Append(line()).Append('\n');
                    sb.Append("Parity: ").Append(r.ReadUInt32()).Append('\n');
                    sb.Append("Flow control: ").Append(line()).Append('\n');
                    sb.Append("Retries: ").Append(r.ReadUInt32()).Append(", every ").Append(r.ReadUInt32()).Append('\n');
                    sb.Append("Timeout: ").Append(r.ReadUInt32()).Append('\n');
                    sb.Append("Remote id: ").Append(r.ReadUInt16()).Append(", local id: ").Append(r.ReadUInt16());
                }
            }
            catch (Exception e)
            {
                sb.Append("Cannot read the file: ").Append(e.Message);
            }
            return sb.ToString();
        }
    }
}
