/*
 * Adds a 500-sample trace and its format to the AT2000 monitoring alarm. The trace is read from a
 * third block, reached through two ComplementaryBlock links from the alarm block. When that block
 * is present, Alarm.FromBlock picks this class over AT2X00MonitoringAlarm, since it passes the
 * same checks and sits one derivation level deeper.
 */
using System;
using System.IO;
using ObroTo.Storage;
using DeviceInfo.Monitoring;


namespace DeviceInfo.AT2000.Monitoring
{
    public class IngressAlarm : AT2X00MonitoringAlarm
    {
        private     short[]          mAlarmTrace        = null;
        private     TraceFormats     mTraceFormat       = TraceFormats.Amplitude;

        public enum TraceFormats: byte
        {
            Amplitude,
            TenthdBmV
        }

        public IngressAlarm() : base()
        {}

        public short[] AlarmTrace
        {
            get
            {   return this.mAlarmTrace;}
            set
            {
                this.mAlarmTrace = value;
            }
        }
        /// <summary>
        /// Read-only; stays Amplitude unless ReadFromBlock loads another format.
        /// </summary>
        public TraceFormats TraceFormat
        {
            get
            {   return this.mTraceFormat;}
        }

        /// <summary>
        /// Follows the alarm block to the AT2000 payload block and then to the trace block; returns
        /// null if either link is missing.
        /// </summary>
        protected static Block GetIngressBlock(Block AlarmBlock)
        {
            Block  ingressBlock = null;

            Block  compBlock = AlarmBlock.ComplementaryBlock;
            if(compBlock != null)
            {
              ingressBlock = compBlock.ComplementaryBlock;
            }
            return ingressBlock;
        }
        #region Serialization
		#region Custom Serialization
        internal static new bool IsBlockCompatible(Block sourceBlock)
        {
            bool compatible = false;
    
            // The base checks run first, so the trace block is only looked at when the AT2000
            // payload link is valid.
            if(AT2X00MonitoringAlarm.IsBlockCompatible(sourceBlock))
            {
                Block   ingBlock = GetIngressBlock(sourceBlock);
                

                if( ingBlock != null &&
                    ingBlock.Type == (UInt16)AT2000AlarmBlockTypes.AT2000AlarmPayloadIngressTrace)
                {
                    compatible = true;
                }
            }
            return compatible;
        }
        
        protected override void ReadFromBlock(Block sourceBlock)
        {
            
            if(IsBlockCompatible(sourceBlock))
            {
                base.ReadFromBlock(sourceBlock);

                Block   ingBlock = GetIngressBlock(sourceBlock);

                if(ingBlock != null)
                {
                    this.mTraceFormat = (IngressAlarm.TraceFormats)ingBlock.GetByte(4);
                    // 1000 bytes from offset 5 fill 500 shorts. Buffer.BlockCopy copies raw bytes,
                    // so each sample is taken in the host's byte order.
                    byte[] bytes = ingBlock.Read(5, 1000);
                    mAlarmTrace = new short[500];
                    Buffer.BlockCopy(bytes, 0, this.AlarmTrace, 0, 1000);
                }
            }
        }
 
        public override void WriteToStream(Stream stream)
        {
            base.WriteToStream(stream);

            DrarorenFileWriter writer = new DrarorenFileWriter(stream);
            writer.WriteBlockHeader((UInt16)AT2000AlarmDataBlockTypes.AT2000AlarmBlockIngressTrace,
                                    (UInt16)AT2000AlarmDataBlockPayloadSize.AT2000AlarmTracePayload);

            // Precondition: AlarmTrace must hold at least 500 samples, or the BlockCopy below
            // throws; only the first 500 are written.
            writer.WriteByte((byte)this.TraceFormat);

            byte[] bytes = new byte[1000];            
            Buffer.BlockCopy(AlarmTrace, 0, bytes, 0, 1000);

            writer.WriteBytes(bytes);
        }
		#endregion
		#endregion
	}
}
