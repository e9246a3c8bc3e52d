/*
 * A combo box of nine further modulation schemes, QPSK through CDMA, converting between the
 * selected entry and lowercase XML names. Initialize loads the display strings once from
 * resources. Both conversion methods call it before reading or setting SelectedIndex. An unmatched
 * name clears the selection to -1, and no selection reads back as an empty string.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using ObroTo;
using AvChannelPlan;

namespace AvChannelPlanControls
{
	public class AvOtherModulationTypesComboBox : System.Windows.Forms.ComboBox
	{
		//
		// Constant Declarations
		//
		private		const int		CBINDEX_OTHER_MODTYPE_QPSK			=  0;
		private		const int		CBINDEX_OTHER_MODTYPE_QAM16			=  1;
		private		const int		CBINDEX_OTHER_MODTYPE_QAM32			=  2;
		private		const int		CBINDEX_OTHER_MODTYPE_FSK			=  3;
		private		const int		CBINDEX_OTHER_MODTYPE_BPSK			=  4;
		private		const int		CBINDEX_OTHER_MODTYPE_CW			=  5;
		private		const int		CBINDEX_OTHER_MODTYPE_VSB_AM		=  6;
		private		const int		CBINDEX_OTHER_MODTYPE_FM			=  7;
		private		const int		CBINDEX_OTHER_MODTYPE_CDMA			=  8;
		//
		// Data Members
		//
		private		bool			mbInitialized						= false;
		private		int[]			mModIds								= new int[9];
		//
		// Methods
		//
		public string GetCurrentModulationXmlName()
		{
			this.Initialize();

			// The comparisons use the CBINDEX constants directly as list positions. This holds
			// because Initialize adds the entries in constant order to a cleared list, so "fsk" is
			// entry 3. Reordering those Add calls would change which name each position returns.
			if (this.SelectedIndex == CBINDEX_OTHER_MODTYPE_QPSK)
				return "qpsk";
			else if (this.SelectedIndex == CBINDEX_OTHER_MODTYPE_QAM16)
				return "qam16";
			else if (this.SelectedIndex == CBINDEX_OTHER_MODTYPE_QAM32)
				return "qam32";
			else if (this.SelectedIndex == CBINDEX_OTHER_MODTYPE_FSK)
				return "fsk";
			else if (this.SelectedIndex == CBINDEX_OTHER_MODTYPE_BPSK)
				return "bpsk";
			else if (this.SelectedIndex == CBINDEX_OTHER_MODTYPE_CW)
				return "cw";
			else if (this.SelectedIndex == CBINDEX_OTHER_MODTYPE_VSB_AM)
				return "vsb-am";
			else if (this.SelectedIndex == CBINDEX_OTHER_MODTYPE_FM)
				return "fm";
			else if (this.SelectedIndex == CBINDEX_OTHER_MODTYPE_CDMA)
				return "cdma";
			else
				return "";
		}

		/// <summary>
		/// The input is trimmed and lowercased before matching, so " CW " selects entry 5. Any
		/// unlisted text, including an empty string, clears the selection, and a null argument
		/// throws at Trim.
		/// </summary>
		public void SetCurrentModulationXmlName(string modXmlName)
		{
			this.Initialize();

			// Retrieve corresponding value
			switch (modXmlName.Trim().ToLower())
			{
				case "qpsk" :		this.SelectedIndex = CBINDEX_OTHER_MODTYPE_QPSK;		break;
				case "qam16" :		this.SelectedIndex = CBINDEX_OTHER_MODTYPE_QAM16;		break;
				case "qam32" :		this.SelectedIndex = CBINDEX_OTHER_MODTYPE_QAM32;		break;
				case "fsk" :		this.SelectedIndex = CBINDEX_OTHER_MODTYPE_FSK;			break;
				case "bpsk" :		this.SelectedIndex = CBINDEX_OTHER_MODTYPE_BPSK;		break;
				case "cw" :			this.SelectedIndex = CBINDEX_OTHER_MODTYPE_CW;			break;
				case "vsb-am" :		this.SelectedIndex = CBINDEX_OTHER_MODTYPE_VSB_AM;		break;
				case "fm" :			this.SelectedIndex = CBINDEX_OTHER_MODTYPE_FM;			break;
				case "cdma" :		this.SelectedIndex = CBINDEX_OTHER_MODTYPE_CDMA;		break;
				default :			this.SelectedIndex = -1;								break;
			}
		}

		/// <summary>
		/// Runs its body only on the first call, guarded by mbInitialized. The indices that Add
		/// returns are kept in mModIds, and here they equal the CBINDEX constants, which the
		/// conversion methods rely on.
		/// </summary>
		public void Initialize()
		{
			if (mbInitialized == false)
			{
				ResourceManager	aResManager	= new AvResManager().ResManager;

				//Load standard names from file
				base.Items.Clear();
				// Each entry's text is looked up by resource key, so the displayed names can
				// change without changing the XML names.
				mModIds[CBINDEX_OTHER_MODTYPE_QPSK]		= base.Items.Add(aResManager.GetString("OTHERTYPE_QPSK"));
				mModIds[CBINDEX_OTHER_MODTYPE_QAM16]	= base.Items.Add(aResManager.GetString("OTHERTYPE_QAM16"));
				mModIds[CBINDEX_OTHER_MODTYPE_QAM32]	= base.Items.Add(aResManager.GetString("OTHERTYPE_QAM32"));
				mModIds[CBINDEX_OTHER_MODTYPE_FSK]		= base.Items.Add(aResManager.GetString("OTHERTYPE_FSK"));
				mModIds[CBINDEX_OTHER_MODTYPE_BPSK]		= base.Items.Add(aResManager.GetString("OTHERTYPE_BPSK"));
				mModIds[CBINDEX_OTHER_MODTYPE_CW]		= base.Items.Add(aResManager.GetString("OTHERTYPE_CW"));
				mModIds[CBINDEX_OTHER_MODTYPE_VSB_AM]	= base.Items.Add(aResManager.GetString("OTHERTYPE_VSB_AM"));
				mModIds[CBINDEX_OTHER_MODTYPE_FM]		= base.Items.Add(aResManager.GetString("OTHERTYPE_FM"));
				mModIds[CBINDEX_OTHER_MODTYPE_CDMA]		= base.Items.Add(aResManager.GetString("OTHERTYPE_CDMA"));

				//Initialization complete
				mbInitialized = true;
			}
		}
	}
}
