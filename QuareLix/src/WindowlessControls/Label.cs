/*
 * Draws its text in the control's font and fore colour, and works out its bounds on every read
 * from an anchor point, an origin corner and a size. The size is either the measured text, cached
 * until text or font changes, or the size last given to the base bounds. Every setter calls
 * Refresh once with the old state and once with the new.
 */
using System;
using System.Drawing;

namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// A windowless text label. Location is the point where the label's LocationOrigin sits; in
	/// Relative mode it is first mapped through RelativeLocationConverter, each time the label is
	/// placed, so the label follows the converter's frame.
	/// </summary>
	public class Label : WindowlessControl
	{
		private string mText = string.Empty;
		private bool mSizeToContent;
		private Point mLocation = Point.Empty;
		private LocationOrigins mLocationOrigin = LocationOrigins.TopLeft;
		private LocationModes mLocationMode = LocationModes.Absolute;
		private ILocationConverter mRelativeLocationConverter;
		private string mMeasuredText;
		private Font mMeasuredFont;
		private Size mMeasuredSize;

		public string Text
		{
			get { return mText; }
			set
			{
				Refresh();
				// A null text is stored as an empty string, so measuring and drawing never get
				// null.
				mText = value == null ? string.Empty : value;
				Refresh();
			}
		}

		/// <summary>
		/// When true, the label is as large as its text.
		/// </summary>
		public bool SizeToContent
		{
			get { return mSizeToContent; }
			set
			{
				Refresh();
				mSizeToContent = value;
				Refresh();
			}
		}

		public LocationOrigins LocationOrigin
		{
			get { return mLocationOrigin; }
			set
			{
				Refresh();
				mLocationOrigin = value;
				Refresh();
			}
		}

		public LocationModes LocationMode
		{
			get { return mLocationMode; }
			set
			{
				Refresh();
				mLocationMode = value;
				Refresh();
			}
		}

		public ILocationConverter RelativeLocationConverter
		{
			get { return mRelativeLocationConverter; }
			set
			{
				Refresh();
				mRelativeLocationConverter = value;
				Refresh();
			}
		}

		public override Point Location
		{
			get { return mLocation; }
			set
			{
				Refresh();
				mLocation = value;
				Refresh();
			}
		}

		public override Rectangle Bounds
		{
			get
			{
				Point anchor = mLocation;
				if (mLocationMode == LocationModes.Relative && mRelativeLocationConverter != null)
					anchor = mRelativeLocationConverter.ConvertLocation(anchor);

				// Without SizeToContent only the size of the base bounds is used; the position
				// always comes from the anchor.
				Size size = mSizeToContent ? MeasureText() : base.Bounds.Size;

				int x = anchor.X;
				int y = anchor.Y;
				// The anchor is moved left by all or half the width. For example, an anchor at
				// (100, 50) with a 40 by 20 size gives x 60 for TopRight and x 80 for Center; an
				// odd width of 41 gives 79, as the half rounds down.
				switch (mLocationOrigin)
				{
					case LocationOrigins.TopCenter:
					case LocationOrigins.Center:
					case LocationOrigins.BottomCenter:
						x -= size.Width / 2;
						break;
					case LocationOrigins.TopRight:
					case LocationOrigins.CenterRight:
					case LocationOrigins.BottomRight:
						x -= size.Width;
						break;
				}
				// The same anchor moves up by all or half the height: y 30 for BottomRight, y 40
				// for Center.
				switch (mLocationOrigin)
				{
					case LocationOrigins.CenterLeft:
					case LocationOrigins.Center:
					case LocationOrigins.CenterRight:
						y -= size.Height / 2;
						break;
					case LocationOrigins.BottomLeft:
					case LocationOrigins.BottomCenter:
					case LocationOrigins.BottomRight:
						y -= size.Height;
						break;
				}
				return new Rectangle(x, y, size.Width, size.Height);
			}
			// A stored position is ignored when Bounds is read, because the getter builds the
			// position from Location.
			set { base.Bounds = value; }
		}

		/// <summary>
		/// The text's size in the current font, measured again only when either changes.
		/// </summary>
		private Size MeasureText()
		{
			Font font = Font;
			// The text is measured again only when the text or the Font object differs from the
			// last measurement.
			if (mMeasuredText != mText || mMeasuredFont != font)
			{
				// A one-pixel bitmap gives a Graphics for measuring without needing a window.
				using (Bitmap bmp = new Bitmap(1, 1))
				using (Graphics g = Graphics.FromImage(bmp))
				{
					// Ceiling rounds each side up, so 40.2 by 15.6 becomes 41 by 16 and the text
					// is never clipped.
					mMeasuredSize = Size.Ceiling(g.MeasureString(mText, font));
				}
				mMeasuredText = mText;
				mMeasuredFont = font;
			}
			return mMeasuredSize;
		}

		protected override void OnPaint(WLCPaintEventArgs e)
		{
			using (Brush b = new SolidBrush(GetDrawingColor(ForeColor, false)))
			{
				e.Graphics.DrawString(mText, Font, b, e.DrawingOrigin.X, e.DrawingOrigin.Y);
			}
			base.OnPaint(e);
		}
	}
}
