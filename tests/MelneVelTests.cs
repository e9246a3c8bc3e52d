/*
 * Tests for the trace, export, site code and channel plan code in MelneVel and BrariLin. Each test
 * runs on sample traces that Samples copies into a fresh folder of its own, so the files that
 * exports write beside a trace cannot clash between tests. For the site code test, a handler for
 * the modal TSDImportCodeSelectionDlg is passed to WinCom2Tests.AnswerNext before the call that
 * shows the dialog, and that handler fills the dialog in and clicks its buttons. The channel plan
 * test builds a block stream by hand, saves it through AvChannelPlanFile, and reads it back both
 * as objects and as XML.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using System.Windows.Forms;
using BrariLin;
using MelneVel;
using MelneVel.Av2500TSDExporter;
using MelneVel.ChannelPlan;
using ObroTo.Storage;
using Xunit;

namespace Tests
{
    using AvChannelPlan = MelneVel.ChannelPlan.AvChannelPlan;

    public class MelneVelTests
    {
        // Copies the sample traces (tests/data) to a fresh folder, as exports write beside them.
        static string Samples()
        {
            // A random name under the temp path gives each test its own folder.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // The data folder is looked up beside the test assembly, so the sample files have to
            // be copied to the build output.
            string data = Path.Combine(Path.GetDirectoryName(typeof(MelneVelTests).Assembly.Location), "data");
            // Only files matching TP01.*.xml are copied, such as the TP01.VID.xml and TP01.HUM.xml
            // used below.
            foreach (string f in Directory.GetFiles(data, "TP01.*.xml"))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
            return dir;
        }

        [Fact]
        public void VideoTraceOpensAndExportsToCsv()
        {
            string dir = Samples();
            // Checks the settings class, identifier and mode name as they are read from
            // TP01.VID.xml.
            var trace = new AT2000Trace(Path.Combine(dir, "TP01.VID.xml"));
            Assert.IsType<VIDSettings>(trace.settings);
            Assert.Equal("TP01", trace.Identifier);
            Assert.Equal("VID", trace.ModeName);

            string csv = Path.Combine(dir, "TP01.csv");
            // The export reports success as a bool, and the file is then read back line by line
            // with every field quoted.
            Assert.True(trace.ExportToCSVFile(csv));

            string[] lines = File.ReadAllLines(csv);
            Assert.Equal("\"Operator\",\"Tech\"", lines[0]);
            Assert.Contains("\"Mode\",\"Video\"", lines);
            Assert.Contains("\"Diff. Gain\",\"3\",\"%\"", lines);
            // Because the Position/Min/Max header must sit at index Length - 4, exactly three
            // table rows follow it to the end of the file.
            int table = Array.IndexOf(lines, "\"Position\",\"Min\",\"Max\"");
            Assert.Equal(lines.Length - 4, table);
            // Amplitudes 0..1024 map onto -60..120 IRE.
            Assert.EndsWith(",\"30\",\"120\"", lines[table + 1]);
            // The second row covers -60 to 30 IRE, the lower part of the same scale.
            Assert.EndsWith(",\"-60\",\"30\"", lines[table + 2]);
        }

        [Fact]
        public void TracesOfOneSiteExportToOneTsdFile()
        {
            string dir = Samples();
            // Both traces are from site TP01, so the exporter writes a single TP01.tsd into dir.
            string[] files = { Path.Combine(dir, "TP01.VID.xml"), Path.Combine(dir, "TP01.HUM.xml") };

            // A comma-decimal culture must not change the numbers written.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // The finally block restores the culture even if the export throws, so later tests
                // on this thread keep their culture.
                Assert.True(new AT2500TSDExporter().ExportToTSD(files, dir));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            // The file holds an X header line and then one D line per trace. The HUM line comes
            // before the COLOR line even though the video file was given first, and 55.25 is
            // written with a point.
            string[] lines = File.ReadAllLines(Path.Combine(dir, "TP01.tsd"));
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("\"X\",", lines[0]);
            Assert.Equal("\"D\",\"HUM\",\"TP01\",\"3\",\"55.25\",\"3\"", lines[1]);
            Assert.Equal("\"D\",\"COLOR\",\"TP01\",\"2\",\"55.25\",\"15\",\"3\",\"2\"", lines[2]);
        }

        [Fact]
        public void HumTraceExportsBinaryRecordXFileAndParams()
        {
            string dir = Samples();
            var trace = new AT2000Trace(Path.Combine(dir, "TP01.HUM.xml"));
            Assert.IsType<HUMSettings>(trace.settings);
            string bin = Path.Combine(dir, "t.bin");

            Assert.True(trace.ExportToBinFile(bin));

            byte[] record = File.ReadAllBytes(bin);
            // Header of 88 bytes, a 200-byte status union, then 501 trace words.
            Assert.Equal(88 + 200 + 1002, record.Length);
            // The identifier starts at byte 2, right after the leading short.
            Assert.Equal("TP01", System.Text.Encoding.ASCII.GetString(record, 2, 4));
            // Offset 72 holds the mode short, and the HUM trace writes 8 there.
            Assert.Equal(8, BitConverter.ToInt16(record, 72));
            // Trace words start at byte 288, so offset 288 + 4 is the third point.
            Assert.Equal(300, BitConverter.ToUInt16(record, 288 + 4));
            // Besides t.bin, the export writes xt.bin and t.par beside it, both named from the
            // given path.
            Assert.True(File.Exists(Path.Combine(dir, "xt.bin")));
            byte[] par = File.ReadAllBytes(Path.Combine(dir, "t.par"));
            // The par file is one short followed by fixed-width text fields, and its length is
            // exactly the sum of those widths.
            Assert.Equal(2 + 31 + 31 + 12 + 13 + 21 + 11, par.Length);
            Assert.Equal(101, BitConverter.ToInt16(par, 0));
            // The operator name Tech follows the leading short.
            Assert.Equal("Tech", System.Text.Encoding.ASCII.GetString(par, 2, 4));
        }

        [Fact]
        public void PoPSiteCodeKeepsHeadOrTpnnAndAsksForAnyOther()
        {
            // HEAD and TPnn codes are accepted without a dialog and normalized: head-2 becomes
            // HEAD, and tp12b is upper-cased and cut after the two digits to give TP12.
            string path = Path.Combine(Samples(), "TP01.HUM.xml");
            var trace = new AT2000Trace(path);
            trace.Identifier = "head-2";
            Assert.True(trace.ValidateSiteIdForPoP());
            Assert.Equal("HEAD", trace.Identifier);
            trace.Identifier = "tp12b";
            Assert.True(trace.ValidateSiteIdForPoP());
            Assert.Equal("TP12", trace.Identifier);

            // Any other code is asked for; the answer is saved into the trace.
            string asked = null;
            trace.Identifier = "NODE7";
            // The handler takes the last TextBox among the dialog's controls, records the code it
            // was offered, types TP07 and clicks the accept button.
            WinCom2Tests.AnswerNext<TSDImportCodeSelectionDlg>(dialog =>
            {
                TextBox code = null;
                foreach (System.Windows.Forms.Control c in dialog.Controls)
                    code = c as TextBox ?? code;
                asked = code.Text;
                code.Text = "TP07";
                dialog.AcceptButton.PerformClick();
            });
            // With true, the accepted code is saved into the trace file, as a fresh AT2000Trace
            // read from the same path shows.
            Assert.True(trace.ValidateSiteIdForPoP(true));
            Assert.Equal("NODE7", asked);
            Assert.Equal("TP07", new AT2000Trace(path).Identifier);

            // A code that is not HEAD or TPnn is refused in the dialog: OK does nothing.
            trace.Identifier = "TPx1";
            bool stayed = false;
            // TP1 has only one digit, so OK leaves the dialog visible with no result. Cancel then
            // closes it, ValidateSiteIdForPoP returns false, and the identifier stays TPx1.
            WinCom2Tests.AnswerNext<TSDImportCodeSelectionDlg>(dialog =>
            {
                foreach (System.Windows.Forms.Control c in dialog.Controls)
                    if (c is TextBox) c.Text = "TP1";
                dialog.AcceptButton.PerformClick();
                stayed = dialog.Visible && dialog.DialogResult == DialogResult.None;
                dialog.CancelButton.PerformClick();
            });
            Assert.False(trace.ValidateSiteIdForPoP());
            Assert.True(stayed);
            Assert.Equal("TPx1", trace.Identifier);
        }

        // Appends a channel block of the given type, followed by its description block.
        static AvChannel Channel(BlockStream s, string number, byte type, ushort descSize)
        {
            // The type byte set at offset 30 is the same value used as the block type of the
            // description block appended next. In the test, 5 gives an SChannelDigital and 4 an
            // SChannelOther, as the casts rely on.
            Block b = s.AppendNewBlock(AvChannel.GetBlockType(), 29);
            b.SetByte(30, type);
            // The description block is appended before LoadFromBlock, so it is already in the
            // stream when the channel loads.
            s.AppendNewBlock(type, descSize);
            var ch = new AvChannel();
            ch.LoadFromBlock(b);
            ch.Number = number;
            return ch;
        }

        [Fact]
        public void AcpChannelPlanSavesAndLoadsBack()
        {
            // A channel plan stream: the 159-byte plan header block is appended first, then each
            // channel followed by its description.
            var s = new BlockStream((ushort)FileTypes.ChannelPlanFile, 3, 0);
            var plan = new AvChannelPlan();
            plan.LoadFromBlock(s.AppendNewBlock(AvChannelPlan.GetBlockType(), 159));
            plan.Name = "Plan A";
            plan.Author = "Tech";
            AvChannel analog = Channel(s, "2", 6, 121);
            analog.ChannelDesc.m_CenterFreq = 55250000;
            AvChannel digital = Channel(s, "D10", 5, 16);
            ((AvChannel.SChannelDigital)digital.ChannelDesc).Modulation = AvChannel.SChannelDigital.DigitalModulation.QAM_256;
            AvChannel other = Channel(s, "T7", 4, 23);
            ((AvChannel.SChannelOther)other.ChannelDesc).m_TDM_RepeatRate = 42;
            // Channels and NumberOfChannels are set to agree on three channels.
            plan.Channels = new[] { analog, digital, other };
            plan.NumberOfChannels = 3;
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".acp");
            // CurrentChannelPlanName names the only plan, so it loads back as index 0.
            new AvChannelPlanFile { ChannelPlans = new[] { plan }, CurrentChannelPlanName = "Plan A" }.Save(path);

            var file = new AvChannelPlanFile();
            Assert.True(file.Load(path));

            AvChannelPlan loaded = Assert.Single(file.ChannelPlans);
            Assert.Equal(0, file.CurrentChannelPlanIndex);
            Assert.Equal("Tech", loaded.Author);
            Assert.Equal(new[] { "2", "D10", "T7" }, Array.ConvertAll(loaded.Channels, c => c.Number));
            Assert.Equal(55250000u, loaded.Channels[0].ChannelDesc.m_CenterFreq);
            Assert.Equal(AvChannel.SChannelDigital.DigitalModulation.QAM_256, ((AvChannel.SChannelDigital)loaded.Channels[1].ChannelDesc).Modulation);
            Assert.Equal(42u, ((AvChannel.SChannelOther)loaded.Channels[2].ChannelDesc).m_TDM_RepeatRate);

            // The same layout turns the file into channel plan XML, as the plan editor imports it.
            var definition = new BinaryFileFormatDefinition();
            // The layout definition comes from the assembly manifest, and ConvertBinToXml reads
            // the saved file through a BlockReader that uses it.
            Assert.True(definition.LoadXml(AvChannelPlanFile.GetACPDefFromManifest()));
            using (var bs = new BlockStream(path, true))
            {
                bs.Definition = definition;
                XmlDocument xml = definition.ConvertBinToXml(new BlockReader(bs));
                // channel[2] is the second channel, since XPath counts from one, so this is D10
                // with QAM_256.
                XmlNode channel = xml.SelectSingleNode("/channelplans[@activeplan='Plan A']/channelplan[cpheader/name='Plan A']/channel[2]");
                Assert.Equal("digital", channel.SelectSingleNode("channelheader/type").InnerText);
                Assert.Equal("qam256", channel.SelectSingleNode("digital/modulation").InnerText);
            }
        }
    }
}
