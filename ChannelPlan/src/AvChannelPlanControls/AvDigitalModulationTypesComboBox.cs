/*
 * A combo box offering two digital modulation entries, converting between the selected entry and
 * the lowercase XML names "qam64" and "qam256". Initialize fills the list once from resource
 * strings and keeps the index each Add returns in mModIds. Both conversion methods call Initialize
 * before comparing or setting SelectedIndex. An unmatched name clears the selection, and no
 * selection reads back as an empty string.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using ObroTo;
using AvChannelPlan;

namespace AvChannelPlanControls
{
	public class AvDigitalModulationTypesComboBox : System.Windows.Forms.ComboBox
	{
		//
		// Constant Declarations
		//
		private		const int		CBINDEX_MOD_TYPE_QAM64				=  0;
		private		const int		CBINDEX_MOD_TYPE_QAM256				=  1;
		//
		// Data Members
		//
		private		bool			mbInitialized						= false;
		private		int[]			mModIds								= new int[2];
		//
		// Methods
		//
		public string GetCurrentModulationXmlName()
		{
			this.Initialize();

			if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_QAM64])
				return "qam64";
			else if (this.SelectedIndex == mModIds[CBINDEX_MOD_TYPE_QAM256])
				return "qam256";
			else
				return "";
		}

		public void SetCurrentModulationXmlName(string modXmlName)
		{
			this.Initialize();
			// Trimming and lowercasing make the match ignore case and surrounding blanks, so "
			// QAM256 " selects the second entry; a null argument throws at Trim.
			switch (modXmlName.Trim().ToLower())
			{
				case "qam64" :		this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_QAM64];		break;
				case "qam256" :		this.SelectedIndex = mModIds[CBINDEX_MOD_TYPE_QAM256];		break;
				default :			this.SelectedIndex = -1;									break;
			}
		}

		public void Initialize()
		{
			if (mbInitialized == false)
			{
				ResourceManager	aResManager	= new AvResManager().ResManager;

				//Load standard names from file
				base.Items.Clear();
				mModIds[CBINDEX_MOD_TYPE_QAM64]		= base.Items.Add(aResManager.GetString("DIGITAL_QAM64"));
				mModIds[CBINDEX_MOD_TYPE_QAM256]	= base.Items.Add(aResManager.GetString("DIGITAL_QAM256"));

				//Initialization complete
				mbInitialized = true;
			}
		}
	}
}
