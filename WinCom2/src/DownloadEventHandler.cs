/*
 * Downloads a list of remote entries into one local folder, one at a time, and starts each
 * transfer from the completion callback of the one before it. StartTransfer starts the first
 * transfer and, if work remains, shows a modal progress dialog. Each OnCompleted stamps the
 * finished file's times and calls StartNextOperation, which scans the list through
 * FindNextFileForProcessing until an entry is ready, the user cancels, or the list ends. The list
 * index, the last overwrite answer and the local duplicates found for the current entry are shared
 * across these calls, so one instance must drive the whole sequence.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

using AvCommunicationLogicLayer;
using WinCom2BLL;
using ObroTo.UI;

namespace WinCom2

{
    internal class DownloadEventHandler : WinCom2Form.CommandEventHandler, ObroTo.ProgressAndStatus.IProgressAborter
    {
        /// <summary>
        /// OnCompleted accepts completions only in ePendingDownload; eCompleted marks that no
        /// further transfer will be started.
        /// </summary>
        private enum DOWNLOAD_SEQUENCE_STATE
        {
            ePendingDownload,
            ePendingConfirmation,
            eCompleted
        }

        /// <summary>
        /// Result of scanning for the next entry: ReadyForDeleteAndTransfer means a same-named
        /// local item must be removed first, and Unknown only keeps the scan loop running.
        /// </summary>
        private enum NEXT_FILE_STATUS
        {
            ReadyToTransfer,
            ReadyForDeleteAndTransfer,
            Cancel,
            End,
            Unknown
        }

        private DOWNLOAD_SEQUENCE_STATE mState;
        private WinCom2BLLClass mRLBLL;
        private DirectoryInfo mLocalFolder;
        /// <summary>
        /// Remote entries to download, walked in order by mcurrentPathIndex.
        /// </summary>
        private IFileDescriptor[] mFileItems;
        /// <summary>
        /// Local items matching the current entry's name, filled by IsCurrentFileExists;
        /// StartNextOperation deletes the first of them before overwriting.
        /// </summary>
        private System.IO.FileSystemInfo[] mDuplicateFileItems;

        /// <summary>
        /// Valid only after FetchNextFile has returned true at least once, because the index starts
        /// at -1.
        /// </summary>
        private IFileDescriptor CurrentFile
        {
            get { return mFileItems[mcurrentPathIndex]; }
        }

        /// <summary>
        /// Advances the index and reports whether an entry is left. With three items the index goes
        /// from -1 to 0, 1 and 2, and the fourth call returns false without moving it.
        /// </summary>
        private bool FetchNextFile()
        {
            if (mcurrentPathIndex + 1 < mFileItems.Length)
            {
                ++mcurrentPathIndex;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Last answer from the overwrite dialog. It carries over from one entry to the next, and
        /// OverwriteAll stops the dialog from being shown again for the rest of the sequence.
        /// </summary>
        private WcFileExistsForm.OVERWRITE_TYPE overwriteState = WcFileExistsForm.OVERWRITE_TYPE.Unknown;
        private int mcurrentPathIndex = -1;
        private bool mbAllowAbortion = true;

       
        public DownloadEventHandler(WinCom2Form rlForm, WinCom2BLLClass rlBLL, DirectoryInfo localFolder, IFileDescriptor[] fileItems)
            : base(rlForm, false)
        {
            mState = DOWNLOAD_SEQUENCE_STATE.ePendingDownload;
            mFileItems = fileItems;
            mRLBLL = rlBLL;
            mLocalFolder = localFolder;
        }

        /// <summary>
        /// The first transfer starts before any dialog exists. If no entry qualifies,
        /// StartNextOperation has already set eCompleted and terminated the handler, so no dialog
        /// is shown. ShowDialog blocks until the progress form closes.
        /// </summary>
        public void StartTransfer()
        {
            StartNextOperation();
            if ((ProgressProvider != null) && (mState != DOWNLOAD_SEQUENCE_STATE.eCompleted))
            {
                WcProgressForm myProgressForm = new WcProgressForm(mRlForm);

                miProgressHandler = myProgressForm;
                ProgressProvider.AddProgressHandler(miProgressHandler, this, null);
                AllowAbortion = true;

                myProgressForm.ShowDialog(mRlForm);
            }
        }

        /// <summary>
        /// Every remote entry is treated as a file here, so FindNextFileForProcessing never skips
        /// an entry for being a directory.
        /// </summary>
        bool IsCurrentFileTypeDirectory()
        {
            return false;
        }

        /// <summary>
        /// Accepts only a bare name that resolves to a direct child of the local folder. Empty
        /// names, "." and ".." are refused, as are names holding characters invalid in file names,
        /// such as separators. The resolved parent must then equal the folder, compared
        /// case-insensitively with trailing separators removed. For folder C:\Data and name a.txt,
        /// the full path C:\Data\a.txt has parent C:\Data and passes.
        /// </summary>
        private bool IsCurrentFileInLocalFolder()
        {
            string name = CurrentFile.Name;
            if (string.IsNullOrEmpty(name) || name == "." || name == ".." || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return false;
            }

            char[] separators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            string folder = Path.GetFullPath(mLocalFolder.FullName).TrimEnd(separators);
            string fullPath = Path.GetFullPath(mLocalFolder.FullName + Path.DirectorySeparatorChar + name);
            string parent = Path.GetDirectoryName(fullPath);

            return parent != null && string.Equals(parent.TrimEnd(separators), folder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Looks up local items whose names match the current name used as a search pattern. If one
        /// exists and OverwriteAll has not been chosen, a modal dialog asks the user and its answer
        /// goes to overwriteState. The return value only says whether a match was found; the user's
        /// answer does not change it.
        /// </summary>
        bool IsCurrentFileExists()
        {
            bool bSameFileExist = false;
            mDuplicateFileItems = mLocalFolder.GetFileSystemInfos(CurrentFile.Name);
            if (mDuplicateFileItems.Length > 0)
            {
                bSameFileExist = true;
            }
            
            if (overwriteState != WcFileExistsForm.OVERWRITE_TYPE.OverwriteAll)
            {
                if (bSameFileExist && overwriteState != WcFileExistsForm.OVERWRITE_TYPE.OverwriteAll)
                {
                    WcFileExistsForm existsDlg = new WcFileExistsForm(mDuplicateFileItems[0].Name);
                    existsDlg.ShowDialog(mRlForm);
                    overwriteState = existsDlg.OverwriteType;
                }
            }

            return bSameFileExist;
        }

        /// <summary>
        /// Loops until an entry yields a status, moving past entries outside the folder and entries
        /// the user skips. Inside the switch, break leaves only the switch. The continue after it
        /// re-tests the while condition, which ends the loop once a status is set; for Skip or any
        /// unlisted answer the status stays Unknown and the next entry is tried.
        /// </summary>
        NEXT_FILE_STATUS FindNextFileForProcessing()
        {
            NEXT_FILE_STATUS nextFileStatus = NEXT_FILE_STATUS.Unknown;

            while (nextFileStatus == NEXT_FILE_STATUS.Unknown)
            {
                if (FetchNextFile() == false)
                {
                    nextFileStatus = NEXT_FILE_STATUS.End;
                    break;
                }
                if (!IsCurrentFileInLocalFolder())
                {
                    continue;
                }
                if (!IsCurrentFileTypeDirectory())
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
                                nextFileStatus = NEXT_FILE_STATUS.ReadyForDeleteAndTransfer;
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

                        // Only Cancel reaches here, and it leaves the loop at once.
                        break;
                    }
                    
                    // No local match, so the entry can be downloaded as it is.
                    nextFileStatus = NEXT_FILE_STATUS.ReadyToTransfer;
                }

            }
            return nextFileStatus;
        }
        /// <summary>
        /// Starts at most one asynchronous retrieval; its completion arrives in OnCompleted, which
        /// calls this method again. When the scan ends or is cancelled, the local view is refreshed
        /// and the handler is terminated.
        /// </summary>
        private void StartNextOperation()
        {
            switch (FindNextFileForProcessing())
            {
                case NEXT_FILE_STATUS.ReadyToTransfer:
                {
                        // The target is the local folder plus the entry's bare name, built the
                        // same way as the path IsCurrentFileInLocalFolder checked.
                        mRLBLL.RetrieveFile((IFile)CurrentFile, mLocalFolder.FullName + Path.DirectorySeparatorChar + CurrentFile.Name, this);

                        mState = DOWNLOAD_SEQUENCE_STATE.ePendingDownload;
                        break;
                }
                case NEXT_FILE_STATUS.ReadyForDeleteAndTransfer:
                        {
                            try
                            {
                                // The read-only flag is cleared first because deleting a read-only
                                // file fails.
                                mDuplicateFileItems[0].Attributes = mDuplicateFileItems[0].Attributes & ~System.IO.FileAttributes.ReadOnly;
                                mDuplicateFileItems[0].Delete();

                                mRLBLL.RetrieveFile((IFile)CurrentFile, mLocalFolder.FullName + Path.DirectorySeparatorChar + CurrentFile.Name, this);

                                mState = DOWNLOAD_SEQUENCE_STATE.ePendingDownload;
                            }
                            catch (Exception pex)
                            {
                                // If clearing, deleting or starting the retrieval fails, the entry
                                // is dropped after a warning and the scan resumes. The recursion
                                // ends because each call advances the index.
                                MessageBox.Show(pex.Message, @"WinComII", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                StartNextOperation();
                            }
                        }
                        break;
                
                case NEXT_FILE_STATUS.Cancel:
                    case NEXT_FILE_STATUS.End:
               {
                   mState = DOWNLOAD_SEQUENCE_STATE.eCompleted;
                   mRlForm.OnRefreshLocalFolder();
                   TerminateHandler();
                   break;
               }
            }
        }

        /// <summary>
        /// Runs when a retrieval finishes. The remote date is copied to the local file's creation,
        /// write and access times only when it lies strictly between DateTime.MinValue and
        /// DateTime.MaxValue, and then the next entry is started. Any exception shows an error and
        /// ends the whole sequence.
        /// </summary>
        public override void OnCompleted(Object Result, Object UserParam)
        {
            base.OnCompleted(Result, UserParam);
            switch (mState)
            {
                case DOWNLOAD_SEQUENCE_STATE.ePendingDownload:
                    {
                        try
                        {
                            if (CurrentFile != null  &&  CurrentFile.Date > DateTime.MinValue  &&  CurrentFile.Date < DateTime.MaxValue )
                            { 
                                File.SetCreationTime(mLocalFolder.FullName + Path.DirectorySeparatorChar + CurrentFile.Name, CurrentFile.Date);
                                File.SetLastWriteTime(mLocalFolder.FullName + Path.DirectorySeparatorChar + CurrentFile.Name, CurrentFile.Date);
                                File.SetLastAccessTime(mLocalFolder.FullName + Path.DirectorySeparatorChar + CurrentFile.Name, CurrentFile.Date);
                            }

                            StartNextOperation();
                        }
                        catch (Exception ex)
                        {
                            AvPgmException.Show(mRlForm, ex.ToString());
                            mState = DOWNLOAD_SEQUENCE_STATE.eCompleted;
                            mRlForm.OnRefreshLocalFolder();
                            TerminateHandler();
                        }
                        break;
                    }
                default:
                    {
                        // Completions are expected only while a download is pending.
                        Trace.Assert(false);
                        break;
                    }
            }
        }

        /// <summary>
        /// The local view is refreshed after the base error handling, so it shows whatever the
        /// failed operation left in the folder.
        /// </summary>
        public override void OnError(Exception ex, object UserParam)
        {
            base.OnError(ex, UserParam);
            mRlForm.OnRefreshLocalFolder();
        }

        #region IProgressAborter Members

        /// <summary>
        /// Cancel from the progress dialog sets mAutoComplete, cancels the current business-layer
        /// operation and refuses further abort requests.
        /// </summary>
        public void OnProgressCancel(object state)
        {
            mAutoComplete = true;
            mRLBLL.CancelCurrentOperation();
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

}
