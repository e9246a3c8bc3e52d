/*
 * Checks the QuareLix windowless controls and helpers. Layout tests build a tree of controls, let
 * docking assign bounds and render the tree to a bitmap to probe pixels. The marker test drives a
 * root control through its mouse handler interface, the way a host feeds it. Converter, property
 * panel, validation and list view tests each check one component on its own. Tests that change the
 * shared units settings restore them in finally.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObroTo;
using ObroTo.Attributes;
using ObroTo.Math;
using ObroTo.Units;
using QuareLix;
using QuareLix.Validation;
using QuareLix.WindowlessControls;
using QuareLix.WindowlessControls.Markers;
using UnitsConversion;
using Xunit;
using DockStyle = QuareLix.WindowlessControls.DockStyle;

namespace Tests
{
    public class QuareLixTests
    {
        [Fact]
        public void BaseControlDocksChildrenInOrderAndPaintsEach()
        {
            // Docking follows the order in which children are added: each child takes its edge
            // from the space the earlier ones left.
            var surface = new BaseControl();
            surface.BackColor = Color.White;
            surface.Size = new Size(100, 60);
            // The top padding takes 4 pixels off before any child is docked.
            surface.DockPadding.Top = 4;
            var left = new Background { Dock = DockStyle.Left, Size = new Size(30, 0), BackColor = Color.Red };
            var top = new Background { Dock = DockStyle.Top, Size = new Size(0, 20), BackColor = Color.Blue };
            var fill = new Background { Dock = DockStyle.Fill, BackColor = Color.Lime };
            var border = new Border { Dock = DockStyle.Fill, BorderColor = Color.Black, Thickness = 2 };
            surface.ChildControls.Add(left);
            surface.ChildControls.Add(top);
            surface.ChildControls.Add(fill);
            fill.ChildControls.Add(border);

            // Left takes the full padded height, 60 - 4 = 56. Top then spans only the 100 - 30 =
            // 70 pixels to its right. Fill takes the rest below that, 56 - 20 = 36 high.
            Assert.Equal(new Rectangle(0, 4, 30, 56), left.Bounds);
            Assert.Equal(new Rectangle(30, 4, 70, 20), top.Bounds);
            Assert.Equal(new Rectangle(30, 24, 70, 36), fill.Bounds);

            using (var image = (Bitmap)surface.GetImage(100, 60, false))
            {
                // Row 1 lies in the padding, where only the surface's own white background is
                // painted.
                Assert.Equal(Color.White.ToArgb(), image.GetPixel(50, 1).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(10, 30).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(60, 10).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), image.GetPixel(60, 40).ToArgb());
                // The border, a child of the fill frame, is drawn over it at the frame's edge.
                Assert.Equal(Color.Black.ToArgb(), image.GetPixel(30, 40).ToArgb());
            }
        }

        [Fact]
        public void ScaleLabelsLineUpWithTheReferenceGridLines()
        {
            // The root is 200 pixels square; the scale takes 30 pixels on the left and the frame
            // takes the rest.
            var root = new WindowlessControl { Bounds = new Rectangle(0, 0, 200, 200) };
            var scale = new VerticalScaleLabels { Dock = DockStyle.Left, Size = new Size(30, 0), DivisionCount = 4, TopValue = 100, BottomValue = 0 };
            var frame = new WindowlessControl { Dock = DockStyle.Fill };
            // Padding both edges leaves the grid 200 - 32 = 168 pixels high.
            frame.DockPadding.Top = 16;
            frame.DockPadding.Bottom = 16;
            // The grid's 4 divisions match the scale's, so each label value has a grid line.
            var grid = new Grid { Dock = DockStyle.Fill, VerticalDivisions = 4 };
            frame.ChildControls.Add(grid);
            // With the reference grid set, the label positions are expected on the grid lines
            // inside the frame, which start 16 pixels down.
            scale.ReferenceGrid = grid;
            root.ChildControls.Add(scale);
            root.ChildControls.Add(frame);

            // Grid lines every 168 / 4 = 42 pixels from y = 16; "75" is centred on the second one,
            // its right edge on the scale's right edge.
            var label = scale.ChildControls.Cast<WindowlessControl>().OfType<QuareLix.WindowlessControls.Label>().Single(l => l.Text == "75");
            // From 100 at the top to 0 in 4 divisions the step is 25, so 75 sits on the second
            // line at y = 16 + 42 = 58.
            Assert.Equal(30, label.Bounds.Right);
            Assert.Equal(58, label.Bounds.Top + label.Bounds.Height / 2);
        }

        [Fact]
        public void PrintFilterTurnsThemeColoursGrayDownTheTree()
        {
            var root = new WindowlessControl { Bounds = new Rectangle(0, 0, 10, 10) };
            root.ChildControls.Add(new Background { Dock = DockStyle.Fill, BackColor = RalroroColors.MarkerColor });
            // The filter is set on the root after the child was added, and it still applies to the
            // child's painting.
            root.ColorFilter = ColorFilters.Monochrome;

            Color theme = RalroroColors.ToRalroroColor(RalroroColors.MarkerColor);
            // Luminance weighting of the theme color, truncated by the cast; the pixel must match
            // this exact gray.
            int gray = (int)(theme.R * 0.299 + theme.G * 0.587 + theme.B * 0.114);
            using (var image = (Bitmap)root.GetImage(10, 10))
                Assert.Equal(Color.FromArgb(gray, gray, gray).ToArgb(), image.GetPixel(5, 5).ToArgb());
        }

        [Fact]
        public void DraggingAVerticalMarkerMovesItAndReportsTheUnitsPosition()
        {
            // A root element fed with the host's mouse input, as ModesBaseBLL does.
            var root = new WindowlessControl { Bounds = new Rectangle(0, 0, 201, 101) };
            var marker = new VerticalMarker { Dock = DockStyle.Fill };
            root.ChildControls.Add(marker);
            // The units rectangle is 100 units wide and 100 high, mapped onto the marker's bounds.
            marker.Converter = new UnitsPixelConverter { UnitsRectangle = new RectangleF(0, 0, 100, 100) };
            marker.UnitsX = 10; // 2 pixels per unit: x = 20
            int moves = 0;
            marker.MarkerChangedPosition += (s, e) => moves++;
            // The root passes mouse input to its children through this interface; OnMouseDown's
            // result tells whether a child took the press.
            var mouse = (IMouseEventHandler)root;

            // A press away from the line does not grab the marker.
            Assert.False(mouse.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 60, 50, 0)));
            mouse.OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, 70, 50, 0));
            mouse.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 70, 50, 0));
            // Neither the press nor the move and release after it fires a position change.
            Assert.Equal(0, moves);

            // x 21 is one pixel off the line at 20, inside its hit band, so a move with no button
            // sets Pointed.
            mouse.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, 21, 50, 0));
            Assert.True(marker.Pointed);
            Assert.True(mouse.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 21, 50, 0)));
            // Held during the drag although the pointer is far from the line's hit band.
            mouse.OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, 80, 50, 0));
            mouse.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 80, 50, 0));

            // The whole drag fires one position change, and x 80 at 2 pixels per unit is 40 units.
            Assert.Equal(1, moves);
            Assert.Equal(40f, marker.MarkerUnitsPosition.X, 3);
            Assert.Equal(80, marker.MarkerPosition.X);
        }

        [Fact]
        public void PolarConverterMapsAPointWithRotationAndAmplificationAndClampsThem()
        {
            // Radius equals SourceRadius, so source amplitudes map one to one before
            // amplification.
            var scope = new VectorScope { Bounds = new Rectangle(0, 0, 200, 200), Radius = 100 };
            var converter = new PolarCoordinatesConverter();
            converter.PolarSystem = scope;
            converter.SourceRadius = 100;
            converter.Amplification = 2;
            converter.RotationOffset = new Angle(30);

            PointF p = converter.ConvertLocation(new PointF(10, 0));
            // 10 at 0 degrees becomes 20 at 30 degrees around the origin (100, 100), Y upwards,
            // in whole pixels: (117.3, 90).
            Assert.Equal(new PointF(117, 90), p);
            // The converted point is taken back relative to the origin, with Y flipped to point
            // upwards.
            PolarCoordinates back = PolarCoordinates.FromCartesianCoordinates(p.X - scope.OriginX, scope.OriginY - p.Y);
            // Back: taking the rotation and the scaling off gives the source point again.
            Assert.Equal(0f, (back.Angle - converter.RotationOffset).Degrees, 0);
            // Rounding to whole pixels leaves small errors, so both checks compare to zero decimal
            // places.
            Assert.Equal(10f, back.Amplitude * converter.SourceRadius / scope.Radius / converter.Amplification, 0);

            converter.MaximumRotationOffset = new Angle(50);
            converter.RotationOffset = new Angle(-70);
            // The limit works in both directions: -70 is beyond a maximum of 50 and is stored as
            // -50.
            Assert.Equal(-50f, converter.RotationOffset.Degrees);
            converter.MaximumAmplificationRatio = 3;
            converter.MinimumAmplificationRatio = 0.5f;
            converter.Amplification = 5;
            // Amplification is held between the minimum and maximum ratios, so 5 becomes 3.
            Assert.Equal(3f, converter.Amplification);
        }

        [Fact]
        public void PropertyPanelShowsDisplayUnitsAndWritesAnEditBackInStoredUnits()
        {
            var settings = UnitsDisplayGlobalSettings.Instance;
            var reading = new PanelReading { Level = 0.0 };
            var panel = new AutomaticPropertyPanel { Size = new Size(300, 200) };
            try
            {
                settings.TensionUnits = TensionUnits.dBuV;
                // Setting SelectedObject builds the panel's controls, so the units are switched
                // before it.
                panel.SelectedObject = reading;
                TextBox level = null, serial = null;
                foreach (Control c in panel.Controls)
                {
                    // Level holds 0 dBmV, shown as 60 dBuV; the text boxes are found by the values
                    // they show.
                    if (c.Text == "60") level = (TextBox)c;
                    if (c.Text == "A1") serial = (TextBox)c;
                }
                Assert.NotNull(level);
                // Serial has only a getter, so its box is read-only.
                Assert.True(serial.ReadOnly);
                Assert.Contains(panel.Controls.Cast<Control>(), c => c.Text == "Level (dBuV) :");

                level.Text = "70";
                // OnKeyPress is protected, so reflection sends the Enter key that commits the
                // edit.
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(level, new object[] { new KeyPressEventArgs('\r') });
                // 70 dBuV written back in the stored units is 70 - 60 = 10 dBmV.
                Assert.Equal(10.0, reading.Level, 6);
            }
            finally
            {
                settings.TensionUnits = TensionUnits.dBmV;
                panel.Dispose();
            }
        }

        [Fact]
        public void ValidationRejectsAnOutOfRangeValueWithItsMessage()
        {
            using (var form = new Form())
            {
                var box = new TextBox { Text = "150" };
                var message = new System.Windows.Forms.Label();
                form.Controls.Add(box);
                var validation = new AvValidation(form);
                validation.SetErrorTextControl(message);

                // Limits given high to low are swapped.
                Assert.False(validation.ValidateDecimalRange(box, 100, 0));
                Assert.Equal("The value must be between 0 and 100.", message.Text);

                // ResetError clears the earlier failure before the box is checked again.
                validation.ResetError(box);
                box.Text = "42";
                Assert.True(validation.ValidateDecimalRange(box, 0, 100));
                // A passing check leaves the message text empty.
                Assert.Equal("", message.Text);
            }
        }

        public class PanelReading
        {
            [Units(DefaultUnits.dBmV)]
            public double Level { get; set; }

            public string Serial
            {
                get { return "A1"; }
            }
        }

        /// <summary>
        /// Change handler whose answer the test switches through Allow.
        /// </summary>
        class Veto : IAllowChanges
        {
            public bool Allow;
            public bool AllowSelectionChange(AvListView listView) { return Allow; }
        }

        [Fact]
        public void ListViewDropsClicksOnItsInnerWindowsWhileChangesAreRefused()
        {
            using (var list = new AvListView())
            {
                var veto = new Veto();
                var inner = new Control();
                list.Controls.Add(inner);
                list.SetChangeHandler(veto);
                // Creating the control gives the list and its child window handles before messages
                // are addressed to them.
                list.CreateControl();
                // The same message is built twice, once for the inner window and once for the list
                // itself, so only the target differs.
                Message click = Message.Create(inner.Handle, 0x0201, IntPtr.Zero, IntPtr.Zero);
                Message own = Message.Create(list.Handle, 0x0201, IntPtr.Zero, IntPtr.Zero);

                // A true result filters the message out; while changes are refused, only the
                // message for the inner window is dropped.
                Assert.True(list.PreFilterMessage(ref click));
                Assert.False(list.PreFilterMessage(ref own));
                veto.Allow = true;
                // Once the handler allows changes, the inner window's message passes again.
                Assert.False(list.PreFilterMessage(ref click));
            }
        }
    }
}
