/*
 * Shows a channel plan's XML in this editor form and keeps the form's settings. Preferences are
 * loaded with defaults and saved together with the window bounds and splitter position. The title
 * bar follows the active plan file, and a WM_CLOSE message is routed through the app-exit request.
 * RefreshCurrentChannel fills the header controls from the active channel node and then hands off
 * to a fill method for the channel's type. RefreshCurrentChannelListEntry copies the same header
 * values into the selected list row. Each fill runs with IsDirtyFrozen set to true, and
 * GetMSymbSec and GetSymbSec convert symbol rates between the displayed and the stored form.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using System.Threading;
using System.Resources;
using System.IO;
using System.Text;
using Microsoft.Win32;
using QuareLix;
using ObroTo;
using ObroTo.Xml;
using AvChannelPlan;

namespace ChannelPlan
{
	#region public class FormChannelPlan : System.Windows.Forms.Form, IAllowChanges

	public partial class FormChannelPlan : System.Windows.Forms.Form, IAllowChanges
	{
		#region private string ActiveChannelPlanFile {set;get;}

		/// <summary>
		/// Holds the path of the plan being edited, with null for a plan not yet saved. Setting it
		/// also records the path as the last plan in the preferences, unless mbSpecificFile is set;
		/// in that case the stored last-plan entry keeps its old value.
		/// </summary>
		private string ActiveChannelPlanFile
		{
			set {
				mActiveCPlanFile = value;

				if ( ! mbSpecificFile ) {
					mCPlanPrefs.LastCPlanFile = value;
				}
			}
			get {
				return(mActiveCPlanFile);
			}
		}

		#endregion

		#region private void LoadPreferences ()

		/// <summary>
		/// Fills every preference with its default before the stored object is read. If the
		/// settings store returns nothing usable, these defaults stay in effect. The current
		/// preferences object goes to GetObject along with the root key.
		/// </summary>
		private void LoadPreferences ()
		{
			mCPlanPrefs.Culture         = sCPlanCULTURE_DFT;
			mCPlanPrefs.LastCPlanFile   = sCPlanCPLANFILE_DFT;
			mCPlanPrefs.LastCPlanPath   = sCPlanCPLANPATH_DFT;
			// The window X, Y, width and height all start from the same default value.
			mCPlanPrefs.LastCPEdWinX    = lCPlanCPED_WSIZE_DFT;
			mCPlanPrefs.LastCPEdWinY    = lCPlanCPED_WSIZE_DFT;
			mCPlanPrefs.LastCPEdWinW    = lCPlanCPED_WSIZE_DFT;
			mCPlanPrefs.LastCPEdWinH    = lCPlanCPED_WSIZE_DFT;
			mCPlanPrefs.LastCPEdSplit   = lCPlanCPED_SPLIT_DFT;

			object oPrefs = ApplicationSettings.GetObject(mCPlanPrefs, sCPPrefRoot);

			// A stored object is adopted only if it is a CPLAN_PREFS; any other result keeps the
			// defaults set above.
			if ( oPrefs != null && oPrefs is CPLAN_PREFS ) {
				mCPlanPrefs = (CPLAN_PREFS) oPrefs;
			}

			// The culture is applied to the UI thread, so the resource lookups made later through
			// mResMgr (the title, for example) return the strings for that culture.
			if ( mCPlanPrefs.Culture != null ) {
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(mCPlanPrefs.Culture);
			}
		}

		#endregion

		#region private void SavePreferences ()

		/// <summary>
		/// Copies the live window state into the preferences and then writes them out. SetObject
		/// must come before Save, or the file would hold the previous values.
		/// </summary>
		private void SavePreferences ()
		{
			// Bounds gives the form's current position and size, so the next LoadPreferences gets
			// back this exact placement.
			mCPlanPrefs.LastCPEdWinX  = Bounds.X;
			mCPlanPrefs.LastCPEdWinY  = Bounds.Y;
			mCPlanPrefs.LastCPEdWinW  = Bounds.Width;
			mCPlanPrefs.LastCPEdWinH  = Bounds.Height;
			mCPlanPrefs.LastCPEdSplit = splitterListDetail.SplitPosition;

			ApplicationSettings.SetObject(sCPPrefRoot, mCPlanPrefs);
			ApplicationSettings.Save();
		}

		#endregion

		#region private void SetActiveChannelPlanFile (string PlanPath)

		/// <summary>
		/// Builds the title bar text from the "AppTitle" resource, used as a format string with the
		/// file label as {0}, and then makes PlanPath the active file. For example, a path ending
		/// in "cable.xml" gives the label "cable", or "cable [Read Only]" when the file has the
		/// read-only attribute.
		/// </summary>
		private void SetActiveChannelPlanFile (string PlanPath)
		{
			string sTitle = mResMgr.GetString("AppTitle");
			string sFile;

			// A null path stands for an unsaved plan and uses the "NotSavedFileName" resource as
			// the label, so no file attributes are read.
			if ( PlanPath == null ) {
				sFile = mResMgr.GetString("NotSavedFileName");
			}
			else {
				sFile = Path.GetFileNameWithoutExtension(PlanPath);

				FileInfo fileInfo = new FileInfo(PlanPath);

				// Only the ReadOnly bit of the attribute mask is tested; other attributes such as
				// Hidden do not change the label.
				if ( (fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly ) {
					sFile += " [Read Only]";
				}
			}

			Text = string.Format(sTitle, sFile);

			// The active file is set last, after the title, so the last-plan preference follows
			// the same path that the title shows.
			ActiveChannelPlanFile = PlanPath;
		}

		#endregion

		#region protected override void WndProc (ref Message m)

		protected override void WndProc(ref Message m)
		{
			switch ( m.Msg ) {
				// A close request goes through OnRequestAppExit instead of the default handling,
				// so the window is not closed directly here.
				// Under Mono, Application.Exit closes the form with a further WM_CLOSE, which then
				// goes to the default handling.
				case WM_CLOSE:
					// While mbExiting is false, a WM_CLOSE never reaches base.WndProc, so the form
					// stays open unless the exit request leads to a later close.
					if ( mbExiting ) {
						base.WndProc (ref m);
					}
					else {
						OnRequestAppExit();
					}
					break;

				default:
					base.WndProc (ref m);
					break;
			}
		}

		#endregion

		#region private void RefreshCurrentChannelListEntry ()

		/// <summary>
		/// Rewrites the selected list row from the active channel's channelheader element, so the
		/// list matches the detail controls. The columns are, in order: number, name, frequency in
		/// MHz, test as yes/no, and type. Nothing happens when there is no active channel or no
		/// current row.
		/// </summary>
		private void RefreshCurrentChannelListEntry ()
		{
			IsDirtyFrozen = true;

			if ( ActiveChannel != null && mListChannels_CurrentChannel != null ) {
				ListViewItem lviEntry = mListChannels_CurrentChannel;

				XmlNode nodeHeader    = ActiveChannel.SelectSingleNode ("channelheader", nsmgrCPlans);

				XmlNode nodeN = nodeHeader.SelectSingleNode ("number", nsmgrCPlans);

				// The number goes into the item text itself, and the other values go into subitems
				// 1 to 4.
				lviEntry.Text               = nodeN.InnerText;

				nodeN                       = nodeHeader.SelectSingleNode ("name", nsmgrCPlans);
				lviEntry.SubItems[1].Text   = nodeN.InnerText;

				lviEntry.SubItems[2].Text   = GetMHzValue(GetChannelFreq(ActiveChannel));

				nodeN                       = nodeHeader.SelectSingleNode ("test", nsmgrCPlans);
				lviEntry.SubItems[3].Text   = ChannelPlanDefs.IsTrueString(nodeN.InnerText) ? LITERAL_YES : LITERAL_NO;

				nodeN                       = nodeHeader.SelectSingleNode ("type", nsmgrCPlans);
				lviEntry.SubItems[4].Text   = nodeN.InnerText;

				// The list is sorted again because a changed number or name can move the row. Then
				// the focused row is scrolled into view so the edited entry stays visible.
				listChannels.Sort();

				if ( listChannels.FocusedItem != null && listChannels.FocusedItem.Index >= 0 ) {
					listChannels.EnsureVisible(listChannels.FocusedItem.Index);
				}
			}

			IsDirtyFrozen = false;
		}

		#endregion

		#region private void RefreshCurrentChannel ()

		/// <summary>
		/// Fills the header controls (number, name, type, test, forward/reverse) from the active
		/// channel. Any header element that is missing leaves its control's old value as it is.
		/// IsDirtyFrozen is cleared before the type-specific fill, because that method sets and
		/// clears the flag itself, and the tab refresh runs last.
		/// </summary>
		private void RefreshCurrentChannel ()
		{
			IsDirtyFrozen = true;

			if ( ActiveChannel != null ) {
				XmlNode nodeHeader = ActiveChannel.SelectSingleNode ("channelheader", nsmgrCPlans);
				XmlNode nodeN;

				nodeN = nodeHeader.SelectSingleNode("number", nsmgrCPlans);
				if ( nodeN != null ) tbChNumber.Text = nodeN.InnerText;

				nodeN = nodeHeader.SelectSingleNode("name", nsmgrCPlans);
				if ( nodeN != null ) tbChName.Text = nodeN.InnerText;

				switch ( ChannelPlanDefs.GetChannelType(ActiveChannel, nsmgrCPlans) ) {
					case ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog:
						cbChType.SelectedIndex = CBINDEX_CHTYPE_ANALOG;
						break;

					case ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital:
						cbChType.SelectedIndex = CBINDEX_CHTYPE_DIGITAL;
						break;

					case ChannelPlanDefs.ENUM_CHANNEL_TYPE.other:
						cbChType.SelectedIndex = CBINDEX_CHTYPE_OTHER;
						break;

					// An unknown channel type clears the type combo's selection (index -1) instead
					// of leaving the previous channel's type selected.
					default:
						cbChType.SelectedIndex = -1;
						break;
				}

				nodeN = nodeHeader.SelectSingleNode("test", nsmgrCPlans);
				if ( nodeN != null ) chkChTest.Checked = ChannelPlanDefs.IsTrueString(nodeN.InnerText);

				nodeN = nodeHeader.SelectSingleNode("fwdrev", nsmgrCPlans);
				if ( nodeN != null ) {
					// The text is lowercased and trimmed before it is compared. For example, "
					// Reverse " and "REV" both select Reverse, while any other value, including an
					// empty one, selects Forward. Exactly one of the two radio buttons is ever
					// checked.
					string sFR = nodeN.InnerText.ToLower().Trim();
					bool bIsRev = (sFR == "rev" || sFR == "reverse");

					radioForward.Checked = ! bIsRev;
					radioReverse.Checked =   bIsRev;
				}
			}

			IsDirtyFrozen = false;

			// Only one of the analog, digital or other fill methods runs; a type outside these
			// three loads no type-specific data.
			switch ( ChannelPlanDefs.GetChannelType(ActiveChannel, nsmgrCPlans) ) {
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog:
					RefreshChannelDataAnalog(ActiveChannel);
					break;

				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital:
					RefreshChannelDataDigital(ActiveChannel);
					break;

				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.other:
					RefreshChannelDataOther(ActiveChannel);
					break;
			}

			RefreshChannelTabs();
		}

		#endregion

		#region private void RefreshChannelDataAnalog (XmlNode nodeChannel)

		/// <summary>
		/// Copies every field of the channel's "analog" element into the analog tab controls. If
		/// the element is absent, no control is changed. Frequency values pass through GetMHzValue,
		/// while line numbers are copied as raw text.
		/// </summary>
		private void RefreshChannelDataAnalog (XmlNode nodeChannel)
		{
			IsDirtyFrozen = true;

			XmlNode nodeP  = nodeChannel.SelectSingleNode("analog", nsmgrCPlans);

			string  sValue;

			if ( nodeP != null ) {
				XmlNode nodeN;

				nodeN             = GetNodeRef (nodeP, "videofreq", nsmgrCPlans);
				tbVideoFreq.Text  = GetMHzValue(nodeN.InnerText);

				nodeN             = GetNodeRef (nodeP, "modulation", nsmgrCPlans);
				cbAModType.SetCurrentModulationXmlName(nodeN.InnerText);

				nodeN             = GetNodeRef(nodeP, "audiofreqoff", nsmgrCPlans);
				tbAudioFreq.Text  = GetMHzValue(nodeN.InnerText);

				nodeN             = GetNodeRef(nodeP, "audio2type", nsmgrCPlans);

				// Matching ignores case and surrounding spaces; any value other than "fm" or
				// "digital" selects the "none" entry.
				switch ( nodeN.InnerText.Trim().ToLower() ) {
					case "fm":
						cbAudio2Type.SelectedIndex = CBINDEX_A2TYPE_FM;
						break;

					case "digital":
						cbAudio2Type.SelectedIndex = CBINDEX_A2TYPE_DIGITAL;
						break;

					default:
						cbAudio2Type.SelectedIndex = CBINDEX_A2TYPE_NONE;
						break;
				}

				nodeN             = GetNodeRef(nodeP, "audio2freqoff", nsmgrCPlans);
				tbAudio2Freq.Text = GetMHzValue(nodeN.InnerText);

				nodeN             = GetNodeRef(nodeP, "audio2bw", nsmgrCPlans);
				tbAudio2BW.Text   = GetMHzValue(nodeN.InnerText);

				nodeN             = GetNodeRef(nodeP, "channelwidth/lower", nsmgrCPlans);
				tbChWidthL.Text   = GetMHzValue(nodeN.InnerText);

				nodeN             = GetNodeRef(nodeP, "channelwidth/upper", nsmgrCPlans);
				tbChWidthH.Text   = GetMHzValue(nodeN.InnerText);

				nodeN             = GetNodeRef(nodeP, "scrambling", nsmgrCPlans);

				// A value other than none, h or v leaves all three scrambling radio buttons
				// unchecked.
				sValue = nodeN.InnerText.Trim().ToLower();
				radioScramblingNone.Checked = sValue == "none";
				radioScramblingH.Checked    = sValue == "h";
				radioScramblingV.Checked    = sValue == "v";

				cbEnableHUM.Checked = DalraNixUtil.GetNodePropertyBool(nodeP, "humtest", false);
				// The handler is called directly because CheckedChanged fires only when the value
				// really changes. Without this call, the controls that depend on the HUM checkbox
				// could keep their state from the previous channel.
				cbEnableHUM_CheckedChanged(cbEnableHUM, null);

				nodeN = GetNodeRef(nodeP, "hum", nsmgrCPlans);

				// There is no default case here, so an unmatched hum type leaves the previous
				// selection. The hum frequency switch below, by contrast, clears its selection for
				// values other than "50" and "60".
				switch ( nodeN.InnerText.Trim().ToLower() ) {
					case "video":
						cbHum.SelectedIndex = CBINDEX_HUMTYPE_VIDEO;
						break;

					case "cw":
						cbHum.SelectedIndex = CBINDEX_HUMTYPE_CW;
						break;
				}

				nodeN = GetNodeRef(nodeP, "humfreq", nsmgrCPlans);

				switch ( nodeN.InnerText.Trim() ) {
					case "50":
						cbHumFreq.SelectedIndex = CBINDEX_HUMFREQ_50;
						break;

					case "60":
						cbHumFreq.SelectedIndex = CBINDEX_HUMFREQ_60;
						break;

					default:
						cbHumFreq.SelectedIndex = -1;
						break;
				}

				cbEnableCCN.Checked = DalraNixUtil.GetNodePropertyBool(nodeP, "ccngated/test", false);
				cbEnableCCN_CheckedChanged(cbEnableCCN, null);

				nodeN = GetNodeRef(nodeP, "ccngated/line", nsmgrCPlans);
				tbCcnGatedLine.Text = nodeN.InnerText;

				nodeN = GetNodeRef(nodeP, "ccngated/field", nsmgrCPlans);

				// The gated field text maps to field1, field2 or both. Any other result leaves the
				// combo on its previous selection; the CTB, CSO and other field switches below
				// follow the same pattern.
				ChannelPlanDefs.ENUM_FIELD_TYPE eFieldType = ChannelPlanDefs.GetFieldType(nodeN.InnerText);

				switch ( eFieldType ) {
					case ChannelPlanDefs.ENUM_FIELD_TYPE.field1:
						cbCcnGatedField.SelectedIndex = CBINDEX_CCNGFLD_F1;
						break;

					case ChannelPlanDefs.ENUM_FIELD_TYPE.field2:
						cbCcnGatedField.SelectedIndex = CBINDEX_CCNGFLD_F2;
						break;

					case ChannelPlanDefs.ENUM_FIELD_TYPE.both:
						cbCcnGatedField.SelectedIndex = CBINDEX_CCNGFLD_FBOTH;
						break;
				}

				nodeN = GetNodeRef(nodeP, "ccnfreqoffset/lower", nsmgrCPlans);
				tbCcnFreqOffL.Text = GetMHzValue(nodeN.InnerText);

				nodeN = GetNodeRef(nodeP, "ccnfreqoffset/upper", nsmgrCPlans);
				tbCcnFreqOffH.Text = GetMHzValue(nodeN.InnerText);

				nodeN = GetNodeRef(nodeP, "videonoisebw", nsmgrCPlans);
				tbVideoNoiseBW.Text = GetMHzValue(nodeN.InnerText);

				nodeN = GetNodeRef(nodeP, "ctbgated/line", nsmgrCPlans);
				tbCtbGatedLine.Text = nodeN.InnerText;

				nodeN = GetNodeRef(nodeP, "ctbgated/field", nsmgrCPlans);

				eFieldType = ChannelPlanDefs.GetFieldType(nodeN.InnerText);

				switch ( eFieldType ) {
					case ChannelPlanDefs.ENUM_FIELD_TYPE.field1:
						cbCtbGatedField.SelectedIndex = CBINDEX_CTBGFLD_F1;
						break;

					case ChannelPlanDefs.ENUM_FIELD_TYPE.field2:
						cbCtbGatedField.SelectedIndex = CBINDEX_CTBGFLD_F2;
						break;

					case ChannelPlanDefs.ENUM_FIELD_TYPE.both:
						cbCtbGatedField.SelectedIndex = CBINDEX_CTBGFLD_FBOTH;
						break;
				}

				nodeN = GetNodeRef(nodeP, "ctbfreqoffset", nsmgrCPlans);
				tbCtbFreqOff.Text = GetMHzValue(nodeN.InnerText);

				nodeN = GetNodeRef(nodeP, "csogated/line", nsmgrCPlans);
				tbCsoGatedLine.Text = nodeN.InnerText;

				nodeN = GetNodeRef(nodeP, "csogated/field", nsmgrCPlans);

				eFieldType = ChannelPlanDefs.GetFieldType(nodeN.InnerText);

				switch ( eFieldType ) {
					case ChannelPlanDefs.ENUM_FIELD_TYPE.field1:
						cbCsoGatedField.SelectedIndex = CBINDEX_CSOGFLD_F1;
						break;

					case ChannelPlanDefs.ENUM_FIELD_TYPE.field2:
						cbCsoGatedField.SelectedIndex = CBINDEX_CSOGFLD_F2;
						break;

					case ChannelPlanDefs.ENUM_FIELD_TYPE.both:
						cbCsoGatedField.SelectedIndex = CBINDEX_CSOGFLD_FBOTH;
						break;
				}

				nodeN = GetNodeRef(nodeP, "csofreqoffset/lower1", nsmgrCPlans);
				// Each CSO offset element carries a "tag" attribute, which sets the checkbox
				// beside that offset. The element text itself gives the frequency shown in MHz.
				chkCsoFreqOffL1.Checked = ChannelPlanDefs.IsTrueString( nodeN.Attributes["tag"].InnerText );
				tbCsoFreqOffL1.Text = GetMHzValue(nodeN.InnerText);

				nodeN = GetNodeRef(nodeP, "csofreqoffset/upper1", nsmgrCPlans);
				chkCsoFreqOffH1.Checked = ChannelPlanDefs.IsTrueString( nodeN.Attributes["tag"].InnerText );
				tbCsoFreqOffH1.Text = GetMHzValue(nodeN.InnerText);

				nodeN = GetNodeRef(nodeP, "csofreqoffset/lower2", nsmgrCPlans);
				chkCsoFreqOffL2.Checked = ChannelPlanDefs.IsTrueString( nodeN.Attributes["tag"].InnerText );
				tbCsoFreqOffL2.Text = GetMHzValue(nodeN.InnerText);

				nodeN = GetNodeRef(nodeP, "csofreqoffset/upper2", nsmgrCPlans);
				chkCsoFreqOffH2.Checked = ChannelPlanDefs.IsTrueString( nodeN.Attributes["tag"].InnerText );
				tbCsoFreqOffH2.Text = GetMHzValue(nodeN.InnerText);

				// ICR

				nodeN = GetNodeRef(nodeP, "icr/line", nsmgrCPlans);
				tbIcrLine.Text = nodeN.InnerText;

				nodeN = GetNodeRef(nodeP, "icr/field", nsmgrCPlans);

				eFieldType = ChannelPlanDefs.GetFieldType(nodeN.InnerText);

				// ICR, DOM and the video measurements handle only field1 and field2; a value of
				// "both" leaves their field combos unchanged.
				switch ( eFieldType ) {
					case ChannelPlanDefs.ENUM_FIELD_TYPE.field1:
						cbIcrField.SelectedIndex = CBINDEX_ICRFLD_F1;
						break;

					case ChannelPlanDefs.ENUM_FIELD_TYPE.field2:
						cbIcrField.SelectedIndex = CBINDEX_ICRFLD_F2;
						break;
				}

				nodeN = GetNodeRef(nodeP, "icr/signaltype", nsmgrCPlans);

				ChannelPlanDefs.ENUM_ICR_SIGTYPE eSigType = ChannelPlanDefs.GetIcrSigType(nodeN.InnerText);

				switch ( eSigType ) {
					case ChannelPlanDefs.ENUM_ICR_SIGTYPE.multiburst:
						cbIcrSignalType.SelectedIndex  = CBINDEX_ICRSIGT_MULTIBURST;
						break;

					case ChannelPlanDefs.ENUM_ICR_SIGTYPE.gcr:
						cbIcrSignalType.SelectedIndex  = CBINDEX_ICRSIGT_GCR;
						break;

					case ChannelPlanDefs.ENUM_ICR_SIGTYPE.cablesweep:
						cbIcrSignalType.SelectedIndex  = CBINDEX_ICRSIGT_CABLESWEEP;
						break;
				}

				nodeN = GetNodeRef(nodeP, "icrfreq/freq1", nsmgrCPlans);
				tbIcrFreq1.Text = GetMHzValue(nodeN.InnerText);

				nodeN = GetNodeRef(nodeP, "icrfreq/freq2", nsmgrCPlans);
				tbIcrFreq2.Text = GetMHzValue(nodeN.InnerText);

				nodeN = GetNodeRef(nodeP, "icrfreq/freq3", nsmgrCPlans);
				tbIcrFreq3.Text = GetMHzValue(nodeN.InnerText);

				nodeN = GetNodeRef(nodeP, "icrfreq/freq4", nsmgrCPlans);
				tbIcrFreq4.Text = GetMHzValue(nodeN.InnerText);

				nodeN = GetNodeRef(nodeP, "icrfreq/freq5", nsmgrCPlans);
				tbIcrFreq5.Text = GetMHzValue(nodeN.InnerText);

				// DOM

				cbEnableDOM.Checked = DalraNixUtil.GetNodePropertyBool(nodeP, "dom/test", false);
				// As with HUM and CCN, the handler is invoked by hand, so the DOM controls follow
				// the loaded checkbox state even when Checked was already at that value.
				cbEnableDOM_CheckedChanged(cbEnableDOM, null);

				nodeN = GetNodeRef(nodeP, "dom/line", nsmgrCPlans);
				tbDomLine.Text = nodeN.InnerText;

				nodeN = GetNodeRef(nodeP, "dom/field", nsmgrCPlans);

				eFieldType = ChannelPlanDefs.GetFieldType(nodeN.InnerText);

				switch ( eFieldType ) {
					case ChannelPlanDefs.ENUM_FIELD_TYPE.field1:
						cbDomField.SelectedIndex = CBINDEX_DOMFLD_F1;
						break;

					case ChannelPlanDefs.ENUM_FIELD_TYPE.field2:
						cbDomField.SelectedIndex = CBINDEX_DOMFLD_F2;
						break;
				}

				nodeN = GetNodeRef(nodeP, "dom/signaltype", nsmgrCPlans);

				ChannelPlanDefs.ENUM_DOM_SIGTYPE eDomSigType = ChannelPlanDefs.GetDomSigType(nodeN.InnerText);

				switch ( eDomSigType ) {
					case ChannelPlanDefs.ENUM_DOM_SIGTYPE.multiburst:
						cbDomSignalType.SelectedIndex  = CBINDEX_DOMSIGT_MULTIBURST;
						break;

					case ChannelPlanDefs.ENUM_DOM_SIGTYPE.ntc7:
						cbDomSignalType.SelectedIndex  = CBINDEX_DOMSIGT_NTC7;
						break;

					case ChannelPlanDefs.ENUM_DOM_SIGTYPE.compositetx:
						cbDomSignalType.SelectedIndex  = CBINDEX_DOMSIGT_COMPOSITETX;
						break;
				}

				// Video DGP

				nodeN = GetNodeRef(nodeP, "videodiffgainphase/line", nsmgrCPlans);
				tbVideoDgpLine.Text = nodeN.InnerText;

				nodeN = GetNodeRef(nodeP, "videodiffgainphase/field", nsmgrCPlans);

				eFieldType = ChannelPlanDefs.GetFieldType(nodeN.InnerText);

				switch ( eFieldType ) {
					case ChannelPlanDefs.ENUM_FIELD_TYPE.field1:
						cbVideoDgpField.SelectedIndex = CBINDEX_VDGPFLD_F1;
						break;

					case ChannelPlanDefs.ENUM_FIELD_TYPE.field2:
						cbVideoDgpField.SelectedIndex = CBINDEX_VDGPFLD_F2;
						break;
				}

				nodeN = GetNodeRef(nodeP, "videodiffgainphase/signaltype", nsmgrCPlans);

				ChannelPlanDefs.ENUM_VIDEO_SIGTYPE eVideoDgpSigType = ChannelPlanDefs.GetVideoSigType(nodeN.InnerText);

				// The DGP signal type combo offers the five full-line and test-signal kinds. The
				// Y/C and S/N combos below accept only ntc7, compositetx and the sine-squared
				// pulse-and-bar signal.
				switch ( eVideoDgpSigType ) {
					case ChannelPlanDefs.ENUM_VIDEO_SIGTYPE.ntc7:
						cbVideoDgpSignalType.SelectedIndex  = CBINDEX_VDPGSIGT_NTC7;
						break;

					case ChannelPlanDefs.ENUM_VIDEO_SIGTYPE.compositetx:
						cbVideoDgpSignalType.SelectedIndex  = CBINDEX_VDPGSIGT_COMPTX;
						break;

					case ChannelPlanDefs.ENUM_VIDEO_SIGTYPE.fullline5steps:
						cbVideoDgpSignalType.SelectedIndex  = CBINDEX_VDPGSIGT_FLINE5ST;
						break;

					case ChannelPlanDefs.ENUM_VIDEO_SIGTYPE.fullline10steps:
						cbVideoDgpSignalType.SelectedIndex  = CBINDEX_VDPGSIGT_FLINE10ST;
						break;

					case ChannelPlanDefs.ENUM_VIDEO_SIGTYPE.fulllineramp:
						cbVideoDgpSignalType.SelectedIndex  = CBINDEX_VDPGSIGT_FLINERAMP;
						break;
				}

				// Video Y/C

				nodeN = GetNodeRef(nodeP, "videoyc/line", nsmgrCPlans);
				tbVideoYcLine.Text = nodeN.InnerText;

				nodeN = GetNodeRef(nodeP, "videoyc/field", nsmgrCPlans);

				eFieldType = ChannelPlanDefs.GetFieldType(nodeN.InnerText);

				switch ( eFieldType ) {
					case ChannelPlanDefs.ENUM_FIELD_TYPE.field1:
						cbVideoYcField.SelectedIndex = CBINDEX_VIDEOYCFLD_F1;
						break;

					case ChannelPlanDefs.ENUM_FIELD_TYPE.field2:
						cbVideoYcField.SelectedIndex = CBINDEX_VIDEOYCFLD_F2;
						break;
				}

				nodeN = GetNodeRef(nodeP, "videoyc/signaltype", nsmgrCPlans);

				ChannelPlanDefs.ENUM_VIDEO_SIGTYPE eVideoYcSigType = ChannelPlanDefs.GetVideoSigType(nodeN.InnerText);

				switch ( eVideoYcSigType ) {
					case ChannelPlanDefs.ENUM_VIDEO_SIGTYPE.ntc7:
						cbVideoYcSignalType.SelectedIndex  = CBINDEX_VIDEOYCSIGT_NTC7;
						break;

					case ChannelPlanDefs.ENUM_VIDEO_SIGTYPE.compositetx:
						cbVideoYcSignalType.SelectedIndex  = CBINDEX_VIDEOYCSIGT_COMPTX;
						break;

					case ChannelPlanDefs.ENUM_VIDEO_SIGTYPE.sinesquaredpulsebar:
						cbVideoYcSignalType.SelectedIndex  = CBINDEX_VIDEOYCSIGT_SINXXPBAR;
						break;
				}

				// Video S/N Ratio

				nodeN = GetNodeRef(nodeP, "videosn/line", nsmgrCPlans);
				tbVideoSnLine.Text = nodeN.InnerText;

				nodeN = GetNodeRef(nodeP, "videosn/field", nsmgrCPlans);

				eFieldType = ChannelPlanDefs.GetFieldType(nodeN.InnerText);

				switch ( eFieldType ) {
					case ChannelPlanDefs.ENUM_FIELD_TYPE.field1:
						cbVideoSnField.SelectedIndex = CBINDEX_VIDEOSNFLD_F1;
						break;

					case ChannelPlanDefs.ENUM_FIELD_TYPE.field2:
						cbVideoSnField.SelectedIndex = CBINDEX_VIDEOSNFLD_F2;
						break;
				}

				nodeN = GetNodeRef(nodeP, "videosn/signaltype", nsmgrCPlans);

				ChannelPlanDefs.ENUM_VIDEO_SIGTYPE eVSnSigType = ChannelPlanDefs.GetVideoSigType(nodeN.InnerText);

				switch ( eVSnSigType ) {
					case ChannelPlanDefs.ENUM_VIDEO_SIGTYPE.ntc7:
						cbVideoSnSignalType.SelectedIndex  = CBINDEX_VIDEOSNSIGT_NTC7;
						break;

					case ChannelPlanDefs.ENUM_VIDEO_SIGTYPE.compositetx:
						cbVideoSnSignalType.SelectedIndex  = CBINDEX_VIDEOSNSIGT_COMPTX;
						break;

					case ChannelPlanDefs.ENUM_VIDEO_SIGTYPE.sinesquaredpulsebar:
						cbVideoSnSignalType.SelectedIndex  = CBINDEX_VIDEOSNSIGT_SINXXPBAR;
						break;
				}
			}

			IsDirtyFrozen = false;
		}
		#endregion

		#region private void RefreshChannelDataDigital (XmlNode nodeChannel)

		/// <summary>
		/// Copies the channel's "digital" element into the digital tab controls; if the element is
		/// absent, nothing changes. Polarity and J.83 annex values go through NormalizeString and
		/// are then matched to one radio button each, and a value that matches none leaves all of
		/// them unchecked.
		/// </summary>
		private void RefreshChannelDataDigital (XmlNode nodeChannel)
		{
			IsDirtyFrozen = true;

			XmlNode nodeP = nodeChannel.SelectSingleNode("digital", nsmgrCPlans);

			string sValue;

			XmlNode nodeN;

			if ( nodeP != null ) {
				nodeN = GetNodeRef(nodeP, "centerfreq", nsmgrCPlans);
				tbCenterFreq.Text = GetMHzValue(nodeN.InnerText);

				nodeN	= GetNodeRef(nodeP, "modulation", nsmgrCPlans);
				cbOrder.SetCurrentModulationXmlName(nodeN.InnerText);

				nodeN = GetNodeRef(nodeP, "polaritytype", nsmgrCPlans);

				sValue = NormalizeString(nodeN.InnerText);
				radioPolNormal.Checked  = sValue == "normal";
				radioPolReverse.Checked = sValue == "reverse";
				radioPolAuto.Checked    = sValue == "auto";

				nodeN = GetNodeRef(nodeP, "channelwidth", nsmgrCPlans);
				tbChannelWidth.Text = GetMHzValue(nodeN.InnerText);

				nodeN = GetNodeRef(nodeP, "j83annex", nsmgrCPlans);

				sValue = NormalizeString(nodeN.InnerText);

				radioAnnexNone.Checked  = sValue == "none";
				radioAnnexA.Checked     = sValue == "a";
				radioAnnexB.Checked     = sValue == "b";
				radioAnnexC.Checked     = sValue == "c";

				// 20101006 - display in units of MSymbols/sec.
				nodeN = GetNodeRef(nodeP, "symbolrate", nsmgrCPlans);
				// The stored rate is in symbols per second, but it is shown in millions per
				// second, using GetMSymbSec.
				tbSymbRate.Text = GetMSymbSec(nodeN.InnerText);
			}

			IsDirtyFrozen = false;
		}

		#endregion

		#region private string GetMSymbSec (string sSymbSec)

		// 20101006 - add internal MSymbols/sec representation for display.
		private string GetMSymbSec (string sSymbSec)
		{
			// Text that already contains a point is taken to be in MSymbols/sec and is returned
			// unchanged. Whole numbers are divided by one million; for example, "6952000" becomes
			// "6.952000" with six decimals.
			if ( sSymbSec.IndexOf(".") < 0 ) {
				try {
					// The stored digits are parsed and shown in the invariant culture, so the
					// display always has a point; text that does not parse falls through to "0"
					// rather than throwing.
					sSymbSec = (double.Parse(sSymbSec.Trim(), CultureInfo.InvariantCulture) / 1.0e6).ToString("0.000000", CultureInfo.InvariantCulture);
				}
				catch(Exception exc) {
					sSymbSec = "0";
				}
			}

			return(sSymbSec);
		}

		#endregion

		#region private string GetSymbSec (string sSymbSec)

		// 20101006 - add internal MSymbols/sec representation for save.
		private string GetSymbSec (string sSymbSec)
		{
			// This is the inverse of GetMSymbSec. Text with a point is multiplied by one million
			// and rounded to a whole number; for example, "6.952000" becomes "6952000". Text
			// without a point is returned unchanged, and a value that cannot be parsed becomes
			// "0".
			if ( sSymbSec.IndexOf(".") >= 0 ) {
				try {
					sSymbSec = (double.Parse(sSymbSec.Trim(), CultureInfo.InvariantCulture) * 1.0e6).ToString("f0", CultureInfo.InvariantCulture);
				}
				catch(Exception exc) {
					sSymbSec = "0";
				}
			}

			return(sSymbSec);
		}

		#endregion
	}

	#endregion
}
