/*
 * Presents the results of a VID waveform measurement as read-only properties for a property panel.
 * Every getter reads the owning waveform logic's settings at the moment it is called, so nothing
 * is stored here. Attributes set each value's category, its place within that category, caption,
 * units and format, and the CatOrder constants rank the categories themselves. Each measured value
 * checks the shared Measured flag and then its own test's Active flag before returning, and some
 * values are capped or clamped. The panel-interface members do no work and always report the panel
 * as shown.
 */
using System;
using ObroTo;
using ObroTo.Attributes;
using MelneVel;
using System.ComponentModel;
using ObroTo.Exceptions;

namespace ModesBLL
{
    /// <summary>
    /// Test measurements for the property panel. Each value is shown only when the measurement ran
    /// and its own test is active; otherwise it throws NotAvailableException.
    /// </summary>
    public class VIDWaveFormMeasures : IPropertiesBLL
	{
        /// <summary>
        /// CategoryOrder ranks the panel categories, so these values set the order in which the
        /// groups appear.
        /// </summary>
        private const int CatOrderGeneral = 0;
        private const int CatOrderDiffGainPhase = 1;
        private const int CatOrderYC = 2;
        private const int CatOrderDepthOfModulation = 3;
        private const int CatOrderModulationLinearity = 4;
        private const int CatOrderSignalToNoise = 5;

        /// <summary>
        /// Set once by the constructor and never reassigned; a null owner only fails later, with a
        /// NullReferenceException on the first property read.
        /// </summary>
        VIDWaveFormBLL mBll;

        public VIDWaveFormMeasures(VIDWaveFormBLL bll)
		{
			mBll = bll;
		}

        /// <summary>
        /// Assumes the owner always holds VIDSettings, like the waveform settings panel.
        /// </summary>
        private VIDSettings settings { get { return (VIDSettings)mBll.Settings; } }

		#region IPropertiesBLL Members

		/// <summary>
		/// Nothing to hook, because no getter keeps state between reads.
		/// </summary>
		void IPropertiesBLL.HookToControl(System.Windows.Forms.Control parent)
		{
		}

        /// <summary>
        /// Not gated by Measured or any Active flag, so the test signal is shown even before a
        /// measurement has run.
        /// </summary>
        [Category("General")]
        [Order(0)]
        [CategoryOrder(CatOrderGeneral)]
		[Description("")]
        [Caption("Test Signal")]
		public string TestSignal
		{
            get 
            { 
                // The enum value indexes the lookup directly, so the lookup must hold one entry
                // per TestSignal value, in enum order.
                return settings.TestSignalLookup[(int)settings.TestSignal]; 
            }
		}

        [Category("Diff Gain/Phase")]
        [Order(0)]
        [CategoryOrder(CatOrderDiffGainPhase)]
		[Description("")]
        [Caption("Active")]
        [BooleanCustomFormat(BooleanCustomFormatAttribute.DefaultBooleanFormats.Yes_No)]
        public bool DiffGainPhaseActive
		{
            get
            {
                // The Active flags are plain reads that never throw, so the panel can still show
                // which tests are enabled when no values are available.
                return settings.DiffGainPhaseActive;
            }
        }

        [Category("Chroma/Luma (Y/C)")]
        [Order(0)]
        [CategoryOrder(CatOrderYC)]
		[Description("")]
        [Caption("Active")]
        [BooleanCustomFormat(BooleanCustomFormatAttribute.DefaultBooleanFormats.Yes_No)]
        public bool ChromaActive
		{
			get 
            {
                return settings.ChromaActive;
            }
        }

        [Category("Depth Of Modulation")]
        [Order(0)]
        [CategoryOrder(CatOrderDepthOfModulation)]
		[Description("")]
        [Caption("Active")]
        [BooleanCustomFormat(BooleanCustomFormatAttribute.DefaultBooleanFormats.Yes_No)]
        public bool DepthOfModulationActive
		{
			get
            {
                return settings.DepthOfModulationActive;
            }
        }

        [Category("Modulation Linearity")]
        [Order(0)]
        [CategoryOrder(CatOrderModulationLinearity)]
		[Description("")]
        [Caption("Active")]
        [BooleanCustomFormat(BooleanCustomFormatAttribute.DefaultBooleanFormats.Yes_No)]
        public bool ModulationLinearityActive
		{
            get
            {
                return settings.ModulationLinearityActive;
            }
        }

        [Category("Signal to Noise")]
        [Order(0)]
        [CategoryOrder(CatOrderSignalToNoise)]
		[Description("")]
        [Caption("Active")]
        [BooleanCustomFormat(BooleanCustomFormatAttribute.DefaultBooleanFormats.Yes_No)]
        public bool SignalToNoiseActive
		{
			get
            {
                return settings.SignalToNoiseActive;
            }
        }

        /// <summary>
        /// Gate shared by every measured value below; when it is false, all of them throw
        /// NotAvailableException.
        /// </summary>
        [Category("General")]
        [Order(1)]
        [CategoryOrder(CatOrderGeneral)]
		[Description("")]
        [Caption("Measured")]
        [BooleanCustomFormat(BooleanCustomFormatAttribute.DefaultBooleanFormats.True_False)]
        public bool MeasureActive
        {
            get 
            { 
                // Read from the settings on every call; each gated getter below calls it again
                // instead of using a cached copy.
                return settings.MeasureActive; 
            }
        }

        [Category("Diff Gain/Phase")]
        [Order(1)]
        [CategoryOrder(CatOrderDiffGainPhase)]
        [Description("")]
        [Caption("Diff Gain")]
        [Units(ObroTo.Units.DefaultUnits.PercentSign)]
        [IntRangeValidation(-20, 20)]
        public int DiffGain
        {
            // Only an upper cap of 100 applies here, so a negative gain passes through unchanged.
            get 
            { 
                // The && short-circuits, so the Diff Gain/Phase flag is read only when a
                // measurement ran. A stored 150 returns 100, and a stored 7 returns 7.
                if (MeasureActive && DiffGainPhaseActive) 
                    return Math.Min(settings.DiffGain, 100); 
                else 
                    throw new NotAvailableException(); 
            }
        }

        [Category("Diff Gain/Phase")]
        [Order(2)]
        [CategoryOrder(CatOrderDiffGainPhase)]
        [Description("")]
        [Caption("Diff Phase")]
        [Units(ObroTo.Units.DefaultUnits.Degree)]
        [IntRangeValidation(-10, 10)]
        public int DiffPhase
        {
            get 
            { 
                // Shares its gate with DiffGain but has no cap, so the stored phase is returned as
                // is.
                if (MeasureActive && DiffGainPhaseActive) 
                    return settings.DiffPhase; 
                else 
                    throw new NotAvailableException(); 
            }
        }

        [Category("Chroma/Luma (Y/C)")]
        [Order(1)]
        [CategoryOrder(CatOrderYC)]
        [Caption("Delay")]
		[Description("")]
        [Units("ns")]
        [IntRangeValidation(-170, 170)]
        public int Delay
		{
            get 
            { 
                // Gated by the same ChromaActive flag as Gain, so Delay and Gain are either both
                // available or both unavailable. Delay is returned without clamping.
                if (MeasureActive && ChromaActive) 
                    return settings.Delay;
                else 
                    throw new NotAvailableException(); 
            }
        }

        [Category("Chroma/Luma (Y/C)")]
        [Order(2)]
        [CategoryOrder(CatOrderYC)]
        [Caption("Gain")]
		[Description("")]
        [Format("0.0")]
        [Units(ObroTo.Units.DefaultUnits.PercentSign)]
        public double Gain
		{
            // Clamped to the range -9.9 to 9.9, so 12.3 shows as 9.9 and -15 shows as -9.9.
            get 
            { 
                // Math.Min is applied first and Math.Max second. A NaN setting passes through both
                // calls and comes back as NaN.
                if (MeasureActive && ChromaActive) 
                    return Math.Max(Math.Min(settings.Gain, 9.9), -9.9); 
                else 
                    throw new NotAvailableException(); 
            }
        }

        [Category("Depth Of Modulation")]
        [Order(1)]
        [CategoryOrder(CatOrderDepthOfModulation)]
		[Description("")]
        [Caption("Value")]
        [Units(ObroTo.Units.DefaultUnits.PercentSign)]
        public int DepthOfModulation
		{
			get 
            { 
                // Returned unclamped once both flags are true.
                if (MeasureActive && DepthOfModulationActive) 
                    return settings.DepthOfModulation; 
                else 
                    throw new NotAvailableException();
            }
        }

        [Category("Modulation Linearity")]
        [Order(1)]
        [CategoryOrder(CatOrderModulationLinearity)]
		[Description("")]
        [Caption("Value")]
        [Units("IRE")]
        public int ModulationLinearity
		{
            // Capped at 140 IRE; values below the cap are returned unchanged.
            get 
            { 
                // Only the upper bound is enforced, so a negative stored value is returned
                // unchanged.
                if (MeasureActive && ModulationLinearityActive) 
                    return Math.Min(settings.ModulationLinearity, 140); 
                else 
                    throw new NotAvailableException(); 
            }
        }

        [Category("Signal to Noise")]
        [Order(1)]
        [CategoryOrder(CatOrderSignalToNoise)]
		[Description("")]
        [Caption("Value")]
        [Units(ObroTo.Units.DefaultUnits.dB)]
        public int SignalToNoise
		{
            // Capped at 99 dB, which keeps the display to two digits.
            get 
            { 
                // For example, a stored 120 returns 99, while a stored 45 returns 45.
                if (MeasureActive && SignalToNoiseActive) 
                    return Math.Min(settings.SignalToNoise, 99); 
                else 
                    throw new NotAvailableException(); 
            } 
        }

		bool IPropertiesBLL.ShouldBeShown
		{
			// Always true, so the panel appears even when no measurement ran. In that case each
			// gated value shows up through its NotAvailableException instead of a number.
			get { return true; }
		}

		/// <summary>
		/// Nothing to reload, because each getter reads the current settings on access.
		/// </summary>
		void IPropertiesBLL.Refresh()
		{
		}

		#endregion
	}
}
