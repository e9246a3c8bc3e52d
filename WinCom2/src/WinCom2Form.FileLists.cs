/*
 * Backs the form's two file panes: a local folder list built from the file system and a remote
 * list filled from the current target type of a Remote Loader connection. Local actions (rename,
 * delete, paste-copy) run directly through FileSystemInfo. Remote actions (bind, delete, upload,
 * download, firmware upgrade) are handed to event-handler objects that receive this form. Drag and
 * drop between the panes shares several fields: mDragMouseDownRect arms a drag on mouse down,
 * mDragDropInProgress gates drop effects, and mCurrentDropEffects holds the computed effect. The
 * owner-drawn combo boxes render the local folder chain and the remote folder chain from
 * mLocalFolder and mRemoteFolder.
 */
namespace WinCom2
{
	using System;
	using System.IO;
	using System.Text;
	using System.Data;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;
	using System.Resources;
	using System.ComponentModel;

	using ObroTo;
	using ObroTo.UI;
	using ObroTo.Xml;
	using ObroTo.ProgressAndStatus;
	using MelneVel.Av2500TSDExporter;
	using AvChannelPlan;
	using AvCommonDialogs;
	using AvCommunicationLogicLayer;
	using TaldeTro;
	using WinCom2BLL;

	public partial class WinCom2Form : Form, ICLLEvent, IProgressHandler, ICompletionHandler, IProgresProvider
	{
		/// <summary>
		/// Builds one local list row, with the ListViewItem Tag holding the FileSystemInfo so that
		/// delete, rename and paste code can reach the file later. Folders get no size text, and
		/// the cast to FileInfo happens only for non-folders. Returns the item as added to
		/// filesLocal.
		/// </summary>
		private ListViewItem AddNewLocalItem( FileSystemInfo newItem )
		{
			ListViewItem item;
			bool isFolder = ( ( newItem.Attributes & FileAttributes.Directory ) != 0 );

			string[] itemInfo = new string[filesLocalNUMCOLUMNS];
			itemInfo[filesLocalTypeIndex] = GetFileTypeText( newItem.Name );
			itemInfo[filesLocalNameIndex] = newItem.Name;
			if ( !isFolder )
			{
				itemInfo[filesLocalSizeIndex] = FormattedValues.GetFileSizeString( (ulong)( (FileInfo)newItem ).Length );
			}
			itemInfo[filesLocalDateIndex] = newItem.LastWriteTime.ToString( mDateTimeShortFormat );

			item = new ListViewItem( itemInfo );
			item.Tag = newItem;
			item.ImageIndex = ( isFolder ) ? fileViewsILFolder : fileViewsILFile;

			item = filesLocal.Items.Add( item );
			return item;
		}

		/// <summary>
		/// Deletes the selected local rows after a single confirmation. The prompt names the item
		/// for one selection and shows the count for several.
		/// </summary>
		private void OnDeleteLocalItems()
		{
			string message;
			ListView.SelectedListViewItemCollection itemsSelected = filesLocal.SelectedItems;
			if ( itemsSelected.Count > 0 )
			{
				if ( itemsSelected.Count > 1 )
				{
					message = string.Format( mResMgr.GetString( "DeleteNItems" ), itemsSelected.Count );
				}
				else
				{
					message = string.Format( mResMgr.GetString( "Delete1Item" ), itemsSelected[0].Text );
				}
				DialogResult result = AvPgmException.Show( this, message, MessageBoxButtons.OKCancel, MessageBoxIcon.Question );
				if ( result == DialogResult.OK )
				{
					FileSystemInfo fileInfo;
					foreach ( ListViewItem itemSelected in itemsSelected )
					{
						fileInfo = (FileSystemInfo)itemSelected.Tag;
						try
						{
							// The read-only bit is cleared first because Delete fails on read-only
							// files.
							if ( ( fileInfo.Attributes & FileAttributes.ReadOnly ) != 0 )
							{
								fileInfo.Attributes = fileInfo.Attributes & ~FileAttributes.ReadOnly;
							}
							fileInfo.Delete();
							// The row is removed only after Delete succeeds, so a failed file
							// stays listed.
							itemSelected.Remove();
						}
						catch ( Exception exc )
						{
							// With several items selected, the error prompt asks whether to
							// continue, and Cancel stops the remaining deletes. With one item
							// selected, an OK-only error box is shown.
							if ( itemsSelected.Count > 1 )
							{
								message = string.Format( mResMgr.GetString( "DeleteErrQuery" ), fileInfo.Name, exc.Message );
								result = AvPgmException.Show( this, message, MessageBoxButtons.OKCancel, MessageBoxIcon.Question );
							}
							else
							{
								message = string.Format( mResMgr.GetString( "DeleteErr" ), fileInfo.Name, exc.Message );
								result = AvPgmException.Show( this, message, MessageBoxButtons.OK, MessageBoxIcon.Error );
							}
							if ( result == DialogResult.Cancel )
							{
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Delete stays disabled while a label is being edited. AfterLabelEdit turns it back on.
		/// </summary>
		private void filesLocal_BeforeLabelEdit( object sender, LabelEditEventArgs e )
		{
			mFileListEditInProgress = true;
			menuItemDelete.Enabled = false;
		}

		/// <summary>
		/// Renames the file or folder to the edited label by moving it inside mLocalFolder. e.Label
		/// is null when the edit was abandoned, and an unchanged name does nothing.
		/// </summary>
		private void filesLocal_AfterLabelEdit( object sender, LabelEditEventArgs e )
		{
			FileSystemInfo fileSystemInfo = (FileSystemInfo)filesLocal.Items[e.Item].Tag;
			if ( fileSystemInfo != null )
			{
				try
				{
					if ( e.Label != null && fileSystemInfo.Name != e.Label )
					{
						if ( ( fileSystemInfo.Attributes & FileAttributes.Directory ) != 0 )
						{
							((DirectoryInfo)fileSystemInfo).MoveTo( mLocalFolder.FullName + "/" + e.Label );
						}
						else
						{
							((FileInfo)fileSystemInfo).MoveTo( mLocalFolder.FullName + "/" + e.Label );
						}
					}
				}
				catch ( Exception exc )
				{
					// A failed move shows the exception text, and CancelEdit keeps the old label
					// in the list.
					MessageBox.Show( exc.Message );
					e.CancelEdit = true;
				}
			}

			// These run on every path, including failure, so the editing state always ends here.
			mFileListEditInProgress = false;
			menuItemDelete.Enabled = true;
		}

		/// <summary>
		/// Returns the selected target type, or null when no types are loaded or mCurrentTypeIndex
		/// is out of range (for example -1).
		/// </summary>
		private ITargetType GetCurrentType()
		{
			if ( mTargetTypes != null )
			{
				if ( mCurrentTypeIndex >= 0 && mCurrentTypeIndex < mTargetTypes.Count )
				{
					return mTargetTypes[mCurrentTypeIndex];
				}
			}
			return null;
		}

		private void OnRefreshRemoteRootFolder()
		{
			OnRefreshRemoteRootFolder( null );
		}
		/// <summary>
		/// Reloads the remote pane for the current target type, but only while connected. Folder
		/// types call Bind with a completion handler, which defaults to a BindFolderEventHandler
		/// when none is given. File types have no folder, so the pane is refreshed at once.
		/// </summary>
		private void OnRefreshRemoteRootFolder( object completionHandler )
		{
			if ( mRLBLL.Connected )
			{
				ITargetType currTargetType = GetCurrentType();
				if ( currTargetType != null )
				{
					if ( currTargetType.IsFolder )
					{
						IFolderTargetType currFolderType = (IFolderTargetType)currTargetType;
						if ( completionHandler == null )
						{
							completionHandler = new BindFolderEventHandler( this );
						}
						// mRemoteFolder takes the IFolder returned by Bind. The default handler is
						// a BindFolderEventHandler, which the other bind calls here also use.
						mRemoteFolder = currFolderType.Bind( completionHandler );
					}
					else
					{
						mRemoteFolder = null;
						OnRefreshRemoteFolderUI();
						OnRefreshRemoteFolderList();
						// No bind is issued, so a handler passed in is completed here.
						if ( completionHandler != null )
							( (CommandEventHandler)completionHandler ).OnCompleted( null, completionHandler );
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds filesRemote between BeginUpdate and EndUpdate. A bound folder lists each of its
		/// FileCount entries through AddNewRemoteItem. With no folder, a file-type target shows one
		/// row holding only its file name. Afterwards the UI state and the remote folder combo are
		/// refreshed.
		/// </summary>
		private void OnRefreshRemoteFolderUI()
		{
			ITargetType currTargetType = null;

			filesRemote.BeginUpdate();
			filesRemote.Items.Clear();

			if ( mRemoteFolder != null )
			{
				// file target type is a folder (viewable), update the file list
				//
				if ( mRemoteFolder.IsFolder )
				{
					int count = mRemoteFolder.FileCount;
					for ( int index = 0; index < count; index++ )
					{
						IFileDescription file = mRemoteFolder[index];
						AddNewRemoteItem( file );
					}
				}
			}
			else
			{
				currTargetType = GetCurrentType();
				if ( currTargetType != null )
				{
					// file target type is a file (not viewable), add it as a single item to the list
					//
					if ( !currTargetType.IsFolder )
					{
						// The single row has blank type, size and date, and its Tag is the
						// target's FileDescription rather than a listed entry.
						IFileTargetType currActiveFileType = (IFileTargetType)currTargetType;

						string[] itemInfo = new string[filesRemoteNUMCOLUMNS];
						itemInfo[filesRemoteTypeIndex] = "";
						itemInfo[filesRemoteNameIndex] = currActiveFileType.FileName;
						itemInfo[filesRemoteSizeIndex] = "";
						itemInfo[filesRemoteDateIndex] = "";

						ListViewItem item = new ListViewItem( itemInfo );
						item.Tag = currActiveFileType.FileDescription;
						item.ImageIndex = fileViewsILFile;

						item = filesRemote.Items.Add( item );
					}
				}
			}

			filesRemote.EndUpdate();

			OnRefreshUIState();
			OnRefreshRemoteFolderList();
		}

		/// <summary>
		/// Rebinds the current remote folder through its own description and replaces mRemoteFolder
		/// with the result. Nothing happens when no folder is bound.
		/// </summary>
		private void OnRefreshRemoteFolder()
		{
			if ( mRemoteFolder != null )
			{
				CommandEventHandler cb = new BindFolderEventHandler( this );
				mRemoteFolder = (IFolder)mRemoteFolder.FileDescription.Bind( cb );
			}
		}

		/// <summary>
		/// Adds one remote row tagged with its IFileDescription. Returns null when fileInfo is
		/// null, or when the entry is hidden and private features are locked, so callers must allow
		/// for a null result.
		/// </summary>
		private ListViewItem AddNewRemoteItem( IFileDescription fileInfo )
		{
			ListViewItem item = null;
			if ( fileInfo != null )
			{
				// bypass items that are specifically "hidden" on item list (RL can set this bit for certain file and folder descriptors in the file system as it enumerates them).  The flag can be viewed if the hidden features have been unlocked.
				//
				if ( !fileInfo.Hidden || mPrivateFeaturesUnlocked )
				{
					string[] itemInfo = new string[filesRemoteNUMCOLUMNS];
					itemInfo[filesRemoteTypeIndex] = GetFileTypeText( fileInfo.Name );
					itemInfo[filesRemoteNameIndex] = fileInfo.Name;
					itemInfo[filesRemoteSizeIndex] = FormattedValues.GetFileSizeString( fileInfo.Size );
					itemInfo[filesRemoteDateIndex] = fileInfo.Date.ToString( mDateTimeShortFormat );

					item = new ListViewItem( itemInfo );
					item.Tag = fileInfo;
					item.ImageIndex = ( fileInfo.IsFolder ) ? fileViewsILFolder : fileViewsILFile;

					item = filesRemote.Items.Add( item );
				}
			}
			return item;
		}

		/// <summary>
		/// Uses the same confirmation prompts as the local delete, but the deletion itself is
		/// passed to a DeleteFilesEventHandler started with the selected collection.
		/// </summary>
		private void OnDeleteRemoteItems()
		{
			string message;
			ListView.SelectedListViewItemCollection itemsSelected = filesRemote.SelectedItems;
			if ( itemsSelected.Count > 0 )
			{
				if ( itemsSelected.Count > 1 )
				{
					message = string.Format( mResMgr.GetString( "DeleteNItems" ), itemsSelected.Count );
				}
				else
				{
					message = string.Format( mResMgr.GetString( "Delete1Item" ), itemsSelected[0].Text );
				}
				DialogResult result = AvPgmException.Show( this, message, MessageBoxButtons.OKCancel, MessageBoxIcon.Question );
				if ( result == DialogResult.OK )
				{
					DeleteFilesEventHandler deleteHandler = new DeleteFilesEventHandler( this, itemsSelected );
					deleteHandler.Start();
				}
			}
		}

		/// <summary>
		/// Gives the message panel whatever width the other panels leave, but never less than its
		/// MinWidth. Example: a 500-pixel bar with other panels of 100 and 80 leaves 320 for the
		/// message panel.
		/// </summary>
		private void OnResizeStatusBar()
		{
			int remainingWidth = statusBar.Width;

			foreach ( StatusBarPanel panel in statusBar.Panels )
			{
				if ( panel != sbPanelMessage )
				{
					remainingWidth -= panel.Width;
				}
			}
			sbPanelMessage.Width = System.Math.Max( remainingWidth, sbPanelMessage.MinWidth );
		}

		/// <summary>
		/// The tooltip repeats the text so a message cut off by the panel width can still be read
		/// in full.
		/// </summary>
		private void SetMessage( string message )
		{
			sbPanelMessage.Text = message;
			sbPanelMessage.ToolTipText = message;
		}


		/// <summary>
		/// Accepts a drop on the local list as Copy when the data is in any recognized file format
		/// and the source allows copying. The flag is reset first so that OnSetDragDropEffects
		/// recomputes for this drag.
		/// </summary>
		private void filesLocal_DragEnter( object sender, DragEventArgs e )
		{
			// DragDrop Flag
			//
			mDragDropInProgress = false;

			// Establish DragDrop Modifier Keys
			//
			OnSetDragDropEffects( e.Data );

			// Check if clipboard type is of the correct format
			//
			if ( WcFileDataObject.TestClipboardFormat( e.Data ) != WcFileDataObject.FILE_FORMAT_TYPE.Unknown )
			{
				if ( ( e.AllowedEffect & DragDropEffects.Copy ) != 0 )
				{
					e.Effect = DragDropEffects.Copy;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Reports whether the dragged or clipboard data came from the folder shown in the local
		/// pane. A null dataob falls back to the system clipboard. Remote-format data never
		/// matches.
		/// </summary>
		private bool IsClipboardFromCurrentLocalPath( IDataObject dataob )
		{
			bool match = false;

			if ( dataob == null )
			{
				dataob = Clipboard.GetDataObject();
			}
			if ( WcFileDataObject.TestClipboardFormat( dataob ) == WcFileDataObject.FILE_FORMAT_TYPE.Remote )
			{
				match = false;
			}
			else
			{
				// Attempt to get easy local path
				//
				String sourcePath = WcFileDataObject.GetSourcePath( dataob );

				// When no source path is stored, the directory of the first physical file path is
				// compared with mLocalFolder instead.
				if ( sourcePath == null )
				{
					// Attempt from physical files, if any
					//
					WcFileDataObject wcFileData = WcFileDataObject.CreateFromClipboard( dataob );
					String[] filePaths;
					if ( wcFileData.GetFilePaths( out filePaths ) )
					{
						String filePath = Path.GetDirectoryName( filePaths[0] );
						if ( filePaths.Length != 0 && filePath == mLocalFolder.FullName )
						{
							match = true;
						}
					}
				}
				else if ( sourcePath == mLocalFolder.FullName )
				{
					match = true;
				}
			}

			return match;
		}

		/// <summary>
		/// Computes mCurrentDropEffects once per drag, guarded by mDragDropInProgress. Data from
		/// the current local folder gets None, and anything else gets All.
		/// </summary>
		private void OnSetDragDropEffects( IDataObject dataob )
		{
			if ( !mDragDropInProgress )
			{
				mDragDropInProgress = true;
				if ( IsClipboardFromCurrentLocalPath( dataob ) )
				{
					mCurrentDropEffects = DragDropEffects.None;
				}
				else
				{
					mCurrentDropEffects = DragDropEffects.All;
				}
			}
		}

		/// <summary>
		/// Downloads remote descriptors into mLocalFolder through a DownloadEventHandler, which
		/// reports progress back to this form.
		/// </summary>
		private void filesLocalPaste( IFileDescriptor[] fileItems )
		{
			DownloadEventHandler download = new DownloadEventHandler( this, mRLBLL, mLocalFolder, fileItems );
			download.ProgressProvider = this;
			download.StartTransfer();
		}

		/// <summary>
		/// Copies local files into mLocalFolder and adds a row for each copy. The overwrite choice
		/// carries across the loop: OverwriteAll skips the existence check for every later file,
		/// Cancel stops the loop, Skip passes over this file, and any other choice overwrites this
		/// file and asks again at the next conflict. Folders in the list are passed over.
		/// </summary>
		private void filesLocalPaste( string[] filePaths )
		{
			WcFileExistsForm.OVERWRITE_TYPE overwrite = WcFileExistsForm.OVERWRITE_TYPE.Unknown;
			StringBuilder strPath = new StringBuilder( 256 );

			foreach ( string fileSource in filePaths )
			{
				try
				{
					FileInfo fiSource = new FileInfo( fileSource );
					if ( ( fiSource.Attributes & FileAttributes.Directory ) == 0 )
					{
						if ( overwrite != WcFileExistsForm.OVERWRITE_TYPE.OverwriteAll )
						{
							FileInfo[] fiTarget = mLocalFolder.GetFiles( fiSource.Name );
							if ( fiTarget.Length > 0 )
							{
								if ( overwrite != WcFileExistsForm.OVERWRITE_TYPE.OverwriteAll )
								{
									WcFileExistsForm dialog = new WcFileExistsForm( fiSource.Name );
									dialog.ShowDialog( this );
									overwrite = dialog.OverwriteType;
								}
								if ( overwrite == WcFileExistsForm.OVERWRITE_TYPE.Cancel )
								{
									break;
								}
								if ( overwrite == WcFileExistsForm.OVERWRITE_TYPE.Skip )
								{
									continue;
								}
								// The target's read-only bit is cleared so that CopyTo with
								// overwrite can replace it.
								if ( ( fiTarget[0].Attributes & FileAttributes.ReadOnly ) != 0 )
								{
									fiTarget[0].Attributes = fiTarget[0].Attributes & ~FileAttributes.ReadOnly;
								}
							}
						}

						// The builder is reused across files: its length is reset and the path is
						// rebuilt as folder, separator, then file name.
						strPath.EnsureCapacity( this.mLocalFolder.FullName.Length + fiSource.Name.Length + 16 );
						strPath.Length = 0;
						strPath.Append( this.mLocalFolder.FullName );
						strPath.Append( Path.DirectorySeparatorChar );
						strPath.Append( fiSource.Name );
						FileInfo newFile = fiSource.CopyTo( strPath.ToString(), true );
						AddNewLocalItem( newFile );
					}
				}
				catch ( Exception exc )
				{
					// A copy error asks whether to go on, and Cancel abandons the remaining files.
					string message = string.Format( mResMgr.GetString( "fileCopyError" ), fileSource, exc.Message );
					if ( AvPgmException.Show( this, message, MessageBoxButtons.OKCancel ) == DialogResult.Cancel )
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// The remote list accepts only physical file data (files from disk), and only when
		/// connected and IsDragDropInProgress is false.
		/// </summary>
		private void filesRemote_DragEnter( object sender, DragEventArgs e )
		{
			// Check that no local drag is in progress, a Remote Loader connection is present
			// and the clipboard type is of the correct format
			//
			if ( !IsDragDropInProgress && mRLBLL.Connected && WcFileDataObject.TestClipboardFormat( e.Data ) == WcFileDataObject.FILE_FORMAT_TYPE.Physical )
			{
				if ( ( e.AllowedEffect & DragDropEffects.Copy ) != 0 )
				{
					e.Effect = DragDropEffects.Copy;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Uploads dropped files after checking that the remote side is ready and that the list
		/// passes IsFileListValidForUpload. mDragDropInProgress is cleared on every exit path.
		/// </summary>
		private void filesRemote_DragDrop( object sender, DragEventArgs e )
		{
			//	Abort if device busy (pending)
			//
			if ( !IsReadyForRemote() )
			{
				mDragDropInProgress = false;
				MessageBox.Show( mResMgr.GetString( "OperationPendingFatal" ), mResMgr.GetString( "errUnableToDrop" ), MessageBoxButtons.OK, MessageBoxIcon.Error );
				return;
			}

			String[] filePaths;
			WcFileDataObject wcFileData = WcFileDataObject.CreateFromClipboard( e.Data );
			if ( wcFileData.GetFilePaths( out filePaths ) )
			{
				String errString;
				if ( IsFileListValidForUpload( filePaths, out errString ) )
				{
					filesRemotePaste( filePaths );
				}
				else
				{
					mDragDropInProgress = false;
					MessageBox.Show( errString, "Unable to drop selection", MessageBoxButtons.OK, MessageBoxIcon.Error );
				}
			}
			mDragDropInProgress = false;
		}

		private void filesRemote_MouseDown( object sender, MouseEventArgs e )
		{
			OnFileListMouseDown( (ListView)sender, e );
		}

		private void filesLocal_MouseDown( object sender, MouseEventArgs e )
		{
			OnFileListMouseDown( (ListView)sender, e );
		}

		/// <summary>
		/// The left button pressed on an item arms a drag: the MouseMove handlers start it once the
		/// mouse leaves a drag-size rectangle centred on this point.
		/// </summary>
		private void OnFileListMouseDown( ListView view, MouseEventArgs e )
		{
			// Example: with a 4x4 drag size, a press at (100,50) arms the rectangle (98,48,4,4). A
			// press on empty space or with another button clears it, so a later move starts no
			// drag.
			if ( e.Button == MouseButtons.Left && view.GetItemAt( e.X, e.Y ) != null )
			{
				Size dragSize = SystemInformation.DragSize;
				mDragMouseDownRect = new Rectangle( new Point( e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2 ), dragSize );
			}
			else
			{
				mDragMouseDownRect = Rectangle.Empty;
			}
		}

		/// <summary>
		/// Releasing or leaving the list disarms any pending drag.
		/// </summary>
		private void filesRemote_MouseUp( object sender, MouseEventArgs e )
		{
			mDragMouseDownRect = Rectangle.Empty;
		}

		private void filesRemote_MouseMove( object sender, MouseEventArgs e )
		{
			if ( IsDragDropInProgress )
			{
				// If the mouse moves outside the rectangle, start the drag.
				//
				if ( !mDragMouseDownRect.Contains( e.X, e.Y ) )
				{
					// Create a remote source data object, filling it with all selected file items
					//
					IDataObject dataObj = GetRemoteItemsDataObject();

					// Reset the rectangle before the drag, as the list's MouseLeave does on Windows
					// once the drag takes the mouse (Mono sends none and still passes moves here)
					//
					mDragMouseDownRect = Rectangle.Empty;
					DoDragDrop( dataObj, DragDropEffects.Copy );
				}
			}
		}

		private void filesRemote_MouseLeave( object sender, EventArgs e )
		{
			mDragMouseDownRect = Rectangle.Empty;
		}

		private void filesLocal_MouseUp( object sender, MouseEventArgs e )
		{
			mDragMouseDownRect = Rectangle.Empty;
		}

		private void filesLocal_MouseMove( object sender, MouseEventArgs e )
		{
			if ( IsDragDropInProgress )
			{
				// If the mouse moves outside the rectangle, start the drag.
				//
				if ( !mDragMouseDownRect.Contains( e.X, e.Y ) )
				{
					// Create a local source data object, filling it with all selected file items
					//
					IDataObject dataObj = GetLocalItemsDataObject();

					// Reset the rectangle before the drag, as the list's MouseLeave does on Windows
					// once the drag takes the mouse (Mono sends none and still passes moves here)
					//
					mDragMouseDownRect = Rectangle.Empty;
					DoDragDrop( dataObj, DragDropEffects.Copy );
				}
			}
		}

		private void filesLocal_MouseLeave( object sender, EventArgs e )
		{
			mDragMouseDownRect = Rectangle.Empty;
		}

		/// <summary>
		/// A firmware-upgrade target type takes only the first dropped path and runs an
		/// UpgradeFirmwareEventHandler. Other target types are validated again and then uploaded
		/// through an UploadEventHandler.
		/// </summary>
		private void filesRemotePaste( string[] filePaths )
		{
			if ( GetCurrentType() == mTargetTypes["FIRMWARE_UPGRADE"] )
			{
				UpgradeFirmwareEventHandler handler = new UpgradeFirmwareEventHandler( this, filePaths[0] );
				handler.ProgressProvider = this;
				handler.Begin();
			}
			else
			{
				if ( IsFileListValidForUpload( filePaths ) )
				{
					UploadEventHandler upload = new UploadEventHandler( this, filePaths );
					upload.ProgressProvider = this;
					upload.StartTransfer();
				}
			}
		}

		/// <summary>
		/// Owner-draws one local combo entry into an off-screen bitmap and then copies it to the
		/// control. The edit area shows mLocalFolder's full path. DirectoryInfo entries show their
		/// name, indented by depth. Plain string entries are drawn as text only.
		/// </summary>
		private void comboLocal_DrawItem( object sender, DrawItemEventArgs e )
		{
			if ( e.Bounds.Width > 0 )
			{
				if ( e.Bounds.Height > 0 )
				{
					Bitmap bitmap = null;
					Graphics graph = null;
					Brush brush = null;
					Brush brushBG = null;
					try
					{
						bitmap = new Bitmap( e.Bounds.Width, e.Bounds.Height, e.Graphics );
						graph = Graphics.FromImage( bitmap );
						Int32 indent = 4;
						String text = "";
						Image image = null;
						DirectoryInfo diInfo = null;

						if ( ( e.State & DrawItemState.ComboBoxEdit ) != 0 )
						{
							diInfo = mLocalFolder;
							text = mLocalFolder.FullName;
						}
						else if ( e.Index == -1 )
						{
							text = "";
						}
						else if ( typeof( DirectoryInfo ).IsAssignableFrom( comboLocal.Items[e.Index].GetType() ) )
						{
							diInfo = (DirectoryInfo)comboLocal.Items[e.Index];
							text = diInfo.Name;
							// Each parent step, including the final one to null, adds 10. Example:
							// C:\a\b steps to a, then C:\, then null, giving 4+30=34, and C:\
							// alone gives 14.
							DirectoryInfo diTraverse = new DirectoryInfo( diInfo.FullName );
							while ( diTraverse != null )
							{
								diTraverse = diTraverse.Parent;
								indent += 10;
							}
						}
						else
						{
							text = (String)comboLocal.Items[e.Index];
						}
						if ( diInfo != null )
						{
							// A root entry gets an image chosen by drive type. Any other folder
							// gets one image when it is the current folder and another otherwise.
							if ( diInfo.Name == diInfo.Root.Name )
							{
								switch ( GetDriveType( diInfo ) )
								{
									case DriveTypes.Partition:
									case DriveTypes.Fixed:
										image = imageListBrowser.Images[1];
										break;

									case DriveTypes.Removable:
										image = imageListBrowser.Images[2];
										break;

									case DriveTypes.Remote:
										image = imageListBrowser.Images[7];
										break;

									case DriveTypes.CDRom:
										image = imageListBrowser.Images[3];
										break;

									case DriveTypes.RamDisk:
										image = imageListBrowser.Images[8];
										break;

									default:
										image = imageListBrowser.Images[1];
										break;
								}
							}
							else
							{
								if ( mLocalFolder.FullName == diInfo.FullName )
								{
									image = imageListBrowser.Images[5];
								}
								else
								{
									image = imageListBrowser.Images[4];
								}
							}
						}

						brushBG = new SolidBrush( e.BackColor );
						graph.FillRectangle( brushBG, new Rectangle( 0, 0, bitmap.Width, bitmap.Height ) );

						if ( image != null )
						{
							// An image takes 16 pixels plus a 4-pixel gap, so the text starts 20
							// pixels further right.
							graph.DrawImage( image, new Rectangle( new Point( indent, 0 ), new Size( 16, 16 ) ) );
							indent += 20;
						}
						brush = new SolidBrush( e.ForeColor );
						graph.DrawString( text, e.Font, brush, new Point( indent, ( bitmap.Height - e.Font.Height ) / 2 ) );

						e.Graphics.DrawImage( bitmap, e.Bounds.X, e.Bounds.Y );
					}
					finally
					{
						if ( graph != null )
						{
							graph.Dispose();
						}
						if ( bitmap != null )
						{
							bitmap.Dispose();
						}
						if ( brush != null )
						{
							brush.Dispose();
						}
						if ( brushBG != null )
						{
							brushBG.Dispose();
						}
					}
				}
			}
		}

		/// <summary>
		/// The previous path is saved before the selection changes anything. A folder entry becomes
		/// the stored last local path and refreshes the pane, and the "Browse..." string entry
		/// opens the folder chooser instead.
		/// </summary>
		private void comboLocal_SelectionChangeCommitted( object sender, EventArgs e )
		{
			mPreviousFolder = pgmOptions.LastLocalFolderPath;
			if ( comboLocal.SelectedItem != null )
			{
				if ( typeof( DirectoryInfo ).IsAssignableFrom( comboLocal.SelectedItem.GetType() ) )
				{
					{
						pgmOptions.LastLocalFolderPath = ( (DirectoryInfo)comboLocal.SelectedItem ).FullName;
						OnRefreshLocalFolder();
					}
				}
				else if ( (String)comboLocal.SelectedItem == "Browse..." )
				{
					OnSelectLocalFolder();
				}
			}
		}

		/// <summary>
		/// Selecting mLocalFolder makes the drop-down open on the current folder.
		/// </summary>
		private void comboLocal_DropDown( object sender, EventArgs e )
		{
			comboLocal.SelectedItem = mLocalFolder;
		}

		/// <summary>
		/// Owner-draws one remote combo entry. The edit area shows the target type's display name
		/// followed by the folder chain. List entries show either a target type's display name or a
		/// folder name indented by its depth.
		/// </summary>
		private void comboRemote_DrawItem( object sender, DrawItemEventArgs e )
		{
			if ( e.Bounds.Width > 0 )
			{
				if ( e.Bounds.Height > 0 )
				{
					Bitmap bitmap = null;
					Graphics graph = null;
					Brush brush = null;
					Brush brushBG = null;
					try
					{
						bitmap = new Bitmap( e.Bounds.Width, e.Bounds.Height, e.Graphics );
						graph = Graphics.FromImage( bitmap );
						Int32 indent = 4;
						String text = "";
						String sName = "";
						if ( GetCurrentType() != null )
						{
							sName = GetCurrentType().DisplayName;
						}
						if ( ( e.State & DrawItemState.ComboBoxEdit ) != 0 )
						{
							// Walks up from mRemoteFolder and prepends each name, stopping before
							// the parentless root, whose name is never shown. Example: with root,
							// then X, then Y, the loop yields "/X/Y", and the display name is then
							// put in front.
							for ( IFolder ifRemoteScan = mRemoteFolder;
								 ifRemoteScan != null && ifRemoteScan.Parent != null;
								 ifRemoteScan = ifRemoteScan.Parent )
							{
								text = text.Insert( 0, "/" + ifRemoteScan.Name );
							}

							if ( sName.Length > 0 )
							{
								text = text.Insert( 0, sName );
							}
						}
						else if ( e.Index == -1 )
						{
							text = "";
						}
						else
						{
							Object obj = comboRemote.Items[e.Index];
							if ( typeof( WinCom2BLL.ITargetType ).IsAssignableFrom( obj.GetType() ) )
							{
								text = ( (WinCom2BLL.ITargetType)obj ).DisplayName;
							}
							else if ( typeof( WinCom2BLL.IFolder ).IsAssignableFrom( obj.GetType() ) )
							{
								WinCom2BLL.IFolder ifParent = (IFolder)obj;
								text = ( (IFolder)obj ).Name;
								// Each parent above the folder adds 10. Example: Y under X under
								// root gives 4+20=24.
								while ( ifParent != null && ifParent.Parent != null )
								{
									ifParent = ifParent.Parent;
									indent += 10;
								}
							}
						}
						brushBG = new SolidBrush( e.BackColor );
						brush = new SolidBrush( e.ForeColor );
						graph.FillRectangle( brushBG, new Rectangle( 0, 0, bitmap.Width, bitmap.Height ) );

						// The folder icon is drawn only when there is text, so a blank entry has
						// no icon.
						if ( text.Length > 0 )
						{
							graph.DrawImage( imageListBrowser.Images[6], new Rectangle( new Point( indent, 0 ), new Size( 16, 16 ) ) );
							indent += 20;
						}

						graph.DrawString( text, e.Font, brush, new Point( indent, ( bitmap.Height - e.Font.Height ) / 2 ) );

						e.Graphics.DrawImage( bitmap, e.Bounds.X, e.Bounds.Y );
					}
					finally
					{
						if ( brushBG != null )
						{
							brushBG.Dispose();
						}
						if ( brush != null )
						{
							brush.Dispose();
						}
						if ( graph != null )
						{
							graph.Dispose();
						}
						if ( bitmap != null )
						{
							bitmap.Dispose();
						}
					}
				}
			}
		}

		private void menuItemCommSettings_Click( object sender, System.EventArgs e )
		{
			EditCommunicationSettings();
		}

		/// <summary>
		/// Opens the connection dialog on the last used connection, and stores the dialog's
		/// selection as the new last connection only when OK is pressed.
		/// </summary>
		private DialogResult EditCommunicationSettings()
		{
			DialogResult result = DialogResult.Cancel;
			ConnectionConfigForm dialog = new ConnectionConfigForm( mConnections );
			dialog.LastSelectionName = pgmOptions.LastConnection;
			result = dialog.ShowDialog( this );
			if ( result == DialogResult.OK )
			{
				pgmOptions.LastConnection = dialog.LastSelectionName;
			}
			return result;
		}

		/// <summary>
		/// Opens the same dialog on the named device, leaving the stored last connection unchanged.
		/// </summary>
		private DialogResult EditSpecificDevice( string deviceName )
		{
			ConnectionConfigForm dialog = new ConnectionConfigForm( mConnections );
			dialog.LastSelectionName = deviceName;
			return dialog.ShowDialog( this );
		}

		/// <summary>
		/// Rebuilds the Communication submenus each time the menu opens, so they follow changes to
		/// mConnections.
		/// </summary>
		private void menuItemComm_Popup( object sender, System.EventArgs e )
		{
			// Gets the Main MenuItem as sender object
			// 
			MenuItem menuMain = (MenuItem)sender;

			// Now Fill the main menu
			// 
			foreach ( MenuItem subItem in menuMain.MenuItems )
			{
				// Repopulates the LogonUsing submenu
				// 
				if ( subItem == menuItemLogonUsing )
				{
					// The LogonUsing items are cleared before they are re-added, so each device
					// appears once, and each item is wired to OnConnectUsing_Click.
					subItem.MenuItems.Clear();
					foreach ( AvDevice dev_item in mConnections )
					{
						MenuItem new_item = subItem.MenuItems.Add( dev_item.Name );
						new_item.Click += new EventHandler( OnConnectUsing_Click );
					}
				}
					// Repopulates the Logon submenu
					//
				else if ( subItem == menuItemLogon )
				{
					// The Logon caption names the last connection only when that name still exists
					// in mConnections.
					string currName = pgmOptions.LastConnection;
					if ( currName != null && mConnections[currName] != null )
					{
						menuItemLogon.Text = "&Logon ( " + currName + " )";
					}
					else
					{
						menuItemLogon.Text = "&Logon";
					}
				}
			}
		}

		/// <summary>
		/// Tears down a closed trace viewer: it unhooks the stored Closed handler, removes it from
		/// this form's owned forms, then disposes it.
		/// </summary>
		private void traceViewer_Closed( object sender, EventArgs e )
		{
			if ( sender is TraceViewerForm )
			{
				TraceViewerForm tvf = (TraceViewerForm)sender;
				tvf.Closed -= mTraceViewerClosedEventHandler;
				this.RemoveOwnedForm( tvf );
				tvf.Dispose();
			}
		}

		/// <summary>
		/// A target-type entry is matched by reference against mTargetTypes. Its index becomes
		/// current and the remote root is rebound. A folder entry, accepted only while a folder is
		/// bound, becomes mRemoteFolder and is rebound in place.
		/// </summary>
		private void comboRemote_SelectionChangeCommitted( object sender, System.EventArgs e )
		{
			Object obj = comboRemote.SelectedItem;
			if ( obj != null )
			{
				if ( mTargetTypes.Count > 0 && typeof( ITargetType ).IsAssignableFrom( obj.GetType() ) )
				{
					ITargetType type = (ITargetType)obj;
					for ( int iType = 0; iType < mTargetTypes.Count; iType++ )
					{
						if ( type == mTargetTypes[iType] )
						{
							mCurrentTypeIndex = iType;
							OnRefreshRemoteRootFolder();
							break;
						}
					}
				}
				else if ( mRemoteFolder != null && typeof( IFolder ).IsAssignableFrom( obj.GetType() ) )
				{
					IFolder folder = (IFolder)obj;
					mRemoteFolder = folder;
					OnRefreshRemoteFolder();
				}
			}
		}

		/// <summary>
		/// Lets the user pick an output folder, remembers it for next time, and exports the
		/// selected local items there through AT2500TSDExporter. Nothing is exported if the dialog
		/// is cancelled.
		/// </summary>
		private void menuItemExportTSD_Click( object sender, EventArgs e )
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.Description = mResMgr.GetString( "SelectTSDFolder" );
			dlg.SelectedPath = pgmOptions.LastLocalTSDPath;
			dlg.ShowNewFolderButton = true;
			DialogResult result = dlg.ShowDialog();
			if ( result == DialogResult.OK )
			{
				pgmOptions.LastLocalTSDPath = dlg.SelectedPath;

				AT2500TSDExporter tsdExport = new AT2500TSDExporter();
				tsdExport.ExportToTSD( GetSelectedLocalItems(), dlg.SelectedPath );
			}
		}

		private void menuItemAbout_Click( object sender, System.EventArgs e )
		{
			ShowAbout( this );
		}

		/// <summary>
		/// The unlock state is compared before and after the modal About box. A change reloads the
		/// remote file types so that hidden entries appear or disappear.
		/// </summary>
		private void ShowAbout( Form parent )
		{
			bool hidden = mPrivateFeaturesUnlocked;

			// About box appears as modal dialog box
			WcAbout about = new WcAbout( this );
			about.ShowDialog( parent );

			if ( hidden != mPrivateFeaturesUnlocked )
			{
				OnRefreshRemoteFileTypes();
			}
		}

		/// <summary>
		/// Starts the firmware upgrade with an empty path rather than a dropped file.
		/// </summary>
		private void menuItemUpgFirmware_Click( object sender, System.EventArgs e )
		{
			UpgradeFirmwareEventHandler handler = new UpgradeFirmwareEventHandler( this, "" );
			handler.Begin();
		}

		private void menuItemRefresh_Click( object sender, EventArgs e )
		{
				OnRefreshActiveView();
		}

	}
}
