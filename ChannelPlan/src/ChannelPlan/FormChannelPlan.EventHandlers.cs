/*
 * Starts the channel plan editor as a single instance and handles the form's startup, channel
 * editing and file commands. Main waits on a named mutex, turns the command-line arguments into
 * startup settings, and runs the form. On load the form prepares its validator, resources,
 * constants, combo boxes and window bounds, loads the plan definition document, and then opens a
 * plan file. The channel, save, export, open and import handlers first commit or confirm pending
 * UI edits through UpdateDataFromUI or EnsureDataSaved, and stop when those refuse. The
 * file-dialog handlers put the process current directory back after the dialog closes.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

using ObroTo;
using ObroTo.UI;
using QuareLix;
using QuareLix.Validation;
using AvChannelPlan;

namespace ChannelPlan
{					
	/// <summary>
	/// Summary description for FormChannelPlan.
	/// </summary>
	public partial class FormChannelPlan : System.Windows.Forms.Form, IAllowChanges
	{
		[STAThread]
		static void Main (string [] parms)
		{
			bool quit = false;
			Mutex enforceSingleInstance = null;
            try
            {
				bool owns = false;
				string name = "SRTCPERUN";
				// The mutex is created without initial ownership, so WaitOne below is the call
				// that acquires it. A second process therefore waits there until the first one
				// releases it on exit; it does not quit.
				enforceSingleInstance = new Mutex (owns, name, out owns);
				enforceSingleInstance.WaitOne (); // will block if another instance of this program owns the mutex

				FormChannelPlan frmRun = new FormChannelPlan ();
				// Accepted forms are "/n", "file", "/e file", "file plan" and "/e file plan". Only
				// the "/e" forms pass true as the third argument, so "/e plans.xml Main" becomes
				// SetStartupFiles ("plans.xml", "Main", true). With no arguments, or more than
				// three, SetStartupFiles is not called and the load handler falls back to the last
				// file used.
				if (parms.Length == 1)
				{
					if (parms[0] == "/n")
					{
						frmRun.mCreateNewChannelPlanFile = true;
						frmRun.SetStartupFiles (null, null, false);
					}
					else
					{
						frmRun.SetStartupFiles (parms[0], null, false);
					}
				}
				else if (parms.Length == 2)
				{
					if (parms[0] == "/e")
					{
						frmRun.SetStartupFiles (parms[1], null, true);
					}
					else
					{
						frmRun.SetStartupFiles (parms[0], parms[1], false);
					}
				}
				else if (parms.Length == 3)
				{
					if (parms[0] == "/e")
					{
						frmRun.SetStartupFiles (parms[1], parms[2], true);
					}
					else
					{
						MessageBox.Show ("Bad command line parameters. Expected: [ /e ] filename [ planname ]", "Channel Plan Editor - Error");
						quit = true;
					}
				}
				// quit is set only by the bad three-argument case, so every other argument count
				// still runs the form.
				if (! quit)
				{
					Application.Run (frmRun);
				}
			}
			finally
			{
				// Releasing and closing the mutex here covers both the normal exit and an exception
				// thrown while building or running the form; released, it is not left abandoned to
				// a caller waiting on it.
				if (enforceSingleInstance != null)
				{
					enforceSingleInstance.ReleaseMutex ();
					enforceSingleInstance.Close ();
				}
			}
		}

		#region Event Handlers

		/// <summary>
		/// OnSelectedChannelChanged runs first so that edits to the current channel are pushed into
		/// the XML before that channel is copied as the template for the new one.
		/// </summary>
		private void evtNewChannel (Object sender, EventArgs e)
		{
			OnSelectedChannelChanged ();
			NewChannelDefaults defaults = new NewChannelDefaults ();
			defaults.channelNumber = null;
			if (this.ActiveChannel != null)
			{
				// if there's currently an active channel, use it as the default
				defaults.channelType = mCurrentChannelType;
				XmlNode nodeNumber = this.ActiveChannel.SelectSingleNode ("channelheader/number", this.nsmgrCPlans);
				defaults.channelTemplate = this.ActiveChannel;
				defaults.channelNumber = nodeNumber.InnerText;
				defaults.channelModulationXmlName = GetChannelModulationXmlType (this.ActiveChannel);
				// The new channel takes the next slot above the active one: its frequency is the
				// active frequency plus one channel width. For example, a frequency of 100000000
				// with a width of 6000000 gives a default of 106000000.
				defaults.channelWidth = (decimal) this.GetChannelWidthHz (this.ActiveChannel);
				defaults.channelFrequency = Decimal.Parse (this.GetChannelFreq (this.ActiveChannel)) + defaults.channelWidth;
			}
			else
			{
				// if there's no current channel, default to an analog channel
				defaults.channelType = ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog;
				// With no channel to copy, the modulation comes from the analog definition
				// selected with an empty modulation string, and no number, template, width or
				// frequency is set.
				XmlNode nodeModun = GetNodeRef (SelectChannelDefn (defaults.channelType, ""), "analog/modulation", nsmgrCPlans);
				defaults.channelModulationXmlName = nodeModun.InnerText;
			}
			// The created channel becomes the active one before the refresh, so the detail tab
			// shows the new channel.
			this.ActiveChannel = CreateNewChannel (defaults);
			RefreshCurrentChannel ();
			tabDetail.SelectedTab = tabChannel;
		}
		private void evtChannelDelete (Object sender, EventArgs e)
		{
			DeleteCurrentChannel ();
		}
		#endregion

		/// <summary>
		/// Returns false when the user cancels, or when a requested save still leaves the plan
		/// dirty. Preferences are saved on every call, whether or not the plan is dirty.
		/// </summary>
		private bool EnsureDataSaved ()
		{
			bool retVal = true;
			SavePreferences();
			if (this.IsDirty)
			{
				// give the user the opportunity to save the current config-set
				DialogResult choice = MessageBox.Show ( this,
											mResMgr.GetString ("FileNotSaved"),
											mResMgr.GetString ("AppName"),
											MessageBoxButtons.YesNoCancel );
				switch (choice)
				{
					case DialogResult.Yes:
						OnSaveChannelPlanFile ();
						// OnSaveChannelPlanFile also leaves IsDirty set when UpdateDataFromUI
						// refuses the edits or when writing the file throws, so those cases also
						// return false.
						if (this.IsDirty)
						{	// user must have selected no during subsequent Save As...
							retVal = false;
						}
						break;
					case DialogResult.No:
						// Choosing No discards the pending changes by clearing the dirty flag, so
						// the caller can go on.
						this.IsDirty = false;
						break;
					case DialogResult.Cancel:
						retVal = false;
						break;
				}
			}
			return retVal;
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			OnRequestAppExit ();
		}

		private void OnRequestAppExit ()
		{
			if (EnsureDataSaved ())
			{
				// mbExiting is set only after the user has agreed to save or discard, and just
				// before the message loop is told to exit.
				mbExiting = true;
				Application.Exit ();
			}
		}

		private void InitializeUI()
		{
			// The form passes itself, as IAllowChanges, to the channel list.
			this.listChannels.SetChangeHandler(this);

			//Populate the chanel type dropby
			CBINDEX_CHTYPE_ANALOG  = cbChType.Items.Add (mResMgr.GetString ("CHTYPE_ANALOG"));
			CBINDEX_CHTYPE_DIGITAL = cbChType.Items.Add (mResMgr.GetString ("CHTYPE_DIGITAL"));
			CBINDEX_CHTYPE_OTHER   = cbChType.Items.Add (mResMgr.GetString ("CHTYPE_OTHER"));

			CBINDEX_A2TYPE_NONE    = cbAudio2Type.Items.Add (mResMgr.GetString ("A2TYPE_NONE"));
			CBINDEX_A2TYPE_FM      = cbAudio2Type.Items.Add (mResMgr.GetString ("A2TYPE_FM"));
			CBINDEX_A2TYPE_DIGITAL = cbAudio2Type.Items.Add (mResMgr.GetString ("A2TYPE_DIGITAL"));

			CBINDEX_HUMTYPE_VIDEO = cbHum.Items.Add (mResMgr.GetString ("HUMTYPE_VIDEO"));
			CBINDEX_HUMTYPE_CW    = cbHum.Items.Add (mResMgr.GetString ("HUMTYPE_CW"));

			CBINDEX_HUMFREQ_50    = cbHumFreq.Items.Add ("50");
			CBINDEX_HUMFREQ_60    = cbHumFreq.Items.Add ("60");

			CBINDEX_CCNGFLD_F1    = cbCcnGatedField.Items.Add (mResMgr.GetString ("FIELD_1"));
			CBINDEX_CCNGFLD_F2    = cbCcnGatedField.Items.Add (mResMgr.GetString ("FIELD_2"));
			CBINDEX_CCNGFLD_FBOTH = cbCcnGatedField.Items.Add (mResMgr.GetString ("FIELD_BOTH"));

			CBINDEX_CSOGFLD_F1    = cbCsoGatedField.Items.Add (mResMgr.GetString ("FIELD_1"));
			CBINDEX_CSOGFLD_F2    = cbCsoGatedField.Items.Add (mResMgr.GetString ("FIELD_2"));
			CBINDEX_CSOGFLD_FBOTH = cbCsoGatedField.Items.Add (mResMgr.GetString ("FIELD_BOTH"));

			CBINDEX_CTBGFLD_F1     = cbCtbGatedField.Items.Add (mResMgr.GetString ("FIELD_1"));
			CBINDEX_CTBGFLD_F2     = cbCtbGatedField.Items.Add (mResMgr.GetString ("FIELD_2"));
			CBINDEX_CTBGFLD_FBOTH  = cbCtbGatedField.Items.Add (mResMgr.GetString ("FIELD_BOTH"));

			CBINDEX_ICRFLD_F1    = cbIcrField.Items.Add (mResMgr.GetString ("FIELD_1"));
			CBINDEX_ICRFLD_F2    = cbIcrField.Items.Add (mResMgr.GetString ("FIELD_2"));

			CBINDEX_DOMFLD_F1    = cbDomField.Items.Add (mResMgr.GetString ("FIELD_1"));
			CBINDEX_DOMFLD_F2    = cbDomField.Items.Add (mResMgr.GetString ("FIELD_2"));

			CBINDEX_ICRSIGT_MULTIBURST = cbIcrSignalType.Items.Add (mResMgr.GetString ("ICRSIGT_MBURST"));
			CBINDEX_ICRSIGT_GCR        = cbIcrSignalType.Items.Add (mResMgr.GetString ("ICRSIGT_GCR"));
			CBINDEX_ICRSIGT_CABLESWEEP = cbIcrSignalType.Items.Add (mResMgr.GetString ("ICRSIGT_CSWEEP"));

			CBINDEX_DOMSIGT_MULTIBURST    = cbDomSignalType.Items.Add (mResMgr.GetString ("DOMSIGT_MBURST"));
			CBINDEX_DOMSIGT_NTC7          = cbDomSignalType.Items.Add (mResMgr.GetString ("DOMSIGT_NTC7"));
			CBINDEX_DOMSIGT_COMPOSITETX   = cbDomSignalType.Items.Add (mResMgr.GetString ("DOMSIGT_COMPTX"));

			CBINDEX_VDGPFLD_F1               = cbVideoDgpField.Items.Add (mResMgr.GetString ("FIELD_1"));
			CBINDEX_VDGPFLD_F2               = cbVideoDgpField.Items.Add (mResMgr.GetString ("FIELD_2"));
			CBINDEX_VDPGSIGT_NTC7            = cbVideoDgpSignalType.Items.Add (mResMgr.GetString ("VIDEOSIGT_NTC7"));
			CBINDEX_VDPGSIGT_COMPTX          = cbVideoDgpSignalType.Items.Add (mResMgr.GetString ("VIDEOSIGT_COMPTX"));
			CBINDEX_VDPGSIGT_FLINE5ST        = cbVideoDgpSignalType.Items.Add (mResMgr.GetString ("VIDEOSIGT_FLINE5ST"));
			CBINDEX_VDPGSIGT_FLINE10ST       = cbVideoDgpSignalType.Items.Add (mResMgr.GetString ("VIDEOSIGT_FLINE10ST"));
			CBINDEX_VDPGSIGT_FLINERAMP       = cbVideoDgpSignalType.Items.Add (mResMgr.GetString ("VIDEOSIGT_FLINERAMP"));
			CBINDEX_VIDEOYCFLD_F1            = cbVideoYcField.Items.Add (mResMgr.GetString ("FIELD_1"));
			CBINDEX_VIDEOYCFLD_F2            = cbVideoYcField.Items.Add (mResMgr.GetString ("FIELD_2"));
			CBINDEX_VIDEOYCSIGT_NTC7         = cbVideoYcSignalType.Items.Add (mResMgr.GetString ("VIDEOSIGT_NTC7"));
			CBINDEX_VIDEOYCSIGT_COMPTX       = cbVideoYcSignalType.Items.Add (mResMgr.GetString ("VIDEOSIGT_COMPTX"));
			CBINDEX_VIDEOYCSIGT_SINXXPBAR    = cbVideoYcSignalType.Items.Add (mResMgr.GetString ("VIDEOSIGT_SINXXPBAR"));
			CBINDEX_VIDEOSNFLD_F1            = cbVideoSnField.Items.Add (mResMgr.GetString ("FIELD_1"));
			CBINDEX_VIDEOSNFLD_F2            = cbVideoSnField.Items.Add (mResMgr.GetString ("FIELD_2"));
			CBINDEX_VIDEOSNSIGT_NTC7         = cbVideoSnSignalType.Items.Add (mResMgr.GetString ("VIDEOSIGT_NTC7"));
			CBINDEX_VIDEOSNSIGT_COMPTX       = cbVideoSnSignalType.Items.Add (mResMgr.GetString ("VIDEOSIGT_COMPTX"));
			CBINDEX_VIDEOSNSIGT_SINXXPBAR    = cbVideoSnSignalType.Items.Add (mResMgr.GetString ("VIDEOSIGT_SINXXPBAR"));

			CBINDEX_OTHER_BURST_BURST      = cbOtherBurst.Items.Add (mResMgr.GetString ("OTHERBURST_BURST"));
			CBINDEX_OTHER_BURST_CONTINUOUS = cbOtherBurst.Items.Add (mResMgr.GetString ("OTHERBURST_CONT"));

			System.Drawing.Rectangle rectLastSavedWinBounds = new Rectangle ((int)mCPlanPrefs.LastCPEdWinX,
																			 (int)mCPlanPrefs.LastCPEdWinY,
																			 (int)mCPlanPrefs.LastCPEdWinW,
																			 (int)mCPlanPrefs.LastCPEdWinH);
			// if user display configuration changes from run to run we don't want to reopen off of the screen
			System.Drawing.Rectangle rectScreenSize = new Rectangle (0, 0, 
																	 System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width,
																	 System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height);
			// A saved rectangle counts as on screen if any part of it overlaps the primary
			// monitor. For example, X=3000 on a 1920-wide monitor does not overlap, so all four
			// values are reset to the default marker.
			if (! rectScreenSize.IntersectsWith (rectLastSavedWinBounds))
			{
				// the saved bounds are off the screen, so fall back to the default position
				mCPlanPrefs.LastCPEdWinX = lCPlanCPED_WSIZE_DFT;
				mCPlanPrefs.LastCPEdWinY = lCPlanCPED_WSIZE_DFT;
				mCPlanPrefs.LastCPEdWinW = lCPlanCPED_WSIZE_DFT;
				mCPlanPrefs.LastCPEdWinH = lCPlanCPED_WSIZE_DFT;
			}
			// Saved bounds are applied only when none of the four values equals the default
			// marker, so a reset from the check above leaves the designer's position in place.
			if (mCPlanPrefs.LastCPEdWinX != lCPlanCPED_WSIZE_DFT &&
				mCPlanPrefs.LastCPEdWinY != lCPlanCPED_WSIZE_DFT &&
				mCPlanPrefs.LastCPEdWinW != lCPlanCPED_WSIZE_DFT &&
				mCPlanPrefs.LastCPEdWinH != lCPlanCPED_WSIZE_DFT)
			{
				try
				{
					Rectangle rectWin = new Rectangle ((int)mCPlanPrefs.LastCPEdWinX,
													   (int)mCPlanPrefs.LastCPEdWinY,
													   (int)mCPlanPrefs.LastCPEdWinW,
													   (int)mCPlanPrefs.LastCPEdWinH);
					// Any exception from setting Bounds is swallowed, and the window keeps its
					// default placement.
					this.Bounds = rectWin;
				}
				catch (Exception)
				{	// do nothing - we'll just use the default position on failure
				}
			}

			// The splitter position is restored only when a non-default value has been saved.
			if (mCPlanPrefs.LastCPEdSplit != lCPlanCPED_SPLIT_DFT)
				this.splitterListDetail.SplitPosition = (int)mCPlanPrefs.LastCPEdSplit;
		}
		
		/// <summary>
		/// The calls run in a set order. InitializeUI reads strings through mResMgr, so it comes
		/// after InitializeResources, and the plan definition document is loaded before any plan
		/// file is opened.
		/// </summary>
		private void FormChannelPlan_Load (object sender, System.EventArgs e)
		{
			mFormValidator = new AvValidation (this);
			mFormValidator.SetErrorTextControl (statusBar);
			// The refresh timer only gets its Tick handler here; nothing in this method starts it.
			mRefreshTabTimer.Tick += new EventHandler (DelayedRefreshChannelTabs);

			listChannels.ListViewItemSorter = new ChannelListSorter ();
            InitializeResources(); // loads message strings for the various controls
            LoadConstants();       // loads values of all XML enumerations in the ChannelPlanConstants file
			InitializeUI();        // populates the controls with items from the resource class containing their strings

            // force the creation of the window so we can refresh it before we've shown it for the first time.
            this.tabDetail.CreateControl ();
			LoadChannelPlanDefn();

			// There are three startup paths: a file named on the command line, the /n option, or
			// the last file recorded in the preferences.
			if (mStartupChannelPlanFile != null && mStartupChannelPlanFile.Length > 0)
			{
				// With /e, the New, Open, Export and Import menus are disabled. Save As also keeps
				// ActiveChannelPlanFile unchanged in that mode.
				if (mbSpecificFile)
				{
					// prevent user from opening a different file if one was specified on the command-line
					menuNew.Enabled = false;
					menuOpen.Enabled = false;
					menuExport.Enabled = false;
					menuItemImportAT2000.Enabled = false;
				}
				LoadChannelPlanFile (mStartupChannelPlanFile, true);
				if (mStartupChannelPlanName != null && mStartupChannelPlanName.Length > 0)
				{
					// We're auto-switching to a channel-plan, do it before we're fully on-screen
					foreach (TabPage page in this.tabChannelPlans.Controls)
					{
						// Plan names are compared case-insensitively, and the first tab that
						// matches wins. If no tab matches, whichever plan the file load selected
						// stays current.
						if (page.Text.ToLower () == mStartupChannelPlanName.ToLower ())
						{
							// Nothing has been edited yet, so the plan shown so far is not
							// validated on leaving it.
							mIgnoreUINotifications = true;
							tabChannelPlans.SelectedTab = page;
							mIgnoreUINotifications = false;
							// OnSelectChannelPlan is called directly because notifications were
							// suppressed while SelectedTab was set.
							this.OnSelectChannelPlan ();
							break;
						}
					}
				}
			}
			else if (this.mCreateNewChannelPlanFile)
			{	// /N option
				// The /n option passes a null path to LoadChannelPlanFile in place of a file name.
				LoadChannelPlanFile (null, true);
			}
			else
			{
				// Try to opening the last file used
				LoadChannelPlanFile (mCPlanPrefs.LastCPlanFile, true);
			}

		}

        private void cbChType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ChangeChannelType();
		}

		private void ChangeChannelType ()
		{
			// The channel is marked dirty even when the selected type turns out to equal the
			// current one.
			this.IsChannelDirty = true;
			string newDefaultName;
			string oldDefaultName;
			// Get the header nodes of the active channel
			XmlNode currentHeaderNode = GetNodeRef (ActiveChannel, "channelheader", nsmgrCPlans);
			XmlNode nodeName = GetNodeRef (currentHeaderNode, "name", nsmgrCPlans);
			XmlNode nodeType = GetNodeRef (currentHeaderNode, "type", nsmgrCPlans);
			// Create a reference to the correct channel definition in the Channel Plan Definition file (based on type)
			string curType = GetNodeRef (ActiveChannel, "channelheader/type", nsmgrCPlans).InnerText;
			XmlNode tmpChanDefn;
			if (curType == "analog")
			{
				tmpChanDefn = SelectChannelDefn (ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog, "");
				oldDefaultName = GetNodeRef (tmpChanDefn, "channelheader/name", nsmgrCPlans).InnerText;
			}
			else if (curType == "digital")
			{
				tmpChanDefn = SelectChannelDefn (ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital, "");
				oldDefaultName = GetNodeRef (tmpChanDefn, "channelheader/name", nsmgrCPlans).InnerText;
			}
			else if (curType == "other")
			{
				tmpChanDefn = SelectChannelDefn (ChannelPlanDefs.ENUM_CHANNEL_TYPE.other, "");
				oldDefaultName = GetNodeRef (tmpChanDefn, "channelheader/name", nsmgrCPlans).InnerText;
			}
			else
			{
				oldDefaultName = "";
			}
			ChannelPlanDefs.ENUM_CHANNEL_TYPE uiChannelType;
			// The combo index is turned into a channel type through the index constants set in
			// InitializeUI; an index outside them gives unknown, and the switch below treats unknown as
			// analog.
			if (this.cbChType.SelectedIndex == CBINDEX_CHTYPE_ANALOG)
			{
				uiChannelType = ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog;
			}
			else if (this.cbChType.SelectedIndex == CBINDEX_CHTYPE_DIGITAL)
			{
				uiChannelType = ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital;
			}
			else if (this.cbChType.SelectedIndex == CBINDEX_CHTYPE_OTHER)
			{
				uiChannelType = ChannelPlanDefs.ENUM_CHANNEL_TYPE.other;
			}
			else
			{
				// ERROR ----
				uiChannelType = ChannelPlanDefs.ENUM_CHANNEL_TYPE.unknown;
			}
			// The XML is changed only when the combo's type differs from mCurrentChannelType, so
			// selecting the same type again does not replace the channel's type-specific settings.
			if (uiChannelType != this.mCurrentChannelType)
			{
				// remove the node for the old channel type
				XmlNode oldCTypeNode = ActiveChannel.SelectSingleNode (this.mCurrentChannelType.ToString ());
				if (oldCTypeNode != null)
					ActiveChannel.RemoveChild (oldCTypeNode);
				// add the node for the new channel type
				XmlNode newCTypeNode;
                XmlNode nodeChannelDefn;
				switch (uiChannelType)
				{
					case ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog :
					default :
                        nodeChannelDefn = this.SelectChannelDefn(ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog, this.GetChannelXmlModulationFromUI());
                        // The definition node belongs to PlanDefinition, a different XmlDocument.
                        // It has to be imported into ActiveDocument before AppendChild, because
                        // XmlNode.AppendChild rejects nodes owned by another document.
                        newCTypeNode = this.ActiveDocument.ImportNode(nodeChannelDefn.SelectSingleNode("analog"), true);
						ActiveChannel.AppendChild (newCTypeNode);
						break;
					case ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital :
						nodeChannelDefn = this.SelectChannelDefn (ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital, this.GetChannelXmlModulationFromUI());
						newCTypeNode = this.ActiveDocument.ImportNode (nodeChannelDefn.SelectSingleNode ("digital"), true);
						ActiveChannel.AppendChild (newCTypeNode);
						break;
					case ChannelPlanDefs.ENUM_CHANNEL_TYPE.other :
						nodeChannelDefn = this.SelectChannelDefn (ChannelPlanDefs.ENUM_CHANNEL_TYPE.other, this.GetChannelXmlModulationFromUI());
						newCTypeNode = this.ActiveDocument.ImportNode (nodeChannelDefn.SelectSingleNode ("other"), true);
						ActiveChannel.AppendChild (newCTypeNode);
						break;
				}
				// For an unknown type the default branch loads the analog template, but
				// mCurrentChannelType and the type node still receive unknown.
				newDefaultName = GetNodeRef (nodeChannelDefn, "channelheader/name", nsmgrCPlans).InnerText;
				this.mCurrentChannelType = uiChannelType;
				nodeType.InnerText = this.mCurrentChannelType.ToString ();

                // For example, a channel still carrying the analog default name becomes the
                // digital default name when switched to digital, while a name the user typed is
                // kept.
                if (nodeName.InnerText == oldDefaultName)
                {
                    // The user did not set a custom name for the channel, so update it with the default name
                    // for this new channel type and modulation
                    nodeName.InnerText = newDefaultName;
                }

				this.RefreshCurrentChannel ();
			}

		}

		private void listChannels_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// mIgnoreUINotifications lets code change the selection without running the
			// commit-and-refresh logic.
			if (! mIgnoreUINotifications)
				OnSelectedChannelChanged ();
		}

		private void OnSelectedChannelChanged ()
		{
			// If UpdateDataFromUI refuses, the whole update is skipped. The list may then show a
			// new selection while ActiveChannel and the detail tabs still hold the previous
			// channel.
			bool okToUpdate = UpdateDataFromUI (true);  // pass actual sense, we want to see if they 
			                                            // need to have an alert (w/ correctable) to save data
			if (okToUpdate)
			{
				ListView.SelectedListViewItemCollection selItems = listChannels.SelectedItems;
				if (selItems.Count > 0)
				{
					btnChannelDelete.Enabled = true;
					mListChannels_CurrentChannel = selItems [0];
					// Each list item's Tag holds the channel's XmlNode. Only the first selected
					// item becomes active, and an empty selection clears ActiveChannel and
					// disables Delete.
					this.ActiveChannel = (XmlNode) mListChannels_CurrentChannel.Tag;
					listChannels.Focus ();
				}
				else
				{
					btnChannelDelete.Enabled = false;
					mListChannels_CurrentChannel = null;
					this.ActiveChannel = null;
				}
				this.RefreshCurrentChannel ();
				ClearErrorsTabChannelInfo ();
				ValidateTabChannelInfo (false);
			}
		}

		private void menuSave_Click(object sender, EventArgs ev)
		{
			this.OnSaveChannelPlanFile ();
		}

		private void OnSaveChannelPlanFile ()
		{
			bool okToUpdate = UpdateDataFromUI (true);  // pass actual sense, we want to see if they 
			                                            // need to have an alert (w/ correctable) to save data
			if (okToUpdate)
			{
				// With no file yet, the save goes through Save As, which asks for a name.
				if (ActiveChannelPlanFile != null)
				{
					try
					{
						// On failure IsDirty stays set, and EnsureDataSaved relies on that to
						// report that the save did not happen.
						this.ActiveDocument.Save (ActiveChannelPlanFile);
						this.IsDirty = false;
					}
					catch (Exception e)
					{
						string s = this.mResMgr.GetString ("CPlanSaveError");
						AvPgmException.Show (this, String.Format (s, ActiveChannelPlanFile, e.Message));
					}
				}
				else
				{
					this.menuSaveAs_Click (null, null);
				}
			}
		}

		private void menuSaveAs_Click(object sender, EventArgs ev)
		{
			bool okToUpdate = UpdateDataFromUI (true);  // pass actual sense, we want to see if they 
			                                            // need to have an alert (w/ correctable) to save data
			if (okToUpdate)
			{
				SaveFileDialog saveCPlanFile = new SaveFileDialog ();
				saveCPlanFile.CheckFileExists = false;
				saveCPlanFile.Title = mResMgr.GetString ("CPlanSaveTitle");
				saveCPlanFile.Filter = mResMgr.GetString ("CPlanDlgFilter");
                saveCPlanFile.FilterIndex = 0;
				saveCPlanFile.RestoreDirectory = false;
				saveCPlanFile.AddExtension = true;
				// The dialog's starting name and folder come from the current file and the last
				// plan path recorded in the preferences.
				if (ActiveChannelPlanFile != null)
					saveCPlanFile.FileName = ActiveChannelPlanFile;
				if (this.mCPlanPrefs.LastCPlanPath != null)
					saveCPlanFile.InitialDirectory = mCPlanPrefs.LastCPlanPath;
				// With RestoreDirectory false, the dialog can change the process current
				// directory. The value is saved here so it can be read as the chosen folder and
				// then put back.
				string saveDir = System.Environment.CurrentDirectory;
				if (saveCPlanFile.ShowDialog () == DialogResult.OK)
				{
					// user didn't cancel the dialog
					FileInfo fileInf = new FileInfo (saveCPlanFile.FileName);
					// An existing read-only target is rejected with a message, and nothing is
					// written.
					if (fileInf.Exists && ((fileInf.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly))
					{
						string s = mResMgr.GetString ("CPSaveReadOnly");
						MessageBox.Show (this, s, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						// With /e, neither ActiveChannelPlanFile nor the last path changes, so the
						// document is written to the file named at startup, not to the name picked
						// in the dialog.
						if (! mbSpecificFile)
						{
							ActiveChannelPlanFile = saveCPlanFile.FileName;
							this.mCPlanPrefs.LastCPlanPath = System.Environment.CurrentDirectory;
						}
						try
						{
							this.ActiveDocument.Save (ActiveChannelPlanFile);
							// The file is recorded only after Save succeeds, and IsDirty is
							// cleared only then.
							SetActiveChannelPlanFile (ActiveChannelPlanFile);
							this.IsDirty = false;
						}
						catch (Exception e)
						{
							String s = mResMgr.GetString ("CPlanSaveError");
							AvPgmException.Show (this, String.Format (s, ActiveChannelPlanFile, e.Message));
						}
					}
				}
				saveCPlanFile.Dispose ();
				System.Environment.CurrentDirectory = saveDir;
			}
		}

		private void menuOpen_Click(object sender, EventArgs e)
		{
			// Pending changes are saved or discarded first; a Cancel, or a save that failed, stops
			// the open.
			bool okToOpen = EnsureDataSaved ();

			if (okToOpen)
			{
				OpenFileDialog openCPlanFile = new OpenFileDialog ();
				openCPlanFile.CheckFileExists = true;
				openCPlanFile.Multiselect = false;
				openCPlanFile.Title = mResMgr.GetString ("CPlanOpenTitle");
				openCPlanFile.Filter = mResMgr.GetString ("CPlanDlgFilter");
                openCPlanFile.FilterIndex = 0;
				openCPlanFile.RestoreDirectory = false;
				if (this.mCPlanPrefs.LastCPlanPath != null)
					openCPlanFile.InitialDirectory = mCPlanPrefs.LastCPlanPath;
				string openDir = System.Environment.CurrentDirectory;
				if (openCPlanFile.ShowDialog () == DialogResult.OK)
				{
					// user didn't cancel the dialog
					if (! mbSpecificFile)
					{
						// With /e this menu is disabled at load. If the handler still ran,
						// ActiveChannelPlanFile would stay unchanged and the current file would
						// simply be reloaded.
						ActiveChannelPlanFile = openCPlanFile.FileName;
						this.mCPlanPrefs.LastCPlanPath = System.Environment.CurrentDirectory;
					}
					// The false second argument differs from the true used at startup, so
					// LoadChannelPlanFile can tell a user-driven open from the startup load.
					LoadChannelPlanFile (ActiveChannelPlanFile, false);
				}
				openCPlanFile.Dispose ();
				System.Environment.CurrentDirectory = openDir;
			}
		}

		private void menuExportAT2000_Click(object sender, EventArgs ev)
		{
			bool okToUpdate = UpdateDataFromUI (true);  // pass actual sense, we want to see if they 
			                                            // need to have an alert (w/ correctable) to save data
			if (okToUpdate)
			{
				// The export dialog proposes the current plan's file name without its extension.
				SaveFileDialog exportCPlanFile = new SaveFileDialog ();
				exportCPlanFile.CheckFileExists = false;
				exportCPlanFile.Title = mResMgr.GetString ("CPlanExportTitle");
				exportCPlanFile.Filter = mResMgr.GetString ("CPlanExportDlgFilter");
                exportCPlanFile.FilterIndex = 0;
				exportCPlanFile.RestoreDirectory = false;
				exportCPlanFile.AddExtension = true;
				exportCPlanFile.FileName = System.IO.Path.GetFileNameWithoutExtension (ActiveChannelPlanFile);
				if (this.mCPlanPrefs.LastCPlanPath != null)
					exportCPlanFile.InitialDirectory = mCPlanPrefs.LastCPlanPath;
				string saveDir = System.Environment.CurrentDirectory;
				if (exportCPlanFile.ShowDialog () == DialogResult.OK)
				{
					// user didn't cancel the dialog
					this.mCPlanPrefs.LastCPlanPath = System.Environment.CurrentDirectory;
					try
					{
						// The translator writes ActiveDocument to the chosen file. Neither
						// ActiveChannelPlanFile nor the dirty flag changes, so exporting does not
						// count as saving the plan.
						At2000Translator translator = new At2000Translator (this.mResMgr);
						translator.Export (exportCPlanFile.FileName, this.ActiveDocument);
					}
					catch (Exception e)
					{
						string s = mResMgr.GetString ("CPlanSaveError");
						AvPgmException.Show (this, String.Format (s, ActiveChannelPlanFile, e.Message));
					}
				}
				exportCPlanFile.Dispose ();
				System.Environment.CurrentDirectory = saveDir;
			}
		}

		private void menuItemImportAT2000_Click(object sender, System.EventArgs e)
		{
			ImportChannelPlan ();
		}

		private void ImportChannelPlan ()
		{
			bool okToImport = EnsureDataSaved ();

			if (okToImport)
			{
				// xdocImport stays null when the translator throws. Then the current plan is left
				// untouched.
				XmlDocument xdocImport = null;
				OpenFileDialog importCPlanFile = new OpenFileDialog ();
				importCPlanFile.CheckFileExists = false;
				importCPlanFile.Title = mResMgr.GetString ("CPlanImportTitle");
				importCPlanFile.Filter = mResMgr.GetString ("CPlanImportDlgFilter");
                importCPlanFile.FilterIndex = 0;
				importCPlanFile.RestoreDirectory = false;
				importCPlanFile.AddExtension = true;
				importCPlanFile.FileName = System.IO.Path.GetFileNameWithoutExtension (ActiveChannelPlanFile);
				if (this.mCPlanPrefs.LastCPlanPath != null)
					importCPlanFile.InitialDirectory = mCPlanPrefs.LastCPlanPath;
				string importDir = System.Environment.CurrentDirectory;
				if (importCPlanFile.ShowDialog () == DialogResult.OK)
				{
					this.mCPlanPrefs.LastCPlanPath = System.Environment.CurrentDirectory;
					try
					{
						At2000Translator translator = new At2000Translator (this.mResMgr);
						xdocImport = translator.ImportFromACP (importCPlanFile.FileName);
					}
					catch (Exception e)
					{
						string s = mResMgr.GetString ("CPlanSaveError");
						AvPgmException.Show (this, String.Format (s, ActiveChannelPlanFile, e.Message));
					}
					if (xdocImport != null)
					{
						// An empty plan is created first and the imported document assigned
						// afterwards, so the UI is filled from the imported content.
						CreateEmptyChannelPlanFile ();
						this.ActiveDocument = xdocImport;
						// The imported content exists only in memory, so the plan is marked dirty
						// and closing prompts to save it.
						this.IsDirty = true;
						FillUIWithChannelPlanFile ();
					}
				}
				importCPlanFile.Dispose ();
				System.Environment.CurrentDirectory = importDir;
			}
		}

		private string GetXPathChannelDefn (string typeString)
		{
			// For example, "digital" gives channel[channelheader/type="digital"], which selects
			// definition channels by the type in their header.
			return "channel[channelheader/type=\"" + typeString + "\"]";
		}

        public string GetChannelModulationXmlType(XmlNode channel)
        {
            string typeString = "";
            // A null channel falls back to ActiveChannel; if both are null, the result is an empty
            // string.
            if (channel == null)
                channel = ActiveChannel;
            if (channel != null)
            {
                XmlNode nodeModun;
                // The modulation path is chosen from the current UI channel type, not the type
                // stored in the given channel, so the two must agree. For unknown the result is an
                // empty string.
                switch (this.mCurrentChannelType)
                {
                    case ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog:
                        nodeModun = GetNodeRef(channel, "analog/modulation", this.nsmgrCPlans);
                        typeString = nodeModun.InnerText;
                        break;
                    case ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital:
                        nodeModun = GetNodeRef(channel, "digital/modulation", this.nsmgrCPlans);
                        typeString = nodeModun.InnerText;
                        break;
                    case ChannelPlanDefs.ENUM_CHANNEL_TYPE.other:
                        nodeModun = GetNodeRef(channel, "other/modulation", this.nsmgrCPlans);
                        typeString = nodeModun.InnerText;
                        break;
                }
            }
			return typeString;
		}

		private void LoadChannelPlanDefn ()
		{
			// The two parts are joined without adding a separator, so one of them must supply it.
			string path = BrinoTro.GetApplicationPath () + PLANDEFN_DFTNAME;
			try
			{
				this.PlanDefinition = new XmlDataDocument ();
				this.PlanDefinition.Load (path);
			}
			catch (Exception e)
			{
				string errmsg = this.mResMgr.GetString ("PlanDefnLoadErr");
				AvPgmException.Show (this, String.Format (errmsg, path, e.Message));
				// If the definition cannot be loaded, the error is shown and the form is told to
				// close, because channel creation and type changes read their templates from this
				// document.
				this.Close ();
			}
		}

	}
}
