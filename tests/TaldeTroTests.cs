/*
 * Checks that packets built through the command parsers turn into byte frames and parse back out
 * of a MultipleBuffer, even when frames arrive split, byte by byte, after garbage, or behind a
 * corrupted frame. Receive feeds bytes into the buffer the way one socket read would. RoundTrip
 * serialises a packet, parses it back and checks that the buffer is drained. InitDownload builds
 * the sample file-transfer packet most tests use. Other tests cover sub-type encoding, QAM parser
 * selection and how a delete command fills up with paths.
 */
using System;
using System.Linq;
using TaldeTro.AvChannelManager;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;
using TaldeTro.RenvaVex.GeneralCommandParsers;
using TaldeTro.RenvaVex.GeneralCommandParsers.FileTransfer;
using TaldeTro.RenvaVex.QamMessageParsers;
using Xunit;

namespace Tests
{
    public class TaldeTroTests
    {
        /// <summary>
        /// Mimics one socket read: BeginReceive hands out a channel array and EndReceive(count)
        /// tells the buffer how many of its bytes are valid, so the two calls must stay paired and
        /// in this order.
        /// </summary>
        static void Receive(MultipleBuffer buffer, byte[] bytes, int offset, int count)
        {
            byte[] channel;
            buffer.BeginReceive(out channel);
            Buffer.BlockCopy(bytes, offset, channel, 0, count);
            buffer.EndReceive(count);
        }

        static DrarorenPacket RoundTrip(DrarorenPacket packet)
        {
            var buffer = new MultipleBuffer();
            byte[] frame = packet.GetMessageBuffer();
            Receive(buffer, frame, 0, frame.Length);
            var parsed = (DrarorenPacket)DrarorenPacket.ParseNextPacket(buffer);
            // Zero bytes left proves the parser consumed exactly one frame, no more and no less.
            Assert.Equal(0, buffer.GetNumberOfBytesInBuffers());
            return parsed;
        }

        static DrarorenPacket InitDownload(string fileName, byte sequence)
        {
            var packet = new DrarorenPacket();
            var init = new InitFileTransferCommandParser(packet);
            // The ids 10 and 1 given here are read back as SourceId and DestinationId in the first
            // test.
            init.PrepareForSending(10, 1);
            init.BlockSize = 4000;
            init.FileName = fileName;
            packet.NewSequence = sequence;
            return packet;
        }

        [Fact]
        public void FrameParsesBackWithItsHeaderAndData()
        {
            DrarorenPacket packet = InitDownload("traces/1.VID.xml", 7);

            DrarorenPacket parsed = RoundTrip(packet);

            Assert.Equal(DrarorenPacket.PacketType.eGeneralCommand, parsed.Type);
            Assert.Equal((byte)eGeneralMessageTypes.InitFileTransfer, parsed.SubType);
            Assert.Equal((ushort)10, parsed.SourceId);
            Assert.Equal((ushort)1, parsed.DestinationId);
            Assert.Equal((byte)7, parsed.NewSequence);
            Assert.True(parsed.IsNewMessageFormat);
            Assert.Equal(packet.DataSection, parsed.DataSection);
            Assert.Equal("traces/1.VID.xml", new InitFileTransferCommandParser(parsed).FileName);
        }

        [Fact]
        public void FrameSplitOverReceivesAfterGarbageIsParsedOnceWhole()
        {
            byte[] frame = InitDownload("a.xml", 1).GetMessageBuffer();
            byte[] garbage = { 0x00, 0x55, 0xAA, 0x7F, 0xAA };
            byte[] stream = garbage.Concat(frame).ToArray();
            var buffer = new MultipleBuffer();

            // The stream arrives in three reads: the garbage plus the first 5 frame bytes, then
            // bytes up to stream.Length - 3 (5 + frame.Length - 8 = frame.Length - 3), then the
            // last 3 bytes. Until the last read the frame is incomplete and ParseNextPacket must
            // return null without losing what it holds.
            Receive(buffer, stream, 0, garbage.Length + 5);
            Assert.Null(DrarorenPacket.ParseNextPacket(buffer));
            Receive(buffer, stream, garbage.Length + 5, frame.Length - 8);
            Assert.Null(DrarorenPacket.ParseNextPacket(buffer));
            Receive(buffer, stream, stream.Length - 3, 3);

            var parsed = (DrarorenPacket)DrarorenPacket.ParseNextPacket(buffer);
            Assert.Equal("a.xml", new InitFileTransferCommandParser(parsed).FileName);
            // Once the whole frame has been taken, nothing is left to parse and the buffer is
            // empty.
            Assert.Null(DrarorenPacket.ParseNextPacket(buffer));
            Assert.Equal(0, buffer.GetNumberOfBytesInBuffers());
        }

        [Fact]
        public void FrameReceivedAByteAtATimeIsParsed()
        {
            byte[] frame = InitDownload("a.xml", 1).GetMessageBuffer();
            var buffer = new MultipleBuffer();
            DrarorenPacket parsed = null;

            // The loop stops at the first non-null result, so the byte that completes the frame is
            // the last one fed.
            for (int i = 0; i < frame.Length && parsed == null; i++)
            {
                Receive(buffer, frame, i, 1);
                parsed = (DrarorenPacket)DrarorenPacket.ParseNextPacket(buffer);
            }

            Assert.Equal("a.xml", new InitFileTransferCommandParser(parsed).FileName);
        }

        [Fact]
        public void FrameWithABadCheckIsDroppedAndTheNextOneParsed()
        {
            byte[] bad = InitDownload("bad.xml", 1).GetMessageBuffer();
            // Flips one bit six bytes before the end of the first frame. The parser is expected to
            // drop that frame and return the second one, which has sequence 2.
            bad[bad.Length - 6] ^= 0x20;
            byte[] good = InitDownload("good.xml", 2).GetMessageBuffer();
            var buffer = new MultipleBuffer();
            Receive(buffer, bad, 0, bad.Length);
            Receive(buffer, good, 0, good.Length);

            var parsed = (DrarorenPacket)DrarorenPacket.ParseNextPacket(buffer);

            Assert.Equal((byte)2, parsed.NewSequence);
            Assert.Null(DrarorenPacket.ParseNextPacket(buffer));
        }

        [Fact]
        public void GeneralMessageParserWritesAndReadsTheSubType()
        {
            var packet = new DrarorenPacket();
            var ping = new GeneralMessageParser(packet);
            ping.SubType = eGeneralMessageTypes.Ping;

            Assert.Equal(DrarorenPacket.PacketType.eGeneralCommand, packet.Type);
            // Setting SubType to Ping writes 3 into the third byte of the data section, and
            // packet.SubType reads it back.
            Assert.Equal(new byte[] { 0, 0, 3, 0 }, packet.DataSection);
            Assert.Equal((byte)3, packet.SubType);
            Assert.Equal(eGeneralMessageTypes.Ping, GeneralMessageParser.GetSubType(RoundTrip(packet)));
            // The rename parser's constructor rejects a packet whose sub-type is Ping.
            Assert.Throws<Exception>(() => new RenameCommandParser(packet));
            // A fresh packet with no data section reports None.
            Assert.Equal(eGeneralMessageTypes.None, GeneralMessageParser.GetSubType(new DrarorenPacket()));
        }

        [Fact]
        public void QamStatisticsPacketGetsTheStatisticsParserAndNoOtherTraceDoes()
        {
            var statistics = new DrarorenPacket();
            new QAMStatisticMessageParser(statistics).ElapsedTime = 12;
            var equalizer = new DrarorenPacket();
            // Built only for its effect on the packet; the equalizer packet must not be taken for
            // statistics.
            new QAMEqualizerMessageParser(equalizer);

            DrarorenMessageParser[] parsers = DrarorenMessageParser.GetRightParserImplementation(statistics);
            Assert.Equal(12u, Assert.IsType<QAMStatisticMessageParser>(Assert.Single(parsers)).ElapsedTime);
            Assert.Equal(0, QAMStatisticMessageParser.IsCompatible(equalizer));
        }

        [Fact]
        public void DeleteCommandTakesPathsUntilFullAndGivesThemBack()
        {
            // Each path is 7 + 93 = 100 characters long, so the packet fills after a fixed number
            // of them.
            string[] paths = Enumerable.Range(0, 10).Select(i => "traces/" + new string((char)('a' + i), 93)).ToArray();
            var packet = new DrarorenPacket();
            var delete = new DeleteCommandParser(packet);

            for (int i = 0; i < 9; i++)
                Assert.True(delete.AddFile(paths[i], false));
            // The tenth path no longer fits, so AddFile returns false, and the round trip gives
            // back the first nine in order.
            Assert.False(delete.AddFile(paths[9], true));
            delete.PrepareForSending(10, 1);
            var read = new DeleteCommandParser(RoundTrip(packet));

            Assert.Equal(paths.Take(9), read.Files);
            // Byte 4 stays 0 because the only call passing true was rejected. On an empty packet
            // the same call succeeds and sets it to 1.
            Assert.Equal(0, read.GetPacket().DataSection[4]);
            var last = new DeleteCommandParser(new DrarorenPacket());
            Assert.True(last.AddFile(paths[9], true));
            Assert.Equal(1, last.GetPacket().DataSection[4]);
        }
    }
}
