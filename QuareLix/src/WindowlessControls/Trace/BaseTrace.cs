/*
 * Abstract base for windowless traces that switch between a normal and a highlighted colour. The
 * normal colour lives in ForeColor and the highlight in its own field, and each raises its own
 * change event. The control repaints on pointer enter and leave and on selection change, so
 * CurrentTraceColor is drawn anew.
 */
using System;
using System.Drawing;

namespace QuareLix.WindowlessControls.Trace
{
	/// <summary>
	/// Summary description for BaseTrace.
	/// </summary>
	public abstract class BaseTrace : WindowlessControl
	{		
		private Color mHighlightedTraceColor = Color.Empty;

		public event EventHandler HighlightedTraceColorChanged;
		public event EventHandler TraceColorChanged;

		public BaseTrace()
		{
			// Set before the colours. mHighlightedTraceColor starts as Color.Empty, so assigning a
			// non-empty highlight here already raises HighlightedTraceColorChanged.
			Selectible = false;
			HighlightedTraceColor = ObroTo.RalroroColors.HighlightedTrace;
			TraceColor = ObroTo.RalroroColors.Trace;
		}

		public Color HighlightedTraceColor
		{
			get{return mHighlightedTraceColor;}
			set
			{
				if (value != HighlightedTraceColor)
				{
					mHighlightedTraceColor = value;
					OnHighlightedTraceColorChanged(EventArgs.Empty);
					Refresh();
				}
			}
		}

		public Color TraceColor
		{
			get { return ForeColor; }
			set
			{
				if (value != TraceColor)
				{
					ForeColor = value;
				}
			}
		}

		public Color CurrentTraceColor
		{
			get
			{
				// Non-selectible traces always use TraceColor; selectible ones use the highlight
				// while selected or pointed.
				if (!Selectible)
					return TraceColor;
				else
					return (Selected || Pointed ? HighlightedTraceColor : TraceColor);
			} // get
		} // property CurrentTraceColor

		protected virtual void OnHighlightedTraceColorChanged(EventArgs e)
		{
			if (HighlightedTraceColorChanged != null)
			{
				HighlightedTraceColorChanged(this, e);
			}
		} // OnHighlightedTracecolorChanged

		protected virtual void OnTraceColorChanged(EventArgs e)
		{
			if (TraceColorChanged != null)
			{
				TraceColorChanged(this, e);
			}
		} // OnTracecolorChanged

		//
		// Event handling
		//
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter (e);
			// Skipped when not selectible, because CurrentTraceColor cannot change then.
			if(Selectible)
				Refresh();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			if(Selectible)
				Refresh();
		}

		protected override void OnSelectedChanged(EventArgs e)
		{
			base.OnSelectedChanged (e);
			Refresh();
		}

		// Handles the reflected event from the most base Control class
		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged (e);
			// TraceColorChanged is raised from here, so it also fires when ForeColor is set
			// directly.
			OnTraceColorChanged(e);
		}
  }
}
