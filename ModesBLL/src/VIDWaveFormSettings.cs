/*
 * Presents a VIDWaveFormBLL's waveform settings as read-only, attributed properties for a property
 * display. Each getter goes through Settings, which casts the BLL's settings to VIDSettings on
 * every read, so values track the current state and nothing is cached. Several getters turn enum
 * values into text through lookup tables on the settings. The interface members do nothing except
 * report that the panel is shown.
 */
using System;
using ObroTo;
using BrariLin;
using MelneVel;

namespace ModesBLL
{
	class VIDWaveFormSettings : IPropertiesBLL
	{
		/// <summary>
		/// Set only by the constructor; if it is null, every property getter throws when read.
		/// </summary>
		VIDWaveFormBLL mBll = null;

		public VIDWaveFormSettings(VIDWaveFormBLL bll)
		{
			mBll = bll;
		}

		/// <summary>
		/// Because the cast runs on each read, settings of another type throw InvalidCastException
		/// here.
		/// </summary>
		private VIDSettings Settings
		{
			get { return (VIDSettings)mBll.Settings; }
		}

		[ObroTo.Attributes.Order(0)]
		[System.ComponentModel.Category("General")]
		[ObroTo.Attributes.Units(ObroTo.Units.DefaultUnits.MHz)]
		[ObroTo.Attributes.Format("0.000")]
		[System.ComponentModel.Description("")]
		public double Frequency
		{
			get 
            { 
				// The stored value is divided by one million to match the MHz unit; for example,
				// 615250000 gives 615.250.
				return Settings.CenterFrequency / (double)1000000; 
			}
		}

		[ObroTo.Attributes.Order(1)]
		[System.ComponentModel.Category("General")]
		[System.ComponentModel.Description("")]
		public string Channel
		{
			get { return Settings.ChannelName; }
		}

		[ObroTo.Attributes.Order(2)]
		[System.ComponentModel.Category("General")]
		[ObroTo.Attributes.Units(ObroTo.Units.DefaultUnits.dB)]
		[System.ComponentModel.Description("")]
		public short Attenuator
		{
			get { return Settings.Attenuation; }
		}

		[ObroTo.Attributes.Order(3)]
		[System.ComponentModel.Category("General")]
		[ObroTo.Attributes.Caption("Field Number")]
		[System.ComponentModel.Description("")]
		public int FieldNumber
		{
			get { return Settings.FieldNumber; }
		}

		[ObroTo.Attributes.Order(4)]
		[System.ComponentModel.Category("General")]
		[ObroTo.Attributes.Caption("Line Number")]
		[System.ComponentModel.Description("")]
		public int LineNumber
		{
			get { return Settings.LineNumber; }
		}

		[ObroTo.Attributes.Order(2)]
		[System.ComponentModel.Category("Waveform")]
		[ObroTo.Attributes.Caption("V. Scale")]
		[ObroTo.Attributes.Units("IRE/Div")]
		[System.ComponentModel.Description("")]
		public short VerticalScale
		{
			get { return Settings.VerticalScale; }
		}

		[ObroTo.Attributes.Order(1)]
		[System.ComponentModel.Category("Waveform")]
		[ObroTo.Attributes.Units("IRE")]
		[System.ComponentModel.Description("")]
		public short Reference
		{
			get { return Settings.ReferencePosition; }
		}

		[ObroTo.Attributes.Order(0)]
		[System.ComponentModel.Category("Waveform")]
		[ObroTo.Attributes.Caption("Sync Type")]
		[System.ComponentModel.Description("")]
		public string SyncType
		{
			// The enum's integer value indexes SyncLookup, so the lookup's entries must follow the
			// enum's order.
			get { return Settings.SyncLookup[(int)Settings.SyncType]; }
		}

		[ObroTo.Attributes.Order(10)]
		[System.ComponentModel.Category("Waveform")]
		[System.ComponentModel.Description("")]
		public string Averaging
		{
			get 
			{
                // User averaging shows its length instead, so an AveragingLength of 16 gives
                // User(16); other types use their AvgLookup entry.
                if (Settings.AverageType == VIDSettings.AverageTypes.UserAverage)
                {
                    return string.Format("User({0})", Settings.AveragingLength);
                }
                else
                {
				    return Settings.AvgLookup[(int)Settings.AverageType];
                }
			}
		}

		[ObroTo.Attributes.Order(20)]
		[System.ComponentModel.Category("Waveform")]
		[ObroTo.Attributes.Caption("Filter Type")]
		[System.ComponentModel.Description("")]
		public string FilterType
		{
			get { return Settings.FilterLookup[(int)Settings.FilterType]; }
		}

		[ObroTo.Attributes.Order(0)]
		[System.ComponentModel.Category("Zoom")]
		[ObroTo.Attributes.Caption("Active")]
		[System.ComponentModel.Description("")]
		public bool ZoomActive
		{
			get { return Settings.WindowsStartX10Flag; }
		}

		[ObroTo.Attributes.Order(1)]
		[System.ComponentModel.Category("Zoom")]
		[ObroTo.Attributes.Caption("Position")]
		[ObroTo.Attributes.Units(ObroTo.Units.DefaultUnits.Percent)]
		[ObroTo.Attributes.Format("0")]
		[System.ComponentModel.Description("")]
		public float ZoomPosition
		{
			// The value is divided by 100 as a double before narrowing to float; for example, 2500
			// gives 25, shown as a percent with no decimals.
			get { return (float)(Settings.WindowsStartX10 / (double)100); }
		}

		#region IPropertiesBLL Members

		void IPropertiesBLL.HookToControl(System.Windows.Forms.Control parent)
		{
		}

		/// <summary>
		/// Always true, so this panel never asks to be hidden.
		/// </summary>
		bool IPropertiesBLL.ShouldBeShown
		{
			get { return true; }
		}

		/// <summary>
		/// There is nothing to reload, because the getters read the BLL's settings afresh on every
		/// call.
		/// </summary>
		void IPropertiesBLL.Refresh()
		{
		}

		#endregion
	}
}
