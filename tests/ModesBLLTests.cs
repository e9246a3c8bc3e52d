/*
 * Checks the video trace views end to end. Each test builds settings from the sample trace in
 * tests/data, edits them by text substitution and writes them to a temporary file.
 * WindowslessControlFactory then picks and builds the view for a 400 by 300 area. Drawing tests
 * render the layout to a bitmap and probe single pixels at positions traced from the scale
 * geometry. Interaction tests feed mouse events through a hooked host control and read the marker
 * and information panels through TypeDescriptor, as a property grid would. Nothing is shared
 * between tests except the read-only sample directory and the view area.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BrariLin;
using ModesBLL;
using ObroTo;
using QuareLix;
using Xunit;

namespace Tests
{
    public class ModesBLLTests
    {
        /// <summary>
        /// Directory of the test assembly; the sample trace under data and the blank report file
        /// are expected beside it.
        /// </summary>
        static readonly string Bin = Path.GetDirectoryName(typeof(ModesBLLTests).Assembly.Location);

        // The sample video trace (tests/data) with its sub-mode, trace and status entries changed.
        static IBaseSettings Video(string subMode, string trace, string status = "")
        {
            // Sub-mode 0 gives the waveform view and 1 the vectorscope view, as the factory test
            // checks; the sample's own value must read 0 for this replacement to find it.
            string xml = File.ReadAllText(Path.Combine(Bin, "data", "TP01.VID.xml"))
                .Replace("SubModeNbr=\"0\"", "SubModeNbr=\"" + subMode + "\"");
            // Status entries put first are read before the sample's own.
            xml = Regex.Replace(xml, "(<Status [^>]*>)", "$1" + status);
            // Singleline lets the pattern span line breaks inside the sample trace, and the lazy
            // match stops at the first closing tag, so the sample's trace element is replaced
            // whole by the given one.
            xml = Regex.Replace(xml, "<Trace .*?</Trace>", trace, RegexOptions.Singleline);
            // A random name keeps separate calls from sharing a file, and the .VID.xml ending of
            // the sample is kept.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".VID.xml");
            File.WriteAllText(file, xml);
            return new AT2000Trace(file).settings;
        }

        // A waveform whose 501 samples all span 30 to 75 IRE (amplitudes 512 to 768).
        static IBaseSettings Waveform(string status = "")
        {
            string samples = string.Concat(Enumerable.Repeat("<Data><Min>512</Min><Max>768</Max></Data>", 501));
            return Video("0", "<Trace DataSize=\"2\">" + samples + "</Trace>", status);
        }

        // One vectorscope point: amplitude 71.43 (half of full scale) at 45 degrees.
        static IBaseSettings Vectorscope()
        {
            return Video("1", "<Trace DataSize=\"4\"><Data>71.43</Data><Data>45</Data></Trace>");
        }

        /// <summary>
        /// Used both as the view's bounds and as the size of the rendered layout image, so pixel
        /// positions in the image are view positions.
        /// </summary>
        static readonly Rectangle View = new Rectangle(0, 0, 400, 300);

        /// <summary>
        /// Colors are compared as ARGB integers because Color equality also compares names, so a
        /// named and an unnamed color with the same value would not be equal.
        /// </summary>
        static int TraceColor
        {
            get { return RalroroColors.ToRalroroColor(RalroroColors.Trace).ToArgb(); }
        }

        [Fact]
        public void FactoryGivesTheWaveformViewForPlainAndZoomedTracesAndTheVectorscopeView()
        {
            // The status flag inserted for the zoomed trace must not change the view type chosen
            // from the sub-mode.
            using (ITraceDisplayBLL wave = WindowslessControlFactory.CreateBLL(Waveform(), View))
            using (ITraceDisplayBLL zoom = WindowslessControlFactory.CreateBLL(Waveform("<WindowsStartX10Flag>true</WindowsStartX10Flag>"), View))
            using (ITraceDisplayBLL scope = WindowslessControlFactory.CreateBLL(Vectorscope(), View))
            {
                Assert.IsType<VIDWaveFormBLL>(wave);
                Assert.Equal(ModeIdentifiers.VideoWaveForm, wave.Mode);
                Assert.IsType<VIDWaveFormBLL>(zoom);
                Assert.IsType<VIDVectorScopeBLL>(scope);
                Assert.Equal(ModeIdentifiers.VideoVectorScope, scope.Mode);
            }
        }

        [Fact]
        public void WaveformViewDrawsTheTraceBandOnItsIreScale()
        {
            using (var bll = (ModesBaseBLL)WindowslessControlFactory.CreateBLL(Waveform(), View))
            using (var image = (Bitmap)bll.GetLayoutImage(View.Size, false))
            {
                // The trace area is x 30..380, y 16..284 for 120..-60 IRE: 50 IRE is at y 120,
                // 90 IRE at y 61.
                Assert.Equal(TraceColor, image.GetPixel(200, 120).ToArgb());
                // 50 IRE lies inside the 30 to 75 IRE band, so its pixel is filled; 90 IRE is
                // above the band's top and must stay background.
                Assert.NotEqual(TraceColor, image.GetPixel(200, 61).ToArgb());
            }
        }

        [Fact]
        public void VectorscopeViewDrawsThePointAndTheTargetsAroundTheCentre()
        {
            // The yellow probe traced: 0.62 * 115 = 71.3 pixels at 168 degrees gives x = 200 -
            // 69.8 and y = 150 - 14.8, with y growing downwards; pixel (241, 110) is the point's
            // position rounded.
            using (var bll = (ModesBaseBLL)WindowslessControlFactory.CreateBLL(Vectorscope(), View))
            using (var image = (Bitmap)bll.GetLayoutImage(View.Size, false))
            {
                // Scope radius 300 / 2 - 35 = 115 around (200, 150): the point at half scale and
                // 45 degrees is at (240.7, 109.3).
                Assert.Equal(TraceColor, image.GetPixel(241, 110).ToArgb());
                // The yellow target's centre cross at 168 degrees, 62 % of the radius: (130, 135).
                Assert.Equal(Color.Yellow.ToArgb(), image.GetPixel(130, 135).ToArgb());
            }
        }

        [Fact]
        public void DraggingAWaveformMarkerUpdatesTheMarkersPanel()
        {
            // V1 at sample 100 of 500 over 65 us: 13 us, x = 30 + 350 * 13 / 65 = 100.
            var settings = Waveform("<Markers><Marker Type=\"vertical_pos\" ID=\"1\"><Position>100</Position><Present>true</Present></Marker></Markers>");
            // The host passes its mouse input to the view once hooked; its bounds match the view,
            // so event coordinates are view coordinates.
            using (var host = new Control { Bounds = View })
            using (var bll = (ModesBaseBLL)WindowslessControlFactory.CreateBLL(settings, View))
            {
                bll.HookToControl(host);
                // The marker panel object exposes V1Position in microseconds and is read here the
                // way a property grid reads it.
                object markers = ((ITraceDisplayBLL)bll).GetMarkerValueBLL();
                PropertyDescriptor v1 = TypeDescriptor.GetProperties(markers)["V1Position"];
                Assert.Equal(13f, (float)v1.GetValue(markers), 3);

                // A move with no button first points the marker at its line at x 100, the press
                // grabs it, the held move carries it to x 205 and the release drops it;
                // QuareLixTests shows the same hover-then-press order on a bare marker.
                bll.parent_MouseMove(host, new MouseEventArgs(MouseButtons.None, 0, 100, 150, 0));
                bll.parent_MouseDown(host, new MouseEventArgs(MouseButtons.Left, 1, 100, 150, 0));
                bll.parent_MouseMove(host, new MouseEventArgs(MouseButtons.Left, 0, 205, 150, 0));
                bll.parent_MouseUp(host, new MouseEventArgs(MouseButtons.Left, 1, 205, 150, 0));

                // x 205 is 175 of 350 pixels: 32.5 us, to within a pixel.
                Assert.InRange((float)v1.GetValue(markers), 32.4f, 32.7f);
                // The dragged value is written through to the settings' first vertical marker, not
                // kept only in the panel.
                Assert.Equal((float)v1.GetValue(markers), ((MelneVel.VIDSettings)settings).VMarkers[0].Position);
            }
        }

        [Fact]
        public void MarkersPanelTakesATimeAcrossTheWholeTwoLineSpan()
        {
            // A 2H trace spans 0..130 us (and -60..120 IRE): 125 us is in range.
            var settings = Waveform("<SynchronisationType>2H</SynchronisationType>");
            // Only the synchronisation type differs from the plain waveform, whose line spans 65
            // us, so accepting 125 shows that the panel's time range follows the synchronisation
            // type.
            using (var bll = WindowslessControlFactory.CreateBLL(settings, View))
            {
                object markers = bll.GetMarkerValueBLL();
                PropertyDescriptor v1 = TypeDescriptor.GetProperties(markers)["V1Position"];
                // SetValue goes through the panel's property setter, so the read-back checks that
                // 125 was taken as given rather than changed.
                v1.SetValue(markers, 125f);
                Assert.Equal(125f, (float)v1.GetValue(markers));
            }
        }

        [Fact]
        public void InformationPanelShowsTheTraceHeader()
        {
            using (var bll = WindowslessControlFactory.CreateBLL(Waveform(), View))
            using (var panel = new AutomaticPropertyPanel { Size = new Size(300, 400) })
            {
                // The panel builds one control per shown property; the header values come from the
                // sample trace file and are matched exactly against the controls' texts.
                panel.SelectedObject = bll.GetTraceInformationBLL();
                string[] shown = panel.Controls.Cast<Control>().Select(c => c.Text).ToArray();
                Assert.Contains("TP01", shown);
                Assert.Contains("Node 1", shown);
                Assert.Contains("Tech", shown);
                Assert.Contains("Cable Co", shown);
                Assert.Contains("250001", shown);
                Assert.Contains("1.3", shown);
            }
        }

        [Fact]
        public void ReportExportGivesThePanelsValues()
        {
            using (var bll = (ModesBaseBLL)WindowslessControlFactory.CreateBLL(Waveform(), View))
            {
                // The blank report file shipped beside the program.
                Assert.True(bll.LoadReport(Path.Combine(Bin, "VideoWaveform.rpt")));
                string rtf;
                // Disposing the reader also closes the exported stream.
                using (var reader = new StreamReader(((ITraceDisplayBLL)bll).ExportToStream(ExportFormat.RichText)))
                    rtf = reader.ReadToEnd();

                Assert.StartsWith(@"{\rtf1", rtf);
                // Each field is a label, a tab and the panel value between paragraph marks; the
                // channel and gain values come from the sample trace.
                Assert.Contains(@"\par Channel:\tab 2\par", rtf);
                Assert.Contains(@"\par Diff Gain (%) :\tab 3\par", rtf);
                Assert.Contains(@"\par Trace Identifier:\tab TP01\par", rtf);
            }
        }

        [Fact]
        public void CancelledPrintSetupKeepsThePrinterSettings()
        {
            using (var bll = WindowslessControlFactory.CreateBLL(Waveform(), View))
            {
                var seen = new System.Collections.Generic.List<PrinterSettings>();
                // The handler records the printer settings it is given and returns null, as a
                // cancelled dialog would.
                bll.PrintConfigHandler = s => { seen.Add(s); return null; };
                bll.PrintSetup();
                bll.PrintSetup();
                // The second call still receives the same instance, so a null answer leaves the
                // stored settings in place.
                Assert.NotNull(seen[1]);
                Assert.Same(seen[0], seen[1]);
            }
        }
    }
}
