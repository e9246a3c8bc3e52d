namespace WinCom2
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Data;
	using System.Diagnostics;
	using System.IO;
	using System.Resources;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;
	using System.Timers;

	using ObroTo;
	using ObroTo.UI;
	using AvCLL = AvCommunicationLogicLayer.AvCLL;
	using WinCom2BLL;

	/// <summary>
	/// Implements the principal form used in winCOM
	/// </summary>
	public partial class WinCom2Form : System.Windows.Forms.Form, AvCommunicationLogicLayer.ICLLEvent, ObroTo.ProgressAndStatus.IProgressHandler, ObroTo.ProgressAndStatus.ICompletionHandler, ObroTo.ProgressAndStatus.IProgresProvider
	{
		#region Implementation\private

		/// <summary>
		/// Refresh the remote folder list based on which file types are available
		/// </summary>
		private void OnRefreshRemoteFolderList()
		{
			// The combo is rebuilt from scratch on every call, so it is left empty while
			// disconnected or before the target types are loaded.
			this.comboRemote.Items.Clear();
			// SortedList keeps its keys in order, so the combo lists type names and folder paths
			// alphabetically. Add throws on a duplicate key, so two types sharing a DisplayName,
			// or a folder path equal to a type name, would throw here.
			SortedList lRemoteFolderList = new SortedList();

			ITargetType lFileType = GetCurrentType();

			if (this.mRLBLL.Connected && this.mTargetTypes != null)
			{
				for (int i = 0; i < this.mTargetTypes.Count; i++)
				{
					ITargetType lType = this.mTargetTypes[i];
					// Private types appear only once private features are unlocked, the same rule
					// the file-type menu follows.
					if (!lType.Private || this.mPrivateFeaturesUnlocked)
					{
						// Firmware upgrade is kept out of the folder list even though it stays in
						// the file-type menu.
						if (lType.Type != "FIRMWARE_UPGRADE")
						{
							lRemoteFolderList.Add(lType.DisplayName, lType);
						}
					}
				}

				// Adds one entry for the current remote folder and one for each ancestor below the
				// root. The root itself is never added as a path entry; the type entries stand in
				// for it.
				IFolder lFolder = mRemoteFolder;
				while (lFolder != null && lFolder.Parent != null)
				{
					string lPath = "";
					// Builds the path from the leaf upward, so each name is put in front. A folder
					// "b" under "a" under the root gives "/a/b", and with a current type named
					// "Traces" the key becomes "Traces/a/b".
					for (IFolder f = lFolder; f != null && f.Parent != null; f = f.Parent)
					{
						lPath = lPath.Insert(0, "/" + f.Name);
					}
					if (lFileType != null)
						lPath = lPath.Insert(0, lFileType.DisplayName);
					lRemoteFolderList.Add(lPath, lFolder);
					
					lFolder = lFolder.Parent;
				}

				// Moves the items into the combo in sorted order. The values go in, not the keys,
				// so the combo holds ITargetType and IFolder objects side by side.
				while (lRemoteFolderList.Count > 0) 
				{
                    this.comboRemote.Items.Add(lRemoteFolderList.GetByIndex(0));
					lRemoteFolderList.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// The timer is stopped first so it cannot fire again while the question box is open. A Yes
		/// answer restarts it with a 5 second interval and asks again when it elapses.
		/// </summary>
		private void forcedExit_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			mForcedExit.Stop();
			bool lForcedExit = true;
			// The question is asked only while connected. Otherwise, or when the user answers No,
			// the form closes at once.
			if (mRLBLL.Connected)
			{
                string lMessage = mResMgr.GetString("OperationPendingClose");
                if (AvPgmException.Show(this, lMessage, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
				{
					lForcedExit = false;
					mForcedExit.Interval = 5000.0d;
					mForcedExit.Start();
				}
			}

			if (lForcedExit)
			{
				Trace.WriteLine("Application be forcibly terminated (comms may be pending.)");
				this.Close();
			}
		}

		/// <summary>
		/// Queries the mapping table by file extension to get the trace type text for file
		/// </summary>
		/// <param name="fileName">Full name of file</param>
		/// <returns>Trace type text, or null if unknown</returns>
		private string GetTraceType(string fileName)
		{
			// Only names ending in ".xml" are looked up, and the key is the inner extension: for
			// "scan.qam.xml" the stripped name is "scan.qam", so the key is ".qam". A plain
			// "scan.xml" gives an empty key.
			if (Path.GetExtension(fileName).ToLower() == ".xml")
				return (string)this.mTraceTypes[Path.GetExtension(Path.GetFileNameWithoutExtension(fileName)).ToLower()];
			else
				return null;
		}

		/// <summary>
		/// Sends selected local item data to the Windows Forms clipboard
		/// </summary>
		private void OnCopyLocalItems()
		{
			Clipboard.SetDataObject(GetLocalItemsDataObject());
			OnRefreshUIClipboardState();
		}//OnCopyLocalItems()

		/// <summary>
		/// Gets the paths of the current selected items for the local file view
		/// </summary>
		/// <returns>An array of strings of the filenames</returns>
		private string[] GetSelectedLocalItems()
		{
			// Returns null rather than an empty array when nothing is selected, and callers test
			// for null.
			string[] lFilenames;
			int lSelectedCount = filesLocal.SelectedItems.Count;
			if (lSelectedCount > 0)
			{
				lFilenames = new string[lSelectedCount];
				for (int i = 0; i < lSelectedCount; i++)
				{
					lFilenames[i] = ((FileSystemInfo)filesLocal.SelectedItems[i].Tag).FullName;
				}
			}
			else
				lFilenames = null;
			return lFilenames;
		}

		/// <summary>
		/// Gets the managed objects for the current selected items within the remote file view
		/// </summary>
		/// <returns>Array of managed objects that encapsulate the selected remote files</returns>
		private IFileDescriptor[] GetSelectedRemoteItems()
		{
			// Only files are bound; selected folders are left out of the array.
			IFileDescriptor[] lFiles;
			int lSelectedCount = filesRemote.SelectedItems.Count;
			if (lSelectedCount > 0)
			{
				lFiles = new IFileDescriptor[lSelectedCount];
				for (int i = 0; i < lSelectedCount; i++) 
				{
					IFileDescription lDesc = (IFileDescription)filesRemote.SelectedItems[i].Tag;
					if (!lDesc.IsFolder)
						lFiles[i] = lDesc.Bind(null);
				}
				lFiles = Array.FindAll(lFiles, lFile => lFile != null);
			}
			else
				lFiles = null;
			return lFiles;
		}

		/// <summary>
		/// Gets the paths of the current selected items for the Remote file view
		/// </summary>
		/// <returns>An array of strings of the paths</returns>
		private string[] GetSelectedRemoteItemsPaths()
		{
			// Returns only the bare names of the remote items, with no folder part. Folders are
			// included as well as files.
			string[] lFilenames;
			int lSelectedCount = filesRemote.SelectedItems.Count;
			if (lSelectedCount > 0)
			{
				lFilenames = new string[lSelectedCount];
				for (int i = 0; i < lSelectedCount; i++)
				{
					lFilenames[i] = ((IFileDescription)filesRemote.SelectedItems[i].Tag).Name;
				}
			}
			else
				lFilenames = null;
			return lFilenames;
		}

		/// <summary>
		/// Creates an object that encapsulates the selected files within the remote view - used for drag and drop or cut and paste
		/// </summary>
		/// <returns>A data object that can represent IFileDescriptors of the selected items</returns>
		private IDataObject GetRemoteItemsDataObject()
		{
			// Any error while adding descriptors is only traced, so the caller still gets a data
			// object, possibly empty.
			WcFileDataObject lDataObj = new WcFileDataObject(false);
			IFileDescriptor[] lFiles = GetSelectedRemoteItems();
			try
			{
				if (lFiles != null)
				{
					lDataObj.AddFileDescs(lFiles, mRemoteFolder);
				}
			}
			catch (Exception lException)
			{
				Trace.WriteLine("Exception during 'copy' operation\n" + lException.ToString());
			}
			return lDataObj;
		}

		private IDataObject GetLocalItemsDataObject()
		{
			// The flag passed in marks the object as holding local file paths; the remote variant
			// passes false.
			WcFileDataObject lDataObj = new WcFileDataObject(true);
			string[] lFilePaths = GetSelectedLocalItems();
			try
			{
				if (lFilePaths != null)
				{
					// Paths are added relative to the current local folder, so mLocalFolder must
					// already be set by a refresh.
					lDataObj.AddFilePaths(lFilePaths, mLocalFolder.FullName);
				}
			}
			catch (Exception lException)
			{
				Trace.WriteLine("Exception during 'copy' operation\n" + lException.ToString());
			}
			return lDataObj;
		}

		/// <summary>
		/// Sends selected remote item data to the Windows Clipboard
		/// </summary>
		private void OnCopyRemoteItems()
		{
			Clipboard.SetDataObject(GetRemoteItemsDataObject());
			OnRefreshUIClipboardState();
		}//OnCopyRemoteItems()

		/// <summary>
		/// Pastes the given files into the local folder, either from the local file system
		/// or from the remote unit.
		/// </summary>
		/// <param name="doFiles">the data object that contains the files being pasted</param>
		private void OnPasteItemsLocal(System.Windows.Forms.IDataObject doFiles)
		{
			// Accepts either clipboard shape. Local paths are copied within the PC, and remote
			// descriptors are downloaded from the unit through mRLBLL.
			WcFileDataObject lAvFileData = WcFileDataObject.CreateFromClipboard(doFiles);
			if (lAvFileData != null)
			{
				switch (WcFileDataObject.TestClipboardFormat(lAvFileData))
				{
					case WcFileDataObject.FILE_FORMAT_TYPE.Physical:
						string[] lFilePaths;
						if (lAvFileData.GetFilePaths(out lFilePaths))
						{
							this.filesLocalPaste(lFilePaths);
						}
						break;

					case WcFileDataObject.FILE_FORMAT_TYPE.Remote:
						IFileDescriptor[] lFiles;
						if (lAvFileData.GetFileDescriptions(this.mRLBLL, out lFiles))
						{
							this.filesLocalPaste(lFiles);
						}
						break;
				} //switch (WcFileDataObject.TestClipboardFormat(lAvFileData))
			}//if (lAvFileData != null)
		}

		private void OnPasteItemsRemote()
		{
			string[] lFilePaths;
			// Unlike OnPasteItemsLocal, the result of CreateFromClipboard is used here without a
			// null test.
			WcFileDataObject lAvFileData = WcFileDataObject.CreateFromClipboard();
			// The same upload rules as the Upload button apply before anything is sent.
			if (lAvFileData.GetFilePaths(out lFilePaths))
			{
                string lErrorMessage;
                if (this.IsFileListValidForUpload(lFilePaths, out lErrorMessage))
				    this.filesRemotePaste(lFilePaths);
                else
				    System.Windows.Forms.MessageBox.Show(lErrorMessage, "Unable to paste files", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
		    // The drag flag is cleared whether or not the paste went ahead.
		    this.mDragDropInProgress = false;
		}

		/// <summary>
		/// Tests what file view is currently selected and ensures selection can be viewable
		/// </summary>
		/// <returns>False if selection is not all viewable files</returns>
		private bool IsSelectionViewable() 
		{
			bool lIsSelectionViewable = false;
			// A local selection is viewable only if every item is a file with a known trace type.
			// One folder or one unknown file makes the whole selection fail.
			if (mActiveFileView == ACTIVEFILEVIEWTYPE.LocalView)
			{
				if (this.filesLocal.SelectedItems.Count > 0) 
				{
					//until we get confirmation to never allow multifile view of viewable files
					// assume all are viewable
					lIsSelectionViewable = true;
					foreach (ListViewItem lItem in this.filesLocal.SelectedItems) 
					{
						if ((((FileSystemInfo)lItem.Tag).Attributes & FileAttributes.Directory) != 0) 
						{
							lIsSelectionViewable = false;
							break;
						}
						if (GetTraceType(((FileSystemInfo)lItem.Tag).Name) == null) 
						{
							lIsSelectionViewable = false;
							break;
						}
					}//for each local file
				} 
				else 
					lIsSelectionViewable = false;

			} 
			else if (mActiveFileView == ACTIVEFILEVIEWTYPE.RemoteView) 
			{
				// Any selected files are OK (viewable or not
				lIsSelectionViewable = IsSelectionFilesOnly();
			}
			return lIsSelectionViewable;
		}

		/// <summary>
		/// Tests what file view is currently selected and ensures selection can be edited
		/// </summary>
		/// <returns>False if selection editable file or not local IS.scp</returns>
		private bool IsLocalSelectionEditable() 
		{
			// Only a single local ".scp" file counts as editable. The extension test is
			// case-sensitive, so ".SCP" is not accepted.
			bool lIsSelectionEditable = false;
			if (mActiveFileView == ACTIVEFILEVIEWTYPE.LocalView)
			{
				if (this.filesLocal.SelectedItems.Count == 1) 
				{
					if (((FileSystemInfo)this.filesLocal.SelectedItems[0].Tag).Extension == ".scp") 
					{
						lIsSelectionEditable = true;
					}
				}
			} 
			return lIsSelectionEditable;
		}

		/// <summary>
		/// Tests what file view is currently active and ensures that the file(s) can be uploaded
		/// </summary>
		/// <returns>False if no files are selected</returns>
		private bool IsSelectionValidForUpload()
		{
			// Only the local selection is checked, whatever view is active.
			return IsFileListValidForUpload(this.GetSelectedLocalItems());
		}

		/// <summary>
		/// Tests that the file(s) can be uploaded to the current target type
		/// </summary>
		/// <returns>False if no files are given or they do not suit the current target type</returns>
		private bool IsFileListValidForUpload(string[] FilePaths, out string ErrorMessage)
		{
            // Every false return sets ErrorMessage, so callers can always show it.
            ErrorMessage = "";
			if (FilePaths == null || FilePaths.Length == 0)
            {
                ErrorMessage = this.mResMgr.GetString("ErrEmptySelection");
    			return false;
            }
			bool lIsSelectionValid = true;
			ITargetType lType = GetCurrentType();
			if (lType == null)
			{
				ErrorMessage = "There is no current target type! Please contact tech support";
				return false;
			}
			// A target type that is not a folder accepts exactly one file per upload.
			if (!lType.IsFolder && FilePaths.Length != 1)
            {
                ErrorMessage = this.mResMgr.GetString("ErrMultipleUploadOnFile");
				return false;
            }
			// An empty FileSet means any file name is allowed. Otherwise FileSet is a regular
			// expression matched against each full path, and the first file that fails stops the
			// check.
			if (lType.FileSet.Length > 0)
			{
				// Matching is unanchored, so the pattern passes if it is found anywhere in the
				// path.
				Regex lAllowed = new Regex(lType.FileSet);
				foreach (string lFileName in FilePaths)
				{
					if (!lAllowed.IsMatch(lFileName))
					{
                        ErrorMessage = String.Format(this.mResMgr.GetString("ErrFileNotMatchFileSet"), lFileName);
						lIsSelectionValid = false;
						break;
					}
				}
			}
			return lIsSelectionValid;
		}

		private bool IsFileListValidForUpload(string[] FilePaths)
		{
            string lErrorMessage;
            return this.IsFileListValidForUpload(FilePaths, out lErrorMessage);
        }

		/// <summary>
		/// needed because if we use multiple selected items then drag and drop or send to remote panes
		/// is available. Do we want to have menu options like view/edit/export but only act if at least one valid?
		/// </summary>
		/// <returns>true if any items in list are viewable</returns>
		private bool IsLocalSelectionPartiallyViewable() 
		{
			// True as soon as any one selected local item is a non-folder with a known trace type;
			// the rest are not checked.
			bool lIsSelectionViewable = false;
			if (mActiveFileView == ACTIVEFILEVIEWTYPE.LocalView) 
			{
				if (this.filesLocal.SelectedItems.Count > 0 )
				{
					foreach (ListViewItem lItem in this.filesLocal.SelectedItems) 
					{
						if (
							((((FileSystemInfo)lItem.Tag).Attributes & FileAttributes.Directory) == 0) &&
							GetTraceType(((FileSystemInfo)lItem.Tag).Name) != null
							) 
						{
							lIsSelectionViewable = true;
							break;
						}
					}//for each local file
				} 
			}
			return lIsSelectionViewable;
		}

		/// <summary>
		/// Tests whether the selection in the active view holds files only (no folders)
		/// </summary>
		/// <returns>true if all selected items are files</returns>
		private bool IsSelectionFilesOnly() 
		{
			bool lFilesOnly = false;
			if (mActiveFileView == ACTIVEFILEVIEWTYPE.LocalView) 
			{
				if (this.filesLocal.SelectedItems.Count > 0 )
				{
					lFilesOnly = true;
					foreach (ListViewItem lItem in this.filesLocal.SelectedItems) 
					{
						if (
							((((FileSystemInfo)lItem.Tag).Attributes & FileAttributes.Directory) != 0))
						{
							lFilesOnly = false;
							break;
						}
					}//for each local file
				} 
				else 
					lFilesOnly = false;
			} 
			else if (mActiveFileView == ACTIVEFILEVIEWTYPE.RemoteView)
			{
				if (this.filesRemote.SelectedItems.Count > 0 )
				{
					lFilesOnly = true;
					foreach (ListViewItem lItem in this.filesRemote.SelectedItems) 
					{
						// Remote items may carry either a file description or a target type in
						// their Tag. Tags of any other type count as files.
						Type lObjectType = lItem.Tag.GetType();
						if (typeof(IFileDescription).IsAssignableFrom(lObjectType))
						{
							if (((IFileDescription)lItem.Tag).IsFolder)
							{
								lFilesOnly = false;
								break;
							}
						}
						else if (typeof(IFileTargetType).IsAssignableFrom(lObjectType))
						{
							if (((IFileTargetType)lItem.Tag).IsFolder)
							{
								lFilesOnly = false;
								break;
							}
						}
					}//for each remote file
				} 
				else 
					lFilesOnly = false;
			} 
			return lFilesOnly;
		}

		/// <summary>
		/// This goes at once (no selection test as button will be enabled only with selected items
		/// </summary>
		private void OnDownload() 
		{
			// Selected folders are not in the descriptor array, so only the files are received.
			if(this.filesRemote.SelectedItems.Count > 0)
			{
				IFileDescriptor[] lFiles = this.GetSelectedRemoteItems();
				this.filesLocalPaste(lFiles);
			}
		}//OnDownload()

		/// <summary>
		/// This goes at once (no selection test as button will be enabled only with selected items
		/// </summary>
		private void OnDownloadAll() 
		{
			//first select all
			OnSelectAllItems(this.filesRemote.Items);
			//then get them in datFormat
			IDataObject lDataFiles = GetRemoteItemsDataObject();
			//then download
			OnPasteItemsLocal(lDataFiles);
		}//OnDownload

		/// <summary>
		/// Upload files, wait for process to complete and refresh view
		/// </summary>
		private void OnUpload() 
		{
			if(this.filesLocal.SelectedItems.Count > 0)
			{
				string[] lFiles = this.GetSelectedLocalItems();
                string lErrorMessage;
                if (this.IsFileListValidForUpload(lFiles, out lErrorMessage))
					this.filesRemotePaste(lFiles);
                else
					System.Windows.Forms.MessageBox.Show(lErrorMessage, "Unable to upload files", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
		}//OnUpload

		/// <summary>
		/// Delete the selected items in the active view: local or remote
		/// </summary>
		private void OnDeleteInView()
		{
			switch (mActiveFileView)
			{
				case ACTIVEFILEVIEWTYPE.LocalView:
					OnDeleteLocalItems();
					break;
				
				case ACTIVEFILEVIEWTYPE.RemoteView:
					OnDeleteRemoteItems();
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// get Path to PoP excel function
		/// </summary>
		/// <returns>full path and file name of application</returns>
		private string GetPoPMacroPath()
		{
			// The macro workbook is looked for in a fixed subfolder one level above the
			// application folder.
			string lAppPath = ObroTo.BrinoTro.RemoveLastPathLeg(ObroTo.BrinoTro.GetApplicationPath());
			return lAppPath + @"Excel Pop Macros\VeEXPoPMacros.xls";
		}//end GetPoPMacroPath()

		/// <summary>
		/// Export the selected items in the active view to CSV files
		/// </summary>
		private void OnExportViewSelection()
		{
			//test PoP macro installed
			string lPoPPath = GetPoPMacroPath();
			// Export stops before the dialog is shown if the macro workbook is missing, because it
			// is needed for the final report step.
			if (!File.Exists(lPoPPath))
			{
				MessageBox.Show(mResMgr.GetString("ErrPoPMacroNotInstalled"),
					"Unable to export", System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Error);
				return;
			}

			//get path and file names
			WcPoPExportPathsForm lExportPaths = new WcPoPExportPathsForm(mResMgr);
			lExportPaths.ExportFolder = pgmOptions.LastLocalPOPPath;
			lExportPaths.ChannelPlanFile = pgmOptions.LastPOPChannelPlanFile;
			lExportPaths.ChannelPlan = pgmOptions.LastPOPChannelPlan;
			DialogResult lResult = lExportPaths.ShowDialog();
			//if the user wants to export...
			if (lResult == DialogResult.OK)
			{
				//get the paths
				string lFolder = lExportPaths.ExportFolder;
				string lChannelPlanPath = lExportPaths.ChannelPlanFile;
				string lChannel = lExportPaths.ChannelPlan;

				//create the folder (if it doesn't already exist)
				try
				{
					// The folder is created before the settings are saved, so a path that could
					// not be created is never remembered.
					if (!Directory.Exists(lFolder))
					{
						Directory.CreateDirectory(lFolder);
					}
				} 
				catch(Exception)
				{
					MessageBox.Show(String.Format(mResMgr.GetString("ErrUnableToCreateDirectory"), lFolder),
						"Export Failure", MessageBoxButtons.OK,	MessageBoxIcon.Error);
					return;
				}

				//update the settings
				pgmOptions.LastLocalPOPPath = lFolder;
				pgmOptions.LastPOPChannelPlanFile = lChannelPlanPath;
				pgmOptions.LastPOPChannelPlan = lChannel;

				//export the ChannelPlan file (if necessary)
				//if it doesn't export, echo msg
				string lChannelPlanCSVPath = lFolder + @"\channelplan.csv"; 
                AvChannelPlan.At2000Translator lTranslator = null;
				// Trace export runs only if the channel plan CSV was written. That call also
				// supplies the translator used to map frequencies to channels.
				if (ExportChannelFileToCSV(lChannelPlanPath, lChannel, lChannelPlanCSVPath, out lTranslator))
				{
					//export the view selection 
					foreach (ListViewItem lItem in this.filesLocal.SelectedItems)
					{
						//we can only reserialize if it's a viewable file, so remember this instead of testing again
						try
						{
							string lModeName = BrariLin.AT2000Trace.GetModeNameFromXMLFileName(((FileSystemInfo)lItem.Tag).FullName);
							byte lModeNumber = BrariLin.AT2000Trace.GetModeNumberFromModeName(lModeName);
							bool	lViewable = false;
							bool	lMultiple = false;
							// Only modes 7 to 11 are exported. Mode 7 stores several channel
							// records per trace, and the other modes store one channel.
							switch (lModeNumber) 
							{
								case 7:	//sTOCS
									lMultiple = true;
									lViewable = true;
									break;

								case 8:
								case 9:
								case 10:
								case 11:
									lViewable = true;
									break;

								default:
									lViewable = false;
									break;
							}//switch

							if (lViewable && (((FileSystemInfo)lItem.Tag).Attributes & FileAttributes.Directory) == 0)
							{
								string lTraceFile = ((FileSystemInfo)lItem.Tag).FullName;
								// The temporary binary file takes the trace's base name in the
								// temp folder, so two traces with the same base name share one
								// temporary file.
								string lTempFile = System.IO.Path.GetTempPath() + System.IO.Path.GetFileNameWithoutExtension(((FileSystemInfo)lItem.Tag).Name) + "~temp.bin";
								BrariLin.AT2000Trace lTrace = new BrariLin.AT2000Trace(lTraceFile);
								// Traces that fail the site-id check for PoP are skipped with no
								// message.
								if (lTrace.ValidateSiteIdForPoP(true))
								{
									if (lMultiple)
									{
										MelneVel.SMnSettings lSMnSettings = (MelneVel.SMnSettings)lTrace.settings;
										// Each active record gets its channel name from the plan.
										// A record with no match is turned off so it is left out
										// of the CSV, and the trace file is saved to disk with
										// those changes.
										for (byte lIndex = 0; lIndex < lSMnSettings.NumberOfChannels; lIndex++)
										{
											MelneVel.SMnSettings.SMnXRecordsElement lXRecord = lSMnSettings[lIndex];
											if (lXRecord.active)
											{
	                                            lXRecord.ChannelName = lTranslator.GetChannelFromFrequency(lChannel, lXRecord.frequency);
												if (lXRecord.ChannelName == "Unknown")
												{//we didn't find a channel plan match, so that means we can't export
													lXRecord.active = false;
												}
											}
										}
										lTrace.SaveToDisk();
									}
									else
									{
										//is the channel name already set? If so, don't bother overwriting
										if (lTrace.Channel == "Unknown")
										{
	                                        lTrace.Channel = lTranslator.GetChannelFromFrequency(lChannel, lTrace.settings.CenterFrequency);
											if (lTrace.Channel == "Unknown")
											{//we didn't find a channel plan match, so that means we can't export
												lViewable = false;
											}
											else 
											{
												lTrace.SaveToDisk();
											}
										}
									}
									string lCSVFile = lFolder + @"\" + System.IO.Path.GetFileNameWithoutExtension(((FileSystemInfo)lItem.Tag).Name) + ".csv";
									// A single-channel trace with no channel match gives no CSV.
									if (lViewable)
									{
										lTrace.ExportToBinFile(lTempFile);
										//invoke the Export to PoP
										AvExportAT2000TraceToCSV(lTempFile, lCSVFile);
									}
								}
							}
						}
						catch (Exception e)
						{
							// An error on one file is shown and the loop moves on to the next
							// file.
							MessageBox.Show(e.Message);
						}
					}//if foreach
					//and finally, if the PoP macro file exists, create the SrtPoP file
					WinCom2Auto.SrtPoPReport lSrtPoP = new WinCom2Auto.SrtPoPReport();
					// The macro file is checked again because it may have been removed while the
					// dialog was open.
					if (File.Exists(lPoPPath))
					{
						lSrtPoP.ExportToSrtPoP(lPoPPath, lFolder, lChannelPlanCSVPath);
					}
				}//else if it didn't export the channelplan
				else
				{
					System.Windows.Forms.MessageBox.Show(mResMgr.GetString("UnableToExportChannelPlanFile"));
				}
			}//if cancel pressed, do nothing
		}//OnExportViewSelection()


		private void OnFileProperties() 
		{
			if (this.filesLocal.SelectedItems.Count > 0)
			{
				// Only the first selected item is shown, and only if it is a file.
				ListViewItem lItem = this.filesLocal.SelectedItems[0];
				if ((((FileSystemInfo)lItem.Tag).Attributes & FileAttributes.Directory) == 0) 
				{
					//only works for a single file
					try 
					{
						string lFilename = ((FileSystemInfo)lItem.Tag).FullName;
						BrariLin.AT2000Trace lTrace = new BrariLin.AT2000Trace(lFilename);
	
						WcPropertiesForm lDlg = new WcPropertiesForm();
						lDlg.FileName = lTrace.FileName;
						lDlg.Comment = lTrace.Comment;
						lDlg.SiteId = lTrace.Identifier;
						lDlg.Date = lTrace.Time.ToString();
						lDlg.Mode = lTrace.ModeName;
						if (lDlg.ShowDialog() == DialogResult.OK) 
						{
							lTrace.Comment = lDlg.Comment;
							lTrace.Identifier = lDlg.SiteId;
							// The edited comment and site id are written straight back to the
							// trace file.
							lTrace.SaveToDisk();
						}
					}
					catch (Exception e)
					{
						MessageBox.Show(e.Message);
					}
				}//not a directory
			}//if something is selected
		}

		/// <summary>
		/// View the selected trace files, in the built-in viewer or in the external viewer
		/// </summary>
		private void ViewFile()
		{
			try
			{
				// The external viewer is expected beside the application executable.
				string lViewerPath = Path.GetDirectoryName(Application.ExecutablePath) +
					Path.DirectorySeparatorChar + "traceview.exe";
				foreach (ListViewItem lItem in filesLocal.SelectedItems) 
				{
					if ((((FileSystemInfo)lItem.Tag).Attributes & FileAttributes.Directory) == 0) 
					{
						string lTraceFile = ((FileSystemInfo)lItem.Tag).FullName;
						string lTempFile = Path.GetTempPath() + Path.GetFileNameWithoutExtension(((FileSystemInfo)lItem.Tag).Name) + "~temp.bin";
						bool lReady = true;
						BrariLin.AT2000Trace lTrace = null;
						try
						{
							lTrace = new BrariLin.AT2000Trace(lTraceFile);
						}
						catch (Exception e)
						{
							lReady = false;
							AvPgmException.Show(this, e.Message);
						}
						if (!lReady)
							continue;
						// Traces that can be exported to CSV open in the built-in viewer. All
						// others are written to a temporary binary file and handed to the external
						// viewer.
						if (lTrace.CanExportToCSVFile()) 
						{
							TraceViewerForm lViewer = new TraceViewerForm(lTrace);
							lViewer.AboutHandler = new WinCom2.TraceViewerForm.ShowAboutHandler(this.ShowAbout);
							lViewer.Closed += this.mTraceViewerClosedEventHandler;
							lViewer.Show();
						}
						else
						{
							try 
							{
								lTrace.ExportToBinFile(lTempFile);
							}
							catch (Exception e)
							{
								lReady = false;
								AvPgmException.Show(this, e.Message);
							}
							if (lReady) 
							{
								ProcessStartInfo lStartInfo = new ProcessStartInfo();
								lStartInfo.FileName = lViewerPath;
								// The second argument tells the external viewer how to read the
								// file: 201 for QAM traces and 1 for the others.
								if (BrariLin.AT2000Trace.GetModeNameFromXMLFileName(((FileSystemInfo)lItem.Tag).Name).ToUpper() == "QAM") 
								{
									lStartInfo.Arguments = "\"" + lTempFile + "\" 201";
								}
								else 
								{
									lStartInfo.Arguments = "\"" + lTempFile + "\" 1"; // dont know why but winview takes '1' as bintracefile, not '0'
								}
								lStartInfo.UseShellExecute = false;
								try
								{
									Process lChild = Process.Start(lStartInfo);
									// The child process is not waited on; its handle is released
									// at once.
									lChild.Close();
								}
								catch (Exception e)
								{
									AvPgmException.Show(this, String.Format(mResMgr.GetString("ExtViewerError"), e.Message));
								}
							}
						}
					}//if not directory
				}//for each file
			} 
			catch (Exception)
			{
			}

		}//ViewFile()

		private void EditFile()
		{
			if (IsLocalSelectionEditable())
			{
				FileSystemInfo lInfo = (FileSystemInfo)filesLocal.SelectedItems[0].Tag;
				switch (lInfo.Extension)
				{
					case ".scp":
						AvChannelPlan.At2000Translator lTranslator = new AvChannelPlan.At2000Translator();
						// The edit runs with no owner window handle.
						lTranslator.Edit(IntPtr.Zero, lInfo.FullName, null, true, true);
						break;

					default:
						break;
				}
			}
		}

		/// <summary>
		/// Select all items in active view: local or remote
		/// </summary>
		private void OnSelectAllInView()
		{
			switch (mActiveFileView)
			{
				case ACTIVEFILEVIEWTYPE.LocalView:
					OnSelectAllItems(this.filesLocal.Items);
					break;
				
				case ACTIVEFILEVIEWTYPE.RemoteView:
					OnSelectAllItems(this.filesRemote.Items);
					break;

				default:
					break;
			}
		}

		private void OnSelectAllItems(ListView.ListViewItemCollection items)
		{
			if (items != null)
			{
				foreach (ListViewItem lItem in items)
					lItem.Selected = true;
			}
		}

		#region internal routines
		/// <summary>
		///	Restore operating parameters at startup
		/// </summary>
		private void OnRestoreWindowCoordinates() 
		{
			System.Drawing.Rectangle lWindowRect;
			panelLocal.Width = (int)pgmOptions.LastSplit;

			lWindowRect = new System.Drawing.Rectangle();
			lWindowRect.X = (int)pgmOptions.LastWinX;
			lWindowRect.Y = (int)pgmOptions.LastWinY;
			lWindowRect.Width = (int)pgmOptions.LastWinW;
			lWindowRect.Height = (int)pgmOptions.LastWinH;
			Rectangle lScreenRect = new Rectangle(0, 0,
				SystemInformation.PrimaryMonitorSize.Width,
				SystemInformation.PrimaryMonitorSize.Height);
			// The saved rectangle is applied only if it overlaps the primary screen shrunk by 100
			// pixels on each side. On a 1920x1080 screen that area is (100,100)-(1820,980), which
			// keeps a window on a disconnected monitor from being restored off screen.
			lScreenRect.Inflate(-100, -100);
			if (lScreenRect.IntersectsWith(lWindowRect))
			{
				this.Bounds = lWindowRect;
			}
			// A minimized state is never restored, so the app cannot start minimized.
			if (this.pgmOptions.LastWindowState != FormWindowState.Minimized)
			{
				this.WindowState = this.pgmOptions.LastWindowState;
			}

			miLastFormWidth = this.Width;
			OnRestoreColumnSizes();
			OnResizeStatusBar();

			this.mCoordinatesReloaded = true;
		}

		/// <summary>
		/// Retore the manual size of the each column in the lists
		/// </summary>
		private void OnRestoreColumnSizes() 
		{
			// A negative saved width means no width was saved, so the designer width is kept.
			if (pgmOptions.LastLVColName >= 0)
				filesLocal.Columns[filesLocalNameIndex].Width = pgmOptions.LastLVColName;
			if (pgmOptions.LastLVColSize >= 0)
				filesLocal.Columns[filesLocalSizeIndex].Width = pgmOptions.LastLVColSize;
			if (pgmOptions.LastLVColType >= 0)
				filesLocal.Columns[filesLocalTypeIndex].Width = pgmOptions.LastLVColType;
			if (pgmOptions.LastLVColModDt >= 0)
				filesLocal.Columns[filesLocalDateIndex].Width = pgmOptions.LastLVColModDt;

			if (pgmOptions.LastRVColName >= 0)
				filesRemote.Columns[filesRemoteNameIndex].Width = pgmOptions.LastRVColName;
			if (pgmOptions.LastRVColSize >= 0)
				filesRemote.Columns[filesRemoteSizeIndex].Width = pgmOptions.LastRVColSize;
			if (pgmOptions.LastRVColType >= 0)
				filesRemote.Columns[filesRemoteTypeIndex].Width = pgmOptions.LastRVColType;
			if (pgmOptions.LastRVColModDt >= 0)
				filesRemote.Columns[filesRemoteDateIndex].Width = pgmOptions.LastRVColModDt;
		}
		#endregion

		private void OnSelectLocalFolder() 
		{
			FolderBrowserDialog lSelectFolderDlg = new FolderBrowserDialog();
			lSelectFolderDlg.Description = mResMgr.GetString("SelectLocFolder");
			lSelectFolderDlg.SelectedPath = pgmOptions.LastLocalFolderPath;
			lSelectFolderDlg.ShowNewFolderButton = true;
			DialogResult lResult = lSelectFolderDlg.ShowDialog();
			if (lResult == DialogResult.OK)
			{
				pgmOptions.LastLocalFolderPath = lSelectFolderDlg.SelectedPath;
				OnRefreshLocalFolder();
			}
		}//OnSelectLocalFolder()


		private void OnFolderUp() 
		{
			if (mActiveFileView == ACTIVEFILEVIEWTYPE.LocalView) 
			{
				if (this.mLocalFolder.Parent != null)
				{
                    // Moving up only changes the saved path; the refresh then reloads the list
                    // from it.
                    pgmOptions.LastLocalFolderPath = mLocalFolder.Parent.FullName;
					OnRefreshLocalFolder();
				}
			} 
			else if (mActiveFileView == ACTIVEFILEVIEWTYPE.RemoteView)
			{
				if (mRemoteFolder.Parent != null)
				{
					mRemoteFolder = mRemoteFolder.Parent;
					OnRefreshRemoteFolderUI();
				}
			}
		}

		private void OnFolderNew() 
		{
			// Tries the base name, then "name (2)", "name (3)" and so on, until no folder by that
			// name exists. The name is passed to GetDirectories as a search pattern, so wildcard
			// characters in the resource string would change the match.
			string lUnique =mResMgr.GetString("UniqueFolderFormat");
			string lExtend = lUnique + " ({0})";
			bool lDone = false;
			int lCount = 1;
	
			while (!lDone)
			{
				DirectoryInfo[] lDirs = mLocalFolder.GetDirectories(lUnique);
				if (lDirs.Length == 0)
				{
                    DirectoryInfo lDir = mLocalFolder.CreateSubdirectory(lUnique);
					if (lDir != null)
					{
						ListViewItem lItem = AddNewLocalItem(lDir);
						// The new item goes straight into label edit so the user can rename it.
						lItem.BeginEdit();
					}
					lDone = true;
				}
				if (!lDone)
				{
					lUnique = String.Format(lExtend, ++lCount);
				}
			}
		}

		private void OnSelectNextFileType() 
		{
			if (mTargetTypes != null && mTargetTypes.Count > 0) 
			{
				// Steps to the next type and wraps from the last to the first, skipping private
				// types while they are locked. If every type were private and locked, this loop
				// would never end.
				do 
				{
					if (this.mCurrentTypeIndex < (mTargetTypes.Count - 1)) 
						this.mCurrentTypeIndex++;
					else
						this.mCurrentTypeIndex = 0;
				} while (mTargetTypes[this.mCurrentTypeIndex].Private && !mPrivateFeaturesUnlocked);
				RefreshCheckStatusOfFileTypesMenu();
				OnRefreshRemoteRootFolder();
			}
		}

		/// <summary>
		/// Based on the MenuItems text, select the appropriate file type and refresh checked status
		/// </summary>
		/// Note: this routine is used by both the popup context menu but also the file/view top file menu
		private void RefreshCheckStatusOfFileTypesMenu()
		{
			for (int i = 0; i < contextMenuFileTypes.MenuItems.Count; i++) 
			{
				// Menu items are matched to the current type by display text, since the menu omits
				// private types and its indexes do not line up with mTargetTypes.
				contextMenuFileTypes.MenuItems[i].Checked = (contextMenuFileTypes.MenuItems[i].Text == mTargetTypes[this.mCurrentTypeIndex].DisplayName);
			}
		}

		private void OnRefreshRemoteFileTypes() 
		{
			OnRefreshRemoteFileTypes(null);
		}

		private void OnRefreshRemoteFileTypes(object RefreshEventHandler)
		{
			this.contextMenuFileTypes.MenuItems.Clear();
			if (this.mRLBLL.Connected && this.mTargetTypes != null)
			{
                for (int i = 0; i < this.mTargetTypes.Count; i++) 
				{
					ITargetType lType = this.mTargetTypes[i];
					if (!lType.Private || this.mPrivateFeaturesUnlocked)
					{
						MenuItem lMenu = new MenuItem(lType.DisplayName, new System.EventHandler(this.OnFilterFileType));
						lMenu.RadioCheck = true;
						this.contextMenuFileTypes.MenuItems.Add(lMenu);
					}
				}
				// Reloading the types always resets the selection to the first type, even if that
				// type is private.
				this.mCurrentTypeIndex = 0;
				RefreshCheckStatusOfFileTypesMenu();
			}
			// The root is refreshed even when disconnected, so the remote view follows the
			// connection state.
			this.OnRefreshRemoteRootFolder(RefreshEventHandler);
		}

		private void OnFilterFileType(object source, System.EventArgs args)
		{
			if (this.mTargetTypes != null && this.mTargetTypes.Count > 0)
			{
				// If no type matches the menu text, the first type is used.
				this.mCurrentTypeIndex = 0;
				for (int i = 0; i < this.mTargetTypes.Count; i++) 
				{
					if (this.mTargetTypes[i].DisplayName == ((MenuItem)source).Text) 
					{
						this.mCurrentTypeIndex = i;
						break;
					}
				}

				RefreshCheckStatusOfFileTypesMenu();

                OnRefreshRemoteRootFolder();
			}
		}

		#region private definitions
		internal void OnRefreshLocalFolder()
		{
			this.filesLocal.BeginUpdate();
			this.filesLocal.Items.Clear();

			string lPath = pgmOptions.LastLocalFolderPath;

			//Make sure thelocal folder is valid
			if (lPath == null || lPath.Length == 0 || !Directory.Exists(lPath))
			{
                if (this.mPreviousFolder.Length > 0)
                {
                    lPath = pgmOptions.LastLocalFolderPath = this.mPreviousFolder;
                }
                else
                {
				    lPath = pgmOptions.LastLocalFolderPath = Directory.GetCurrentDirectory();
                }
			}

            FileSystemInfo[] lFileSysInfos = null;
            try
            {
				// An error here is shown to the user, and the list is left empty. mLocalFolder may
				// already point at the new path.
				this.mLocalFolder = new DirectoryInfo(lPath);
			    lFileSysInfos = mLocalFolder.GetFileSystemInfos("*.*");
            } 
            catch (Exception lException)
            {
			    MessageBox.Show(lException.Message, "ReVeal WinCOM", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

			// System, hidden and offline entries are never listed.
			const FileAttributes lVisibleFilter = FileAttributes.System | FileAttributes.Hidden | FileAttributes.Offline;
			if (lFileSysInfos  != null)
			{
				foreach (FileSystemInfo lItem in lFileSysInfos) 
				{
					if ((lItem.Attributes & lVisibleFilter) == 0) 
					{
						AddNewLocalItem(lItem);
					}
				}
			}
			filesLocal.EndUpdate();
			OnRefreshLocalFolderList();
			OnRefreshUIState();
		}//OnRefreshLocalFolder()

		/// <summary>
		/// Converts the FileDirectoryAttribute flags into a text we send to the user
		/// </summary>
		/// <param name="FileName">Name of file/folder</param>
		/// <returns>Type in text</returns>
		private string GetFileTypeText(string FileName)
		{
			// Trace types are tried first, then the general table keyed by the extension exactly
			// as written, including the dot and the case. The result is null if neither table
			// knows the name.
			string lType = GetTraceType(FileName);
			if (lType == null && mOtherFileTypes != null)
				lType = (string)mOtherFileTypes[Path.GetExtension(FileName)];
			return lType;
		}
		#endregion
		#endregion
	}//class 

}//namespace
