/*
 * Parses and builds the general-message file rename request. Its variable-length data section
 * holds two strings back to back from byte 4: the old name, then the new name. Setting either name
 * rewrites the whole section. The other name is read first, the section is reset to a fixed 6-byte
 * start, and both strings are written again in order.
 */
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
    public class RenameCommandParser : GeneralMessageParser
    {
        private const int MinDataLen = 6;

        public RenameCommandParser(DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        protected override eGeneralMessageTypes GetSubType()
        {
            return SubMessageType;
        }

        /// <summary>
        /// Replaces the data section with the fixed 6-byte starting pattern, which drops both
        /// names.
        /// </summary>
        protected void Reset()
        {
            GetPacket().DataSection = new byte[] { 0, 0, 22, 0, 0, 0 };
        }

        public string OldFileName
        {
            get
            {
                int OldFileIndex = 4;
                return GetString(OldFileIndex, GetPacket().DataLength - OldFileIndex);
            }
            set
            {
                // reset the datasection and start all over again
                string NewFileString = NewFileName;
                Reset();
                // Each name takes its length plus one byte. For old "a.txt" and new "b.txt", the
                // old name fills bytes 4 to 9 and the new name starts at 10.
                SetString(value, 4, value.Length + 1);
                SetString(NewFileString, 4 + value.Length + 1, NewFileString.Length + 1);
            }
        }

        public string NewFileName
        {
            get
            {
                // The offset depends on the old name's length: for "a.txt" it is 4 + 5 + 1 = 10.
                int NewFileIndex = 4 + OldFileName.Length + 1;
                return GetString(NewFileIndex, GetPacket().DataLength - NewFileIndex);
            }
            set
            {
                // The old name is read before Reset, because Reset discards it.
                string OldFileString = OldFileName;
                Reset();
                SetString(OldFileString, 4, OldFileString.Length + 1);
                SetString(value, 4 + OldFileString.Length + 1, value.Length + 1);
            }
        }

        public static int IsCompatible(DrarorenPacket packet)
        {
            if (GeneralMessageParser.IsCompatible(packet, SubMessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(RenameCommandParser));
            else
                return 0;
        }

        public static eGeneralMessageTypes SubMessageType
        {
            get
            {
                return eGeneralMessageTypes.RenameFile;
            }
        }

        public static bool IsFixedLength
        {
            get
            {
                return false;
            }
        }
    }
}
