/*
 * Paints an array of high-low samples as filled bars, using the converter to map each sample's X,
 * Max and Min into pixels within the client rectangle. Assigning a different array updates the
 * region, raises DataChanged and repaints.
 */
using System;
using ObroTo.DataStructures;
using ObroTo;
using UnitsConversion;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace QuareLix.WindowlessControls.Trace
{
	public class HighLowTrace : BaseTrace
	{
		private HiLoPoint[]					mData = null;
		private UnitsPixelConverter			mConverter = null;

		public event EventHandler			DataChanged;

		public HighLowTrace()
		{
		}

        public HiLoPoint[] Data
        {
            get { return mData; }
            set
            {
                // The comparison is by reference, so editing the current array in place does not
                // trigger an update.
                if (Data != value) {
                    mData = value;

                    UpdateRegion();

                    OnDataChanged(EventArgs.Empty);
                    this.Refresh();
                }
            }
        }


		public UnitsPixelConverter Converter
		{
			get	{ return mConverter; }
			set	{ mConverter = value; }
		}

		
		protected virtual void OnDataChanged(EventArgs e)
		{
			if(DataChanged != null)
				DataChanged(this, e);
		}


		
		protected override void OnPaint(WLCPaintEventArgs e)
		{
			if (mData != null) 
			{
				using (Brush traceColorBrush = new SolidBrush(base.GetDrawingColor(CurrentTraceColor ,false)))
				{
					int maxSamples = mData.Length;
					UnitsPixelConverter converter = Converter;
					Point tmpLocation = new Point(ClientRectangle.Left, 0);
	
					Size tmpSize = new Size();

					Rectangle drawingRectangle = new Rectangle(tmpLocation.X, tmpLocation.Y , tmpSize.Width, tmpSize.Height);


					// Each bar spans from one sample's X to the next, so the last sample only sets
					// the right edge of the bar before it, and fewer than two samples draw
					// nothing.
					for (int i=0; i<maxSamples-1; i++)
					{
						tmpLocation.X = drawingRectangle.Location.X + drawingRectangle.Width;			//To force the painting of a continuous line between two consecutive coordinates

						// Without a converter the size stays empty, so nothing visible is filled.
						if (converter != null)
						{
							tmpLocation.X = (int)converter.FromXUnits(mData[i].X, ClientRectangle);
							tmpLocation.Y = (int)converter.FromYUnits(mData[i].Max, ClientRectangle);

							float delta = converter.FromYUnits(mData[i].Min, ClientRectangle);

							// Height is the Min pixel minus the Max pixel. For Max at 20, Min at
							// 70, X at 40 and the next X at 55, the bar is 15 wide and 50 tall at
							// (40, 20).
							tmpSize.Height = (int)(delta - tmpLocation.Y);
							tmpSize.Width = (int)(converter.FromXUnits(mData[i+1].X, ClientRectangle) - tmpLocation.X);
						}

						drawingRectangle.Location = tmpLocation;
						drawingRectangle.Size = tmpSize;

						e.Graphics.FillRectangle (traceColorBrush, ClientToDrawing(e.DrawingOrigin, drawingRectangle));
					}
				}
			}

			base.OnPaint(e);
		}
	}
}
