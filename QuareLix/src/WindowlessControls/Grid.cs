/*
 * Windowless control that draws grid lines over its area and remembers where it drew them, so
 * InRegion can tell whether a point lies on a line. VerticalDivisions sets how many bands the
 * height is split into, giving horizontal lines, and HorizontalDivisions does the same across the
 * width. The Draw flags add the outer edges. Each layout property repaints on change, and every
 * paint rebuilds the coordinate lists that InRegion reads.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using ObroTo;

namespace QuareLix.WindowlessControls
{
	public class Grid : WindowlessControl, IGridRegion
	{
		private byte							mVerticalDivisions;
		private byte							mHorizontalDivisions;

		private bool							mDrawTop = false;
		private bool							mDrawBottom = false;
		private bool							mDrawLeft = false;
		private bool							mDrawRight = false;

		private int								mLineTickness;

		private System.Collections.ArrayList	mArrayListX = new ArrayList();
		private System.Collections.ArrayList	mArrayListY = new ArrayList();

		private DashStyle						mLineStyle = DashStyle.Solid;

		public Grid() : base()
		{
			ForeColor = RalroroColors.GridLine;
		}

		[System.ComponentModel.DefaultValue(7)]
		public virtual byte VerticalDivisions
		{
			get { return mVerticalDivisions; }
			set 
			{ 
				if(value != VerticalDivisions)
				{
					mVerticalDivisions = value;

					OnGridPropertyChanged(EventArgs.Empty);
				}
			}
		}

		[System.ComponentModel.DefaultValue(10)]
		public virtual byte HorizontalDivisions
		{
			get { return mHorizontalDivisions; }
			set 
			{ 
				if(value != HorizontalDivisions)
				{
					mHorizontalDivisions = value;

					OnGridPropertyChanged(EventArgs.Empty);
				}
			}
		}


		public bool DrawTop
		{
			get { return mDrawTop; }
			set 
			{
				if(value != DrawTop)
				{
					mDrawTop = value;

					OnGridPropertyChanged(EventArgs.Empty);
				}
			}
		}

		public bool DrawLeft
		{
			get { return mDrawLeft; }
			set 
			{
				if(value != DrawLeft)
				{
					mDrawLeft = value;

					OnGridPropertyChanged(EventArgs.Empty);
				}
			}
		}

		public bool DrawRight
		{
			get { return mDrawRight; }
			set 
			{
				if(value != DrawRight)
				{
					mDrawRight = value;

					OnGridPropertyChanged(EventArgs.Empty);
				}
			}
		}

		public bool DrawTopBottomLeftRight
		{
			// True only when all four edges are drawn.
			get { return mDrawRight && mDrawLeft && mDrawBottom && mDrawTop; }
			set 
			{
				// Unlike the single-edge setters, this one repaints even when nothing changed.
				mDrawRight = mDrawLeft = mDrawBottom = mDrawTop = value;

				OnGridPropertyChanged(EventArgs.Empty);
			}
		}


		public bool DrawBottom
		{
			get { return mDrawBottom; }
			set 
			{
				if(value != DrawBottom)
				{
					mDrawBottom = value;

					OnGridPropertyChanged(EventArgs.Empty);
				}
			}
		}


		/// <summary>
		/// Setting LineType does not repaint; a new dash style shows on the next paint.
		/// </summary>
		public DashStyle LineType
		{
			get	{ return mLineStyle;}
			set	{ mLineStyle = value;}
		}

		public int LineThickness
		{
			get { return mLineTickness; }
			set
			{
				if (value != LineThickness)
				{
					mLineTickness = value;

					OnGridPropertyChanged(EventArgs.Empty);
				}
			}
		}

		protected virtual void OnGridPropertyChanged(EventArgs e)
		{
			this.Refresh();
		}

		protected override void OnPaint(WLCPaintEventArgs e)
		{
			using (Pen gridPen = new Pen(base.GetDrawingColor(this.ForeColor, false), LineThickness))
			{
				gridPen.DashStyle = mLineStyle;

				try
				{
					int drawingCoord;
			
					// The lists hold drawing coordinates and start with the two extents: left then
					// right for X, top then bottom for Y. Every line uses these as its end points.
					mArrayListX.Clear();
					mArrayListY.Clear();

					mArrayListX.Add(ClientToDrawingX(e.DrawingOrigin, 0));
					mArrayListX.Add(ClientToDrawingX(e.DrawingOrigin, Width));
					mArrayListY.Add(ClientToDrawingY(e.DrawingOrigin, 0));
					mArrayListY.Add(ClientToDrawingY(e.DrawingOrigin, Height));


					// Index 0 falls on the top edge, so it is skipped unless DrawTop is set. With
					// Height 100, four divisions and no top edge, lines go at client y 25, 50 and
					// 75. With zero divisions the loop never runs, so nothing is divided by zero.
					byte startPos = (byte)(DrawTop ? 0 : 1);
					for(byte yvalue = startPos; yvalue < mVerticalDivisions; yvalue++)
					{
						drawingCoord = ClientToDrawingY(e.DrawingOrigin, (int)((float)(this.Height) * yvalue / (float)mVerticalDivisions));
						e.Graphics.DrawLine (gridPen, (int)mArrayListX[0] , drawingCoord, (int)mArrayListX[1], drawingCoord);
					
						mArrayListY.Add(drawingCoord);
					}
					if (DrawBottom)
					{
						// Height - 1 is used because Height itself lies one pixel past the last
						// visible row.
						drawingCoord = ClientToDrawingY(e.DrawingOrigin, this.Height - 1);
						e.Graphics.DrawLine (gridPen, (int)mArrayListX[0] , drawingCoord, (int)mArrayListX[1], drawingCoord);	
						mArrayListY.Add(drawingCoord);
					}

					startPos = (byte)(DrawLeft ? 0 : 1);
					for(byte xvalue = startPos; xvalue < mHorizontalDivisions; xvalue++)
					{
						drawingCoord = ClientToDrawingX(e.DrawingOrigin, (int)((float)(this.Width) * xvalue / (float)mHorizontalDivisions));
						e.Graphics.DrawLine (gridPen, drawingCoord, (int)mArrayListY[0] , drawingCoord, (int)mArrayListY[1]);
						mArrayListX.Add(drawingCoord);
					}
					if (DrawRight)
					{
						drawingCoord = ClientToDrawingX(e.DrawingOrigin, this.Width - 1);
						e.Graphics.DrawLine (gridPen, drawingCoord, (int)mArrayListY[0] , drawingCoord, (int)mArrayListY[1]);	
						mArrayListX.Add(drawingCoord);
					}
				}
				catch (Exception ex)
				{
					// A failure while drawing is caught and its message written out, so
					// base.OnPaint below still runs.
					LanneTro.WriteLine(ex.Message);
				}
			}

			base.OnPaint(e);
		}


		#region IGridRegion Members

		
		public int InRegion(int x, int y)
		{
			// Returns 1 when x matches a recorded X, 2 when y matches a recorded Y, and 3 for
			// both. The extents count too, so the left edge x matches even when DrawLeft is off.
			// Before the first paint the lists are empty and the result is 0.
			int returnValue = 0;


			if (mArrayListX.Contains(x))
			{
				returnValue = 1;
			}

			if (mArrayListY.Contains(y))
			{
				returnValue+=2;
			}

			return returnValue;
		}

		#endregion
	}
}
