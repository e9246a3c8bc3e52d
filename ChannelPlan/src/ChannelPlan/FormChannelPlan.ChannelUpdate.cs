/*
 * Moves channel-plan values between an XML channel-plan document and the form's WinForms controls.
 * The refresh path fills the "other" channel controls from XML while dirty tracking is frozen. The
 * update path runs only after the form validates: it writes the channel header, then dispatches on
 * channel type to one of three writers that copy control values into the matching XML section,
 * converting units with the GetXxxValue helpers. The tab methods add and remove detail tabs to
 * suit mCurrentChannelType. They use mRefreshTabTimer so that a refresh with nothing selected is
 * deferred, while a refresh with a selection happens at once.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Xml;

using QuareLix;

using ObroTo;
using ObroTo.Xml;

using AvChannelPlan;

namespace ChannelPlan
{
	public partial class FormChannelPlan : Form
		, IAllowChanges
	{
		//?/------------------------------------------
		//? CP channel data field refreshing methods
		//?/------------------------------------------
		private void RefreshChannelDataOther( XmlNode nodeChannel )
		{
			// Dirty tracking is frozen while the controls are filled, so that the change events
			// raised by setting Text and SelectedIndex do not mark the channel as edited; it is
			// released at the end of the method.
			IsDirtyFrozen = true;
			
			XmlNode nodeData = nodeChannel.SelectSingleNode( "other", nsmgrCPlans );
			XmlNode nodeTemp;
			
			nodeTemp = GetNodeRef( nodeData, "centerfreq", nsmgrCPlans );
			// Displayed values pass through GetMHzValue, and UpdateChannelOtherData stores them
			// back with GetHzValue, so the two conversions must stay paired for a value to survive
			// a refresh-then-save round trip.
			tbOtherFreq.Text = GetMHzValue( nodeTemp.InnerText );

			nodeTemp = GetNodeRef( nodeData, "channelwidth", nsmgrCPlans );
			tbOtherChWidth.Text = GetMHzValue( nodeTemp.InnerText );

			nodeTemp = GetNodeRef( nodeData, "modulation", nsmgrCPlans );
			cbOtherType.SetCurrentModulationXmlName( nodeTemp.InnerText );

			nodeTemp = GetNodeRef( nodeData, "burst", nsmgrCPlans );
			// Trimming and lower-casing make the match tolerant of case and spacing, so " Burst "
			// selects the burst item. Any other text, including empty, clears the selection with
			// -1, and UpdateChannelOtherData writes an empty string back for that state.
			switch( nodeTemp.InnerText.Trim().ToLower() )
			{
				case "burst":
					cbOtherBurst.SelectedIndex = CBINDEX_OTHER_BURST_BURST;
					break;
				case "continuous":
					cbOtherBurst.SelectedIndex = CBINDEX_OTHER_BURST_CONTINUOUS;
					break;
				default:
					cbOtherBurst.SelectedIndex = -1;
					break;
			}
			
			nodeTemp = GetNodeRef( nodeData, "symbolrate", nsmgrCPlans );
			tbOtherSymbRate.Text = nodeTemp.InnerText;

			nodeTemp = GetNodeRef( nodeData, "tdma/length", nsmgrCPlans );
			// TDMA values are displayed through GetMsValue; UpdateChannelOtherData stores them
			// with GetUsValue.
			tbOtherTdmaLength.Text = GetMsValue( nodeTemp.InnerText );

			nodeTemp = GetNodeRef( nodeData, "tdma/repeatrate", nsmgrCPlans );
			tbOtherTdmaRepeat.Text = GetMsValue( nodeTemp.InnerText );

			IsDirtyFrozen = false;
		}

		//?/------------------------------------------
		//? CP plan data field updating methods
		//?/------------------------------------------
		private void UpdateCurrentPlanName( string Name )
		{
			// When mIgnoreUINotifications is set, or no plan is active, the call does nothing: the
			// XML, the name text box and the tab caption all stay as they were.
			if( ActiveChannelPlan != null && !mIgnoreUINotifications )
			{
				XmlNode nodeHdr = ActiveChannelPlan.SelectSingleNode( "cpheader", nsmgrCPlans );

				if( nodeHdr != null )
				{
 					XmlNode nodeName = nodeHdr.SelectSingleNode( "name", nsmgrCPlans );
					if( nodeName != null )
					{
						// The XML name is written first, then mirrored to the text box and to the
						// caption of whichever tab is currently selected in tabChannelPlans. A
						// missing cpheader or name node skips all three writes.
						nodeName.InnerText = Name;
						tbPlanName.Text = Name;
						tabChannelPlans.SelectedTab.Text = Name;
					}
				}
			}
		}
		
		//?/------------------------------------------
		//? CP channel data field updating methods
		//?/------------------------------------------
		private void UpdateCurrentChannel()
		{
			// Nothing is written unless ValidateUIForm(true) succeeds. On failure the XML, the
			// dirty flag and the list entry are left untouched, so the user's pending edits
			// remain.
			if( ActiveChannel != null && ValidateUIForm( true ) )
			{
				// update the channel header
				XmlNode nodeHdr = ActiveChannel.SelectSingleNode( "channelheader", nsmgrCPlans );
				// The header is written before the type is looked up on the following lines, so
				// the data section chosen below reflects the channel after its header update.
				UpdateChannelHdr( nodeHdr );
				
				// update the appropriate channel data type
				XmlNode nodeData = GetChannelData( ActiveChannel );
				// A type matching none of the three cases updates only the header.
				switch( ChannelPlanDefs.GetChannelType( ActiveChannel, nsmgrCPlans ) )
				{
					case ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog:
						UpdateChannelAnalogData( nodeData );
						break;
					case ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital:
						UpdateChannelDigitalData( nodeData );
						break;
					case ChannelPlanDefs.ENUM_CHANNEL_TYPE.other:
						UpdateChannelOtherData( nodeData );
						break;
				}

				// reflag the channel as not dirty
				IsChannelDirty = false;

				// refresh the channel display
				if( ActiveChannel != null )
				{ RefreshCurrentChannelListEntry(); }
			}
		}

		/// <summary>
		/// Returns the channel's data child that matches its type. It returns null when the channel
		/// is null, when the type is not one of the three handled cases, or when that child element
		/// is absent.
		/// </summary>
		private XmlNode GetChannelData( XmlNode channel )
		{
			XmlNode n = null;
			if( channel != null )
			{
				switch( ChannelPlanDefs.GetChannelType( channel, nsmgrCPlans ) )
				{
					case ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog:
						n = channel.SelectSingleNode( "analog", nsmgrCPlans );
						break;
					case ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital:
						n = channel.SelectSingleNode( "digital" , nsmgrCPlans );
						break;
					case ChannelPlanDefs.ENUM_CHANNEL_TYPE.other:
						n = channel.SelectSingleNode( "other" , nsmgrCPlans );
						break;
				}
			}
			return n;
		}

		public XmlNode GetNodeRef( XmlNode nodeParent, string nodeName, XmlNamespaceManager nsmgr )
		{
			// Thin wrapper that fixes the last argument of DalraNixUtil.GetNodeRef to false; every
			// lookup in this class goes through it with nsmgrCPlans.
			return DalraNixUtil.GetNodeRef( nodeParent, nodeName, nsmgr, false );
		}

		private void UpdateChannelAnalogData( XmlNode nodeChData )
		{
			// Of the three data writers, only the analog one checks for a missing data node, and
			// it raises a localized message taken from the resource manager.
			if( nodeChData == null ) { throw new Exception( mResMgr.GetString( "ChannelDataMissing" ) ); }
 			
			XmlNode nodeTemp;
			
			nodeTemp = GetNodeRef( nodeChData, "videofreq", nsmgrCPlans );
			// Text-box values are converted to their stored form by GetHzValue before being
			// written.
			nodeTemp.InnerText = GetHzValue( tbVideoFreq.Text );

			nodeTemp = GetNodeRef( nodeChData, "modulation", nsmgrCPlans );
			nodeTemp.InnerText = cbAModType.GetCurrentModulationXmlName();
			
			nodeTemp = GetNodeRef( nodeChData, "audiofreqoff", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbAudioFreq.Text );

			nodeTemp = GetNodeRef( nodeChData, "audio2type", nsmgrCPlans );
			// Only the three known indexes write a value. Any other index, such as -1 for no
			// selection, leaves the element's existing text in place.
			if( cbAudio2Type.SelectedIndex == CBINDEX_A2TYPE_FM ) { nodeTemp.InnerText = "fm"; }
			else if( cbAudio2Type.SelectedIndex == CBINDEX_A2TYPE_DIGITAL ) { nodeTemp.InnerText = "digital"; }
			else if( cbAudio2Type.SelectedIndex == CBINDEX_A2TYPE_NONE ) { nodeTemp.InnerText = "none"; }

			nodeTemp = GetNodeRef( nodeChData, "audio2freqoff", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbAudio2Freq.Text );

			nodeTemp = GetNodeRef( nodeChData, "audio2bw", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbAudio2BW.Text );

			nodeTemp = GetNodeRef( nodeChData, "channelwidth/lower", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbChWidthL.Text );

			nodeTemp = GetNodeRef( nodeChData, "channelwidth/upper", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbChWidthH.Text );

			nodeTemp = GetNodeRef( nodeChData, "scrambling", nsmgrCPlans );
			if( radioScramblingNone.Checked ) { nodeTemp.InnerText = "none"; }
			else if( radioScramblingH.Checked ) { nodeTemp.InnerText = "h"; }
			else if( radioScramblingV.Checked ) { nodeTemp.InnerText = "v"; }

			nodeTemp = GetNodeRef( nodeChData, "humtest", nsmgrCPlans );
			// Check boxes are stored as "1" or "0".
			nodeTemp.InnerText = cbEnableHUM.Checked ? "1" : "0";
			
			nodeTemp = GetNodeRef( nodeChData, "hum", nsmgrCPlans );
			if( cbHum.SelectedIndex == CBINDEX_HUMTYPE_VIDEO ) { nodeTemp.InnerText = "video"; }
			else if( cbHum.SelectedIndex == CBINDEX_HUMTYPE_CW ) { nodeTemp.InnerText = "cw"; }

			nodeTemp = GetNodeRef( nodeChData, "humfreq", nsmgrCPlans );
			// Unlike most neighbouring combos, an unmatched hum-frequency index does not keep the
			// old value: it writes an empty string.
			if( cbHumFreq.SelectedIndex == CBINDEX_HUMFREQ_60 ) { nodeTemp.InnerText = "60"; }
			else if( cbHumFreq.SelectedIndex == CBINDEX_HUMFREQ_50 ) { nodeTemp.InnerText = "50"; }
			else { nodeTemp.InnerText = ""; }

			nodeTemp = GetNodeRef( nodeChData, "ccngated/test", nsmgrCPlans );
			nodeTemp.InnerText = cbEnableCCN.Checked ? "1" : "0";

			nodeTemp = GetNodeRef( nodeChData, "ccngated/line", nsmgrCPlans );
			// Gated line numbers are copied as raw text with no conversion or range check here;
			// any range rules are left to ValidateUIForm.
			nodeTemp.InnerText = tbCcnGatedLine.Text;

			nodeTemp = GetNodeRef( nodeChData, "ccngated/field", nsmgrCPlans );
			if( cbCcnGatedField.SelectedIndex == CBINDEX_CCNGFLD_F1 ) { nodeTemp.InnerText = "field1"; }
			else if( cbCcnGatedField.SelectedIndex == CBINDEX_CCNGFLD_F2 ) { nodeTemp.InnerText = "field2"; }
			else if( cbCcnGatedField.SelectedIndex == CBINDEX_CCNGFLD_FBOTH ) { nodeTemp.InnerText = "both"; }

			nodeTemp = GetNodeRef( nodeChData, "ccnfreqoffset/lower", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbCcnFreqOffL.Text );

			nodeTemp = GetNodeRef( nodeChData, "ccnfreqoffset/upper", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbCcnFreqOffH.Text );

			nodeTemp = GetNodeRef( nodeChData, "videonoisebw", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbVideoNoiseBW.Text );

			nodeTemp = GetNodeRef( nodeChData, "ctbgated/line", nsmgrCPlans );
			nodeTemp.InnerText = tbCtbGatedLine.Text;

			nodeTemp = GetNodeRef( nodeChData, "ctbgated/field", nsmgrCPlans );
			if( cbCtbGatedField.SelectedIndex == CBINDEX_CTBGFLD_F1 ) { nodeTemp.InnerText = "field1"; }
			else if( cbCtbGatedField.SelectedIndex == CBINDEX_CTBGFLD_F2 ) { nodeTemp.InnerText = "field2"; }
			else if( cbCtbGatedField.SelectedIndex == CBINDEX_CTBGFLD_FBOTH ) { nodeTemp.InnerText = "both"; }

			// For CTB or MTBA dispersion frequency
			nodeTemp = GetNodeRef( nodeChData, "ctbfreqoffset", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbCtbFreqOff.Text );

			nodeTemp = GetNodeRef( nodeChData, "csogated/line", nsmgrCPlans );
			nodeTemp.InnerText = tbCsoGatedLine.Text;

			nodeTemp = GetNodeRef( nodeChData, "csogated/field", nsmgrCPlans );
			if( cbCsoGatedField.SelectedIndex == CBINDEX_CSOGFLD_F1 ) { nodeTemp.InnerText = "field1"; }
			else if( cbCsoGatedField.SelectedIndex == CBINDEX_CSOGFLD_F2 ) { nodeTemp.InnerText = "field2"; }
			else if( cbCsoGatedField.SelectedIndex == CBINDEX_CSOGFLD_FBOTH ) { nodeTemp.InnerText = "both"; }

			// A fresh "tag" attribute is created for each element because an XmlAttribute can be
			// attached to only one element. SetNamedItem then replaces any existing "tag"
			// attribute on the target rather than adding a duplicate.
			XmlAttribute xAttr = nodeChData.OwnerDocument.CreateAttribute( "tag" );

			// For CSO and MTBA dispersion frequency
			nodeTemp = GetNodeRef( nodeChData, "csofreqoffset/lower1", nsmgrCPlans );
			// Each CSO offset element carries its check-box state as tag="on" or "off", and its
			// frequency as element text.
			xAttr.InnerText = chkCsoFreqOffL1.Checked ? "on" : "off";
			nodeTemp.Attributes.SetNamedItem( xAttr );
			nodeTemp.InnerText = GetHzValue( tbCsoFreqOffL1.Text );

			xAttr = nodeChData.OwnerDocument.CreateAttribute( "tag" );
			nodeTemp = GetNodeRef( nodeChData, "csofreqoffset/upper1", nsmgrCPlans );
			xAttr.InnerText = chkCsoFreqOffH1.Checked ? "on" : "off";
			nodeTemp.Attributes.SetNamedItem( xAttr );
			nodeTemp.InnerText = GetHzValue( tbCsoFreqOffH1.Text );

			xAttr = nodeChData.OwnerDocument.CreateAttribute( "tag" );
			nodeTemp = GetNodeRef( nodeChData, "csofreqoffset/lower2", nsmgrCPlans );
			xAttr.InnerText = chkCsoFreqOffL2.Checked ? "on" : "off";
			nodeTemp.Attributes.SetNamedItem( xAttr );
			nodeTemp.InnerText = GetHzValue( tbCsoFreqOffL2.Text );

			xAttr = nodeChData.OwnerDocument.CreateAttribute( "tag" );
			nodeTemp = GetNodeRef( nodeChData, "csofreqoffset/upper2", nsmgrCPlans );
			xAttr.InnerText = chkCsoFreqOffH2.Checked ? "on" : "off";
			nodeTemp.Attributes.SetNamedItem( xAttr );
			nodeTemp.InnerText = GetHzValue( tbCsoFreqOffH2.Text );


			// ICR, DOM and the video measurement groups each store a line as raw text, a field and
			// a signal type. Their field combos map only field1 and field2, so any other index
			// keeps the old text.
			nodeTemp = GetNodeRef( nodeChData, "icr/line", nsmgrCPlans );
			nodeTemp.InnerText = tbIcrLine.Text;

			nodeTemp = GetNodeRef( nodeChData, "icr/field", nsmgrCPlans );
			if( cbIcrField.SelectedIndex == CBINDEX_ICRFLD_F1 ) { nodeTemp.InnerText = "field1"; }
			else if( cbIcrField.SelectedIndex == CBINDEX_ICRFLD_F2 ) { nodeTemp.InnerText = "field2"; }

			nodeTemp = GetNodeRef( nodeChData, "icr/signaltype", nsmgrCPlans );
			if( cbIcrSignalType.SelectedIndex == CBINDEX_ICRSIGT_MULTIBURST ) { nodeTemp.InnerText = "multiburst"; }
			else if( cbIcrSignalType.SelectedIndex == CBINDEX_ICRSIGT_GCR ) { nodeTemp.InnerText = "gcr"; }
			else if( cbIcrSignalType.SelectedIndex == CBINDEX_ICRSIGT_CABLESWEEP ) { nodeTemp.InnerText = "cablesweep"; }

			nodeTemp = GetNodeRef( nodeChData, "icrfreq/freq1", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbIcrFreq1.Text );

			nodeTemp = GetNodeRef( nodeChData, "icrfreq/freq2", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbIcrFreq2.Text );

			nodeTemp = GetNodeRef( nodeChData, "icrfreq/freq3", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbIcrFreq3.Text );

			nodeTemp = GetNodeRef( nodeChData, "icrfreq/freq4", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbIcrFreq4.Text );

			nodeTemp = GetNodeRef( nodeChData, "icrfreq/freq5", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbIcrFreq5.Text );

			nodeTemp = GetNodeRef( nodeChData, "dom/test", nsmgrCPlans );
			nodeTemp.InnerText = cbEnableDOM.Checked ? "1" : "0";

			nodeTemp = GetNodeRef( nodeChData, "dom/line", nsmgrCPlans );
			nodeTemp.InnerText = tbDomLine.Text;

			nodeTemp = GetNodeRef( nodeChData, "dom/field", nsmgrCPlans );
			if( cbDomField.SelectedIndex == CBINDEX_DOMFLD_F1 ) { nodeTemp.InnerText = "field1"; }
			else if( cbDomField.SelectedIndex == CBINDEX_DOMFLD_F2 ) { nodeTemp.InnerText = "field2"; } 

			nodeTemp = GetNodeRef( nodeChData, "dom/signaltype", nsmgrCPlans );
			if( cbDomSignalType.SelectedIndex == CBINDEX_DOMSIGT_MULTIBURST ) { nodeTemp.InnerText = "multiburst"; }
			else if( cbDomSignalType.SelectedIndex == CBINDEX_DOMSIGT_NTC7 ) { nodeTemp.InnerText = "ntc7"; }
			else if( cbDomSignalType.SelectedIndex == CBINDEX_DOMSIGT_COMPOSITETX ) { nodeTemp.InnerText = "compositetx"; }


			// The video differential gain/phase signal type has five mapped choices; an unmatched
			// index leaves the stored text as it was.
			nodeTemp = GetNodeRef( nodeChData, "videodiffgainphase/line", nsmgrCPlans );
			nodeTemp.InnerText = tbVideoDgpLine.Text;

			nodeTemp = GetNodeRef( nodeChData, "videodiffgainphase/field", nsmgrCPlans );
			if( cbVideoDgpField.SelectedIndex == CBINDEX_VDGPFLD_F1 ) { nodeTemp.InnerText = "field1"; }
			else if( cbVideoDgpField.SelectedIndex == CBINDEX_VDGPFLD_F2 ) { nodeTemp.InnerText = "field2"; }

			nodeTemp = GetNodeRef( nodeChData, "videodiffgainphase/signaltype", nsmgrCPlans );
			if( cbVideoDgpSignalType.SelectedIndex == CBINDEX_VDPGSIGT_NTC7 ) { nodeTemp.InnerText = "ntc7"; }
			else if( cbVideoDgpSignalType.SelectedIndex == CBINDEX_VDPGSIGT_COMPTX ) { nodeTemp.InnerText = "compositetx"; }
			else if( cbVideoDgpSignalType.SelectedIndex == CBINDEX_VDPGSIGT_FLINE5ST ) { nodeTemp.InnerText = "fullline5steps"; }
			else if( cbVideoDgpSignalType.SelectedIndex == CBINDEX_VDPGSIGT_FLINE10ST ) { nodeTemp.InnerText = "fullline10steps"; }
			else if( cbVideoDgpSignalType.SelectedIndex == CBINDEX_VDPGSIGT_FLINERAMP ) { nodeTemp.InnerText = "fulllineramp"; }

			nodeTemp = GetNodeRef( nodeChData, "videoyc/line", nsmgrCPlans );
			nodeTemp.InnerText = tbVideoYcLine.Text;

			nodeTemp = GetNodeRef( nodeChData, "videoyc/field", nsmgrCPlans );
			if( cbVideoYcField.SelectedIndex == CBINDEX_VIDEOYCFLD_F1 ) { nodeTemp.InnerText = "field1"; }
			else if( cbVideoYcField.SelectedIndex == CBINDEX_VIDEOYCFLD_F2 ) { nodeTemp.InnerText = "field2"; }

			nodeTemp = GetNodeRef( nodeChData, "videoyc/signaltype", nsmgrCPlans );
			if( cbVideoYcSignalType.SelectedIndex == CBINDEX_VIDEOYCSIGT_NTC7 ) { nodeTemp.InnerText = "ntc7"; }
			else if( cbVideoYcSignalType.SelectedIndex == CBINDEX_VIDEOYCSIGT_COMPTX ) { nodeTemp.InnerText = "compositetx"; }
			else if( cbVideoYcSignalType.SelectedIndex == CBINDEX_VIDEOYCSIGT_SINXXPBAR ) { nodeTemp.InnerText = "sinesquaredpulsebar"; }

			nodeTemp = GetNodeRef( nodeChData, "videosn/line", nsmgrCPlans );
			nodeTemp.InnerText = tbVideoSnLine.Text;

			nodeTemp = GetNodeRef( nodeChData, "videosn/field", nsmgrCPlans );
			if( cbVideoSnField.SelectedIndex == CBINDEX_VIDEOSNFLD_F1 ) { nodeTemp.InnerText = "field1"; }
			else if( cbVideoSnField.SelectedIndex == CBINDEX_VIDEOSNFLD_F2 ) { nodeTemp.InnerText = "field2"; }

			nodeTemp = GetNodeRef( nodeChData, "videosn/signaltype", nsmgrCPlans );
			if( cbVideoSnSignalType.SelectedIndex == CBINDEX_VIDEOSNSIGT_NTC7 ) { nodeTemp.InnerText = "ntc7"; }
			else if( cbVideoSnSignalType.SelectedIndex == CBINDEX_VIDEOSNSIGT_COMPTX ) { nodeTemp.InnerText = "compositetx"; }
			else if( cbVideoSnSignalType.SelectedIndex == CBINDEX_VIDEOSNSIGT_SINXXPBAR ) { nodeTemp.InnerText = "sinesquaredpulsebar"; }

		}

		private void UpdateChannelDigitalData( XmlNode nodeChData )
		{
			// Center frequency and modulation are written without a null check, while the
			// remaining digital elements are written only if they are present in the channel's
			// XML.
			XmlNode nodeTemp = GetNodeRef( nodeChData, "centerfreq", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbCenterFreq.Text );

			nodeTemp = GetNodeRef( nodeChData, "modulation", nsmgrCPlans );
			nodeTemp.InnerText = cbOrder.GetCurrentModulationXmlName();

			nodeTemp = GetNodeRef( nodeChData, "symbolrate", nsmgrCPlans );
			// The symbol rate is converted with GetSymbSec, not the Hz helper used for the
			// frequencies.
			if( nodeTemp != null ) { nodeTemp.InnerText = GetSymbSec( tbSymbRate.Text ); }

			nodeTemp = GetNodeRef( nodeChData, "polaritytype", nsmgrCPlans );
			if( nodeTemp != null )
			{
				// If none of the polarity radio buttons is checked, an empty string is stored.
				if( radioPolNormal.Checked ) { nodeTemp.InnerText = "normal"; }
				else if( radioPolReverse.Checked ) { nodeTemp.InnerText = "reverse"; }
				else if( radioPolAuto.Checked ) { nodeTemp.InnerText = "auto"; }
				else { nodeTemp.InnerText = ""; }
			}
			
			nodeTemp = GetNodeRef( nodeChData, "channelwidth", nsmgrCPlans );
			if( nodeTemp != null ) { nodeTemp.InnerText = GetHzValue( tbChannelWidth.Text ); }
			
			nodeTemp = GetNodeRef( nodeChData, "j83annex", nsmgrCPlans );
			if( nodeTemp != null )
			{
				// Annex values are stored as "none" or as the upper-case letters "A", "B" and "C";
				// if no radio button is checked, an empty string is stored.
				if( radioAnnexNone.Checked ) { nodeTemp.InnerText = "none"; }
				else if( radioAnnexA.Checked ) { nodeTemp.InnerText = "A"; }
				else if( radioAnnexB.Checked ) { nodeTemp.InnerText = "B"; }
				else if( radioAnnexC.Checked ) { nodeTemp.InnerText = "C"; }
				else { nodeTemp.InnerText = ""; }
			}
		}

		private void UpdateChannelOtherData( XmlNode nodeChData )
		{
			XmlNode nodeTemp = GetNodeRef( nodeChData, "centerfreq", nsmgrCPlans );
			// Every element of the "other" section is looked up and written without a null check.
			nodeTemp.InnerText = GetHzValue( tbOtherFreq.Text );

			nodeTemp = GetNodeRef( nodeChData, "channelwidth", nsmgrCPlans );
			nodeTemp.InnerText = GetHzValue( tbOtherChWidth.Text );

			nodeTemp = GetNodeRef( nodeChData, "modulation", nsmgrCPlans );
			nodeTemp.InnerText = cbOtherType.GetCurrentModulationXmlName();

			nodeTemp = GetNodeRef( nodeChData, "symbolrate", nsmgrCPlans );
			nodeTemp.InnerText = tbOtherSymbRate.Text;

			nodeTemp = GetNodeRef( nodeChData, "burst", nsmgrCPlans );
			// This mirrors the mapping in RefreshChannelDataOther: an unselected burst combo
			// stores an empty string.
			if( cbOtherBurst.SelectedIndex == CBINDEX_OTHER_BURST_BURST ) { nodeTemp.InnerText = "burst"; }
			else if( cbOtherBurst.SelectedIndex == CBINDEX_OTHER_BURST_CONTINUOUS ) { nodeTemp.InnerText = "continuous"; }
			else { nodeTemp.InnerText = ""; }

			nodeTemp = GetNodeRef( nodeChData, "tdma/length", nsmgrCPlans );
			// TDMA length and repeat rate are stored through GetUsValue.
			nodeTemp.InnerText = GetUsValue( tbOtherTdmaLength.Text );

			nodeTemp = GetNodeRef( nodeChData, "tdma/repeatrate", nsmgrCPlans );
			nodeTemp.InnerText = GetUsValue( tbOtherTdmaRepeat.Text );
		}

		private void UpdateChannelHdr( XmlNode nodeChHdr )
		{
			XmlNode nodeTemp = GetNodeRef( nodeChHdr, "number", nsmgrCPlans );
			if( nodeTemp != null )
			{
				// The number cache is touched only when the number actually changes. For example,
				// if the stored number is "12" and the box holds "14", "12" is passed with false
				// and then "14" with true. An unchanged number skips both calls.
				if( nodeTemp.InnerText != tbChNumber.Text )
				{
					UpdateChannelNumberCache( nodeTemp.InnerText, false );
					UpdateChannelNumberCache( tbChNumber.Text, true );
				}
				// The number is written whether or not it changed.
				nodeTemp.InnerText = tbChNumber.Text;
			}
			
			nodeTemp = GetNodeRef( nodeChHdr, "name", nsmgrCPlans );
			if( nodeTemp != null ) { nodeTemp.InnerText = tbChName.Text; }

			nodeTemp = GetNodeRef( nodeChHdr, "type", nsmgrCPlans );
			if( nodeTemp != null )
			{
				// Combo indexes map to the type names that the data writers depend on; an
				// unmatched index stores an empty type.
				if( cbChType.SelectedIndex == CBINDEX_CHTYPE_ANALOG ) { nodeTemp.InnerText = "analog"; }
				else if( cbChType.SelectedIndex == CBINDEX_CHTYPE_DIGITAL ) { nodeTemp.InnerText = "digital"; }
				else if( cbChType.SelectedIndex == CBINDEX_CHTYPE_OTHER ) { nodeTemp.InnerText = "other"; }
				else { nodeTemp.InnerText = ""; }
			}

			nodeTemp = GetNodeRef( nodeChHdr, "test", nsmgrCPlans );
			if( nodeTemp != null ) { nodeTemp.InnerText = chkChTest.Checked ? "1" : "0"; }

			nodeTemp = GetNodeRef( nodeChHdr, "fwdrev", nsmgrCPlans );
			// Direction is binary here: any state other than radioForward being checked stores
			// "rev".
			if( nodeTemp != null ) { nodeTemp.InnerText = radioForward.Checked ? "fwd" : "rev"; }
		}

		//?/------------------------------------------
		//? channel data display tabs methods
		//?/------------------------------------------
		private void EnableTab( TabPage tab, bool enable )
		{
			// The Contains checks make repeated enable or disable calls harmless. TabPages.Add
			// appends to the end, so the order of EnableTab calls in DelayedRefreshChannelTabs
			// decides the tab order after a type switch.
			if( enable )
			{
				if( !tabDetail.TabPages.Contains( tab ) )
				{ tabDetail.TabPages.Add( tab ); }
			}
			else
			{
				if( tabDetail.TabPages.Contains( tab ) )
				{ tabDetail.TabPages.Remove( tab ); }
			}
		}

		/// <summary>
		/// Has the EventHandler signature and ignores both arguments, so RefreshChannelTabs can
		/// call it directly with nulls.
		/// </summary>
		private void DelayedRefreshChannelTabs( object source, EventArgs evt )
		{
			// The timer is stopped first, so a pending delayed refresh cannot run again after this
			// one.
			mRefreshTabTimer.Stop();

			// The channel tab exists only while a list item is selected. Without a selection, the
			// detail control is hidden and falls back to the plan tab.
			if( listChannels.SelectedItems.Count > 0 ) { EnableTab( tabChannel, true ); }
			else
			{
				tabDetail.Hide();
				EnableTab( tabChannel, false );
				tabDetail.SelectedTab = tabPlan;
			}

			// The selected tab is captured before tabs are removed below, so the check after the
			// removals still sees the tab the user was on, even if that tab is about to disappear.
			TabPage curtab = tabDetail.SelectedTab;
			switch( mCurrentChannelType )
			{
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog:
					EnableTab( tabDigital, false );
					EnableTab( tabOther, false );

					EnableTab( tabAnalog, true );
					EnableTab( tabDistortion, true );
					EnableTab( tabMisc, true );
					EnableTab( tabVideo, true );

					// If the user was on a tab outside the analog set, selection moves to
					// tabAnalog. For example, with tabDigital selected when switching to an analog
					// channel, tabDigital is removed and tabAnalog becomes current.
					if( curtab != tabChannel &&
						curtab != tabAnalog &&
						curtab != tabDistortion &&
						curtab != tabMisc &&
						curtab != tabVideo )
					{
						// Selection changes on the detail control happen while it is hidden; the
						// single Show at the end makes it visible again.
						tabDetail.Hide();
						tabDetail.SelectedTab = tabAnalog;
					}
					// Focus goes back to the channel list so keyboard navigation through the
					// channels continues.
					listChannels.Focus();
					break;
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital:
					EnableTab( tabAnalog, false );
					EnableTab( tabDistortion, false );
					EnableTab( tabMisc, false );
					EnableTab( tabVideo, false );
					EnableTab( tabOther, false );
					
					EnableTab( tabDigital, true );

					// Digital channels keep only the channel tab and tabDigital, so any other
					// selected tab gives way to tabDigital.
					if( curtab != tabChannel && curtab != tabDigital )
					{
						tabDetail.Hide();
						tabDetail.SelectedTab = tabDigital;
					}
					listChannels.Focus();
					break;
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.other:
					EnableTab( tabAnalog, false );
					EnableTab( tabDistortion, false );
					EnableTab( tabMisc, false );
					EnableTab( tabVideo, false );
					EnableTab( tabDigital, false );

					EnableTab( tabOther, true );

					// "Other" channels follow the digital pattern, with tabOther as their single
					// data tab.
					if( curtab != tabChannel && curtab != tabOther )
					{
						tabDetail.Hide();
						tabDetail.SelectedTab = tabOther;
					}
					listChannels.Focus();
					break;
				// For an unknown or empty type, every type-specific tab is removed, the plan tab
				// is shown, and focus moves to the plan name box.
				default:
					EnableTab( tabAnalog, false );
					EnableTab( tabDistortion, false );
					EnableTab( tabMisc, false );
					EnableTab( tabVideo, false );
					EnableTab( tabDigital, false );
					EnableTab( tabOther, false );
					tabDetail.Hide();
					tabDetail.SelectedTab = tabPlan;
					tbPlanName.Focus();
					break;
			}
			// This is the only Show, and every branch above that hides the control passes through
			// it.
			tabDetail.Show();
		}

		/// <summary>
		/// With a selection, the refresh runs at once and stops any pending timer, which drops a
		/// deferred empty-selection refresh. With no selection, the refresh is scheduled through
		/// mRefreshTabTimer 250 ms later, so a new selection arriving within that window replaces
		/// it.
		/// </summary>
		private void RefreshChannelTabs()
		{
			if( listChannels.SelectedItems.Count > 0 ) 
			{
				mRefreshTabTimer.Stop();
				DelayedRefreshChannelTabs( null, null );
			}
			else
			{
				mRefreshTabTimer.Interval = 250;
				mRefreshTabTimer.Start();
			}
		}
    }
}
