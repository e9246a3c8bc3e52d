/*
 * Plots an array of polar points as small squares inside a circular graticule, whose origin and
 * radius come from ParentPolarSystem; each point is mapped through a PolarCoordinatesConverter. A
 * left-button drag that starts inside the radius rescales and rotates the plot by writing the
 * converter's Amplification and RotationOffset. Mouse-down stores the pick point and starting
 * values, and mouse-move measures against them. Any SomethingChanged from the converter repaints
 * the whole control. ParentPolarSystem and Converter are dereferenced without checks on mouse-down
 * and on hit testing, so both must be set before the user interacts.
 */
namespace QuareLix.WindowlessControls.Trace
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using ObroTo.Math;

	/// <summary>
	/// Summary description for VideoVectorScopeTrace.
	/// </summary>
	public class VideoVectorScopeTrace : BaseTrace
	{
		public VideoVectorScopeTrace()
		{
			this.HitOffset = 5;
			this.Cursor = Cursors.SizeAll;
			// The handler is created once and kept, so the Converter setter adds and removes this
			// same delegate.
			this.mConverterSomethingChangedHandler = new EventHandler( this.mConverter_SomethingChanged );
			this.Selectible = true;
		}

		#region Properties
		public PolarCoordinates[] Data
		{
			get
			{
				return this.mData;
			}
			set
			{
				// This is a reference comparison: assigning the same array again after editing it
				// in place does not refresh.
				if(this.Data != value)
				{
					this.mData = value;
					this.Refresh();
				}
			}
		}

		public IPolarSystem ParentPolarSystem
		{
			get
			{
				return this.mParentPolarSystem;
			}
			set
			{
				this.mParentPolarSystem = value;
			}
		}

		public PolarCoordinatesConverter Converter
		{
			set
			{
				// The handler is detached from the old converter before it is attached to the new
				// one, so only the current converter triggers repaints.
				if(this.mConverter != value)
				{
					if(this.mConverter != null)
						this.mConverter.SomethingChanged -= this.mConverterSomethingChangedHandler;

					this.mConverter = value;

					if(this.mConverter != null)
						this.mConverter.SomethingChanged += this.mConverterSomethingChangedHandler;
				}
			}
		}

		public bool IsResizing
		{
			get
			{
				return this.mResizing;
			}
		}
		#endregion

		#region Control overrides
		protected override void AdjustRegion(ref Region reg)
		{
			try
			{
				using(GraphicsPath polarGraticule =
						  new GraphicsPath(FillMode.Winding))
				{
					reg.MakeEmpty();

					// The region is the disc of the polar system. For example, origin (100,100)
					// and radius 80 give the bounding box (20,20,160,160).
					polarGraticule.AddEllipse(this.ParentPolarSystem.OriginX - this.ParentPolarSystem.Radius,
											  this.ParentPolarSystem.OriginY - this.ParentPolarSystem.Radius,
											  this.ParentPolarSystem.Radius * 2,
											  this.ParentPolarSystem.Radius * 2);

					reg.Union(polarGraticule);
				}
			}
			catch(Exception)
			{
				// Any exception, such as one caused by a null ParentPolarSystem, falls back to the
				// base region.
				base.AdjustRegion(ref reg);
			}
		}

		protected override bool HitTest(Point cursorCoordinates)
		{
			bool hit = false;

			if(base.HitTest(cursorCoordinates) && this.Data != null)
			{
				int count = this.Data.Length;

				Rectangle hitRect = new Rectangle(0, 0, this.HitOffset * 2, this.HitOffset * 2);

				for(int i = 0; i < count; i++)
				{
					Point convertedPoint = new Point(this.Data[i].X, this.Data[i].Y);

					// Points at (0,0) count as empty and are skipped.
					if(!convertedPoint.IsEmpty)
					{
						convertedPoint = this.mConverter.ConvertLocation(convertedPoint);
						// With HitOffset 5 the square is 10 by 10; a point converted to (50,40)
						// gives the square (45,35,10,10).
						convertedPoint.Offset(-(hitRect.Width / 2), -(hitRect.Height / 2));
						hitRect.Location = convertedPoint;

						// The assignment inside the condition keeps the result, and the loop stops
						// at the first point that contains the cursor.
						if(hit = hitRect.Contains(cursorCoordinates))
							break;
					}
				}
			}

			return hit;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);

			// Screen Y grows downward, so Y is flipped. For example, origin (100,100) and a click
			// at (130,60) give (30,40), with amplitude 50.
			this.mPickPoint = PolarCoordinates.FromCartesianCoordinates(e.X - this.mParentPolarSystem.OriginX,
																		this.mParentPolarSystem.OriginY - e.Y);
			// A drag begins only inside the radius, and it keeps the starting amplification and
			// angle for OnMouseMove.
			if(this.mPickPoint.Amplitude < this.mParentPolarSystem.Radius)
			{
				this.mResizing = true;
				this.mOrgAmplification = this.mConverter.Amplification;
				this.mOrgRotation = this.mConverter.RotationOffset;
				this.mLastAngle = this.mPickPoint.Angle;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);

			if(this.IsResizing)
				this.mResizing = false;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);

			if(this.IsResizing && (e.Button & System.Windows.Forms.MouseButtons.Left) == System.Windows.Forms.MouseButtons.Left)
			{
				// The old region is copied before the update, so that the refreshed area covers
				// both the old disc and the new one.
				using(Region invalidateRegion = new Region(this.Region.GetRegionData()))
				{
					PolarCoordinates currentPoint = PolarCoordinates.FromCartesianCoordinates(e.X - this.mParentPolarSystem.OriginX,
																							  this.mParentPolarSystem.OriginY - e.Y);
					// The amplification scales by the ratio of the current distance to the pick
					// distance: starting at 1.0 with a pick amplitude of 50, a current amplitude
					// of 100 gives 2.0.
					this.mConverter.Amplification = this.mOrgAmplification * (currentPoint.Amplitude / this.mPickPoint.Amplitude);
					Angle currentOffset = currentPoint.Angle - this.mLastAngle;

					// A jump of more than 320 degrees is treated as a wrap across zero. For
					// example, a last angle of 350 and a current angle of 5 give -345, which is
					// corrected to +15.
					if(Math.Abs(currentOffset.Degrees) > 320)
					{
						if(currentPoint.Angle > this.mLastAngle)
							currentOffset -= Angle.ThreeSixty;
						else
							currentOffset += Angle.ThreeSixty;
					}

					Angle orgRotationOffset = this.mConverter.RotationOffset;
					Angle finalRotationOffset = orgRotationOffset + currentOffset;
					this.mConverter.RotationOffset = finalRotationOffset;

					// The converter may alter the rotation it is given. If the value is kept, the
					// last angle becomes the current one. If it is altered, the last angle is
					// shifted by the difference, so the next delta is measured from where the
					// rotation actually landed.
					if(this.mConverter.RotationOffset != orgRotationOffset)
					{
						if(this.mConverter.RotationOffset == finalRotationOffset)
							this.mLastAngle = currentPoint.Angle;
						else
							this.mLastAngle = currentPoint.Angle + (this.mConverter.RotationOffset - finalRotationOffset);
					}

					this.UpdateRegion();

					invalidateRegion.Union(this.Region);

					this.Refresh(invalidateRegion);
					this.Refresh();
				}

				this.Update();
			}
		}

		protected override void OnPaint(WLCPaintEventArgs e)
		{
			// Points are drawn only when the system, the data and the converter are all set;
			// base.OnPaint runs in every case.
			if(this.ParentPolarSystem != null && this.mData != null && this.mConverter != null)
			{
				using(Brush pixelBrush = new SolidBrush(GetDrawingColor(this.CurrentTraceColor, false)))
				{
					//
					//	Formating pixel size
					//
					Size pixelSize = new Size(this.mPixelSize, this.mPixelSize);
					Point point = new Point(0, 0);
					Rectangle rect = new Rectangle(point, pixelSize);

					for(int i = 0; i < this.mData.Length; i++)
					{
						// Only converted points strictly inside the radius are drawn. Each one
						// becomes a square of mPixelSize whose top-left corner is the
						// origin-offset cartesian position, truncated to int.
						PolarCoordinates currentValue = mConverter.GetConvertedCoordinates(this.mData[i], this.ParentPolarSystem.Radius);

						if(currentValue.Amplitude < this.mParentPolarSystem.Radius)
						{
							PointF convertedPosition = Trigo.GetPolarCartesianPosition(currentValue);

							convertedPosition = Cartesian.GetOffsetedGraphicalPosition(convertedPosition,
																					   this.ParentPolarSystem.OriginX,
																					   this.ParentPolarSystem.OriginY);
							//
							//	Formation des points
							//
							point.X = (int) convertedPosition.X;
							point.Y = (int) convertedPosition.Y;

							rect.Location = point;

							e.Graphics.FillRectangle(pixelBrush, rect);
						}
					}
				}
			}

			base.OnPaint (e);
		}
		#endregion

		#region Implementation
		private void	mConverter_SomethingChanged(object sender, EventArgs e)
		{
			// Any change in the converter repaints the whole client area.
			this.Refresh(this.ClientRectangle);
		}
		#endregion

		#region Fields
		private PolarCoordinates[]				mData = null;
		/// <summary>
		/// This is the polar position of the mouse-down relative to the origin; its amplitude is
		/// the divisor in the amplification ratio.
		/// </summary>
		private PolarCoordinates				mPickPoint;
		private IPolarSystem					mParentPolarSystem = null;
		/// <summary>
		/// This is the side length, in pixels, of each plotted square.
		/// </summary>
		private int								mPixelSize = 2;
		private PolarCoordinatesConverter		mConverter = null;
		private bool							mResizing = false;
		private float							mOrgAmplification;
		private Angle							mOrgRotation = new Angle();
		/// <summary>
		/// This is the pointer angle at the last applied rotation step, which is the base for the
		/// next delta.
		/// </summary>
		private Angle							mLastAngle = new Angle();
		private EventHandler					mConverterSomethingChangedHandler;
		#endregion
	}
}
