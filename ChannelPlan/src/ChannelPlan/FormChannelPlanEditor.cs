/*
 * Finds channel definitions in a plan definition document, creates and deletes channel nodes in
 * the active plan, and validates the form's tabs before writing plan header fields back to the
 * XML. New and deleted channels go through three stores that must stay in step: the active plan's
 * XML, the cache of used channel numbers, and the channel list view. Validation marks bad controls
 * through mFormValidator, and SetFirstErrorTab records the first failing tab and switches to it,
 * so ClearErrors must reset that record before a new pass. ValidateUIForm checks plan info, then
 * channel info, then the current channel type, and UpdateDataFromUI writes back only when that
 * pass returns true.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using Microsoft.Win32;

using ObroTo;
using ObroTo.UI;
using QuareLix;
using QuareLix.Validation;

using static AvChannelPlan.ChannelPlanDefs;

namespace ChannelPlan
{
	public partial class FormChannelPlan : System.Windows.Forms.Form, IAllowChanges
	{
		#region Protected methods... used by FormAvChannelPlan.cs or the various UserControls.

        /// <summary>
        /// Returns a channel definition node from PlanDefinition for the given type and modulation,
        /// or null after reporting an error and closing the form. It first looks for an exact
        /// type-and-modulation match, then falls back to the first channel of the same type, so the
        /// modulation is only a preference. CreateNewChannel uses it when no template is supplied.
        /// </summary>
        public XmlNode SelectChannelDefn(ENUM_CHANNEL_TYPE channelType,
            string xmlModulationType)
        {
            // Stays null unless one of the lookups succeeds, so both the error path and the
            // exception path return null.
            XmlNode nodeChannelDefn = null;

            try
            {
                string channelTag;
                string modulationTag;

                // Analog, digital and other channels all keep their modulation under a child
                // element named after the channel type, so only the channel tag differs between
                // these cases.
                switch (channelType)
                {
                    // An unknown type gets empty tags, which build an XPath that
                    // will match no channel, which leads to the error path below.
                    default:
                    case ENUM_CHANNEL_TYPE.unknown:
                        channelTag = "";
                        modulationTag = "";
                        break;

                    case ENUM_CHANNEL_TYPE.analog:
                        channelTag = "analog";
                        modulationTag = "modulation";
                        break;

                    case ENUM_CHANNEL_TYPE.digital:
                        channelTag = "digital";
                        modulationTag = "modulation";
                        break;

                    case ENUM_CHANNEL_TYPE.other:
                        channelTag = "other";
                        modulationTag = "modulation";
                        break;
                }

                // Search the <plan definition> for a channel plan entry
                // that matches the given xmlModulationType ("ntsc-m", etc.).

                string channelDefnXPathExpr = @"channelplan/channel[channelheader/type=""" + channelTag + @"""][" +
                    channelTag + @"/" + modulationTag + @"=""" + xmlModulationType + @"""]";

                // For an analog channel with "ntsc-m", the expression is
                // channelplan/channel[channelheader/type="analog"][analog/modulation="ntsc-m"]. It
                // is evaluated from the document element, and SelectSingleNode returns the first
                // match in document order.
                nodeChannelDefn = PlanDefinition.DocumentElement.SelectSingleNode(
                    channelDefnXPathExpr, nsmgrCPlans);

                // If a channel plan defn entry wasn't found that matches the
                // channel type and modulation (in case of analog and digital),
                // just get an arbitrary CP def for that channel type (analog,
                // digital, other),
                if (null == nodeChannelDefn)
                {
                    // The fallback drops the modulation predicate. With the example above it
                    // becomes channelplan/channel[channelheader/type="analog"], which returns the
                    // first analog channel whatever its modulation.
                    channelDefnXPathExpr = @"channelplan/channel[channelheader/type=""" + channelTag +
                        @"""]";

                    nodeChannelDefn = PlanDefinition.DocumentElement.SelectSingleNode(
                        channelDefnXPathExpr, nsmgrCPlans);
                }

                if (null == nodeChannelDefn)
                {
                    // The resource string is a format string whose placeholder receives the
                    // channel tag, so the message names the channel type that has no definition.
                    string errMsgFmtStr = mResMgr.GetString("PlanDefnEntryErr");

                    AvPgmException.Show(this, String.Format(errMsgFmtStr, channelTag));

                    // The form is closed here but the method still returns null to its caller, so
                    // callers must not assume a node came back.
                    this.Close();
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from building or evaluating the XPath is shown by its message, and
                // the form closes just as it does when nothing is found.
                AvPgmException.Show(this, ex.Message);
                this.Close();
            }

            return nodeChannelDefn;
        }

		/// <summary>
		/// Removes the first selected channel from the plan and the list view and releases its
		/// number in the cache. Only selItems[0] is acted on, even if several rows are selected.
		/// With no selection nothing changes and IsDirty stays as it was.
		/// </summary>
		private void DeleteCurrentChannel()
		{
			ListView.SelectedListViewItemCollection selItems = listChannels.SelectedItems;
			if (0 < selItems.Count)
			{
				IsDirty = true;
				mListChannels_CurrentChannel = selItems[0];
				// Each list view item's Tag holds the channel's XmlNode in the active plan, which
				// is how the row is mapped back to the XML node to remove.
				ActiveChannel = (XmlNode)mListChannels_CurrentChannel.Tag;

				// Before removing the cp channel, update the cache of used
				// channel numbers.
				XmlNode nodeChannelNumber = ActiveChannel.SelectSingleNode(
					"channelheader/number", nsmgrCPlans);
				// The number is read and released before the node leaves the plan, because
				// afterwards it can no longer be reached through ActiveChannel. CreateNewChannel
				// passes true for the number it adds, and this call passes false.
				UpdateChannelNumberCache(nodeChannelNumber.InnerText, false);

				// Remove the possibly edited but un-updated channel data from
				// the ActiveDocument.
				ActiveChannelPlan.RemoveChild(ActiveChannel);

				// Remove the channel from the UI listview widget.
				listChannels.Items.Remove(mListChannels_CurrentChannel);
				// Both references are cleared so nothing keeps pointing at the detached node and
				// the removed row.
				ActiveChannel = null;
				mListChannels_CurrentChannel = null;

				// Update the listview widget.
				listChannels.Focus();
				// After focus returns to the list, the focused row, if there is one, is selected
				// so that another channel becomes highlighted.
				if (null != listChannels.FocusedItem)
				{
					listChannels.FocusedItem.Selected = true;
				}
			}
		}

		/// <summary>
		/// Builds a new channel node, gives it a unique number and the requested modulation and
		/// frequency, adds it to the active plan and the list view, and returns the node now in the
		/// plan. Every branch takes channelTemplate when one is given and otherwise imports the
		/// definition found by SelectChannelDefn into ActiveDocument.
		/// </summary>
		public XmlNode CreateNewChannel(NewChannelDefaults channelDefaults)
		{
            // The form is marked dirty before any node exists, so it is dirty even if a later step
            // fails.
            this.IsDirty = true;

            // Make a copy of the XML definition in specifications.
            XmlNode newXmlChannel = null;
            switch (channelDefaults.channelType)
            {
                // Any other type, unknown included, is built as an analog channel.
                default:
                case ENUM_CHANNEL_TYPE.unknown:
                case ENUM_CHANNEL_TYPE.analog:
                    if (null != channelDefaults.channelTemplate)
                    {
                        // CloneNode(true) copies the template together with all of its
                        // descendants, so editing the new channel leaves the template unchanged.
                        newXmlChannel =
                            channelDefaults.channelTemplate.CloneNode(true);
                    }
                    else
                    {
                        // ImportNode(..., true) makes a deep copy owned by ActiveDocument. This is
                        // needed because the definition belongs to the separate PlanDefinition
                        // document and cannot be appended to the plan as it is.
                        newXmlChannel = ActiveDocument.ImportNode(
                            SelectChannelDefn(ENUM_CHANNEL_TYPE.analog,
                            channelDefaults.channelModulationXmlName),
                            true);
                    }
                    break;

                case ENUM_CHANNEL_TYPE.digital:
                    if (null != channelDefaults.channelTemplate)
                    {
                        newXmlChannel =
                            channelDefaults.channelTemplate.CloneNode(true);
                    }
                    else
                    {
                        newXmlChannel = ActiveDocument.ImportNode(
                            SelectChannelDefn(ENUM_CHANNEL_TYPE.digital,
                            channelDefaults.channelModulationXmlName),
                            true);
                    }
                    break;

                case ENUM_CHANNEL_TYPE.other:
                    if (null != channelDefaults.channelTemplate)
                    {
                        newXmlChannel =
                            channelDefaults.channelTemplate.CloneNode(true);
                    }
                    else
                    {
                        newXmlChannel = ActiveDocument.ImportNode(
                            SelectChannelDefn(ENUM_CHANNEL_TYPE.other,
                            channelDefaults.channelModulationXmlName),
                            true);
                    }
                    break;
            }

            // Update the channel number (so it's unique).
            XmlNode newXmlChNum = GetNodeRef(newXmlChannel,
                "channelheader/number", nsmgrCPlans);
            // With no requested number, the template's own number is the starting value, so
            // GetUniqueChannelNumber is given, for example, the number copied from the template
            // rather than an empty string.
            if (null == channelDefaults.channelNumber)
            {
                // Use the existing, unique channel number.
                newXmlChNum.InnerText = GetUniqueChannelNumber(
                    newXmlChNum.InnerText);
            }
            else
            {
                // Update the channel number in the new identical xml channel.
                newXmlChNum.InnerText = GetUniqueChannelNumber(
                    channelDefaults.channelNumber);
            }

            // A null modulation name keeps whatever modulation the copied node already has, and a
            // frequency of exactly 0 keeps the copied frequency. Any other value, for example
            // 55.25, is written as its ToString() text.
            if (null != channelDefaults)
            {
                // Update the modulation type of the new channel.
                if (null != channelDefaults.channelModulationXmlName)
                {
                    // GetChannelData returns the type-specific child of the channel, which is
                    // where SelectChannelDefn's XPath finds the modulation element as well.
                    XmlNode newXmlModType = GetNodeRef(
                        GetChannelData(newXmlChannel), "modulation", nsmgrCPlans);
                    newXmlModType.InnerText = channelDefaults.channelModulationXmlName;
                }

                // Update the frequency of the new channel.
                if (channelDefaults.channelFrequency != (decimal)0)
                {
                    SetChannelFreq(newXmlChannel, channelDefaults.channelFrequency.ToString());
                }
            }

            // Add this new channel number to cache of used channel numbers.
            UpdateChannelNumberCache(newXmlChNum.InnerText, true);

            // Add the new node to the Channel Plan (and get a new reference).
            newXmlChannel = ActiveChannelPlan.AppendChild(newXmlChannel);

            // Add the channel to the UI and make it the new current channel.
            UI_InsertChannel(newXmlChannel, true);

            // AppendChild returns the node that was inserted, so the caller receives the node that
            // lives in the plan and is shown in the list.
            return newXmlChannel;
        }

        #endregion Protected methods

        #region Validation methods.
        /// <summary>
        /// Flags the channel-number box only when the typed number is already in the used-number
        /// cache and also differs from the active channel's stored number. For a channel stored as
        /// "12", typing "12" counts once, because it exists but is the channel's own number, and
        /// passes. Typing an unused "14" also counts once and passes. Typing "13" when another
        /// channel already uses it counts twice and sets the DupChannel error.
        /// </summary>
        private bool ValidatorUniqueChannel(Control text)
        {
            bool IsValid = true;

            if (null != ActiveChannel)
            {
                int numBadChannels = 0;
                string channelNumber = text.Text;
                XmlNode cpChNumberNode = ActiveChannel.SelectSingleNode(
                    "channelheader/number", nsmgrCPlans);

                if (ChannelNumberExists(channelNumber))
                    ++numBadChannels;

                if (cpChNumberNode.InnerText != text.Text)
                    ++numBadChannels;

                // Keep in mind that in the real world this is all while the user
                // is typing.  It is possible (and since I saw it happen indeed quite
                // easy) to get the numBadChannels == 1 because one is the ActiveChannel
                // and the other is someone else.  A fully typed in value is as valid
                // as a channel name can get --- so the test as is will return a false
                // positive.

                if (2 <= numBadChannels)
                {
                    string errMsg = mResMgr.GetString("DupChannel");
                    mFormValidator.SetError(text, errMsg);
                    IsValid = false;
                }
            }

            return IsValid;
        }

        /// <summary>
        /// Flags the plan-name box when another plan in the document already has that name,
        /// comparing trimmed, lower-cased text. If the active plan is stored as "Main" and the user
        /// types "main ", the name matches itself and passes. Typing "Backup" while another plan is
        /// named "backup" fails. When the active plan has no name node, no error is set.
        /// </summary>
        private bool ValidatorUniqueChannelPlan(Control text)
        {
            string channelPlanName = text.Text.Trim().ToLower();
            bool IsValid = true;

            if (null != ActiveChannelPlan)
            {
                // find that elusive natural key for a channelplan.
                XmlNode cpCPlanNameNode = ActiveChannelPlan.SelectSingleNode(
                    @"cpheader/name", nsmgrCPlans);

                if (ExistsChannelPlan(channelPlanName) &&
                    (null != cpCPlanNameNode) &&
                    (cpCPlanNameNode.InnerText.Trim().ToLower() != channelPlanName))
                {
                    string errMsg = mResMgr.GetString("DupCPlan");
                    mFormValidator.SetError(text, errMsg);
                    IsValid = false;
                }
            }
            return IsValid;
        }

        /// <summary>
        /// Scans every channelplan/cpheader/name under the active document's root and stops at the
        /// first name that matches after trimming and lower-casing. It returns false when the
        /// document has no plans.
        /// </summary>
        private bool ExistsChannelPlan(string planName)
        {
            bool isMatch = false;
            planName = planName.Trim().ToLower();

            XmlNodeList allCPlanNodes = ActiveDocument.DocumentElement.
                SelectNodes(@"channelplan/cpheader/name", nsmgrCPlans);

            foreach (XmlNode aNode in allCPlanNodes)
            {
                if (aNode.InnerText.Trim().ToLower() == planName)
                {
                    isMatch = true;
                    break;
                }
            }

            return (isMatch);
        }

		/// <summary>
		/// Passing null resets the record, clears the status bar text if any, and returns false. A
		/// non-null tab is recorded and brought to the front only when no tab has been recorded
		/// yet, so during one pass the first failing tab wins and later calls return false and
		/// change nothing. The cast assumes the tab page sits directly in a TabControl.
		/// </summary>
		private bool SetFirstErrorTab(TabPage tab)
		{
			bool isFirstError = false;

			if (null == tab)
			{
				if (0 != statusBar.Text.Length)
				{
					statusBar.Text = "";
				}
				mFirstErrorTab = null;
			}
			else if (null == mFirstErrorTab)
			{
				mFirstErrorTab = tab;
				((TabControl)mFirstErrorTab.Parent).SelectedTab = mFirstErrorTab;
				isFirstError = true;
			}

			return (isFirstError);
		}

        /// <summary>
        /// Every tab's validator marks are cleared, and the first-error record is reset at the end,
        /// so the next validation pass can select a tab again.
        /// </summary>
        private void ClearErrors()
        {
            ClearErrorsTabCPlanInfo();
            ClearErrorsTabChannelInfo();
            ClearErrorsTabAnalogAnalog();
            ClearErrorsTabAnalogVideo();
            ClearErrorsTabAnalogDist();
            ClearErrorsTabAnalogMisc();
            ClearErrorsTabDigital();
            ClearErrorsTabOther();

            // Do this last.
            SetFirstErrorTab(null);
        }

        /// <summary>
        /// Each of the per-tab clear methods ends by resetting the first-error record, so any one
        /// of them can be called alone before revalidating its tab.
        /// </summary>
        private void ClearErrorsTabAnalogAnalog()
        {
            mFormValidator.ResetError(tbVideoFreq);
            mFormValidator.ResetError(tbAudioFreq);
            mFormValidator.ResetError(cbAudio2Type);
            mFormValidator.ResetError(tbAudio2Freq);
            mFormValidator.ResetError(tbAudio2BW);
            mFormValidator.ResetError(tbChWidthL);
            mFormValidator.ResetError(tbChWidthH);
            mFormValidator.ResetError(groupScrambling);

            // Do this last.
            SetFirstErrorTab(null);
        }

        private void ClearErrorsTabAnalogVideo()
        {
            mFormValidator.ResetError(tbVideoDgpLine);
            mFormValidator.ResetError(cbVideoDgpField);
            mFormValidator.ResetError(cbVideoDgpSignalType);
            mFormValidator.ResetError(tbVideoSnLine);
            mFormValidator.ResetError(cbVideoSnField);
            mFormValidator.ResetError(cbVideoSnSignalType);
            mFormValidator.ResetError(tbVideoYcLine);
            mFormValidator.ResetError(cbVideoYcField);
            mFormValidator.ResetError(cbVideoYcSignalType);

            // Do this last.
            SetFirstErrorTab(null);
        }

        private void ClearErrorsTabAnalogDist()
        {
            mFormValidator.ResetError(tbVideoNoiseBW);

            mFormValidator.ResetError(tbCtbGatedLine);
            mFormValidator.ResetError(cbCtbGatedField);
            mFormValidator.ResetError(tbCtbFreqOff);

            mFormValidator.ResetError(tbCsoGatedLine);
            mFormValidator.ResetError(cbCsoGatedField);
            mFormValidator.ResetError(tbCsoFreqOffL1);
            mFormValidator.ResetError(tbCsoFreqOffH1);
            mFormValidator.ResetError(tbCsoFreqOffL2);
            mFormValidator.ResetError(tbCsoFreqOffH2);

            mFormValidator.ResetError(tbCcnGatedLine);
            mFormValidator.ResetError(cbCcnGatedField);
            mFormValidator.ResetError(tbCcnFreqOffL);
            mFormValidator.ResetError(tbCcnFreqOffH);

            // Do this last.
            SetFirstErrorTab(null);
        }

        private void ClearErrorsTabAnalogMisc()
        {
            mFormValidator.ResetError(tbIcrLine);
            mFormValidator.ResetError(cbIcrField);
            mFormValidator.ResetError(cbIcrSignalType);
            mFormValidator.ResetError(tbIcrFreq1);
            mFormValidator.ResetError(tbIcrFreq2);
            mFormValidator.ResetError(tbIcrFreq3);
            mFormValidator.ResetError(tbIcrFreq4);
            mFormValidator.ResetError(tbIcrFreq5);

            mFormValidator.ResetError(cbHum);
            mFormValidator.ResetError(cbHumFreq);

            mFormValidator.ResetError(tbDomLine);
            mFormValidator.ResetError(cbDomField);
            mFormValidator.ResetError(cbDomSignalType);

            // Do this last.
            SetFirstErrorTab(null);
        }

        private void ClearErrorsTabDigital()
        {
            mFormValidator.ResetError(tbCenterFreq);
            mFormValidator.ResetError(cbOrder);
            mFormValidator.ResetError(tbSymbRate);
            mFormValidator.ResetError(groupPolarity);

            mFormValidator.ResetError(tbChannelWidth);
            mFormValidator.ResetError(groupAnnex);

            // Do this last.
            SetFirstErrorTab(null);
        }

        private void ClearErrorsTabOther()
        {
            mFormValidator.ResetError(tbOtherFreq);

            mFormValidator.ResetError(tbOtherChWidth);
            mFormValidator.ResetError(cbOtherType);
            mFormValidator.ResetError(tbOtherSymbRate);
            mFormValidator.ResetError(cbOtherBurst);

            mFormValidator.ResetError(tbOtherTdmaLength);
            mFormValidator.ResetError(tbOtherTdmaRepeat);

            // Do this last.
            SetFirstErrorTab(null);
        }

        /// <summary>
        /// Runs the four analog tab checks in order and sends the first tab that fails to
        /// SetFirstErrorTab. Because bIsValid is accumulated, once one check fails
        /// bSetFirstErrorTab is set and later tabs are not chosen, although their fields are still
        /// checked and marked. Nothing is checked unless a channel is active and it is analog.
        /// </summary>
        private bool ValidateAnalog(bool bTrueState)
        {
            bool bIsValid = true;
            bool bSetFirstErrorTab = false;

            if ((null != ActiveChannel) &&
                (ENUM_CHANNEL_TYPE.analog == mCurrentChannelType))
            {
                bIsValid &= ValidateAnalogAnalog(bTrueState);
                if ((false == bSetFirstErrorTab) && (false == bIsValid))
                {
                    SetFirstErrorTab(tabAnalog);
                    bSetFirstErrorTab = true;
                }

                bIsValid &= ValidateAnalogVideo(bTrueState);
                if ((false == bSetFirstErrorTab) && (false == bIsValid))
                {
                    SetFirstErrorTab(tabVideo);
                    bSetFirstErrorTab = true;
                }

                bIsValid &= ValidateAnalogDist(bTrueState);
                if ((false == bSetFirstErrorTab) && (false == bIsValid))
                {
                    SetFirstErrorTab(tabDistortion);
                    bSetFirstErrorTab = true;
                }

                bIsValid &= ValidateAnalogMisc(bTrueState);
                if ((false == bSetFirstErrorTab) && (false == bIsValid))
                {
                    SetFirstErrorTab(tabMisc);
                    bSetFirstErrorTab = true;
                }
            }

            // With bTrueState false the method reports success even if fields are marked invalid;
            // the checks still run so the marks appear. ValidateUIForm always passes true.
            if (false == bTrueState)
            {
                // early termination like EOF.
                return true;
            }

            return bIsValid;
        }

        private bool ValidateAnalogAnalog(bool bTrueState)
        {
            bool bIsValid = true;

            if ((null != ActiveChannel) &&
                (ENUM_CHANNEL_TYPE.analog == mCurrentChannelType))
            {
                // The bounds given to ValidateDecimalRange are the allowed minimum and maximum,
                // for example 45.0 to 1500.0 for the video frequency.
                bIsValid &= mFormValidator.ValidateDecimalRange(tbVideoFreq, 45.0M, 1500.0M);

                bIsValid &= mFormValidator.ValidateComboSelection(cbAudio2Type);
                // The second-audio frequency and bandwidth are checked only while their boxes are
                // enabled, so a disabled field never counts as an error.
                if (tbAudio2Freq.Enabled)
                {
                    bIsValid &= mFormValidator.ValidateDecimalRange(tbAudio2Freq, 0, decimal.MaxValue);
                }
                if (tbAudio2BW.Enabled)
                {
                    bIsValid &= mFormValidator.ValidateDecimalRange(tbAudio2BW, 0, decimal.MaxValue);
                }
                bIsValid &= mFormValidator.ValidateDecimalRange(tbChWidthL, -1, -2);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbChWidthH, 4, 6.75M);

                bIsValid &= mFormValidator.ValidateComboSelection(cbAModType);
                bIsValid &= mFormValidator.ValidateRadioSelection(groupScrambling,
                    radioScramblingNone, radioScramblingH, radioScramblingV);
            }

            if (false == bTrueState)
            {
                // early termination like EOF.
                return true;
            }

            return bIsValid;
        }

        private bool ValidateAnalogVideo(bool bTrueState)
        {
            bool bIsValid = true;

            if ((null != ActiveChannel) &&
                (ENUM_CHANNEL_TYPE.analog == mCurrentChannelType))
            {
                // Each line-number box on this tab takes a whole number from 7 to 35, and each
                // field and signal-type combo box must have a selection.
                bIsValid &= mFormValidator.ValidateUInt32Range(tbVideoDgpLine, 7, 35);
                bIsValid &= mFormValidator.ValidateComboSelection(cbVideoDgpField);
                bIsValid &= mFormValidator.ValidateComboSelection(cbVideoDgpSignalType);

                bIsValid &= mFormValidator.ValidateUInt32Range(tbVideoSnLine, 7, 35);
                bIsValid &= mFormValidator.ValidateComboSelection(cbVideoSnField);
                bIsValid &= mFormValidator.ValidateComboSelection(cbVideoSnSignalType);

                bIsValid &= mFormValidator.ValidateUInt32Range(tbVideoYcLine, 7, 35);
                bIsValid &= mFormValidator.ValidateComboSelection(cbVideoYcField);
                bIsValid &= mFormValidator.ValidateComboSelection(cbVideoYcSignalType);
            }

            if (false == bTrueState)
            {
                // early termination like EOF.
                return true;
            }
            return bIsValid;
        }

        private bool ValidateAnalogDist(bool bTrueState)
        {
            bool bIsValid = true;

            if ((null != ActiveChannel) &&
                (ENUM_CHANNEL_TYPE.analog == mCurrentChannelType))
            {
                // The distortion tab mixes line numbers (7 to 35), combo selections and frequency
                // offsets. Offsets are limited to plus or minus 9.99, and each CSO pair is split
                // so that the L box is at or below 0 and the H box at or above 0.
                bIsValid &= mFormValidator.ValidateDecimalRange(tbVideoNoiseBW, 4, 6);

                bIsValid &= mFormValidator.ValidateUInt32Range(tbCtbGatedLine, 7, 35);
                bIsValid &= mFormValidator.ValidateComboSelection(cbCtbGatedField);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbCtbFreqOff, -9.99M, 9.99M);

                bIsValid &= mFormValidator.ValidateUInt32Range(tbCsoGatedLine, 7, 35);
                bIsValid &= mFormValidator.ValidateComboSelection(cbCsoGatedField);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbCsoFreqOffL1, -9.99M, 0.0M);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbCsoFreqOffH1, 0.0M, 9.99M);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbCsoFreqOffL2, -9.99M, 0.0M);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbCsoFreqOffH2, 0.0M, 9.99M);

                bIsValid &= mFormValidator.ValidateUInt32Range(tbCcnGatedLine, 7, 35);
                bIsValid &= mFormValidator.ValidateComboSelection(cbCcnGatedField);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbCcnFreqOffL, -9.99M, 9.99M);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbCcnFreqOffH, -9.99M, 9.99M);
            }

            if (false == bTrueState)
            {
                // early termination like EOF.
                return true;
            }

            return bIsValid;
        }

        private bool ValidateAnalogMisc(bool bTrueState)
        {
            bool bIsValid = true;

            if ((null != ActiveChannel) &&
                (ENUM_CHANNEL_TYPE.analog == mCurrentChannelType))
            {
                bIsValid &= mFormValidator.ValidateUInt32Range(tbIcrLine, 7, 35);
                bIsValid &= mFormValidator.ValidateComboSelection(cbIcrField);
                bIsValid &= mFormValidator.ValidateComboSelection(cbIcrSignalType);
                // All five ICR frequency boxes share the range 0.5 to 5.0.
                bIsValid &= mFormValidator.ValidateDecimalRange(tbIcrFreq1, 0.5M, 5.0M);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbIcrFreq2, 0.5M, 5.0M);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbIcrFreq3, 0.5M, 5.0M);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbIcrFreq4, 0.5M, 5.0M);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbIcrFreq5, 0.5M, 5.0M);

                bIsValid &= mFormValidator.ValidateComboSelection(cbHum);
                bIsValid &= mFormValidator.ValidateComboSelection(cbHumFreq);

                bIsValid &= mFormValidator.ValidateUInt32Range(tbDomLine, 7, 35);
                bIsValid &= mFormValidator.ValidateComboSelection(cbDomField);
                bIsValid &= mFormValidator.ValidateComboSelection(cbDomSignalType);
            }

            if (false == bTrueState)
            {
                // early termination like EOF.
                return true;
            }

            return bIsValid;
        }

        /// <summary>
        /// Checks the digital tab for an active digital channel. Unlike ValidateAnalog it calls
        /// SetFirstErrorTab directly when anything fails; that call has no effect if an earlier tab
        /// in the same pass was already recorded.
        /// </summary>
        private bool ValidateDigital(bool bTrueState)
        {
            bool bIsValid = true;

            if ((null != ActiveChannel) &&
                (ENUM_CHANNEL_TYPE.digital == mCurrentChannelType))
            {
                bIsValid &= mFormValidator.ValidateDecimalRange(tbCenterFreq, 50.0M, 1500.0M);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbSymbRate, 0.0M, decimal.MaxValue);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbChannelWidth, 1.0M, 10.0M);
                bIsValid &= mFormValidator.ValidateComboSelection(cbOrder);

                bIsValid &= mFormValidator.ValidateRadioSelection(groupPolarity,
                    radioPolNormal, radioPolReverse, radioPolAuto);

                // The annex group offers four radio buttons, including one for none, so one of
                // them must be chosen even when no annex applies.
                bIsValid &= mFormValidator.ValidateRadioSelection(groupAnnex,
                    radioAnnexNone, radioAnnexA, radioAnnexB, radioAnnexC);
                if (!bIsValid)
                {
                    SetFirstErrorTab(tabDigital);
                }
            }

            if (false == bTrueState)
            {
                // early termination like EOF.
                return true;
            }

            return bIsValid;
        }

        private void ClearErrorsTabChannelInfo()
        {
            mFormValidator.ResetError(tbChNumber);
            mFormValidator.ResetError(tbChName);
            mFormValidator.ResetError(cbChType);
            mFormValidator.ResetError(cbAModType);
            mFormValidator.ResetError(chkChTest);
            mFormValidator.ResetError(groupFwdRev);

            // Do this last.
            SetFirstErrorTab(null);
        }

        /// <summary>
        /// Checks the channel tab whenever a channel is active, whatever its type. The number must
        /// be one or more letters or digits, for example "12A" passes and "12-A" fails. The name
        /// may be empty or hold letters, digits, spaces, '-', '_' and '/'.
        /// </summary>
        private bool ValidateTabChannelInfo(bool bTrueState)
        {
            bool bIsValid = true;

            if (null != ActiveChannel)
            {
                bIsValid &= mFormValidator.ValidateRegexp(tbChNumber, @"^[A-Za-z0-9]+$",
                    cacheErrBadChannel);
                // Uniqueness is checked on top of the pattern, so a well-formed number can still
                // be rejected as a duplicate.
                bIsValid &= ValidatorUniqueChannel(tbChNumber);

                bIsValid &= mFormValidator.ValidateRegexp(tbChName, @"^[-_/A-Za-z0-9 ]*$",
                    cacheErrBadName);
                bIsValid &= mFormValidator.ValidateComboSelection(cbChType);

                bIsValid &= mFormValidator.ValidateRadioSelection(groupFwdRev,
                    radioForward, radioReverse);
                if (!bIsValid)
                {
                    SetFirstErrorTab(tabChannel);
                }
            }

            if (false == bTrueState)
            {
                // early termination like EOF.
                return true;
            }

            return bIsValid;
        }

        private void ClearErrorsTabCPlanInfo()
        {
            mFormValidator.ResetError(tbPlanName);
            mFormValidator.ResetError(tbPlanDesc);
            mFormValidator.ResetError(tbPlanAuthor);

            // Do this last.
            SetFirstErrorTab(null);
        }

        /// <summary>
        /// Checks the plan tab when a plan is active. The name needs at least two characters,
        /// starting with a letter or digit and then letters, digits, '-' or '_': "A" fails and
        /// "A-1" passes. The author may be empty or hold letters, digits, spaces, '-', '_', '\\',
        /// '@' and '.'.
        /// </summary>
        private bool ValidateCPlanInfo(bool bTrueState)
        {
            bool bIsValid = true;

            if (null != ActiveChannelPlan)
            {
                bIsValid &= mFormValidator.ValidateRegexp(tbPlanName, @"^[A-Za-z0-9][-_A-Za-z0-9]+$",
                    cacheErrBadName);
                bIsValid &= ValidatorUniqueChannelPlan(tbPlanName);

                bIsValid &= mFormValidator.ValidateRegexp(tbPlanAuthor, @"^[-_\\@.A-Za-z0-9 ]*$",
                    cacheErrBadName);
                if (!bIsValid)
                {
                    SetFirstErrorTab(tabPlan);
                }
            }

            if (false == bTrueState)
            {
                // early termination like EOF.
                return true;
            }

            return bIsValid;
        }

        /// <summary>
        /// Checks the "other" tab for an active channel of that type. Frequency, width, type, burst
        /// and the two TDMA values are always checked.
        /// </summary>
        private bool ValidateOther(bool bTrueState)
        {
            bool bIsValid = true;

            if ((null != ActiveChannel) &&
                (ENUM_CHANNEL_TYPE.other == mCurrentChannelType))
            {
                bIsValid &= mFormValidator.ValidateDecimalRange(tbOtherFreq, 5.0M, 1500.0M);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbOtherChWidth, 0.1M, 10.0M);
                bIsValid &= mFormValidator.ValidateComboSelection(cbOtherType);

                // The symbol rate is checked, from 0 to 1,500,000,000, only for the modulation
                // names listed; for any other name its box is ignored.
                switch (cbOtherType.GetCurrentModulationXmlName())
                {
                    case "bpsk":
                    case "fsk":
                    case "qam16":
                    case "qam32":
                    case "qpsk":
                    case "cdma":
                        bIsValid &= mFormValidator.ValidateDecimalRange(tbOtherSymbRate, 0, 1500000000.0M);
                        break;

                    default:
                        break;
                }

                bIsValid &= mFormValidator.ValidateComboSelection(cbOtherBurst);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbOtherTdmaLength, 0.1M, 10.0M);
                bIsValid &= mFormValidator.ValidateDecimalRange(tbOtherTdmaRepeat, 0.1M, 1500.0M);

                if (!bIsValid)
                {
                    SetFirstErrorTab(tabOther);
                }
            }

            if (false == bTrueState)
            {
                // early termination like EOF.
                return true;
            }

            return bIsValid;
        }

        /// <summary>
        /// Runs a full validation pass. Clearing every error first means marks left from an earlier
        /// pass or another channel type cannot linger, and it resets the first-error record. Tabs
        /// are then checked in order: plan, channel, then the current channel type, so the earliest
        /// failing tab in that order is the one shown. Channels of unknown type get only the
        /// channel-tab check.
        /// </summary>
        private bool ValidateUIForm(bool bTrueState)
        {
            bool bIsValid = true;

            // BUGFIX... I don't know why but the very first time the code
            // got in validateuiforms the prv_chntypetoui==OTHER but clearing
            // the OTHER errors resets everything to the way its supposed to be.
            ClearErrors();

            if (null != ActiveChannelPlan)
            {
                bIsValid &= ValidateCPlanInfo(true);
            }

            if (null != ActiveChannel)
            {
                bIsValid &= ValidateTabChannelInfo(true);

                switch (mCurrentChannelType)
                {
                    case ENUM_CHANNEL_TYPE.analog:
                        bIsValid &= ValidateAnalog(true);
                        break;

                    case ENUM_CHANNEL_TYPE.digital:
                        bIsValid &= ValidateDigital(true);
                        break;

                    case ENUM_CHANNEL_TYPE.other:
                        bIsValid &= ValidateOther(true);
                        break;

                    default:
                        break;
                }
            }

            if (false == bTrueState)
            {
                // early termination like EOF.
                return true;
            }

            return bIsValid;
        }

        #endregion Validation methods.

        #region Protected methods
        /// <summary>
        /// Writes the plan header fields back to the XML and then updates the current channel, but
        /// only if ValidateUIForm returns true. When bSavingData is false that call always returns
        /// true, so the write-back runs even while fields are marked invalid. When it is true and a
        /// check fails, a message box is shown, nothing is written and false is returned.
        /// </summary>
        private bool UpdateDataFromUI(bool bSavingData)
        {
            // replaces the (no longer existent) pub_updatedatafromui() method.
            // Hook the controls in the various tabs (you know, page for plan, etc.)
            // up to the XmlDocument... but there is a bit more than that as part and
            // parcell of the save process.  I have took anything I though applicable
            // from the old functions pub_updatedata() and pub_forcecurrentchangeupdate()
            // and added to this function.

            bool bDataUpdated = false;
            if (true == ValidateUIForm(bSavingData))
            {
                XmlNode xmlNode;

                // Make sure the user has edited a plan header.
                XmlNode xmlCPlanHdr = ActiveChannelPlan.SelectSingleNode("cpheader", nsmgrCPlans);
                // Only header child elements that already exist are overwritten; a missing name,
                // description, author or country code element is not created here. The country
                // code is taken from the combo box's displayed text.
                if (null != xmlCPlanHdr)
                {
                    xmlNode = xmlCPlanHdr.SelectSingleNode("name", nsmgrCPlans);
                    if (null != xmlNode)
                        xmlNode.InnerText = tbPlanName.Text;

                    xmlNode = xmlCPlanHdr.SelectSingleNode("description", nsmgrCPlans);
                    if (null != xmlNode)
                        xmlNode.InnerText = tbPlanDesc.Text;

                    xmlNode = xmlCPlanHdr.SelectSingleNode("author", nsmgrCPlans);
                    if (null != xmlNode)
                        xmlNode.InnerText = tbPlanAuthor.Text;

                    xmlNode = xmlCPlanHdr.SelectSingleNode("countrycode", nsmgrCPlans);
                    if (null != xmlNode)
                        xmlNode.InnerText = cbCountryCode.Text;
                }
                // The plan's tab shows its name as written back.
                UpdateCurrentPlanName(tbPlanName.Text);

                // The channel is updated after the plan header, so the plan's name has been
                // written back before the current channel's edits are applied.
                UpdateCurrentChannel();

                bDataUpdated = true;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(this, mResMgr.GetString("DataNotValid"),
                    mResMgr.GetString("AppName"), MessageBoxButtons.OK);
            }

            return (bDataUpdated);
        }

        /// <summary>
        /// Creates an element named Name in ActiveDocument with Value as its text and appends it as
        /// the last child of the given header node. CreateElement(Name) gives the element no
        /// namespace, whatever namespace its new parent uses.
        /// </summary>
        private void CreateChildNode(XmlNode xmlCPlanHdr, string Name, string Value)
        {
            XmlNode node = ActiveDocument.CreateElement(Name);
            node.InnerText = Value;
            xmlCPlanHdr.AppendChild(node);
        }
        #endregion
	}
}
