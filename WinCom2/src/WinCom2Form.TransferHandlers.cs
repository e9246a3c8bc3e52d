/*
 * Nested command handlers of the main form run remote operations as chains of asynchronous calls,
 * each step started from the completion callback of the step before it. The firmware upgrade
 * handler walks a step enum from checking for an upgrade target through file selection, upload and
 * reboot. The delete handler removes selected list items one by one and then rebinds the remote
 * folder, and the upload handler sends local paths one at a time with an overwrite prompt. The
 * single-transfer and reboot handlers each wrap one request. Handlers that show a progress form
 * register it and implement IProgressAborter, so the dialog can cancel the current operation.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using ObroTo;
using AvCommunicationLogicLayer;
using MelneVel;
using TaldeTro;
using TaldeTro.RenvaVex;
using TaldeTro.RenvaVex.GeneralCommandParsers;

using WinCom2;
using WinCom2BLL;

using ObroTo.UI;
using QuareLix;
using AvCommonDialogs;


namespace WinCom2
{
	/// <summary>
	/// Summary description for WinCom2Form.
	/// </summary>
	public partial class WinCom2Form : Form, ICLLEvent, ObroTo.ProgressAndStatus.IProgressHandler, ObroTo.ProgressAndStatus.ICompletionHandler, ObroTo.ProgressAndStatus.IProgresProvider
	{
		private enum ACTIVEFILEVIEWTYPE
		{
			None,
			LocalView,
			RemoteView
		};
        // The following defines are Based on the value returned by GetDriveType(),
        // which is done intentionally to simplify logic.
        public enum DriveTypes
        {
            Unknown = 0,
            Partition,
            Removable,
            Fixed,
            Remote,
            CDRom,
            RamDisk
        };

		public delegate void ExceptionNotifier(Exception ex);

		private delegate void delegateOnCompleted(object Result, object UserParam);
		
		#region UpgradeFirmwareEventHandler
		private partial class UpgradeFirmwareEventHandler : CommandEventHandler, ObroTo.ProgressAndStatus.IProgressAborter
		{
			/// <summary>
			/// Steps run in declaration order, except that RetreiveFileType jumps straight to
			/// UploadFile when a local path is already set.
			/// </summary>
			private enum Upgrade
			{
				RetreiveFileType, RetreiveDeviceType, SelectFile, UploadFile, RebootFirmware, Completed
			}

       		/// <summary>
       		/// Runs the action of meCurrentStep. Steps that finish at once set the next step and
       		/// call this method again, while steps that issue a request return and continue from
       		/// OnCompleted. The device type, upload and reboot steps do nothing when the business
       		/// layer is missing or disconnected.
       		/// </summary>
       		private void StartCurrentStep()
			{
			    switch (meCurrentStep)
				{
					case Upgrade.RetreiveFileType:
						// The assigned target is kept for UploadFile; if no target exists, a
						// message is shown and the upgrade ends.
						if ((miUpgradeType = mRlForm.mTargetTypes["FIRMWARE_UPGRADE"]) != null)
						{
							if (mstrLocalFilePath.Length > 0)
							{
								meCurrentStep = Upgrade.UploadFile;
							}
							else
							{
								meCurrentStep = Upgrade.RetreiveDeviceType;
							}
						}
						else
						{
							MessageBox.Show(mRlForm, "The connected device does not support upgrade");
							meCurrentStep = Upgrade.Completed;
						}
						StartCurrentStep();
						break;

					case Upgrade.RetreiveDeviceType:
						if (mRlForm != null  &&  mRlForm.mRLBLL != null  &&  mRlForm.mRLBLL.Connected)
						{
							if (mRlForm.mRLBLL.GetFirmwareVersion(this) == false)
							{
								// A rejected request is reported through OnError with no
								// exception.
								OnError(null, null);
							}
						}
						break;
					case Upgrade.SelectFile:
						// if we are not running on the foreground thread, make a foreground invocation
						if (mRlForm.mCreatingThread != System.Threading.Thread.CurrentThread)
						{
							mRlForm.BeginInvoke(new MethodInvoker(this.StartCurrentStep));
							break;
						}
						OpenFileDialog dlg = new OpenFileDialog();

						dlg.Title = "Select upgrade file";

						dlg.CheckFileExists = true;
						dlg.CheckPathExists = true;
						dlg.InitialDirectory = BrinoTro.RemoveLastPathLeg(BrinoTro.GetApplicationPath()) + "Firmware";
						dlg.Multiselect = false;
						dlg.ValidateNames = true;
						// The offered file type depends on the version read in RetreiveDeviceType:
						// MIPS Linux devices take .run files and all others take .tar.gz. With no
						// version known, the .tar.gz filter is used.
						if (mFirmwareVersion != null  &&  mFirmwareVersion.OsType == AT2000OperatingSystemTypes.LinuxMips)
						{
							dlg.DefaultExt = "run";

							// Set filter
							dlg.Filter = "AT2500 MIPS upgrade files (*.run)|*.run";
						}
						else
						{
							dlg.DefaultExt = "tar.gz";

							// Set filter
							dlg.Filter = "AT2500 upgrade files (*.tar.gz)|*.tar.gz";
						}

                        // Cancelling the file dialog ends the upgrade through the Completed step.
                        if (dlg.ShowDialog(mRlForm) == DialogResult.OK)
						{
							mstrLocalFilePath = dlg.FileName;
							meCurrentStep = Upgrade.UploadFile;
						}
						else
						{
							meCurrentStep = Upgrade.Completed;
						}
						StartCurrentStep();
						break;

					case Upgrade.UploadFile:
						if (mstrLocalFilePath.Length > 0  &&  mRlForm != null  &&  mRlForm.mRLBLL != null  &&  mRlForm.mRLBLL.Connected)
						{
							// Replace starts the upload asynchronously, and the progress dialog is
							// shown only after the request was accepted.
							if (((IFileTargetType) miUpgradeType).Replace(mstrLocalFilePath, this) == false)
							{
								OnError(null, null);
							}
							else
							{
								ShowProgressDialog();
							}
						}
						break;

					case Upgrade.RebootFirmware:
						if (mRlForm != null  &&  mRlForm.mRLBLL != null  &&  mRlForm.mRLBLL.Connected)
						{
							// Runs after a successful upload; the reboot's completion is what
							// finishes the sequence.
							if (mRlForm.mRLBLL.Reboot(RebootType.Firmware, this) == false)
							{
								OnError(null, null);
							}
						}
						break;

					case Upgrade.Completed:
						// OnCompleted leaves the Completed step unchanged and finishes the
						// sequence.
						OnCompleted(null, null);
						break;

					default:
						break;
				}
			}

			/// <summary>
			/// AutoCloseOnCompletion is false so the form stays open after the upload and through
			/// the reboot step. OnCompleted and OnError switch auto-close back on.
			/// </summary>
			private void ShowProgressDialog()
			{
				// if we are not running on the foreground thread, make a foreground invocation
				if (mRlForm.mCreatingThread != System.Threading.Thread.CurrentThread)
				{
					mRlForm.BeginInvoke(new MethodInvoker(this.ShowProgressDialog));
				}
				else
				{
					WcProgressForm	myProgressForm = new WcProgressForm(mRlForm);
					myProgressForm.AutoCloseOnCompletion = false;
					miProgressHandler = myProgressForm;
					mRlForm.AddProgressHandler(miProgressHandler, this, null);
					AllowAbortion = true;

					myProgressForm.ShowDialog(mRlForm);
				}
			}
			
			/// <summary>
			/// Advances the step matching the request that finished, then starts the next step, or
			/// at Completed refreshes the remote views and UI state. base.OnCompleted runs last,
			/// after the next request has already been issued. Example: when the upload completes,
			/// the step becomes RebootFirmware and the reboot request is sent before the base
			/// handling.
			/// </summary>
			public override void OnCompleted (Object Result, Object UserParam)
			{
				switch (meCurrentStep)
				{
					case Upgrade.RetreiveDeviceType:
						// A result of another type leaves mFirmwareVersion null, which later
						// selects the .tar.gz filter.
						mFirmwareVersion = Result as FirmwareVersionMessageParser;
						meCurrentStep = Upgrade.SelectFile;
						break;

					case Upgrade.UploadFile:
						meCurrentStep = Upgrade.RebootFirmware;
						break;

					case Upgrade.RebootFirmware:
						meCurrentStep = Upgrade.Completed;
						break;

					default:
						break;
				}

				if (meCurrentStep == Upgrade.Completed)
				{
					mAutoComplete = true;
					if (miProgressHandler != null)
					{
						((WcProgressForm) miProgressHandler).AutoCloseOnCompletion = true;
					}

					mRlForm.OnRefreshRemoteFolderUI();
					mRlForm.OnRefreshRemoteFolderList();
					mRlForm.OnRefreshUIState();
				}
				else
				{
					StartCurrentStep();
				}

				base.OnCompleted(Result, UserParam);
			}

			/// <summary>
			/// Lets the progress form close by itself before the base error handling runs.
			/// </summary>
			public override void OnError(Exception ex, object UserParam)
			{
				if (miProgressHandler != null)
				{
					((WcProgressForm) miProgressHandler).AutoCloseOnCompletion = true;
				}
				mRlForm.OnRefreshUIState();
				base.OnError (ex, UserParam);
			}

			#region IProgressAborter Members

			/// <summary>
			/// Marks the handler for auto-completion, cancels the form's current business-layer
			/// operation and refuses further abort requests.
			/// </summary>
			public void OnProgressCancel(object userState)
			{
				mAutoComplete = true;
				mRlForm.mRLBLL.CancelCurrentOperation();
				AllowAbortion = false;
			}

			public bool AllowAbortion
			{
				get
				{
					return mbAllowAbortion;
				}
				set
				{
					mbAllowAbortion = value;
				}
			}

			#endregion
		}
		#endregion

		#region DeleteFilesEventHandler
		/// <summary>
		/// Deletes the selected remote items one after another. Each delete's completion starts the
		/// next, and after the last one the remote folder is bound again to reload its listing.
		/// </summary>
		private class DeleteFilesEventHandler : CommandEventHandler
		{
			public DeleteFilesEventHandler(WinCom2Form rlForm, ListView.SelectedListViewItemCollection fileList)
				:base(rlForm, false)
			{
				mRlForm = rlForm;
				mFileList = fileList;
				miCurrentFileIndex = 0;
			}

			/// <summary>
			/// Walked by miCurrentFileIndex, which points at the next item to examine.
			/// </summary>
			private System.Windows.Forms.ListView.SelectedListViewItemCollection mFileList;
            private Int32 miCurrentFileIndex;

			public void Start()
			{
				StartNextTask();
			}

			/// <summary>
			/// Issues the delete for the next item whose Tag implements IFile, skipping other items
			/// by recursion, and returns true only when a delete was started. The index moves past
			/// the item before the asynchronous completion arrives, so OnCompleted resumes with the
			/// following one. Example: for tags [folder, file, file], index 0 is skipped, item 1 is
			/// deleted and the index is left at 2.
			/// </summary>
			private bool StartNextTask()
			{

				bool bResult = false;

				if (miCurrentFileIndex < mFileList.Count)
				{
					if (typeof(IFile).IsAssignableFrom(mFileList[miCurrentFileIndex].Tag.GetType()) == true)
					{
						((IFile)mFileList[miCurrentFileIndex].Tag).Delete(this);
						bResult = true;
						++miCurrentFileIndex;
					}
					else
					{
						++miCurrentFileIndex;
						bResult = StartNextTask();
					}
				}

				return bResult;
			}

			/// <summary>
			/// When no further delete starts, the remote folder is rebound with a new
			/// BindFolderEventHandler, the result replaces mRemoteFolder, and then the base
			/// completion runs.
			/// </summary>
			public override void OnCompleted (Object Result, Object UserParam)
			{
				if (StartNextTask() == false)
				{
					if (mRlForm.mRemoteFolder != null)
					{
						mRlForm.mRemoteFolder = (IFolder)mRlForm.mRemoteFolder.FileDescription.Bind(new BindFolderEventHandler(mRlForm));
					}
					base.OnCompleted (Result, UserParam);
				}
			}
		}
		#endregion

		#region TransferFileHandler
		/// <summary>
		/// Summary description for TransferFileHandler.
		/// </summary>
		private class TransferFileHandler : CommandEventHandler
		{
			private enum TRANSFER_SEQUENCE_STATE
			{
				ePendingTransfer,
				eCompleted
			}
			private TRANSFER_SEQUENCE_STATE mState;
			private string mFilePath;

			public TransferFileHandler(WinCom2Form rlForm, string filePath)
                : base(rlForm, true)
			{
				mState = TRANSFER_SEQUENCE_STATE.ePendingTransfer;
				mFilePath = filePath;
			}

			/// <summary>
			/// Handles one transfer. The state moves to eCompleted even if refreshing the remote
			/// folder throws, so the handler is terminated after every call.
			/// </summary>
			public override void OnCompleted(Object Result, Object UserParam)
			{
				base.OnCompleted(Result, UserParam);
				switch (mState)
				{
					case TRANSFER_SEQUENCE_STATE.ePendingTransfer:
					{
						try
						{
							mState = TRANSFER_SEQUENCE_STATE.eCompleted;
							mRlForm.OnRefreshRemoteFolder();
						}
						catch (Exception ex)
						{
							AvPgmException.Show(mRlForm, ex.ToString());
							mState = TRANSFER_SEQUENCE_STATE.eCompleted;
						}
						break;
					}
					default:
					{
						Trace.Assert(false);
						break;
					}
				}
				if (mState == TRANSFER_SEQUENCE_STATE.eCompleted)
				{
					TerminateHandler();
                }
			}
		}
		#endregion
	
		#region UploadEventHandler
		/// <summary>
		/// Summary description for UploadEventHandler.
		/// </summary>
		private class UploadEventHandler : CommandEventHandler, ObroTo.ProgressAndStatus.IProgressAborter
		{
			/// <summary>
			/// OnCompleted accepts completions only in ePendingUpload.
			/// </summary>
			private enum UPLOAD_SEQUENCE_STATE
			{
				ePendingUpload,
				ePendingConfirmation,
				eCompleted
			}
			/// <summary>
			/// There is no delete-first status; an overwrite goes through the same send as a new
			/// file.
			/// </summary>
			private enum NEXT_FILE_STATUS
			{
				ReadyToTransfer,
				Cancel,
				End,
				Unknown
			}

			private UPLOAD_SEQUENCE_STATE mState;
			/// <summary>
			/// Local paths to upload, walked from index -1 by FetchNextPath.
			/// </summary>
			private string[] mFilePaths;
			private string CurrentPath
			{
				get{return mFilePaths[mcurrentPathIndex];}
			}
			private bool FetchNextPath()
			{
				if (mcurrentPathIndex+1 < mFilePaths.Length)
				{
					++mcurrentPathIndex;
					return true;
				}
				
				return false;
			}
			private WcFileExistsForm.OVERWRITE_TYPE overwriteState = WcFileExistsForm.OVERWRITE_TYPE.Unknown;

			private int mcurrentPathIndex = -1;

			private bool mbAllowAbortion = true;
            
            

			public UploadEventHandler(WinCom2Form rlForm, string[] filePaths)
                : base(rlForm, false)
			{
				mState = UPLOAD_SEQUENCE_STATE.ePendingUpload;
				mFilePaths = filePaths;
			}

			public void StartTransfer()
			{
				StartNextOperation();
				if( (ProgressProvider!=null) && (mState!=UPLOAD_SEQUENCE_STATE.eCompleted) )
				{
					// Call target type to place the progress window handler interface to the target file
					WcProgressForm	myProgressForm = new WcProgressForm(mRlForm);
					miProgressHandler = myProgressForm;
					ProgressProvider.AddProgressHandler(miProgressHandler, this, null);
					AllowAbortion = true;
				
					myProgressForm.ShowDialog(mRlForm);

				}
			}

			/// <summary>
			/// Reads the attributes of the current local path; FindNextFileForProcessing skips
			/// directories.
			/// </summary>
			private bool IsCurrentFileTypeDirectory()
			{
				FileInfo info = new FileInfo(CurrentPath);
				return ((info.Attributes & System.IO.FileAttributes.Directory) != 0);
			}

			/// <summary>
			/// With no remote folder open, the current target type stands for a single remote file,
			/// so a clash is always assumed and its file name is shown. With a folder open, names
			/// are compared case-insensitively by lowercasing both sides, and the first match
			/// supplies the name shown. The dialog appears unless OverwriteAll was chosen earlier.
			/// </summary>
			private bool IsCurrentFileExists()
			{
				string fileName = null;
				bool bSameFileExist = false;
				FileInfo info = new FileInfo(CurrentPath);
				if (mRlForm.mRemoteFolder != null)
				{
					for (int index = 0; index < mRlForm.mRemoteFolder.FileCount; index++)
					{
						if (mRlForm.mRemoteFolder[index].Name.ToLower() == info.Name.ToLower())
						{
							fileName = mRlForm.mRemoteFolder[index].Name;
							bSameFileExist = true;
							break;
						}
					}
				}
				else
				{
					IFileTargetType type = (IFileTargetType) mRlForm.GetCurrentType();
					fileName = type.FileName;
					bSameFileExist = true;
				}

				if (overwriteState != WcFileExistsForm.OVERWRITE_TYPE.OverwriteAll)
				{
					if (bSameFileExist && overwriteState != WcFileExistsForm.OVERWRITE_TYPE.OverwriteAll)
					{
						WcFileExistsForm existsDlg = new WcFileExistsForm(fileName);
						existsDlg.ShowDialog(mRlForm);
						overwriteState = existsDlg.OverwriteType;
					}
				}
				return bSameFileExist;
			}

			/// <summary>
			/// Scans the same way as for downloads: Skip and unlisted answers move to the next
			/// path, Overwrite and OverwriteAll give ReadyToTransfer, and Cancel stops the scan.
			/// </summary>
			private NEXT_FILE_STATUS FindNextFileForProcessing()
			{
				NEXT_FILE_STATUS nextFileStatus = NEXT_FILE_STATUS.Unknown;

				while (nextFileStatus == NEXT_FILE_STATUS.Unknown)
				{
					if (FetchNextPath() == false)
					{
						nextFileStatus = NEXT_FILE_STATUS.End;
						break;
					}
					if (IsCurrentFileTypeDirectory() == false)
					{
						if (IsCurrentFileExists() == true)
						{
							bool bBreakLoop = false;
							switch (overwriteState)
							{
								case WcFileExistsForm.OVERWRITE_TYPE.Skip:
									continue;

								case WcFileExistsForm.OVERWRITE_TYPE.Overwrite:
								case WcFileExistsForm.OVERWRITE_TYPE.OverwriteAll:
									nextFileStatus = NEXT_FILE_STATUS.ReadyToTransfer;
									break;

								case WcFileExistsForm.OVERWRITE_TYPE.Cancel:
									nextFileStatus = NEXT_FILE_STATUS.Cancel;
									bBreakLoop = true;
									break;
							}
							if (bBreakLoop == false)
							{
								continue;
							}
							break;
						}
						nextFileStatus = NEXT_FILE_STATUS.ReadyToTransfer;
					}
				}
				return nextFileStatus;
			}

			/// <summary>
			/// Sends the current file into the open remote folder, or replaces the current target
			/// type when no folder is open. The completion comes back through OnCompleted. At the
			/// end or on cancel, the remote view is refreshed and the handler is terminated.
			/// </summary>
			private void StartNextOperation()
			{
				switch (FindNextFileForProcessing())
				{
					case NEXT_FILE_STATUS.ReadyToTransfer:
					{
						if (mRlForm.mRemoteFolder != null)
						{
							// The whole path is lowercased before the name is taken, so
							// C:\Up\Data.TXT is sent as data.txt.
							mRlForm.mRemoteFolder.SendFile(Path.GetFileName(CurrentPath.ToLower()), CurrentPath, this);
						}
						else
						{
							((IFileTargetType)mRlForm.GetCurrentType()).Replace(CurrentPath, this);
						}
						mState = UPLOAD_SEQUENCE_STATE.ePendingUpload;
						break;
					}
					case NEXT_FILE_STATUS.Cancel:
					case NEXT_FILE_STATUS.End:
					{
						mState = UPLOAD_SEQUENCE_STATE.eCompleted;
						mRlForm.OnRefreshRemoteFolder();
						TerminateHandler();
						break;
					}
				}
			}

			/// <summary>
			/// Each finished upload starts the next one; an exception ends the sequence and the
			/// handler.
			/// </summary>
			public override void OnCompleted(Object Result, Object UserParam)
			{
				base.OnCompleted(Result, UserParam);
				switch (mState)
				{
					case UPLOAD_SEQUENCE_STATE.ePendingUpload:
					{
						try
						{
							StartNextOperation();
						}
						catch (Exception ex)
						{
							AvPgmException.Show(mRlForm, ex.ToString());
							mState = UPLOAD_SEQUENCE_STATE.eCompleted;
							mRlForm.OnRefreshRemoteFolder();
							TerminateHandler();
						}
						break;
					}
					default:
					{
						// Completions are expected only while an upload is pending.
						Trace.Assert(false);
						break;
					}
				}
			}

			#region IProgressAborter Members

			public void OnProgressCancel(object state)
			{
				mAutoComplete = true;
				mRlForm.mRLBLL.CancelCurrentOperation();
				AllowAbortion = false;
			}

			public bool AllowAbortion
			{
				get
				{
					return mbAllowAbortion;
				}
				set
				{
					mbAllowAbortion = value;
				}
			}

			#endregion
		}
		#endregion

		#region RebootEventHandler for HIMS
		/// <summary>
		/// Summary description for RebootEventHandler.
		/// </summary>
		private class RebootEventHandler : CommandEventHandler, ObroTo.ProgressAndStatus.IProgressAborter
		{
            private WinCom2BLLClass mRlBLL;
			private bool mbAllowAbortion = true;
            
			/// <summary>
			/// Refreshes the form's UI state as soon as the handler is created, before any request
			/// is sent.
			/// </summary>
			public RebootEventHandler(WinCom2Form rlForm, WinCom2BLLClass rlBLL)
                : base(rlForm, true)
			{
                mRlBLL = rlBLL;

				mRlForm.OnRefreshUIState();
			}

			public void Start()
			{
				// Call target type to place the progress window handler interface to the target file
				WcProgressForm	myProgressForm = new WcProgressForm(mRlForm);
				miProgressHandler = myProgressForm;
				mRlForm.AddProgressHandler(miProgressHandler, this, null);
				AllowAbortion = true;

				// The request is sent once the dialog is added, so a very fast completion keeps
				// the dialog from opening.
				mRlBLL.Reboot(RebootType.Firmware, this);
				
				myProgressForm.ShowDialog(mRlForm);
			}

			/// <summary>
			/// Refreshes the UI state after the base completion handling.
			/// </summary>
			public override void OnCompleted(Object Result, Object UserParam)
			{
				base.OnCompleted(Result, UserParam);
            
				mRlForm.OnRefreshUIState();
			}

			#region IProgressAborter Members

			/// <summary>
			/// This cancel does not set mAutoComplete; it only cancels the reboot request and
			/// refuses further abort requests.
			/// </summary>
			public void OnProgressCancel(object state)
			{
                mRlBLL.CancelCurrentOperation();
				AllowAbortion = false;
			}

			public bool AllowAbortion
			{
				get
				{
					return mbAllowAbortion;
				}
				set
				{
					mbAllowAbortion = value;
				}
			}

			#endregion
		}
		#endregion

    }
}
