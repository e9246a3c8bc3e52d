/*
 * Checks three device-data routines. It packs a trace into ten-bit samples and unpacks it again.
 * It writes a monitoring alarm to a block store, reads the first block back through the generic
 * Alarm factory, and compares the fields. It also checks the text of monitoring status values.
 */
using System;
using System.IO;
using DeviceInfo.AT2000;
using DeviceInfo.AT2000.Monitoring;
using DeviceInfo.Monitoring;
using ObroTo.Storage;
using Xunit;

namespace Tests
{
    public class DeviceInfoTests
    {
        [Fact]
        public void TraceAlignmentPacksAndUnpacks500TenBitSamples()
        {
            short[] trace = new short[500];
            // Every value (i × 37) mod 1024 lies in 0..1023, so it fits in ten bits.
            for (int i = 0; i < trace.Length; i++)
                trace[i] = (short)((i * 37) % 1024);
            // 1023 sets all ten bits of the first sample, so the packed bytes show where those
            // bits land.
            trace[0] = 1023;

            byte[] packed = TraceAlignment.AlignTrace(trace);

            // 500 samples × 10 bits = 5000 bits = 625 bytes, with no padding.
            Assert.Equal(625, packed.Length);
            Assert.Equal(0xFF, packed[0]);
            // The first sample's top eight bits fill byte 0 and its last two bits fill the top two
            // bits of byte 1, so the packing runs most significant bit first.
            Assert.Equal(0xC0, packed[1] & 0xC0);
            Assert.Equal(trace, TraceAlignment.UnAlignTrace(packed));
        }

        [Fact]
        public void MonitoringAlarmBlocksWrittenByTheAlarmReadBackAsTheSameAlarm()
        {
            var alarm = new AT2X00MonitoringAlarm
            {
                AlarmTime = new DateTime(2021, 3, 4, 5, 6, 7),
                AlarmLevel = AlarmLevels.Major,
                MonitoringType = MonitoringTypes.Digital,
                CalibrationStatus = true,
                StepNumber = 12,
                ExternalTemperature = -5,
            };
            var written = new MemoryStream();
            alarm.WriteToStream(written);
            // The alarm's bytes are appended as the data of a new block store, which is then read
            // from its first block.
            var store = new BlockStream((ushort)FileTypes.AlarmStoreFile, 1);
            store.AppendData(written);

            Alarm read = Alarm.FromBlock(new BlockReader(store).GetFirstBlock());

            // The factory must build the monitoring alarm subclass, not a plain Alarm.
            var back = Assert.IsType<AT2X00MonitoringAlarm>(read);
            Assert.Equal((uint)AlarmSources.DeviceMonitoring, back.SourceType);
            Assert.Equal(alarm.AlarmTime, back.AlarmTime);
            Assert.Equal(AlarmLevels.Major, back.AlarmLevel);
            // A Digital monitoring type reads back as the QAM_Monitoring device mode.
            Assert.Equal(eAT2000Modes.QAM_Monitoring, back.DeviceMonitoringMode);
            Assert.True(back.CalibrationStatus);
            Assert.Equal((ushort)12, back.StepNumber);
            Assert.Equal((short)-5, back.ExternalTemperature);
        }

        [Fact]
        public void MonitoringStatusTextNamesTheError()
        {
            Assert.Equal("Error: DiskFullError", new AT2000MonitoringStatus(MonitoringErrors.DiskFullError).ToString());
            Assert.Equal("Running", new AT2000MonitoringStatus(MonitoringStates.Running).ToString());
        }
    }
}
