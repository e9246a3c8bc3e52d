/*
 * Shows DivisionCount+1 text labels for values spaced linearly from TopValue to BottomValue. The
 * labels are placed evenly down the control, or down a reference Grid's vertical span when a grid
 * is set. Every property setter re-runs AdjustScaleLabels, raises its own change event and
 * refreshes. AdjustScaleLabels adds or removes child labels, sets each one's text and position by
 * index, and places the units label next to the first label. Moves and resizes of the grid re-run
 * the layout through a stored handler.
 */
namespace QuareLix.WindowlessControls
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Windows.Forms;
	using System.Runtime.Remoting;
	using ObroTo;
	using ObroTo.Attributes;

	/// <summary>
	/// Description résumée de VerticalScaleLabels.
	/// </summary>
	public class VerticalScaleLabels : WindowlessControl
	{
		public VerticalScaleLabels()
		{
			this.ForeColor = RalroroColors.ScaleText;

			this.InitializeComponents();

			// The handler is kept so that the ReferenceGrid setter adds and removes this same
			// delegate on the grid's SizeChanged and LocationChanged events.
			this.mReferenceGridChanged = new EventHandler(this.ReferenceGrid_Changed);
		}

		#region Properties
		public float TopValue
		{
			get
			{
				return this.mTopValue;
			}
			set
			{
				if(this.TopValue != value)
				{
					this.mTopValue = value;
					this.AdjustScaleLabels();
					this.OnLimitsChanged(EventArgs.Empty);
					this.Refresh();
				}
			}
		}

		public float BottomValue
		{
			get
			{
				return this.mBottomValue;
			}
			set
			{
				if(this.BottomValue != value)
				{
					this.mBottomValue = value;
					this.AdjustScaleLabels();
					this.OnLimitsChanged(EventArgs.Empty);
					this.Refresh();
				}
			}
		}

		public int DivisionCount
		{
			get
			{
				return this.mDivisionCount;
			}
			set
			{
				// Only zero is rejected here; DivisionCount is the divisor in GetScaleValue and
				// GetScaleLocation.
				if(value == 0)
					throw(new ArgumentException("There must be at least one division"));

				if(this.mDivisionCount != value)
				{
					this.mDivisionCount = value;
					this.AdjustScaleLabels();
					this.OnDivisionCountChanged(EventArgs.Empty);
					this.Refresh();
				}
			}
		}

		public FormatAttribute LabelFormat
		{
			get
			{
				return this.mLabelFormat;
			}
			set
			{
				if(this.LabelFormat != value)
				{
					this.mLabelFormat = value;
					this.AdjustScaleLabels();
					this.OnLabelFormatChanged(EventArgs.Empty);
					this.Refresh();
				}
			}
		}

		public UnitsAttribute Units
		{
			get
			{
				return this.mUnits;
			}
			set
			{
				if(this.Units != value)
				{
					this.mUnits = value;

					// A null Units leaves the old text in place, but AdjustScaleLabels then hides
					// the label.
					if(this.mUnits != null)
						this.mUnitsLabel.Text = this.mUnits.Abbreviation;

					this.AdjustScaleLabels();
					this.OnUnitsChanged(EventArgs.Empty);
					this.Refresh();
				}
			}
		}

		public Grid ReferenceGrid
		{
			get
			{
				return this.mGridReference;
			}
			set
			{
				if(this.ReferenceGrid != value)
				{
					// The handlers are moved from the old grid to the new one, so only the current
					// grid's moves and resizes reposition the labels.
					if(this.mGridReference != null)
					{
						this.mGridReference.SizeChanged -= this.mReferenceGridChanged;
						this.mGridReference.LocationChanged -= this.mReferenceGridChanged;
					}

					this.mGridReference = value;

					if(this.mGridReference != null)
					{
						this.mGridReference.SizeChanged += this.mReferenceGridChanged;
						this.mGridReference.LocationChanged += this.mReferenceGridChanged;
					}

					this.AdjustScaleLabels();
					this.OnReferenceGridChanged(EventArgs.Empty);
					this.Refresh();
				}
			}
		}

		private int VisibleScaleCount
		{
			get
			{
				// There is one label per division boundary: 4 divisions give 5 labels.
				return this.DivisionCount + 1;
			}
		}
		#endregion

		#region Events
		public event EventHandler LimitsChanged;

		public event EventHandler DivisionCountChanged;

		public event EventHandler LabelFormatChanged;

		public event EventHandler UnitsChanged;

		public event EventHandler ReferenceGridChanged;
		#endregion

		#region Member functions
		private void	InitializeComponents()
		{
			this.mUnitsLabel = new Label();
			// The units label stays hidden until AdjustScaleLabels finds Units set and at least
			// one scale label present.
			this.mUnitsLabel.Visible = false;
			this.mUnitsLabel.LocationOrigin = LocationOrigins.TopRight;
			this.mUnitsLabel.SizeToContent = true;
			this.ChildControls.Add(this.mUnitsLabel);
		}

		private void AdjustScaleLabels()
		{
			// The list is resized first, so that each index from 0 to DivisionCount has a label
			// before its text and position are set.
			if(this.mLabelList.Count != this.VisibleScaleCount)
				this.AdjustScaleLabelCount(this.VisibleScaleCount);

			Label lastLabel = null;

			for(int i = 0; i < this.mLabelList.Count; i++)
			{
				Label current = (Label) this.mLabelList[i];

				// Only the first label, index 0 (the TopValue label), is kept as the anchor for
				// the units label.
				if(lastLabel == null)
					lastLabel = current;

				current.Text = this.GetScaleText(i);
				current.Location = this.GetScaleLocation(i);
			}

			if(this.Units != null && lastLabel != null)
			{
				// With the TopRight origin, the units label's top-right corner sits at that
				// label's bottom-right corner.
				this.mUnitsLabel.Location = new Point(lastLabel.Bounds.Right, lastLabel.Bounds.Bottom);
				this.mUnitsLabel.Visible = true;
			}
			else
				this.mUnitsLabel.Visible = false;
		}

		private void AdjustScaleLabelCount(int iCount)
		{
			// Labels are removed from the front and added at the end. Each one is also removed
			// from or added to ChildControls, so the two collections stay in step.
			while(this.mLabelList.Count > iCount)
			{
				Label current = (Label) this.mLabelList[0];
				this.mLabelList.RemoveAt(0);
				this.ChildControls.Remove(current);
			}

			while(this.mLabelList.Count < iCount)
			{
				Label current = new Label();

				current.SizeToContent = true;
				// With the CenterRight origin, the point from GetScaleLocation is the label's
				// right-centre, so the text ends at the control's right edge, centred on its tick.
				current.LocationOrigin = LocationOrigins.CenterRight;
				this.mLabelList.Add(current);
				this.ChildControls.Add(current);
			}
		}

		protected virtual void OnLimitsChanged(EventArgs e)
		{
			if(this.LimitsChanged != null)
				this.LimitsChanged(this, e);
		}
		protected virtual void OnDivisionCountChanged(EventArgs e)
		{
			if(this.DivisionCountChanged != null)
				this.DivisionCountChanged(this, e);
		}

		protected virtual void OnLabelFormatChanged(EventArgs e)
		{
			if(this.LabelFormatChanged != null)
				this.LabelFormatChanged(this, e);
		}

		protected virtual void OnUnitsChanged(EventArgs e)
		{
			if(this.UnitsChanged != null)
				this.UnitsChanged(this, e);
		}

		protected virtual void OnReferenceGridChanged(EventArgs e)
		{
			if(this.ReferenceGridChanged != null)
				this.ReferenceGridChanged(this, e);
		}

		public float GetScaleValue(int iIndex)
		{
			float value = 0.0f;

			// An index above DivisionCount throws ArgumentException.
			if(iIndex <= this.DivisionCount)
			{
				float delta = this.BottomValue - this.TopValue;

                // This is linear interpolation. For example, Top 100, Bottom 0 and 4 divisions
                // give 100 + (-100/4)*1 = 75 at index 1.
                value = this.TopValue + (delta / this.DivisionCount) * iIndex;
			}
			else
				throw(new ArgumentException(this.GetType().Name + " : The provided scale index is out of range"));

			return value;
		}

		public string GetScaleText(int iIndex)
		{
			string returnValue = string.Empty;
			float currentValue = this.GetScaleValue(iIndex);
			
			// LabelFormat is used when it is set; otherwise the float's default ToString is used.
			if(this.LabelFormat != null)
				returnValue = this.LabelFormat.GetFormattedValue(currentValue);
			else
				returnValue = currentValue.ToString();
			
			return returnValue;
		}

		public Point GetScaleLocation(int iIndex)
		{
			Rectangle baseRect = this.ClientRectangle;

			// The grid's top is converted into this control's coordinates through the two screen
			// rectangles.
			if(this.ReferenceGrid != null)
				baseRect = new Rectangle(0, this.ReferenceGrid.ScreenRectangle.Top - this.ScreenRectangle.Top,
										 this.Width, this.ReferenceGrid.Height);

			// X is the full width, which is the right edge. For example, a grid top 50 pixels
			// below this control's top, a grid height of 200 and 4 divisions give Y = 50 + 200*1/4
			// = 100 at index 1. Ceiling rounds any fraction up.
			return new Point(baseRect.Width, (int) Math.Ceiling(baseRect.Top + ((float) baseRect.Height * iIndex) / this.DivisionCount));
		}
		#endregion

		#region Overrides
		protected override void OnSizeChanged(EventArgs e)
		{
			this.AdjustScaleLabels();
			base.OnSizeChanged (e);
		}

		protected override void OnParentChanged(EventArgs e)
		{
			// All labels are removed, then rebuilt from scratch when the parent changes.
			this.AdjustScaleLabelCount(0);
			this.AdjustScaleLabels();
			base.OnParentChanged (e);
		}
		#endregion

		#region Event Handlers
		private void ReferenceGrid_Changed(object sender, EventArgs e)
		{
			// This only repositions the labels; it raises no event and calls no explicit Refresh.
			this.AdjustScaleLabels();
		}
		#endregion

		#region Fields
		private Grid					mGridReference;
		private FormatAttribute			mLabelFormat;
		private UnitsAttribute			mUnits;
		private Label					mUnitsLabel;
		private float					mTopValue = 0.0f;
		private float					mBottomValue = 0.0f;
		/// <summary>
		/// The default of 1 division gives two labels, one for the top value and one for the
		/// bottom.
		/// </summary>
		private int						mDivisionCount = 1;
		/// <summary>
		/// This holds the scale labels in index order; they are the same objects that sit in
		/// ChildControls.
		/// </summary>
		private ArrayList				mLabelList = new ArrayList();
		private EventHandler			mReferenceGridChanged;
		#endregion
	}
}
