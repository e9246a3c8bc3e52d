using System;
using TaldeTro.RenvaVex;
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.MonitoringCommandParsers
{
    /// <summary>
    /// Summary description for GetSerialMessageParser.
    /// </summary>
    public class GetSerialMessageParser : MonitoringMessageParser
    {
        public GetSerialMessageParser(DrarorenPacket Packet) : base(Packet)
        {
        }

        #region DrarorenMessageParser abstract members
        protected override eMonitoringSubTypes GetSubType()
        {
            return eMonitoringSubTypes.GetSerials;
        }

        protected override int GetMinimumDataLen()
        {
            return 14;
        }
        #endregion

        /// <summary>
        /// Get/Set the "Test Plan Index" which is the index into the 
        /// AT2000's pool of test plans for the currently executing test plan.
        /// </summary>
        public uint TestPlanIndex
        {
            get
            {
                uint retval;
                // Four bytes at offset 2 hold the index.
                retval = GetUint32(2);
                return retval;
            }
            set
            {
                SetUint32(value, 2);
            }
        }

        /// <summary>
        /// Get/Set the "Test Plan Version" number for the currently executing
        /// test plan.
        /// </summary>
        public uint TestPlanVersion
        {
            get
            {
                uint retval;
                // Four bytes at offset 6 hold the version.
                retval = GetUint32(6);
                return retval;
            }
            set
            {
                SetUint32(value, 6);
            }
        }

        /// <summary>
        /// The the "System Serial Number" of the AT2000.
        /// </summary>
        public uint SystemSerial
        {
            get
            {
                uint retval;

                // Four bytes at offset 10 end at the 14-byte minimum.
                retval = GetUint32(10);

                return retval;
            }
            set
            {
                SetUint32(value, 10);
            }
        }
    }
}
