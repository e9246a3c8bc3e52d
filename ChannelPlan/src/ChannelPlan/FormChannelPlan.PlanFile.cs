using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using QuareLix;

using ObroTo.UI;
using ObroTo.Xml;

using AvChannelPlan;

namespace ChannelPlan
{
	public partial class FormChannelPlan : Form
		, IAllowChanges
	{
		//?/------------------------------------------
		//? IAllowChanges
		//?/------------------------------------------
		/// <summary>
		/// The channel list may move to another channel only once the edits shown for the current
		/// one are valid and written back.
		/// </summary>
		public bool AllowSelectionChange( AvListView listView )
		{
			return UpdateDataFromUI( true );
		}

		/// <summary>
		/// Save and Save As are offered only while the document holds unsaved changes.
		/// </summary>
		private void UpdateUIDirty()
		{
			menuSave.Enabled = IsDirty;
			menuSaveAs.Enabled = IsDirty;
		}

		//?/------------------------------------------
		//? Unit conversions: the XML holds Hz and µs, the text boxes MHz and ms
		//?/------------------------------------------
		/// <summary>
		/// Text stored in the XML (invariant culture) as a decimal; empty text counts as 0.
		/// </summary>
		public decimal GetDecimalValue( string value )
		{
			if( value.Trim().Length == 0 )
			{ return 0m; }
			return decimal.Parse( value.Trim(), DalraNixUtil.GlobalXmlCulture );
		}

		/// <summary>
		/// Hz text to MHz text, e.g. "55250000" gives "55.25". Text that is not a number is shown
		/// as it is, so validation points at it.
		/// </summary>
		private string GetMHzValue( string hz )
		{
			try
			{
				return ( GetDecimalValue( hz ) / MHZ_CONSTANT ).ToString();
			}
			catch( Exception )
			{
				return hz;
			}
		}

		/// <summary>
		/// A value typed in MHz (the default), or with a "MHz", "kHz" or "Hz" suffix, to whole Hz
		/// as stored in the XML, e.g. "55.25" gives "55250000". Text that is not a number gives
		/// "0".
		/// </summary>
		public string GetHzValue( string value )
		{
			string text = NormalizeString( value );
			decimal scale = MHZ_CONSTANT;

			if( text.EndsWith( "mhz" ) )
			{ text = text.Substring( 0, text.Length - 3 ); }
			else if( text.EndsWith( "khz" ) )
			{ text = text.Substring( 0, text.Length - 3 ); scale = 1000m; }
			else if( text.EndsWith( "hz" ) )
			{ text = text.Substring( 0, text.Length - 2 ); scale = 1m; }

			try
			{
				return decimal.Round( decimal.Parse( text.Trim() ) * scale ).ToString( "0", DalraNixUtil.GlobalXmlCulture );
			}
			catch( Exception )
			{
				return "0";
			}
		}

		/// <summary>
		/// TDMA time: µs text from the XML to ms text for display.
		/// </summary>
		private string GetMsValue( string us )
		{
			try
			{
				return ( GetDecimalValue( us ) / 1000m ).ToString();
			}
			catch( Exception )
			{
				return us;
			}
		}

		/// <summary>
		/// TDMA time: ms text typed by the user to whole µs for the XML.
		/// </summary>
		private string GetUsValue( string ms )
		{
			try
			{
				return decimal.Round( decimal.Parse( ms.Trim() ) * 1000m ).ToString( "0", DalraNixUtil.GlobalXmlCulture );
			}
			catch( Exception )
			{
				return "0";
			}
		}

		/// <summary>
		/// The XML values are compared in lower case without surrounding blanks ("A" is written,
		/// "a" is compared).
		/// </summary>
		private string NormalizeString( string value )
		{
			return value.Trim().ToLower();
		}

		//?/------------------------------------------
		//? Channel frequency and width
		//?/------------------------------------------
		/// <summary>
		/// The node holding a channel's frequency: the video carrier of an analog channel, the
		/// center frequency of the others; null for an unknown type.
		/// </summary>
		private XmlNode GetChannelFreqNode( XmlNode channel )
		{
			switch( ChannelPlanDefs.GetChannelType( channel, nsmgrCPlans ) )
			{
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog:
					return GetNodeRef( channel, "analog/videofreq", nsmgrCPlans );
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital:
					return GetNodeRef( channel, "digital/centerfreq", nsmgrCPlans );
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.other:
					return GetNodeRef( channel, "other/centerfreq", nsmgrCPlans );
			}
			return null;
		}

		/// <summary>
		/// The channel's frequency in Hz as stored; "0" for an unknown type.
		/// </summary>
		private string GetChannelFreq( XmlNode channel )
		{
			XmlNode nodeFreq = GetChannelFreqNode( channel );
			return ( nodeFreq != null ) ? nodeFreq.InnerText : "0";
		}

		private void SetChannelFreq( XmlNode channel, string hz )
		{
			XmlNode nodeFreq = GetChannelFreqNode( channel );
			if( nodeFreq != null )
			{ nodeFreq.InnerText = hz; }
		}

		/// <summary>
		/// Width in Hz: upper minus lower channel edge for an analog channel (the edges are
		/// offsets from the video carrier), the channel width for the others.
		/// </summary>
		private long GetChannelWidthHz( XmlNode channel )
		{
			switch( ChannelPlanDefs.GetChannelType( channel, nsmgrCPlans ) )
			{
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog:
					return (long)( GetDecimalValue( GetNodeRef( channel, "analog/channelwidth/upper", nsmgrCPlans ).InnerText )
						- GetDecimalValue( GetNodeRef( channel, "analog/channelwidth/lower", nsmgrCPlans ).InnerText ) );
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital:
					return (long)GetDecimalValue( GetNodeRef( channel, "digital/channelwidth", nsmgrCPlans ).InnerText );
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.other:
					return (long)GetDecimalValue( GetNodeRef( channel, "other/channelwidth", nsmgrCPlans ).InnerText );
			}
			return 0;
		}

		/// <summary>
		/// XML name of the modulation selected in the combo box of the type chosen in cbChType.
		/// </summary>
		private string GetChannelXmlModulationFromUI()
		{
			if( cbChType.SelectedIndex == CBINDEX_CHTYPE_DIGITAL )
			{ return cbOrder.GetCurrentModulationXmlName(); }
			else if( cbChType.SelectedIndex == CBINDEX_CHTYPE_OTHER )
			{ return cbOtherType.GetCurrentModulationXmlName(); }
			else
			{ return cbAModType.GetCurrentModulationXmlName(); }
		}

		//?/------------------------------------------
		//? Cache of the channel numbers used in the active plan
		//?/------------------------------------------
		/// <summary>
		/// Until the cache is built from the document nothing is recorded; it is built on first
		/// lookup, so it always starts from the document as it then stands.
		/// </summary>
		private void UpdateChannelNumberCache( string channelNumber, bool add )
		{
			if( mChannelNumberListPopulated )
			{
				if( add )
				{ mChannelNumberList.Add( channelNumber ); }
				else
				{ mChannelNumberList.Remove( channelNumber ); }
			}
		}

		public bool ChannelNumberExists( string channelNumber )
		{
			if( !mChannelNumberListPopulated )
			{
				mChannelNumberList = new ArrayList();
				if( ActiveChannelPlan != null )
				{
					foreach( XmlNode nodeNumber in ActiveChannelPlan.SelectNodes( "channel/channelheader/number", nsmgrCPlans ) )
					{ mChannelNumberList.Add( nodeNumber.InnerText ); }
				}
				mChannelNumberListPopulated = true;
			}
			return mChannelNumberList.Contains( channelNumber );
		}

		/// <summary>
		/// The given number when it is free; otherwise the next free one above it, or for a number
		/// that is not numeric, the number followed by the first free count (2A, 2A1, 2A2, ...).
		/// </summary>
		private string GetUniqueChannelNumber( string channelNumber )
		{
			string uniqueNumber = channelNumber;
			uint number;

			if( UInt32.TryParse( channelNumber, out number ) )
			{
				while( ChannelNumberExists( uniqueNumber ) )
				{ uniqueNumber = ( ++number ).ToString(); }
			}
			else
			{
				uint count = 0;
				while( ChannelNumberExists( uniqueNumber ) )
				{ uniqueNumber = channelNumber + ( ++count ).ToString(); }
			}
			return uniqueNumber;
		}

		//?/------------------------------------------
		//? Channel list, plan tabs and file loading
		//?/------------------------------------------
		/// <summary>
		/// Adds one list entry for the channel: number, name, frequency in MHz, test Yes/No and
		/// type, with the channel node as Tag.
		/// </summary>
		private void UI_InsertChannel( XmlNode nodeChannel, bool select )
		{
			XmlNode nodeHeader = nodeChannel.SelectSingleNode( "channelheader", nsmgrCPlans );

			ListViewItem lviEntry = new ListViewItem( GetNodeRef( nodeHeader, "number", nsmgrCPlans ).InnerText );
			lviEntry.SubItems.Add( GetNodeRef( nodeHeader, "name", nsmgrCPlans ).InnerText );
			lviEntry.SubItems.Add( GetMHzValue( GetChannelFreq( nodeChannel ) ) );
			lviEntry.SubItems.Add( ChannelPlanDefs.IsTrueString( GetNodeRef( nodeHeader, "test", nsmgrCPlans ).InnerText ) ? LITERAL_YES : LITERAL_NO );
			lviEntry.SubItems.Add( GetNodeRef( nodeHeader, "type", nsmgrCPlans ).InnerText );
			lviEntry.Tag = nodeChannel;

			listChannels.Items.Add( lviEntry );

			if( select )
			{
				// Selecting raises SelectedIndexChanged, which makes this the active channel.
				lviEntry.Selected = true;
				lviEntry.Focused = true;
				lviEntry.EnsureVisible();
			}
		}

		/// <summary>
		/// A null path starts a new, empty file. A file that cannot be read is reported and an
		/// empty file is started instead; at start-up a remembered file that no longer exists
		/// gives the empty file without a message.
		/// </summary>
		private void LoadChannelPlanFile( string channelPlanFile, bool startup )
		{
			if( channelPlanFile == null )
			{
				CreateEmptyChannelPlanFile();
			}
			else
			{
				try
				{
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.Load( channelPlanFile );
					ActiveDocument = xmlDoc;
					nsmgrCPlans = ChannelPlanDefs.GetScpNamespaceManager( xmlDoc );
					SetActiveChannelPlanFile( channelPlanFile );
				}
				catch( Exception e )
				{
					if( !startup || File.Exists( channelPlanFile ) )
					{
						string s = mResMgr.GetString( "CPlanLoadError" );
						AvPgmException.Show( this, String.Format( s, channelPlanFile, e.Message ) );
					}
					CreateEmptyChannelPlanFile();
				}
			}

			FillUIWithChannelPlanFile();
			IsDirty = false;
		}

		/// <summary>
		/// A new document with one empty plan, not yet saved to any file.
		/// </summary>
		private void CreateEmptyChannelPlanFile()
		{
			ActiveDocument = new XmlDocument();
			ActiveDocument.AppendChild( ActiveDocument.CreateXmlDeclaration( "1.0", "utf-8", null ) );
			nsmgrCPlans = ChannelPlanDefs.GetScpNamespaceManager( ActiveDocument );

			string planName = mResMgr.GetString( "NewPlanName" );
			XmlElement nodeRoot = ActiveDocument.CreateElement( ChannelPlanDefs.NODENAME_CHANNELPLANS, ChannelPlanDefs.NAMESPACEURL_CHANNELPLANS );
			nodeRoot.SetAttribute( ChannelPlanDefs.NODEATTR_CPLANS_ACTIVEPLAN, planName );
			ActiveDocument.AppendChild( nodeRoot );

			AppendEmptyChannelPlan( planName );

			SetActiveChannelPlanFile( null );
		}

		/// <summary>
		/// Adds a plan with the given name, an empty header and no channels, to the document.
		/// </summary>
		private XmlNode AppendEmptyChannelPlan( string planName )
		{
			XmlNode nodePlan = ActiveDocument.DocumentElement.AppendChild( ActiveDocument.CreateElement( "channelplan" ) );
			XmlNode nodeHdr = nodePlan.AppendChild( ActiveDocument.CreateElement( "cpheader" ) );
			CreateChildNode( nodeHdr, "name", planName );
			CreateChildNode( nodeHdr, "description", "" );
			CreateChildNode( nodeHdr, "author", "" );
			CreateChildNode( nodeHdr, "countrycode", "" );
			return nodePlan;
		}

		/// <summary>
		/// The given plan name when no plan has it yet; otherwise the name without its trailing
		/// digits followed by the first free count (Plan1 gives Plan2, Cable gives Cable1).
		/// </summary>
		private string GetUniquePlanName( string planName )
		{
			string baseName = planName.TrimEnd( "0123456789".ToCharArray() );
			for( int count = 1; ExistsChannelPlan( planName ); count++ )
			{ planName = baseName + count.ToString(); }
			return planName;
		}

		/// <summary>
		/// Gives a plan just added to the document its tab and makes it the active plan.
		/// </summary>
		private void UI_InsertChannelPlan( XmlNode nodePlan )
		{
			TabPage page = new TabPage( DalraNixUtil.GetNodePropertyString( nodePlan, "cpheader/name", "" ) );
			page.Tag = nodePlan;

			mIgnoreUINotifications = true;
			tabChannelPlans.TabPages.Add( page );
			tabChannelPlans.SelectedTab = page;
			mIgnoreUINotifications = false;

			OnSelectChannelPlan();
			IsDirty = true;
		}

		/// <summary>
		/// One tab per plan, with the plan node as Tag; the plan named by the root's activeplan
		/// attribute (compared without case) is selected, else the first.
		/// </summary>
		private void FillUIWithChannelPlanFile()
		{
			mIgnoreUINotifications = true;

			tabChannelPlans.TabPages.Clear();

			XmlElement nodeRoot = ActiveDocument.DocumentElement;
			string activePlan = nodeRoot.GetAttribute( ChannelPlanDefs.NODEATTR_CPLANS_ACTIVEPLAN ).ToLower();
			TabPage pageActive = null;

			foreach( XmlNode nodePlan in nodeRoot.SelectNodes( "channelplan", nsmgrCPlans ) )
			{
				TabPage page = new TabPage( DalraNixUtil.GetNodePropertyString( nodePlan, "cpheader/name", "" ) );
				page.Tag = nodePlan;
				tabChannelPlans.TabPages.Add( page );

				if( pageActive == null || ( page.Text.ToLower() == activePlan && pageActive.Text.ToLower() != activePlan ) )
				{ pageActive = page; }
			}

			if( pageActive != null )
			{ tabChannelPlans.SelectedTab = pageActive; }

			mIgnoreUINotifications = false;

			OnSelectChannelPlan();
		}

		/// <summary>
		/// Makes the plan of the selected tab the active plan: its header fields and channel list
		/// are shown, no channel is active, and the channel number cache starts again.
		/// </summary>
		private void OnSelectChannelPlan()
		{
			mIgnoreUINotifications = true;
			IsDirtyFrozen = true;

			listChannels.Items.Clear();
			btnChannelDelete.Enabled = false;
			mListChannels_CurrentChannel = null;
			ActiveChannel = null;
			ActiveChannelPlan = ( tabChannelPlans.SelectedTab != null ) ? (XmlNode)tabChannelPlans.SelectedTab.Tag : null;
			mChannelNumberListPopulated = false;

			if( ActiveChannelPlan != null )
			{
				tbPlanName.Text = DalraNixUtil.GetNodePropertyString( ActiveChannelPlan, "cpheader/name", "" );
				tbPlanDesc.Text = DalraNixUtil.GetNodePropertyString( ActiveChannelPlan, "cpheader/description", "" );
				tbPlanAuthor.Text = DalraNixUtil.GetNodePropertyString( ActiveChannelPlan, "cpheader/author", "" );
				cbCountryCode.Text = DalraNixUtil.GetNodePropertyString( ActiveChannelPlan, "cpheader/countrycode", "" );

				foreach( XmlNode nodeChannel in ActiveChannelPlan.SelectNodes( "channel", nsmgrCPlans ) )
				{ UI_InsertChannel( nodeChannel, false ); }
				listChannels.Sort();

				// The selected plan is the document's active plan.
				ActiveDocument.DocumentElement.SetAttribute( ChannelPlanDefs.NODEATTR_CPLANS_ACTIVEPLAN, tbPlanName.Text );
			}

			// A document keeps at least one plan.
			btnDeletePlan.Enabled = tabChannelPlans.TabCount > 1;
			menuDeletePlan.Enabled = btnDeletePlan.Enabled;

			IsDirtyFrozen = false;
			mIgnoreUINotifications = false;

			RefreshCurrentChannel();
		}

		//?/------------------------------------------
		//? File, plan and help commands
		//?/------------------------------------------
		private void menuNew_Click( object sender, EventArgs e )
		{
			if( EnsureDataSaved() )
			{ LoadChannelPlanFile( null, false ); }
		}

		private void menuExit_Click( object sender, EventArgs e )
		{
			OnRequestAppExit();
		}

		private void menuHelpAbout_Click( object sender, EventArgs e )
		{
			MessageBox.Show( this, mResMgr.GetString( "AboutText" ), mResMgr.GetString( "AppName" ) );
		}

		/// <summary>
		/// Writes the shown plan and channel back to the document once they are valid.
		/// </summary>
		private void btnApply_Click( object sender, EventArgs e )
		{
			UpdateDataFromUI( true );
		}

		/// <summary>
		/// Another plan's tab may be chosen only once the edits shown for this plan are valid and
		/// written back.
		/// </summary>
		private void tabChannelPlans_Deselecting( object sender, TabControlCancelEventArgs e )
		{
			if( !mIgnoreUINotifications )
			{ e.Cancel = !UpdateDataFromUI( true ); }
		}

		private void tabChannelPlans_SelectedIndexChanged( object sender, EventArgs e )
		{
			if( !mIgnoreUINotifications )
			{ OnSelectChannelPlan(); }
		}

		private void evtNewPlan( object sender, EventArgs e )
		{
			if( UpdateDataFromUI( true ) )
			{ UI_InsertChannelPlan( AppendEmptyChannelPlan( GetUniquePlanName( mResMgr.GetString( "NewPlanName" ) ) ) ); }
		}

		/// <summary>
		/// The copy holds the plan's header and all its channels, under a name of its own.
		/// </summary>
		private void evtCopyPlan( object sender, EventArgs e )
		{
			if( UpdateDataFromUI( true ) )
			{
				XmlNode nodePlan = ActiveDocument.DocumentElement.AppendChild( ActiveChannelPlan.CloneNode( true ) );
				XmlNode nodeName = GetNodeRef( nodePlan, "cpheader/name", nsmgrCPlans );
				nodeName.InnerText = GetUniquePlanName( nodeName.InnerText );
				UI_InsertChannelPlan( nodePlan );
			}
		}

		/// <summary>
		/// Removes the active plan with its channels; the neighbouring tab becomes active.
		/// </summary>
		private void evtDeletePlan( object sender, EventArgs e )
		{
			if( tabChannelPlans.TabCount > 1 )
			{
				int index = tabChannelPlans.SelectedIndex;
				ActiveDocument.DocumentElement.RemoveChild( ActiveChannelPlan );

				mIgnoreUINotifications = true;
				tabChannelPlans.TabPages.Remove( tabChannelPlans.SelectedTab );
				tabChannelPlans.SelectedIndex = Math.Min( index, tabChannelPlans.TabCount - 1 );
				mIgnoreUINotifications = false;

				OnSelectChannelPlan();
				IsDirty = true;
			}
		}

		/// <summary>
		/// Opens the multiple channel dialog, owned by this form, which adds its channels through
		/// CreateNewChannel. It starts from the active channel's type and modulation, else from
		/// the analog template.
		/// </summary>
		private void menuCreateMultiChannels_Click( object sender, EventArgs e )
		{
			if( UpdateDataFromUI( true ) )
			{
				NewChannelDefaults defaults = new NewChannelDefaults();
				if( ActiveChannel != null )
				{
					defaults.channelType = mCurrentChannelType;
					defaults.channelNumber = GetUniqueChannelNumber( GetNodeRef( ActiveChannel, "channelheader/number", nsmgrCPlans ).InnerText );
					defaults.channelModulationXmlName = GetChannelModulationXmlType( ActiveChannel );
				}
				else
				{
					defaults.channelModulationXmlName = GetNodeRef( SelectChannelDefn( defaults.channelType, "" ), "analog/modulation", nsmgrCPlans ).InnerText;
				}

				using( FormCreateChannels formCreate = new FormCreateChannels( mResMgr, nsmgrCPlans, defaults ) )
				{ formCreate.ShowDialog( this ); }
			}
		}

		//?/------------------------------------------
		//? Change handlers
		//?/------------------------------------------
		/// <summary>
		/// Any edit of a channel field marks the channel (and so the plan) changed. Filling the
		/// fields from the XML freezes the dirty flags, so it does not count.
		/// </summary>
		private void evtChannelDataChanged( object sender, EventArgs e )
		{
			IsChannelDirty = true;
		}

		private void evtPlanDataChanged( object sender, EventArgs e )
		{
			IsDirty = true;
		}

		/// <summary>
		/// The depth of modulation line, field and signal apply only while its test is on.
		/// </summary>
		private void cbEnableDOM_CheckedChanged( object sender, EventArgs e )
		{
			tbDomLine.Enabled = cbEnableDOM.Checked;
			cbDomField.Enabled = cbEnableDOM.Checked;
			cbDomSignalType.Enabled = cbEnableDOM.Checked;
			IsChannelDirty = true;
		}

		/// <summary>
		/// The second audio carrier's offset and bandwidth apply only when there is one.
		/// </summary>
		private void cbAudio2Type_SelectedIndexChanged( object sender, EventArgs e )
		{
			tbAudio2Freq.Enabled = cbAudio2Type.SelectedIndex != CBINDEX_A2TYPE_NONE;
			tbAudio2BW.Enabled = tbAudio2Freq.Enabled;
			IsChannelDirty = true;
		}

		/// <summary>
		/// The hum type and mains frequency apply only while the hum test is on.
		/// </summary>
		private void cbEnableHUM_CheckedChanged( object sender, EventArgs e )
		{
			cbHum.Enabled = cbEnableHUM.Checked;
			cbHumFreq.Enabled = cbEnableHUM.Checked;
			IsChannelDirty = true;
		}

		/// <summary>
		/// The gating line and field apply only to a gated carrier to noise measurement.
		/// </summary>
		private void cbEnableCCN_CheckedChanged( object sender, EventArgs e )
		{
			tbCcnGatedLine.Enabled = cbEnableCCN.Checked;
			cbCcnGatedField.Enabled = cbEnableCCN.Checked;
			IsChannelDirty = true;
		}

		/// <summary>
		/// A QAM order and J.83 annex A, B or C fix the symbol rate, which is filled in (in
		/// MSym/s); with no annex the rate typed stays.
		/// </summary>
		private void evtDigitalOrderAnnexChanged( object sender, EventArgs e )
		{
			string order = cbOrder.GetCurrentModulationXmlName();
			string symbolRate = null;

			if( order == "qam64" )
			{
				if( radioAnnexA.Checked ) { symbolRate = DIGITAL_SYMBRATE_Q64_ANNX_A; }
				else if( radioAnnexB.Checked ) { symbolRate = DIGITAL_SYMBRATE_Q64_ANNX_B; }
				else if( radioAnnexC.Checked ) { symbolRate = DIGITAL_SYMBRATE_Q64_ANNX_C; }
			}
			else if( order == "qam256" )
			{
				if( radioAnnexA.Checked ) { symbolRate = DIGITAL_SYMBRATE_Q256_ANNX_A; }
				else if( radioAnnexB.Checked ) { symbolRate = DIGITAL_SYMBRATE_Q256_ANNX_B; }
				else if( radioAnnexC.Checked ) { symbolRate = DIGITAL_SYMBRATE_Q256_ANNX_C; }
			}

			if( symbolRate != null )
			{ tbSymbRate.Text = GetMSymbSec( symbolRate ); }
			IsChannelDirty = true;
		}
	}
}
