/*
 * Handles the main form's menu, toolbar, keyboard, mouse, drag-and-drop and window events for a
 * two-pane file browser, with a local folder list beside a remote device folder list. Most
 * handlers pass straight to On... methods, and the UI is kept in step by calling
 * OnRefreshUIToolbarState, OnRefreshUIMenuState and OnRefreshUIClipboardState after selection,
 * focus or connection changes. Logon picks a device from mConnections and either connects through
 * mRLBLL or starts an external wincom.exe. Completion and error callbacks arrive through
 * OnCompleted, OnError and OnConnectionLost. The last is marshalled back to the creating thread
 * before it clears the remote state. Window bounds, splitter position and column widths are
 * written to pgmOptions as they change and saved on close.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Configuration;
using System.Text;
using System.Threading;
using System.IO;
using System.Resources;
using ObroTo.ProgressAndStatus;
using ObroTo.UI;
using ObroTo.Xml;
using AvCommunicationLogicLayer;
using MelneVel.ChannelPlan;
using WinCom2BLL;


namespace WinCom2
{
	public partial class WinCom2Form : System.Windows.Forms.Form, ICLLEvent
											,IProgressHandler
											,ObroTo.ProgressAndStatus.ICompletionHandler
											,ObroTo.ProgressAndStatus.IProgresProvider
	{

		private void menuItem_ChPlEdit_Click(object sender, System.EventArgs e)
		{
			LaunchChannelPlanEditor();
		}

		private void WinCom2Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = !CloseForm();
		}

		private void filesLocal_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			OnChangeSortColumn( e.Column );
		}

		private void filesRemote_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			OnChangeSortColumn( e.Column );
		}

		private void filesLocal_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Backspace moves up one folder. Alt+Enter shows properties when exactly one viewable
			// local file is selected, and otherwise acts like a double-click. Enter without Alt
			// does nothing in the local view.
			switch( e.KeyCode )
			{
				case Keys.Back :
					LocalFolderUp();
					break;
				case Keys.Enter :
				{
					if( e.Alt )
					{
						if( IsLocal() && IsSelectionViewable() && filesLocal.SelectedItems.Count==1 )
							OnFileProperties();
						else
							filesLocal_DoubleClick( filesLocal, new EventArgs() );
					}
					break;
				}
			}
		}

		private void filesRemote_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch( e.KeyCode )
			{
				case Keys.Back :
					RemoteFolderUp();
					break;
				case Keys.Enter :
					// In the remote view plain Enter opens the selection, just as a double-click
					// does.
					filesRemote_DoubleClick( filesRemote, new EventArgs() );
					break;
			}
		}

		private void splitterFileViews_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// The local panel's width is the split position, so it is stored as the split to
			// restore.
			pgmOptions.LastSplit = panelLocal.Width;
		}

		//event handlers

		private void menuItemVersionInfo_Click(object sender, System.EventArgs e)
		{
			ShowVersionInformation();
		}

		private void menuItemRegistration_Click(object sender, System.EventArgs e)
		{
			RegisterApplication();
		}

		private void menuItemLogon_Click(object sender, System.EventArgs e)
		{
			OnLogon();
		}

		private void OnConnectUsing_Click(object sender, System.EventArgs e)
		{
			// The menu item's caption is the connection name and serves as the key into
			// mConnections. It is stored as LastConnection first, so a later OnLogon reconnects to
			// the same device.
			MenuItem item = (MenuItem)sender;
			pgmOptions.LastConnection = item.Text;
			ConnectUsing( mConnections[item.Text] );
		}

		private void menuItemLogOff_Click(object sender, System.EventArgs e)
		{
			OnLogoff();
		}

		private void WinCom2Form_Activated(object sender, System.EventArgs e)
		{
			OnRefreshUIClipboardState();
		}

		private void filesLocal_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			OnRefreshUIToolbarState();
			OnRefreshUIClipboardState();
			OnRefreshUIMenuState();
		}

		private void filesRemote_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			OnRefreshUIToolbarState();
			OnRefreshUIClipboardState();
			OnRefreshUIToolbarState();
			OnRefreshUIMenuState();
		}

		private void filesLocal_Enter(object sender, System.EventArgs e)
		{
			// Focus decides which list the shared Copy, Paste, Delete and View commands act on,
			// and the background colours show which list that is.
			filesLocal.BackColor = FILEVIEW_BKCOLOR_ACTIVE;
			filesRemote.BackColor = FILEVIEW_BKCOLOR_INACTIVE;
			mActiveFileView = ACTIVEFILEVIEWTYPE.LocalView;
			OnRefreshUIToolbarState();
			OnRefreshUIClipboardState();
			// The full local path goes to the status message only when private features are
			// unlocked.
			if( mPrivateFeaturesUnlocked && mLocalFolder!=null )
				SetMessage( mLocalFolder.FullName );
		}

		private void filesRemote_Enter(object sender, System.EventArgs e)
		{
			filesRemote.BackColor = FILEVIEW_BKCOLOR_ACTIVE;
			filesLocal.BackColor = FILEVIEW_BKCOLOR_INACTIVE;
			mActiveFileView = ACTIVEFILEVIEWTYPE.RemoteView;
			OnRefreshUIToolbarState();
			OnRefreshUIClipboardState();
			// The remote folder shows only its Name, unlike the full path shown for the local
			// side.
			if( mPrivateFeaturesUnlocked && mRemoteFolder!=null )
				SetMessage( mRemoteFolder.Name );
		}

		private void filesLocal_DoubleClick(object sender, System.EventArgs e)
		{
			ListView LV = (ListView)sender;
			ListView.SelectedListViewItemCollection items = LV.SelectedItems;
			if( items.Count > 0 )
			{
				ListViewItem item = items[0];
				// GetDirectories treats the item's name as a search pattern. Exactly one match is
				// taken to mean the item is a subfolder. Otherwise the item is treated as a file
				// and is edited, viewed or, for .acp files, upgraded.
				DirectoryInfo[] folders = mLocalFolder.GetDirectories( item.SubItems[filesLocalNameIndex].Text );
				if( folders.Length == 1 )
				{
					// The new path is stored in pgmOptions before the refresh, in the same way
					// LocalFolderUp stores the parent path before calling OnRefreshLocalFolder.
					string newFolder = pgmOptions.LastLocalFolderPath + "/" + item.SubItems[filesLocalNameIndex].Text;
					pgmOptions.LastLocalFolderPath = newFolder;
					OnRefreshLocalFolder();
				}
				else if( IsLocalSelectionEditable() )
					EditFile();
				else if( IsSelectionViewable() )
					ViewFile();
				else 
                {
                    // For Channel Plan upgrade
                    if (((FileSystemInfo)filesLocal.SelectedItems[0].Tag).Extension == ".acp")
                    {
                        // A channel plan that can be neither edited nor viewed is loaded and saved
                        // again beside the original with ".new" appended. For example, "plan.acp"
                        // is written as "plan.acp.new", and the source file is not overwritten.
                        AvChannelPlanFile acp_new = new AvChannelPlanFile();
                        acp_new.Load(((FileSystemInfo)filesLocal.SelectedItems[0].Tag).FullName);
                        acp_new.Save(((FileSystemInfo)filesLocal.SelectedItems[0].Tag).FullName + ".new");
                    }
                }
			}
		}  


		private void filesRemote_DoubleClick(object sender, System.EventArgs e)
		{
			ListView LV = (ListView)sender;
			ListView.SelectedListViewItemCollection items = LV.SelectedItems;
			if( items.Count > 0 )
			{
				ListViewItem item = items[0];
				// Remote list items carry an IFileDescription in their Tag. Any other tag type
				// trips Trace.Fail, and a file rather than a folder is ignored.
				if( typeof(IFileDescription).IsAssignableFrom(item.Tag.GetType()) )
				{
					IFileDescription descr = (IFileDescription)item.Tag;
					if( descr.IsFolder )
					{
                        new WcProgressForm(this);

                        // The folder is bound with a BindFolderEventHandler wrapping this form,
                        // and the returned object becomes the current remote folder.
                        mRemoteFolder = (IFolder)descr.Bind(new BindFolderEventHandler(this));
					}
				}
				else
					Trace.Fail( "Unknown type in list" );
			}
		}

		private void OnSelectLocalFolder( object sender, System.EventArgs e )
		{
			OnSelectLocalFolder();
		}

		private void menuItemFolderUp_Click(object sender, System.EventArgs e)
		{
			OnFolderUp();
		}

		private void menuItemFolderNew_Click(object sender, System.EventArgs e)
		{
			OnFolderNew();
		}

		private void menuItemDownload_Click(object sender, System.EventArgs e)
		{
			OnDownload();
		}

		private void menuItemDownloadAll_Click(object sender, System.EventArgs e)
		{
			OnDownloadAll();
		}

		private void menuItemUpload_Click(object sender, System.EventArgs e)
		{
			OnUpload();
		}

		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			OnDeleteInView();
		}

		private void menuItemExport_Click(object sender, System.EventArgs e)
		{
			OnExportViewSelection();
		}

		private void menuItemProperties_Click(object sender, System.EventArgs e)
		{
			OnFileProperties();
		}

		private void menuItemTraceview_Click(object sender, System.EventArgs e)
		{
			// Viewing is preferred over editing when a selection qualifies for both.
			if( IsSelectionViewable() )
				ViewFile();
			else if( IsLocalSelectionEditable() )
				EditFile();
		}

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			Close(); //<- SHOULD call WinCom2Form_Closing
		}

		private void menuItemCopy_Click(object sender, System.EventArgs e)
		{
			OnCopyInView();
		}

		private void menuItemPaste_Click(object sender, System.EventArgs e)
		{
			OnPasteInView();
		}

		private void menuItemSelectAll_Click(object sender, System.EventArgs e)
		{
			OnSelectAllInView();
		}

		private void mainTB_OnButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Each toolbar button is identified by the string in its Tag, so every button's Tag
			// must be a string matching one of these cases. An unknown tag reaches Trace.Fail, and
			// a non-string tag makes the cast throw.
			string action = (string)e.Button.Tag;
			switch( action )
			{
				case "selfolder" :
					OnSelectLocalFolder();
					break;
				case "folderup" :
					OnFolderUp();
					break;
				case "foldernew" :
					OnFolderNew();
					break;
				case "filetype" :
					OnSelectNextFileType();
					break;
				case "downloadall" :
					OnDownloadAll();
					break;
				case "download" :
					OnDownload();
					break;
				case "upload" :
					OnUpload();
					break;
				case "view" :
					if( IsSelectionViewable() )
						ViewFile();
					else if( IsLocalSelectionEditable() )
						EditFile();
					break;
				case "properties" :
					OnFileProperties();
					break;
				case "delete" :
					OnDeleteInView();
					break;
				default :
					Trace.Fail( "Missing handler for toolbar button: wrong button tag name?" );
					break;
			}
		}

		private void buttonUpRemote_Click(object sender, System.EventArgs e)
		{
			RemoteFolderUp();
		}

		private void RemoteFolderUp()
		{
			// Does nothing when not connected to a folder or when already at the remote root.
			if( mRemoteFolder!=null && mRemoteFolder.Parent!=null )
			{
				mRemoteFolder = mRemoteFolder.Parent;
				OnRefreshRemoteFolderUI();
			}
		}
		private void buttonUpLocal_Click(object sender, System.EventArgs e)
		{
			LocalFolderUp();
		}

		private void LocalFolderUp()
		{
			// Stops at a drive root, where Parent is null.
			if( mLocalFolder!=null && mLocalFolder.Parent!=null )
			{
				pgmOptions.LastLocalFolderPath = mLocalFolder.Parent.FullName;
				OnRefreshLocalFolder();
			}
		}

		private void WinCom2Form_Load(object sender, System.EventArgs e)
		{
			// The resource manager is created first because later steps, such as
			// OnRestoreEnvironment, read strings from it. Configuration and saved connections are
			// loaded before mRLBLL is created in OnInitialize, and the local folder is filled
			// before the enabled states are computed from it.
			mResMgr = new ResourceManager("WinCom2.WinCom2Res", GetType().Assembly);
			OnLoadConfiguration();
			mConnections.Load();
			OnInitialize();
			OnSetupUI();
			OnRestoreEnvironment();
			OnRefreshLocalFolder();
			OnRefreshUIState();
			OnRestoreWindowCoordinates();
		}

		private void WinCom2Form_Closed(object sender, System.EventArgs e)
		{
			// Saves the column widths of both lists along with the window state, then writes all
			// preferences at once through SavePreferences.
			pgmOptions.LastWindowState = WindowState;
			pgmOptions.LastLVColName = filesLocal.Columns[filesLocalNameIndex].Width;
			pgmOptions.LastLVColSize = filesLocal.Columns[filesLocalSizeIndex].Width;
			pgmOptions.LastLVColType = filesLocal.Columns[filesLocalTypeIndex].Width;
			pgmOptions.LastLVColModDt = filesLocal.Columns[filesLocalDateIndex].Width;

			pgmOptions.LastRVColName = filesRemote.Columns[filesRemoteNameIndex].Width;
			pgmOptions.LastRVColSize = filesRemote.Columns[filesRemoteSizeIndex].Width;
			pgmOptions.LastRVColType = filesRemote.Columns[filesRemoteTypeIndex].Width;
			pgmOptions.LastRVColModDt = filesRemote.Columns[filesRemoteDateIndex].Width;

			pgmOptions.SavePreferences();
		}

		private void OnCopyInView()
		{
			// If neither list has been focused yet, mActiveFileView matches no case and nothing
			// happens.
			switch( mActiveFileView )
			{
				case ACTIVEFILEVIEWTYPE.LocalView :
					OnCopyLocalItems();
					break;
                case ACTIVEFILEVIEWTYPE.RemoteView:
                    OnCopyRemoteItems();
					break;
			}
		}

		private void OnPasteInView()
		{
			switch( mActiveFileView )
			{
				case ACTIVEFILEVIEWTYPE.LocalView :
					// The local paste gets null here, whereas filesLocal_DragDrop passes the
					// dragged data to the same method.
					OnPasteItemsLocal(null);
					break;
				case ACTIVEFILEVIEWTYPE.RemoteView :
					OnPasteItemsRemote();
					break;
			}
		}

		private void WinCom2Form_SizeChanged(object sender, System.EventArgs e)
		{
			RepositionSplitter();
			OnResizeStatusBar();

			// Bounds are recorded only in the Normal state, so a maximized or minimized size never
			// replaces the restorable one. Nothing is recorded until mCoordinatesReloaded is set.
			if( mCoordinatesReloaded && WindowState == FormWindowState.Normal )
			{
				miLastFormWidth = Width;
				pgmOptions.LastWinW = Bounds.Width;
				pgmOptions.LastWinH = Bounds.Height;
			}
		}

		private void filesLocal_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// OnSetDragDropEffects examines the dragged data, and the effect offered is then
			// masked with mCurrentDropEffects so only the allowed operations remain.
			OnSetDragDropEffects( e.Data );

			e.Effect &= mCurrentDropEffects;
		}

		private void filesLocal_DragLeave(object sender, System.EventArgs e)
		{
			mDragDropInProgress = false;
		}

		private void filesLocal_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			OnPasteItemsLocal( e.Data );
			mDragDropInProgress = false;
		}

		private void menuItemLaunchWinCom_Click(object sender, System.EventArgs e)
		{
			OnLaunchWinCom2000();
		}

		private void WinCom2Form_LocationChanged(object sender, System.EventArgs e)
		{
			// Same rule as the size handler: the position is stored only for a normal window and
			// only after coordinates have been reloaded.
			if( mCoordinatesReloaded && WindowState == FormWindowState.Normal )
			{
                pgmOptions.LastWinX = Bounds.X;
                pgmOptions.LastWinY = Bounds.Y;
            }
        }

		private void menuItemExportToCSV_Click(object sender, System.EventArgs e)
		{
			OnExportSelectionToCSV();
		}

		public void OnError(Exception ex, object UserParam)
		{
			// The message is shown only for an error with no command attached. A non-null
			// UserParam must be a CommandEventHandler, because it is cast and the error forwarded
			// to it. A null UserParam also fails the assertion after the message.
			if( ex!=null && UserParam==null )
				ObroTo.UI.AvPgmException.Show( this, String.Format(mResMgr.GetString("CommError"), ex.Message) );

			if( UserParam!=null )
				((CommandEventHandler)UserParam).OnError( ex, UserParam );
			else
				Trace.Assert( false );
		}

		public void OnCompleted(object Result, object UserParam)
		{
			// Results with no UserParam are dropped. Otherwise UserParam must be a
			// CommandEventHandler.
			if( UserParam!=null )
				((CommandEventHandler)UserParam).OnCompleted( Result, UserParam );
		}

		//ICLLEvent
		public void OnConnectionLost( Exception ex )
		{
			// The notification may arrive on a communication thread. In that case it is re-sent
			// through Invoke, so the UI work in the else branch always runs on the thread that
			// created the form.
			if( Thread.CurrentThread!=mCreatingThread )
				Invoke( (ExceptionNotifier)OnConnectionLost, new object[]{ex} );
			else 
			{
				Cursor.Current = Cursors.Default;
				// The remote file types and folder are cleared before the refreshes, so the views
				// and enabled states are rebuilt as disconnected.
				mTargetTypes = null;
				mRemoteFolder = null;
				
				OnRefreshRemoteFileTypes();
				OnRefreshRemoteFolderUI();
				OnRefreshUIState();

				if( ex!=null )
					AvPgmException.Show( this, ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		//handlers
			//file
		private void OnLogon()
		{
			String connName=null;
			AvDevice device = null;
			// Short-circuit order matters here. The last connection is used if it names a known
			// device. Otherwise the settings dialog opens, and only on OK are LastConnection and
			// the device lookup read again. For example, a null LastConnection opens the dialog,
			// OK then selects the saved device, and Cancel leaves without connecting.
			if( ( (connName=pgmOptions.LastConnection)!=null && (device=mConnections[connName])!=null ) 
				|| ( EditCommunicationSettings()==DialogResult.OK
					&& ( (connName=pgmOptions.LastConnection)!=null && (device=mConnections[connName])!=null ) ) )
			{
				ConnectUsing( device );
			}
		}

		private void ConnectUsing(AvDevice device)
		{
			if( device != null )
			{
				// The name is recorded before the model is checked, so it is set even if the
				// connection then fails or the model is unknown.
				mstrCurrentConnectionName = device.Name;
				// AT4500 and AV900 devices, and those found to be AT2000s at logon (saved as
				// WinCom2000), are handed to the external wincom.exe helper, while AT2500 models
				// connect directly. An unknown model asks the user to complete its settings and
				// retries for as long as the dialog returns OK.
				switch( device.Model )
				{
					case AvDevice.DeviceModels.AT4500:
					case AvDevice.DeviceModels.AV900:
					case AvDevice.DeviceModels.WinCom2000:
						ConnectToWinCom10(device);
						break;
					case AvDevice.DeviceModels.AT2500LX:
					case AvDevice.DeviceModels.AT2500:
						ConnectToAT2500(device);
						break;
					case AvDevice.DeviceModels.Unknown :
					default :
						MessageBox.Show("Unknown device type, please complete device configuration.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						if( EditSpecificDevice(device.Name)==DialogResult.OK )
							ConnectUsing( device );
						break;
				}
			}
		}

		private void ConnectToAT2500( AvDevice device )
		{
            // Ethernet is checked first, so a channel reporting both kinds connects over TCP/IP.
            // Both calls pass the same IDs, retry count, retry delay and a LogonEventHandler for
            // this form.
            if (device.Channel.IsEthernet)
            {
                mRLBLL.ConnectToAT2500(
                    device.Channel.TCPIP.Address,
                    device.Channel.TCPIP.Port,
                    device.Channel.LocalID,
                    device.Channel.RemoteID,
                    device.Channel.RetryCount,
                    device.Channel.RetryDelay,
                    new LogonEventHandler(this));
            }
            else if (device.Channel.IsSerial)
            {
                mRLBLL.SerialConnectToAT2500(
                    device.Channel.Serial.ComPort,
                    (int)device.Channel.Serial.BaudRate,
                    device.Channel.LocalID,
                    device.Channel.RemoteID,
                    device.Channel.RetryCount,
                    device.Channel.RetryDelay,
                    new LogonEventHandler(this));
            }
            else
            {
                MessageBox.Show("The communication channel of the device is not supported.");
            }
		}

        /// <summary>
        /// The old connection method, using WinCom to connect.
        /// </summary>
        /// <param name="device"></param>
		public void ConnectToWinCom10( AvDevice device )
		{
			try
			{
				//--------------------------
				// Save WinCom 1.0 settings
				//--------------------------
				string strSettingsFilename = 
					Path.GetTempPath() + DateTime.Now.Ticks.ToString() + "~temp.wincomsettings";
				SaveWinCom2000Settings( device, strSettingsFilename );

                // Launch WinCom with an argument: the saved connection settings filename
                string strExe = Path.GetDirectoryName(Application.ExecutablePath) + Path.DirectorySeparatorChar + "wincom.exe";

                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                startInfo.FileName = strExe;
                startInfo.Arguments = strSettingsFilename;
                startInfo.UseShellExecute = false;
                // wincom.exe is looked up beside this executable. Close frees only this process
                // handle, and the started program keeps running.
                System.Diagnostics.Process p = System.Diagnostics.Process.Start(startInfo);
                p.Close(); // Don't wait for it -- quit now.
			}
			catch(System.Exception)
			{
				// Any exception, from writing the settings file or from starting the process, ends
				// up in this one message.
				MessageBox.Show( 
					mResMgr.GetString("UnableToLaunchWincom2000"), // "Unable to launch WinCom 2000 (wincom.exe)",
					Text,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error );
			}
		}

		private void OnLogoff()
		{
            // The false argument is passed to LogoffEventHandler together with this form.
            mRLBLL.Disconnect(new LogoffEventHandler(this, false));
        }

			//.. refresh UI	
		private void OnRefreshUIState()
		{
			// Refreshes toolbar, menus, file-view enabling and the status-bar connection caption
			// together.
			OnRefreshUIToolbarState();
			OnRefreshUIMenuState();
			OnRefreshUIFileViews();
			OnRefreshUIConnection();
		}

		private void OnRefreshUIConnection()
		{
			string caption;
			if( mRLBLL.Connected )
			{
                // While connected, the LastConnection entry must exist in mConnections, because
                // its channel is read with no null check. The "Connected" string is used as a
                // format with one argument, which is the COM port for serial links or the host
                // name otherwise.
                if(mConnections[pgmOptions.LastConnection].Channel.IsSerial)
                {
                    caption = 
                        string.Format(
                        mResMgr.GetString("Connected"),
                        mConnections[pgmOptions.LastConnection].Channel.Serial.ComPort);
                }
                else
                    caption = 
                    string.Format( 
								mResMgr.GetString("Connected"),
						        mRLBLL.HostName );
			}
			else
				caption = mResMgr.GetString("Disconnected");

			sbPanelConnection.Text = caption;
		}

		private void OnRefreshUIFileViews()
		{
			// The remote list, its up button and its combo can be used only while connected.
			filesRemote.Enabled = mRLBLL.Connected;
			buttonUpRemote.Enabled = mRLBLL.Connected;
			comboRemote.Enabled = mRLBLL.Connected;
		}

		private void OnRefreshUIClipboardState()
		{
			// Copy needs at least one selected item in the focused list.
			if( (mActiveFileView == ACTIVEFILEVIEWTYPE.LocalView && filesLocal.SelectedItems.Count > 0 )
				|| (mActiveFileView == ACTIVEFILEVIEWTYPE.RemoteView && filesRemote.SelectedItems.Count > 0) )
				menuItemCopy.Enabled = true;
			else
				menuItemCopy.Enabled = false;
				
			// Pasting locally accepts any recognised clipboard format unless the clipboard came
			// from the folder now shown. Pasting to the device accepts only the Physical format,
			// meaning files on disk.
			if( ( mActiveFileView == ACTIVEFILEVIEWTYPE.LocalView
				&& WcFileDataObject.TestClipboardFormat()!=WcFileDataObject.FILE_FORMAT_TYPE.Unknown
				&& !IsClipboardFromCurrentLocalPath(null) )
				|| (mActiveFileView == ACTIVEFILEVIEWTYPE.RemoteView
					&& WcFileDataObject.TestClipboardFormat()==WcFileDataObject.FILE_FORMAT_TYPE.Physical) )
				menuItemPaste.Enabled = true;
			else
				menuItemPaste.Enabled = false;
		}

		private void OnRefreshUIToolbarState()
		{
			// Each button's enabled state is recomputed from the focused view, the connection
			// state and the current selection. Nothing is cached between calls.
			tbFolderNew.Enabled = IsLocal() && mLocalFolder!=null;
			tbFolderUp.Enabled = IsReadyForRemote() && mLocalFolder!=null && (mLocalFolder.Parent!=null);
			tbDownload.Enabled = IsReadyForRemote() && IsSelectionFilesOnly();
			tbDownloadAll.Enabled = IsReadyForRemote();
			tbView.Enabled = IsLocal() && (IsSelectionViewable() || IsLocalSelectionEditable());
			tbDelete.Enabled = IsLocalOrReadyForRemote() && IsSelectionCanBeDeleted();
			tbProperties.Enabled = IsLocal() && IsSelectionViewable() && filesLocal.SelectedItems.Count==1;
			tbUpload.Enabled = IsReadyForRemote() && IsSelectionValidForUpload();
		}



		private void OnRefreshUIMenuState()
		{
			menuItemFolderNew.Enabled = IsLocal() && mLocalFolder!=null;
			// Folder Up in the menu serves either side: a local folder with a parent, or a ready
			// connection whose remote folder has a parent.
			menuItemFolderUp.Enabled = (IsLocal() && mLocalFolder!=null && (mLocalFolder.Parent!=null)) 
				|| (IsReadyForRemote() && mRemoteFolder!=null && mRemoteFolder.Parent!=null);
			menuItemDownload.Enabled = IsReadyForRemote() && filesRemote.SelectedItems.Count>0;
			menuItemDownloadAll.Enabled = IsReadyForRemote();
			menuItemExport.Enabled = IsLocal() && IsLocalSelectionPartiallyViewable() && IsSelectionFilesOnly();
			menuItemUpgFirmware.Enabled = IsReadyForRemote();
			menuItemTraceview.Enabled = IsLocal() && ( IsSelectionViewable() || IsLocalSelectionEditable());
			menuItemDelete.Enabled = IsLocalOrReadyForRemote() && IsSelectionCanBeDeleted();
			menuItemProperties.Enabled = IsLocal() && IsSelectionViewable() && filesLocal.SelectedItems.Count == 1;
			menuItemUpload.Enabled = IsReadyForRemote() && IsSelectionValidForUpload();

			// Logon entries are disabled during a logon as well as once connected, which prevents
			// a second logon from starting.
			menuItemLogon.Enabled = !mRLBLL.Connected && !mLogonInProgress;
			menuItemLogonUsing.Enabled = !mRLBLL.Connected && !mLogonInProgress;
			menuItemLogOff.Enabled = IsReadyForRemote();
			menuItemSetupRemTCPIP.Enabled = IsReadyForRemote();

			menuItemVersionInfo.Enabled = IsReadyForRemote();
			menuItemReboot.Visible = mPrivateFeaturesUnlocked;
			menuItemReboot.Enabled = IsReadyForRemote();

			menuItemCommSettings.Enabled = !mRLBLL.Connected;

			menuItemSetupRemTCPIP.Enabled = IsReadyForRemote();
		}

		private bool IsSelectionCanBeDeleted()
		{
			// In the remote view the selection may contain only files. The assignment inside the
			// test stores !IsFolder and breaks at the first folder. For example, a selection of
			// file, folder, file returns false at the second item, and the local view skips the
			// check.
			bool result = SomethingSelectedInCurrentList();
			if( result && mActiveFileView==ACTIVEFILEVIEWTYPE.RemoteView )
			{
				foreach( ListViewItem item in filesRemote.SelectedItems )
				{
					if( !(result = !((IFileDescription)item.Tag).IsFolder) )
						break;
				}
			}
			return result;
		}

		private bool SomethingSelectedInCurrentList()
		{
			bool res = false;
			switch( mActiveFileView )
			{
				case ACTIVEFILEVIEWTYPE.LocalView :
					res = (filesLocal.SelectedItems.Count > 0);
					break;
				case ACTIVEFILEVIEWTYPE.RemoteView :
					res = (filesRemote.SelectedItems.Count > 0);
					break;
			}
			return res;
		}

		private bool IsLocalOrReadyForRemote()
		{
			// The local view always qualifies. The remote view qualifies only while connected with
			// no communication running.
			return 
			(
				mRLBLL.Connected && !CommunicationInProgress
				&& mActiveFileView==ACTIVEFILEVIEWTYPE.RemoteView
			) || mActiveFileView==ACTIVEFILEVIEWTYPE.LocalView;
		}

		private bool IsLocal()
		{
			return mActiveFileView==ACTIVEFILEVIEWTYPE.LocalView;
		}

		private bool IsReadyForRemote()
		{
			// Ready means connected, with no transfer and no logon in progress.
			return mRLBLL.Connected && !CommunicationInProgress && !mLogonInProgress;
		}


		private void RepositionSplitter()
		{
			if( WindowState != FormWindowState.Minimized )
			{
				// If the form shrinks below the local panel's width, the split is reset to half
				// the form. For example, a form 600 wide with a 700-wide panel gives a panel of
				// 300. The Width>2 guard skips degenerate sizes.
				if( panelLocal.Width > Width && Width > 2 )
				{
					panelLocal.Width = Width / 2;
				}
				// The split is saved only once coordinates are reloaded and a normal-state width
				// has been recorded.
				if( miLastFormWidth > 0 && mCoordinatesReloaded )
					pgmOptions.LastSplit = panelLocal.Width;
			}
		}

		private void OnSetupUI()
		{
			filesLocal.HideSelection = false;
			filesRemote.HideSelection = false;

			// Each list sorts through a FileListItemComparer given its column indices, with true
			// for the local list and false for the remote one.
			filesLocal.ListViewItemSorter = new FileListItemComparer( filesLocal, true,
				filesLocalNameIndex, filesLocalSizeIndex, filesLocalTypeIndex, filesLocalDateIndex );
			filesRemote.ListViewItemSorter = new FileListItemComparer( filesRemote, false,
				filesRemoteNameIndex, filesRemoteSizeIndex, filesRemoteTypeIndex, filesRemoteDateIndex );

			// The first AssemblyConfigurationAttribute must exist, or GetValue(0) throws. Any
			// configuration other than "release" colours the lists green, so non-release builds
			// are recognisable.
			AssemblyConfigurationAttribute attr = (AssemblyConfigurationAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes( typeof(AssemblyConfigurationAttribute), false ).GetValue(0);
			string building = attr.Configuration.ToLower();
			if( building!="release" )
			{
				FILEVIEW_BKCOLOR_ACTIVE = Color.LightGreen;
				FILEVIEW_BKCOLOR_INACTIVE = Color.Green;
			}
			filesLocal.BackColor = FILEVIEW_BKCOLOR_INACTIVE;
			filesRemote.BackColor = FILEVIEW_BKCOLOR_INACTIVE;
		}

		private void OnLoadConfiguration()
		{
			// The trace-type section is required and is asserted. The other file types are
			// optional, and any exception reading them is ignored.
			mTraceTypes = (IDictionary)ConfigurationSettings.GetConfig( knownTraceTypesSection );
			Trace.Assert( mTraceTypes!=null, String.Format( "Bad configuration file - missing {0}", knownTraceTypesSection ) );
			try
			{
				mOtherFileTypes = (IDictionary)ConfigurationSettings.GetConfig( knownOtherFileTypesSection);
			}
			catch( Exception ) 
			{

			}
		}

		private void OnInitialize()
		{
            mRLBLL = new WinCom2BLL.WinCom2BLLClass(this);
			mRLBLL.ProgressHandler = this;
		}

		private void OnRestoreEnvironment()
		{
			// Builds a combined date and time pattern from the current culture. For example, en-US
			// gives "M/d/yyyy h:mm tt".
			mDateTimeShortFormat = 
				DateTimeFormatInfo.CurrentInfo.ShortDatePattern
				+ " "
				+ DateTimeFormatInfo.CurrentInfo.ShortTimePattern;

			AvPgmException.ApplicationName = mResMgr.GetString("AppName");
		}

		public DriveTypes GetDriveType( DirectoryInfo drive )
		{
			DriveTypes driveType = DriveTypes.Unknown;
			if( drive!=null )
			{
				// Looks up the drive type by the root name through the GetDriveType overload
				// taking a string. A null directory gives Unknown.
				driveType = (DriveTypes)GetDriveType( drive.Root.Name );
			}
			return driveType;
		}

		private void OnRefreshLocalFolderList()
		{
			comboLocal.BeginUpdate();
			comboLocal.Items.Clear();
			SortedList sl = new SortedList();
			// mLocalFolder must be non-null. Each ancestor is added by full path, stopping before
			// the root, because the root has no parent. The roots come from the drive list
			// instead.
			for( DirectoryInfo parentFolder = mLocalFolder; parentFolder.Parent!=null; parentFolder = parentFolder.Parent )
			{
				sl.Add( parentFolder.FullName, parentFolder );
			}
			foreach( DirectoryInfo drive in GetSystemDrives() )
			{
				// Outside Windows a "drive" is a mount point, which can also be one of the
				// ancestors above.
				if( !sl.ContainsKey( drive.FullName ) )
					sl.Add( drive.FullName, drive );
			}
			// The SortedList orders entries by key, and "ZZZZ" normally sorts after every path,
			// which places "Browse..." last. Add throws on a duplicate key, which is why the drive
			// loop checks ContainsKey first.
			sl.Add( "ZZZZ", "Browse..." );
			while( sl.Count>0 )
			{
				// Removing index 0 each time drains the list in sorted order into the combo.
				comboLocal.Items.Add( sl.GetByIndex(0) );
				sl.RemoveAt( 0 );
			}
			comboLocal.EndUpdate();
		}

		private DirectoryInfo[] GetSystemDrives()
		{
			DirectoryInfo[] drives = null;
			// Returns one DirectoryInfo per logical drive name, in the order
			// Directory.GetLogicalDrives reports them.
			string[] driveNames = Directory.GetLogicalDrives();
			drives = new DirectoryInfo[driveNames.Length];
			int i=0;
			foreach( string name in driveNames )
			{
				drives[i++] = new DirectoryInfo(name);
			}
			return drives;
		}
	}
}
