/*
 * A combo box listing nine analog TV standards, converting the selection to and from
 * ChannelPlanDefs.ENUM_STD_TYPE values and lowercase XML names. Initialize loads the display
 * strings once from resources and stores each entry's list index in mModIds. The four conversion
 * methods compare SelectedIndex against, or assign it from, those stored indices. Each of them
 * calls Initialize first, so callers need not call it themselves, and a later explicit call does
 * nothing. Input that matches no entry clears the selection to -1, and no selection reads back as
 * unknown or as an empty string.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using ObroTo;
using AvChannelPlan;

namespace AvChannelPlanControls
{
	public class AvModulationTypesComboBox : System.Windows.Forms.ComboBox
	{
		//
		// Constant Declarations
		//
		private		const int		CBINDEX_MOD_TYPE_NTSC_M				=  0;
		private		const int		CBINDEX_MOD_TYPE_PAL_B				=  1;
		private		const int		CBINDEX_MOD_TYPE_PAL_GH				=  2;
		private		const int		CBINDEX_MOD_TYPE_PAL_I				=  3;
		private		const int		CBINDEX_MOD_TYPE_PAL_M				=  4;
		private		const int		CBINDEX_MOD_TYPE_PAL_N				=  5;
		private		const int		CBINDEX_MOD_TYPE_SECAM_B			=  6;
		private		const int		CBINDEX_MOD_TYPE_SECAM_GH			=  7;
		private		const int		CBINDEX_MOD_TYPE_SECAM_KL			=  8;
		//
		// Data Members
		//
		private		bool			mbInitialized						= false;
		/// <summary>
		/// List index of each standard, indexed by the CBINDEX constants. Adding a standard takes a
		/// new constant, a larger array, an Add in Initialize and a branch in each of the four
		/// conversion methods.
		/// </summary>
		private		int[]			mModIds								= new int[9];
		//
		// Methods
		//
		public ChannelPlanDefs.ENUM_STD_TYPE GetCurrentModulation()
		{
			// mModIds holds only zeros until Initialize runs, so without this call an unfilled
			// list would compare every standard against index 0.
			this.Initialize();

			// A SelectedIndex of -1 (no selection) matches no entry and falls through to
			// unknown.
			if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_NTSC_M])
				return ChannelPlanDefs.ENUM_STD_TYPE.ntsc_m;
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_PAL_B])
				return ChannelPlanDefs.ENUM_STD_TYPE.pal_b;
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_PAL_GH])
				return ChannelPlanDefs.ENUM_STD_TYPE.pal_gh;
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_PAL_I])
				return ChannelPlanDefs.ENUM_STD_TYPE.pal_i;
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_PAL_M])
				return ChannelPlanDefs.ENUM_STD_TYPE.pal_m;
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_PAL_N])
				return ChannelPlanDefs.ENUM_STD_TYPE.pal_n;
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_SECAM_B])
				return ChannelPlanDefs.ENUM_STD_TYPE.secam_b;
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_SECAM_GH])
				return ChannelPlanDefs.ENUM_STD_TYPE.secam_gh;
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_SECAM_KL])
				return ChannelPlanDefs.ENUM_STD_TYPE.secam_kl;
			else
				return ChannelPlanDefs.ENUM_STD_TYPE.unknown;
		}

		public void SetCurrentModulation(ChannelPlanDefs.ENUM_STD_TYPE modType)
		{
			this.Initialize();

			// Any standard not listed here clears the selection to -1. A later Get call then
			// returns unknown, so the value does not round-trip.
			switch (modType)
			{
				case ChannelPlanDefs.ENUM_STD_TYPE.ntsc_m :	this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_NTSC_M];		break;
				case ChannelPlanDefs.ENUM_STD_TYPE.pal_b :		this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_PAL_B];		break;
				case ChannelPlanDefs.ENUM_STD_TYPE.pal_gh :	this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_PAL_GH];		break;
				case ChannelPlanDefs.ENUM_STD_TYPE.pal_i :		this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_PAL_I];		break;
				case ChannelPlanDefs.ENUM_STD_TYPE.pal_m :		this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_PAL_M];		break;
				case ChannelPlanDefs.ENUM_STD_TYPE.pal_n :		this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_PAL_N];		break;
				case ChannelPlanDefs.ENUM_STD_TYPE.secam_b :	this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_SECAM_B];		break;
				case ChannelPlanDefs.ENUM_STD_TYPE.secam_gh :	this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_SECAM_GH];	break;
				case ChannelPlanDefs.ENUM_STD_TYPE.secam_kl :	this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_SECAM_KL];	break;
				default :																											this.SelectedIndex = -1;									break;
			}
		}

		/// <summary>
		/// Walks the same comparison chain as GetCurrentModulation but returns the XML spelling, in
		/// which paired systems keep a slash: the PAL G/H entry gives "pal-g/h". No selection gives
		/// an empty string, not null.
		/// </summary>
		public string GetCurrentModulationXmlName()
		{
			this.Initialize();

			if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_NTSC_M])
				return "ntsc-m";
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_PAL_B])
				return "pal-b";
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_PAL_GH])
				return "pal-g/h";
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_PAL_I])
				return "pal-i";
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_PAL_M])
				return "pal-m";
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_PAL_N])
				return "pal-n";
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_SECAM_B])
				return "secam-b";
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_SECAM_GH])
				return "secam-g/h";
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_SECAM_KL])
				return "secam-k/l";
			else
				return "";
		}

		/// <summary>
		/// Inverse of GetCurrentModulationXmlName. The input is trimmed and lowercased, so "
		/// SECAM-K/L " selects the SECAM K/L entry. Any other text, including an empty string,
		/// clears the selection, and a null argument throws at Trim.
		/// </summary>
		public void SetCurrentModulationXmlName(string modXmlName)
		{
			this.Initialize();

			// Retrieve corresponding value
			switch (modXmlName.Trim().ToLower())
			{
				case "ntsc-m" :		this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_NTSC_M];		break;
				case "pal-b" :		this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_PAL_B];		break;
				case "pal-g/h" :	this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_PAL_GH];		break;
				case "pal-i" :		this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_PAL_I];		break;
				case "pal-m" :		this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_PAL_M];		break;
				case "pal-n" :		this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_PAL_N];		break;
				case "secam-b" :	this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_SECAM_B];		break;
				case "secam-g/h" :	this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_SECAM_GH];	break;
				case "secam-k/l" :	this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_SECAM_KL];	break;
				default :			this.SelectedIndex = -1;									break;
			}
		}

		/// <summary>
		/// The mbInitialized flag limits the fill to the first call, so the list is not rebuilt and
		/// the indices in mModIds stay matched to their entries.
		/// </summary>
		public void Initialize()
		{
			if (mbInitialized == false)
			{
				// Display text is looked up by resource key, so the names shown can change with
				// the resources while the enum values and XML names stay fixed.
				ResourceManager	aResManager	= new AvResManager().ResManager;

				//Load standard names from file
				base.Items.Clear();
				// Items.Add returns the position of the new entry. Into the cleared list these go
				// in constant order, NTSC-M at 0 through SECAM K/L at 8.
				mModIds[CBINDEX_MOD_TYPE_NTSC_M]		= base.Items.Add(aResManager.GetString("STD_NTSC_M"));
				mModIds[CBINDEX_MOD_TYPE_PAL_B]			= base.Items.Add(aResManager.GetString("STD_PAL_B"));
				mModIds[CBINDEX_MOD_TYPE_PAL_GH]		= base.Items.Add(aResManager.GetString("STD_PAL_GH"));
				mModIds[CBINDEX_MOD_TYPE_PAL_I]			= base.Items.Add(aResManager.GetString("STD_PAL_I"));
				mModIds[CBINDEX_MOD_TYPE_PAL_M]			= base.Items.Add(aResManager.GetString("STD_PAL_M"));
				mModIds[CBINDEX_MOD_TYPE_PAL_N]			= base.Items.Add(aResManager.GetString("STD_PAL_N"));
				mModIds[CBINDEX_MOD_TYPE_SECAM_B]		= base.Items.Add(aResManager.GetString("STD_SECAM_B"));
				mModIds[CBINDEX_MOD_TYPE_SECAM_GH]		= base.Items.Add(aResManager.GetString("STD_SECAM_GH"));
				mModIds[CBINDEX_MOD_TYPE_SECAM_KL]		= base.Items.Add(aResManager.GetString("STD_SECAM_KL"));

				//Initialization complete
				mbInitialized = true;
			}
		}
	}
}
