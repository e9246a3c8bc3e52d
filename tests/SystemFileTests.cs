/*
 * Builds a whole system file in memory and checks that it survives a save and load. The tree runs
 * from the top record through a channel plan with one analog, one digital and one other channel,
 * down to a location with a channel test and a system test. Every record gets its data block from
 * one scratch block stream before its fields are set. The file is saved to a temporary path and
 * loaded into a new JalsaFenFile. The assertions then check that each field, the per-type channel
 * indexes and the plan's child blocks come back.
 */
using System.IO;
using ObroTo.Storage;
using SystemFile;
using SystemFile.ChannelPlan;
using Xunit;

namespace Tests
{
    using AvChannelPlan = SystemFile.ChannelPlan.AvChannelPlan;

    public class SystemFileTests
    {
        // Gives a new record a zeroed block of the given payload size in a scratch stream.
        static T New<T>(T data, BlockStream scratch, ushort size) where T : JalsaFenData
        {
            data.DataBlock = scratch.AppendNewBlock((ushort)data.BlockType, size);
            return data;
        }

        static AvChannel Channel(BlockStream s, string number, AvChannel.ChannelType type, JalsaFenData sub)
        {
            // The channel record holds the number, the channel type and the type-specific record
            // passed in as sub.
            AvChannel ch = New(new AvChannel(), s, 58);
            ch.Number = number;
            ch.Type = type;
            ch.Channel = sub;
            return ch;
        }

        [Fact]
        public void SystemFileWithEachChannelTypeAndALocationSavesAndLoadsBack()
        {
            // All records in this test are appended to this one scratch stream.
            BlockStream s = JalsaFenFile.CreateBlockStream();
            JalsaFen system = New(new JalsaFen(), s, 48);
            system.Name = "Headend";
            AvChannelPlan plan = New(new AvChannelPlan(), s, 380);
            plan.Name = "Plan A";
            plan.GUID = "{0F2C}";
            var analog = New(new AvChannelAnalog(), s, 96);
            analog.VideoFrequency = 55250000;
            analog.DOMLine = 17;
            var digital = New(new AvChannelDigital(), s, 18);
            digital.Modulation = AvType.ModulationType.Qam256;
            digital.Polarity = AvChannelDigital.PolarityType.Reverse;
            var other = New(new AvChannelOther(), s, 23);
            other.TDMARepeatRate = 42;
            plan.Channels.Add(Channel(s, "2", AvChannel.ChannelType.Analog, analog));
            plan.Channels.Add(Channel(s, "D10", AvChannel.ChannelType.Digital, digital));
            plan.Channels.Add(Channel(s, "T7", AvChannel.ChannelType.Other, other));
            system.ChannelPlan = plan;
            AvLocation location = New(new AvLocation(), s, 44);
            location.ID = 3;
            location.Name = "Node 3";
            AvChannelTest test = New(new AvChannelTest(), s, 13);
            test.Channel = "D10";
            test.Enable = true;
            location.ChannelTests.Add(test);
            JalsaFenTest systemTest = New(new JalsaFenTest(), s, 17);
            systemTest.MaxValue = 12.5f;
            location.SystemTests.Add(systemTest);
            system.Locations.Add(location);

            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sys");
            // Saving uses one JalsaFenFile holding only the system record and loading uses
            // another, so the two share nothing but the file on disk.
            new JalsaFenFile { System = system }.Save(path);
            var file = new JalsaFenFile();
            file.Load(path);

            JalsaFen loaded = file.System;
            Assert.Equal(FileTypes.JalsaFen5632, file.Type);
            Assert.Equal("Headend", loaded.Name);
            Assert.Equal("Plan A", loaded.ChannelPlan.Name);
            Assert.Equal("{0F2C}", loaded.ChannelPlan.GUID);
            // The per-type index lists hold positions in Channels, in the order the channels were
            // added: analog at 0, digital at 1, other at 2.
            Assert.Equal(new object[] { 0 }, loaded.ChannelPlan.AnalogChannelsIndex.ToArray());
            Assert.Equal(new object[] { 1 }, loaded.ChannelPlan.DigitalChannelsIndex.ToArray());
            Assert.Equal(new object[] { 2 }, loaded.ChannelPlan.OtherChannelsIndex.ToArray());
            var channels = loaded.ChannelPlan.Channels;
            Assert.Equal("D10", ((AvChannel)channels[1]).Number);
            // The fields of the type-specific records are reached through each channel's Channel
            // property.
            Assert.Equal(55250000u, ((AvChannelAnalog)((AvChannel)channels[0]).Channel).VideoFrequency);
            Assert.Equal((ushort)17, ((AvChannelAnalog)((AvChannel)channels[0]).Channel).DOMLine);
            var loadedDigital = (AvChannelDigital)((AvChannel)channels[1]).Channel;
            Assert.Equal(AvType.ModulationType.Qam256, loadedDigital.Modulation);
            Assert.Equal(AvChannelDigital.PolarityType.Reverse, loadedDigital.Polarity);
            Assert.Equal(42u, ((AvChannelOther)((AvChannel)channels[2]).Channel).TDMARepeatRate);
            // The block layout (SystemFile.xml) makes the plan a container of its channel blocks.
            Assert.Equal(3, loaded.ChannelPlan.DataBlock.ChildCount);

            // Assert.Single also checks that the location, channel test and system test lists each
            // hold exactly one entry.
            var loadedLocation = (AvLocation)Assert.Single(loaded.Locations);
            Assert.Equal("Node 3", loadedLocation.Name);
            Assert.Equal((ushort)3, loadedLocation.ID);
            // The channel test refers to its channel by number text, D10, not by position.
            Assert.Equal("D10", ((AvChannelTest)Assert.Single(loadedLocation.ChannelTests)).Channel);
            Assert.Equal(12.5f, ((JalsaFenTest)Assert.Single(loadedLocation.SystemTests)).MaxValue);
        }
    }
}
