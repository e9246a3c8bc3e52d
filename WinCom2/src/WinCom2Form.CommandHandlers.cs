/*
 * Handles the main form's asynchronous command callbacks, along with helper actions for menus,
 * status display, export and shutdown. Handler objects derived from CommandEventHandler are passed
 * to mRLBLL calls as callbacks. Each completion moves the handler through its own small sequence
 * and may issue the next call with the handler itself as callback. The constructor of every
 * handler marks the form busy (CommunicationInProgress, wait cursor), and only TerminateHandler
 * clears that state. The form also relays status and progress text to the registered progress
 * handlers, or shows it in its own status bar control when none are registered.
 */
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows.Forms;

using AvCommunicationLogicLayer;
using ObroTo;
using ObroTo.UI;
using ObroTo.Xml;
using ProgressAndStatus = ObroTo.ProgressAndStatus;
using System.Diagnostics;
using System.IO;
using AvCommonDialogs;
using System.Timers;
using System.Data;
using QuareLix;
using System.Resources;
using WinCom2BLL;

namespace WinCom2
{
	public partial class WinCom2Form : System.Windows.Forms.Form, ICLLEvent, ProgressAndStatus.IProgressHandler, ProgressAndStatus.ICompletionHandler, ProgressAndStatus.IProgresProvider
	{
		#region Private classes

		/// <summary>
		/// Base callback for BLL commands. OnError shows the failure and always ends the command.
		/// OnCompleted ends it only when mAutoComplete is set, so multi-step subclasses pass false
		/// and decide themselves when the form stops being busy.
		/// </summary>
		internal class CommandEventHandler
		{
			public WinCom2Form	mRlForm;

			protected ProgressAndStatus.IProgressHandler			miProgressHandler;
			public ProgressAndStatus.IProgresProvider				ProgressProvider;

			/// <summary>
			/// The form is marked busy as soon as the handler is built, before any command is sent.
			/// </summary>
			public CommandEventHandler(WinCom2Form rlForm, bool autoComplete)
			{
				mRlForm				= rlForm;

				mRlForm.CommunicationInProgress	= true;
				mAutoComplete		= autoComplete;
				mRlForm.Cursor			= Cursors.WaitCursor;
			}

			/// <summary>
			/// When true, the first completion ends the handler. ShowInfoEventHandler sets it only
			/// on its last step.
			/// </summary>
			protected bool						mAutoComplete = false;

			/// <summary>
			/// A null exception skips the message box, but the command is still ended. The text is
			/// the "CommError" resource formatted with the exception message.
			/// </summary>
			public virtual void OnError(Exception ex, object UserParam)
			{
				if (ex != null)
				{
					string strMessage = string.Format(mRlForm.mResMgr.GetString("CommError"), ex.Message);
					AvPgmException.Show(mRlForm, strMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				TerminateHandler();
			}
			
			public virtual void OnCompleted(object Result, object UserParam)
			{	
				if (mAutoComplete) 
				{
					TerminateHandler();
				}
			}

			public void TerminateHandler()
			{
				// RemoveProgressHandler ignores null. Otherwise it detaches the aborter and sends
				// the handler a completion.
				mRlForm.RemoveProgressHandler(miProgressHandler);
				mRlForm.CommunicationInProgress	= false;
				mRlForm.Cursor			= Cursors.Default;
			}
		}

		/// <summary>
		/// Runs the logon sequence. The first completion is taken as the logon result and is
		/// followed by a hardware query. An AT2500 device then loads target types and the remote
		/// file list. An AT2000 is stored as a WinCom2000 model, disconnected and reconnected
		/// through ConnectToWinCom10. Any other device is disconnected and reported as unknown.
		/// mLogonInProgress stays set until eCompleted is reached or OnError runs.
		/// </summary>
		private class LogonEventHandler : CommandEventHandler
		{
			private enum LOGON_SEQUENCE_STATE 
			{
				ePendingLogon						= 0,
				ePendingHardwareConfig				= 1,
				ePendingRemoteFTypes				= 2,
				ePendingRefreshFiles				= 3,
				eCompleted							= 4,
				ePendingDisconnectForWinCom2000		= 5,
				ePendingDisconnect					= 6
			}

			/// <summary>
			/// Tells which issued call the next OnCompleted belongs to, so it is always set before
			/// the call is made.
			/// </summary>
			private LOGON_SEQUENCE_STATE			mState;

			public LogonEventHandler(WinCom2Form rlForm)
				: base(rlForm, false)
			{
				mState				= LOGON_SEQUENCE_STATE.ePendingLogon;
				mRlForm.mLogonInProgress = true;
				mRlForm.OnRefreshUIState();
			}

			/// <summary>
			/// The base call does nothing while mAutoComplete is false, so it does not end the
			/// sequence early. Only reaching eCompleted below ends it.
			/// </summary>
			public override void OnCompleted(object Result, object UserParam)
			{
				base.OnCompleted (Result, UserParam);

				switch (mState)
				{
					case LOGON_SEQUENCE_STATE.ePendingLogon:
					{
						try
						{
							// The state moves forward before the call, so its completion is routed
							// to the hardware branch. If the call throws, the catch ends the
							// sequence.
							mState = LOGON_SEQUENCE_STATE.ePendingHardwareConfig;
							mRlForm.mRLBLL.GetHardwareInfo(this);

						}
						catch (Exception ex) 
						{
							AvPgmException.Show(mRlForm, ex.ToString());
							mState = LOGON_SEQUENCE_STATE.eCompleted;
						}
						break;
					}
					case LOGON_SEQUENCE_STATE.ePendingHardwareConfig:
					{
						try
						{
							// The device type is read from the hardware-config result and chooses
							// which of the three paths follows.
							switch(WcHardwareConfigResultManager.GetDeviceType(Result))
							{
								case WcHardwareConfigResultManager.DeviceType.AT2500:
								{
									mState = LOGON_SEQUENCE_STATE.ePendingRemoteFTypes;
									ITargetTypes  pTargetTypes = mRlForm.mRLBLL.GetTargetTypes(this);
									Trace.Assert(pTargetTypes != null);
									break;
								}
								case WcHardwareConfigResultManager.DeviceType.AT2000:
								{
									AvDevice device = null;
				
									// Only acts when the current connection name is found in the
									// stored connections.
									if ((device = mRlForm.mConnections[mRlForm.mstrCurrentConnectionName]) != null)
									{
										device.Model = AvDevice.DeviceModels.WinCom2000;
										device.Modified = true;
										// The changed model is saved before the disconnect is
										// issued, and the reconnect below reads the same stored
										// device.
										mRlForm.mConnections.Save();
										mState = LOGON_SEQUENCE_STATE.ePendingDisconnectForWinCom2000;
										mRlForm.mRLBLL.Disconnect(this);
									}

									break;
								}
								default:
								{
									mState = LOGON_SEQUENCE_STATE.ePendingDisconnect;
									mRlForm.mRLBLL.Disconnect(this);
									break;
								}
							}
						}
						catch (Exception ex) 
						{
							AvPgmException.Show(mRlForm, ex.ToString());
							mState = LOGON_SEQUENCE_STATE.eCompleted;
						}
						break;
					}
					// Reached only after the disconnect from the default branch has completed, so
					// the message appears once the link is down.
					case LOGON_SEQUENCE_STATE.ePendingDisconnect:
					{
						AvPgmException.Show(mRlForm, "Uknown device type");
						mState = LOGON_SEQUENCE_STATE.eCompleted;
						break;
					}
					case LOGON_SEQUENCE_STATE.ePendingDisconnectForWinCom2000:
					{
						AvDevice device = null;
									
						if ((device = mRlForm.mConnections[mRlForm.mstrCurrentConnectionName]) != null)
						{
							// Once the disconnect completes, the same stored device is reconnected
							// through ConnectToWinCom10.
							mRlForm.ConnectToWinCom10(device);	
							mState = LOGON_SEQUENCE_STATE.eCompleted;
						}
					
						break;
					}
					case LOGON_SEQUENCE_STATE.ePendingRemoteFTypes:
					{
						try
						{
							// A result that is not ITargetTypes throws on the cast, and the catch
							// ends the sequence.
							mRlForm.mTargetTypes = (ITargetTypes) Result;
							mState = LOGON_SEQUENCE_STATE.ePendingRefreshFiles;
							// This handler is passed on, and the state ePendingRefreshFiles is set
							// to receive the completion of that refresh.
							mRlForm.OnRefreshRemoteFileTypes(this);
						}
						catch (Exception ex)
						{
							AvPgmException.Show(mRlForm, ex.ToString());
							mState = LOGON_SEQUENCE_STATE.eCompleted;
						}
						break;
					}
					case LOGON_SEQUENCE_STATE.ePendingRefreshFiles:
					{
						try
						{	
							// The folder result is handed to a BindFolderEventHandler, which ends
							// its own command and refreshes the remote folder view and list. The
							// finally block marks the sequence complete even if that throws.
							BindFolderEventHandler cnpEventHandler = new BindFolderEventHandler(mRlForm);
							cnpEventHandler.OnCompleted(Result, cnpEventHandler);
						}
						finally
						{
							mState = LOGON_SEQUENCE_STATE.eCompleted;
						}
						break;
					}
					default:
					{
						Trace.Assert(false);
						break;
					}
				}
				// The one place where a normal or handled-error path releases the form and clears
				// the logon flag.
				if (mState == LOGON_SEQUENCE_STATE.eCompleted)
				{
					TerminateHandler();				
					mRlForm.mLogonInProgress = false;
					mRlForm.OnRefreshUIState();
				}
			}
			
			/// <summary>
			/// After the base class reports and ends the command, a disconnect is issued with a
			/// logoff handler that does not close the app, so remote state is cleared once it
			/// finishes.
			/// </summary>
			public override void OnError(Exception ex, object UserParam)
			{
				base.OnError(ex, UserParam);
				mRlForm.mRLBLL.Disconnect(new LogoffEventHandler(mRlForm, false));
				mRlForm.mLogonInProgress = false;
				mRlForm.OnRefreshUIState();
			}
		}

		/// <summary>
		/// Ends a disconnect. On success or error it drops the target types and remote folder, then
		/// either refreshes the remote views or closes the form when mCloseApp is set.
		/// </summary>
		private class LogoffEventHandler : CommandEventHandler
		{
			private bool				mCloseApp;

			public LogoffEventHandler(WinCom2Form rlForm, bool closeApp)
				: base(rlForm, true)
			{
				mCloseApp = closeApp;
			}

			public override void OnCompleted (object Result, object UserParam)
			{
				base.OnCompleted (Result, UserParam);
				mRlForm.mTargetTypes = null;
				mRlForm.mRemoteFolder = null;
				if (!mCloseApp)
				{
					mRlForm.OnRefreshRemoteFileTypes();
					mRlForm.OnRefreshRemoteFolderUI();
					mRlForm.OnRefreshUIState();
				}
				else
				{
					mRlForm.Close();
				}
			}

			/// <summary>
			/// Unlike OnCompleted, the error path does not call OnRefreshUIState.
			/// </summary>
			public override void OnError(Exception ex, object UserParam)
			{
				base.OnError (ex, UserParam);
				mRlForm.mTargetTypes = null;
				mRlForm.mRemoteFolder = null;

				if (!mCloseApp)
				{
					mRlForm.OnRefreshRemoteFileTypes();
					mRlForm.OnRefreshRemoteFolderUI();
				}
				else
				{
					mRlForm.Close();
				}
			}
		}

		/// <summary>
		/// Single-step handler: it auto-completes, then redraws the remote folder UI and list.
		/// </summary>
		private class BindFolderEventHandler : CommandEventHandler
		{	
			public BindFolderEventHandler(WinCom2Form rlForm)
				: base(rlForm, true)
			{
			}

			public override void OnCompleted (object Result, object UserParam)
			{
				base.OnCompleted (Result, UserParam);

				mRlForm.OnRefreshRemoteFolderUI();
				mRlForm.OnRefreshRemoteFolderList();
			}
		}

		/// <summary>
		/// Gathers hardware info, then firmware version, then shows both in WcServerInfoForm. Each
		/// completion or error advances meStep by one and starts the next step. If a BLL call
		/// reports it did not start, OnCompleted(null, null) is called directly, which skips that
		/// step.
		/// </summary>
		private class ShowInfoEventHandler : CommandEventHandler
		{
			private enum Steps {RetreiveHardwareInfo, RetreiveVersionInfo, DisplayInformation, Completed}
			private Steps meStep;
			private WcServerInfoForm mServerInfoForm;

			private TaldeTro.RenvaVex.GeneralCommandParsers.FirmwareVersionMessageParser mVersionParser = null;
			private TaldeTro.RenvaVex.GeneralCommandParsers.HardwareConfigMessageParser  mHardwareParser = null;

			public ShowInfoEventHandler(WinCom2Form rlForm) : base(rlForm, false)
			{
				meStep = Steps.RetreiveHardwareInfo;
				mServerInfoForm = new WcServerInfoForm();
			}

			public void Begin()
			{
				StartNextStep();
			}

			private void StartNextStep()
			{
				switch (meStep)
				{
					case Steps.RetreiveHardwareInfo:
					{
						if (!mRlForm.mRLBLL.GetHardwareInfo(this)) 
						{
							OnCompleted(null, null);
						}
						break;
					}
					case Steps.RetreiveVersionInfo:
					{
						if (!mRlForm.mRLBLL.GetFirmwareVersion(this)) 
						{
							OnCompleted(null, null);
						}
						break;
					}
					case Steps.DisplayInformation:
					{
						// The dialog needs at least one parser. If both calls failed, a
						// "CantDisplay" message is shown instead.
						if ((mHardwareParser != null) || (mVersionParser != null))
						{
							mServerInfoForm.ShowDialog(mVersionParser, mHardwareParser);
						}
						else
						{
							MessageBox.Show(mRlForm, mRlForm.GetString("CantDisplay"));
						}
						// Advancing from DisplayInformation reaches Completed, which turns on
						// auto-complete so the base call ends the command.
						OnCompleted(null, null);
						break;
					}
					default:
						break;
				}
			}

			public override void OnCompleted (object Result, object UserParam)
			{
				switch (meStep)
				{
					case Steps.RetreiveHardwareInfo:
					{
						// Only a result of the parser type, or a type derived from it, is kept.
						// Other results leave the parser null.
						if ((Result != null) && (typeof(TaldeTro.RenvaVex.GeneralCommandParsers.HardwareConfigMessageParser).IsAssignableFrom(Result.GetType())))
						{
							mHardwareParser = (TaldeTro.RenvaVex.GeneralCommandParsers.HardwareConfigMessageParser) Result;
						}
						break;
					}
					case Steps.RetreiveVersionInfo:
					{
						if ((Result != null) && (typeof(TaldeTro.RenvaVex.GeneralCommandParsers.FirmwareVersionMessageParser).IsAssignableFrom(Result.GetType())))
						{
							mVersionParser = (TaldeTro.RenvaVex.GeneralCommandParsers.FirmwareVersionMessageParser) Result;
						}

						break;
					}
					default:
						break;
				}

				// Relies on the declared order of Steps. Trace: hardware completes, so meStep
				// becomes RetreiveVersionInfo, the base does nothing and the version is requested.
				// Version completes, so the step becomes DisplayInformation and the dialog opens.
				// Completed is then reached and StartNextStep falls to default.
				++meStep;

				if (meStep == Steps.Completed)
				{
					mAutoComplete = true;
				}

				base.OnCompleted (Result, UserParam);
				StartNextStep();
			}

			/// <summary>
			/// A failed step is skipped without a message. The error is reported, and the command
			/// ended, only when the increment reaches Completed.
			/// </summary>
			public override void OnError(Exception ex, object UserParam)
			{
				++meStep;

				if (meStep == Steps.Completed)
				{
					mAutoComplete = true;
					base.OnError (ex, UserParam);
				}
				StartNextStep();
			}
		}

		private partial class UpgradeFirmwareEventHandler	: CommandEventHandler, ProgressAndStatus.IProgressAborter
		{
			/// <summary>
			/// Upgrade step in progress; Begin resets it.
			/// </summary>
			private Upgrade						meCurrentStep;
			/// <summary>
			/// Starts true; the upgrade can be aborted unless this is cleared.
			/// </summary>
			private bool						mbAllowAbortion = true;
			private string						mstrLocalFilePath = "";
			private ITargetType					miUpgradeType = null;
			private TaldeTro.RenvaVex.GeneralCommandParsers.FirmwareVersionMessageParser			mFirmwareVersion = null;

			public UpgradeFirmwareEventHandler(WinCom2Form rlForm, string strLocalFilePath)
				: base(rlForm, false)
			{
				mstrLocalFilePath = strLocalFilePath;
			}

			/// <summary>
			/// Each call to Begin restarts the upgrade from RetreiveFileType.
			/// </summary>
			public void Begin()
			{
				meCurrentStep = Upgrade.RetreiveFileType;
				StartCurrentStep();
			}
		}

		#endregion

		#region Local functions

		/// <summary>
		/// Refreshes only the pane that is active. Any other view type refreshes nothing.
		/// </summary>
		private void OnRefreshActiveView()
		{
			switch (mActiveFileView)
			{
				case ACTIVEFILEVIEWTYPE.LocalView :
				{   
					OnRefreshLocalFolder();
					break;
				}
				case ACTIVEFILEVIEWTYPE.RemoteView :
				{
					OnRefreshRemoteFolder();
					break;
				}

				default:
					break;
			}
		}

		/// <summary>
		/// A toggle: calling it twice restores the previous state.
		/// </summary>
		internal void OnUnlockPrivateFeatures()
		{
			mPrivateFeaturesUnlocked = !mPrivateFeaturesUnlocked;
		}


		internal string GetString(string Id)
		{
			return mResMgr.GetString(Id);
		}

		/// <summary>
		/// Edits the address of the device named by pgmOptions.LastConnection, and only for
		/// Ethernet channels. The address is saved only when the dialog reports a change. If the
		/// link is down, the cached remote types and folder are dropped so the views show no stale
		/// data.
		/// </summary>
		private void menuItemSetupRemTCPIP_Click(object sender, System.EventArgs e)
		{
			if (IsReadyForRemote() == true)
			{
				string						strDeviceName		= null;
				AvDevice					oDevice				= null;
				AvRemoteConfig				oRemoteConfig;

				if ((strDeviceName = pgmOptions.LastConnection) != null)
				{
					if ((oDevice = mConnections[strDeviceName]) != null)
					{
						if (oDevice.Channel.IsEthernet == true)
						{
							oRemoteConfig = new AvRemoteConfig(this);

							oRemoteConfig.ShowDialog(this);

							if (oRemoteConfig.ConnectionChanged == true)
							{
								oDevice.Channel.TCPIP.Address = oRemoteConfig.IpAddress;
								oDevice.Modified	= true;
								mConnections.Save();
							}
								
							if (mRLBLL.Connected == false)
							{
								mTargetTypes = null;
								mRemoteFolder = null;
								OnRefreshRemoteFileTypes();
								OnRefreshRemoteFolderUI();
							}
															
							OnRefreshUIState();
						}
						else
						{
							MessageBox.Show("Cannot configure TCP/IP settings of a serial connection");
						}
					}
					else
					{
						MessageBox.Show("Device not found in memory when configuring remote TCP/IP setting. Please contact technical support");
					}
				}
				else
				{
					MessageBox.Show("Device not found in memory when configuring remote TCP/IP setting. Please contact technical support");
				}
			}
		}

		/// <summary>
		/// A handler already in the list is not added again, but its abort handler is still
		/// replaced.
		/// </summary>
		public void AddProgressHandler(ProgressAndStatus.IProgressHandler iHandler, ProgressAndStatus.IProgressAborter iAborter, object userState)
		{
			if (mProgressHandlerList.Contains(iHandler) == false)
			{
				mProgressHandlerList.Add(iHandler);
			}

			iHandler.SetAbortHandler(iAborter, userState);
		}

		/// <summary>
		/// Removal also detaches the aborter and sends a completion, so the handler must implement
		/// ICompletionHandler or the cast throws.
		/// </summary>
		public void RemoveProgressHandler(ObroTo.ProgressAndStatus.IProgressHandler iHandler)
		{
			if (iHandler != null)
			{
				mProgressHandlerList.Remove(iHandler);
				iHandler.SetAbortHandler(null, null);
				((ObroTo.ProgressAndStatus.ICompletionHandler) iHandler).OnCompleted(null);
			}
		}

		/// <summary>
		/// With handlers registered they show the text and the status bar is cleared. With none,
		/// the status bar shows it.
		/// </summary>
		public void OnStatusChanged(string strStatus)
		{
			foreach (ProgressAndStatus.IProgressHandler ProgressHandler in mProgressHandlerList)
			{
				ProgressHandler.OnStatusChanged(strStatus);
			}

			if (mProgressHandlerList.Count == 0)
			{				
				mStatusProgressCtrl.Text = strStatus;
			}
			else
			{
				mStatusProgressCtrl.Text = "";
			}
		}

		/// <summary>
		/// With no handlers, a progress of 40 of 100 sets the bar to Maximum 100 and Value 40. With
		/// handlers, the bar keeps the maximum but stays at 0. Both values are cast from uint to
		/// int.
		/// </summary>
		public void OnProgressChanged(uint uiProgress, uint uiUpperBound, string strUnit)
		{
			foreach (ProgressAndStatus.IProgressHandler ProgressHandler in mProgressHandlerList)
			{
				ProgressHandler.OnProgressChanged(uiProgress, uiUpperBound, strUnit);
			}

			if (mProgressHandlerList.Count == 0)
			{
				mStatusProgressCtrl.Maximum = (int) uiUpperBound;
				mStatusProgressCtrl.Value = (int) uiProgress;

			}
			else
			{
				mStatusProgressCtrl.Maximum = (int) uiUpperBound;
				mStatusProgressCtrl.Value = 0;
			}
		}

		private void RefreshStatusProgress()
		{
		}

		/// <summary>
		/// Keeps the progress control laid over the status panel each time the panel is
		/// owner-drawn.
		/// </summary>
		private void statusBar_DrawItem(object sender, StatusBarDrawItemEventArgs sbdevent)
		{
			if (sbdevent.Panel == sbPanelStatus)
			{
				mStatusProgressCtrl.Bounds = sbdevent.Bounds;
			}
		}

		/// <summary>
		/// Every registered handler is sent the completion, then the bar is reset. The list itself
		/// is not cleared.
		/// </summary>
		public void OnCompleted(object userState)
		{
			foreach (ProgressAndStatus.IProgressHandler ProgressHandler in mProgressHandlerList)
			{
				((ObroTo.ProgressAndStatus.ICompletionHandler) ProgressHandler).OnCompleted(userState);
			}

			mStatusProgressCtrl.Value = 0;
			mStatusProgressCtrl.Text = "";
		}

		/// <summary>
		/// Always reports that aborting is allowed; the setter ignores its value.
		/// </summary>
		public bool AllowAbortion 
		{
			get 
			{ 
				return true;

			}
			set
			{

			}
		}

		public void SetAbortHandler(ProgressAndStatus.IProgressAborter iHandler, object userState)
		{

		}
		
		/// <summary>
		/// Asks for confirmation before starting a RebootEventHandler.
		/// </summary>
		private void menuItemReboot_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show(this, mResMgr.GetString("RebootWarn"),
				mResMgr.GetString("AppName"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				RebootEventHandler		rebootEventHandler = new RebootEventHandler(this, mRLBLL);
				rebootEventHandler.Start();
			}
		}  

		/// <summary>
		/// Writes the device settings as a binary file, overwriting any existing one. Text fields
		/// are written as raw characters followed by CR and LF, with no length prefix. uint fields
		/// take 4 bytes and ushort fields 2 bytes, little-endian. The write order is the file
		/// layout.
		/// </summary>
		public void SaveWinCom2000Settings(AvDevice device, string FileName)
		{
			FileStream fs = new FileStream(FileName, FileMode.Create);
			BinaryWriter w = new BinaryWriter(fs);

			string name = device.Name;
			w.Write(name.ToCharArray());
			w.Write('\r');
			w.Write('\n');

			uint connType	= (uint)device.Channel.ChannelType;
			w.Write(connType);

			// On a serial channel the port is the channel type plus one; for example, type 2 gives
			// 3. Otherwise the all-ones default is written.
			uint serialPort = 0xFFFFFFFF;
			if(device.Channel.IsSerial)
				serialPort		= connType + 1;
			w.Write(serialPort);

			// Only Ethernet channels replace the default address, and only serial channels replace
			// the default baud rate.
			string tcpipAddress = "203.0.113.200";
			if(device.Channel.IsEthernet)
				tcpipAddress = device.Channel.TCPIP.Address;
			w.Write(tcpipAddress.ToCharArray());
			w.Write('\r');
			w.Write('\n');
	
			uint tcpipPort = 3001;
			if(device.Channel.IsEthernet)
				tcpipPort = device.Channel.TCPIP.Port;
			w.Write(tcpipPort);

			string baudRate = "115200";
			if(device.Channel.IsSerial)
				baudRate = device.Channel.Serial.BaudRate.ToString();
			w.Write(baudRate.ToCharArray());
			w.Write('\r');
			w.Write('\n');

			// Parity, flow control and timeout are written as fixed values, not read from the
			// device.
			uint parity   = 0;
			w.Write(parity);
			string flowControl = "none";
			w.Write(flowControl.ToCharArray());
			w.Write('\r');
			w.Write('\n');

			uint retryCount = device.Channel.RetryCount;
			w.Write(retryCount);
			uint retryInterval = device.Channel.RetryDelay;
			w.Write(retryInterval);
			uint timeout  = 0;
			w.Write(timeout);

			ushort eqDSRid = device.Channel.RemoteID;
			w.Write(eqDSRid);
			ushort dsrID = device.Channel.LocalID;
			w.Write(dsrID);
			w.Flush();
			w.Close();
		}

		/// <summary>
		/// Starts wincom.exe from this executable's folder without the shell. p.Close releases the
		/// Process object, not the started program. Any failure shows a resource message.
		/// </summary>
		public void OnLaunchWinCom2000()
		{
			try
			{
				string strPath = System.IO.Path.GetDirectoryName(
					Application.ExecutablePath) + System.IO.Path.DirectorySeparatorChar + "wincom.exe";
			
				ProcessStartInfo psi = new ProcessStartInfo();
				psi.FileName = strPath;
				psi.UseShellExecute = false;
				Process p = Process.Start(psi);

				p.Close();
			}
			catch (Exception)
			{
				MessageBox.Show(mResMgr.GetString("UnableToLaunchWincom2000"), 
					this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Exports each selected local file whose name yields a mode other than 255 and which is
		/// not a directory. For "run1.xml" and destination D:\out, the output is D:\out\run1.csv.
		/// When a direct export is not possible, the data goes through a temporary "run1~temp.bin"
		/// in the temp folder. A failing file shows its message and the loop moves on.
		/// </summary>
		public void OnExportSelectionToCSV()
		{
			FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
					
			folderBrowserDialog.Description			= mResMgr.GetString("SelectExportFSelectExportFolder");
			folderBrowserDialog.SelectedPath		= pgmOptions.LastLocalCSVPath;
			folderBrowserDialog.ShowNewFolderButton = true;
			DialogResult result						= folderBrowserDialog.ShowDialog();

			if (result == DialogResult.OK)
			{
				string strDestPath = folderBrowserDialog.SelectedPath;
				pgmOptions.LastLocalCSVPath = folderBrowserDialog.SelectedPath;

				foreach(ListViewItem lviItem in filesLocal.SelectedItems)
				{
					try
					{	
						string strParsedFileName = BrariLin.AT2000Trace.GetModeNameFromXMLFileName(((FileSystemInfo)lviItem.Tag).FullName);

						byte bMode = BrariLin.AT2000Trace.GetModeNumberFromModeName(strParsedFileName);

						if (bMode != 255 && ((((FileSystemInfo) lviItem.Tag).Attributes & FileAttributes.Directory) == 0))
						{
							string strXMLFile = ((FileSystemInfo) lviItem.Tag).FullName;
							string strBinFile = Path.GetTempPath() + Path.GetFileNameWithoutExtension(strXMLFile) + "~temp.bin";
							BrariLin.AT2000Trace traceData = new BrariLin.AT2000Trace(strXMLFile);
							string strCSVFile = strDestPath + "\\" + Path.GetFileNameWithoutExtension(strXMLFile) + ".csv";
							if (traceData.CanExportToCSVFile())
							{
								traceData.ExportToCSVFile(strCSVFile);
							}
							else
							{
								// Create a temporary BIN file
								traceData.ExportToBinFile(strBinFile);

								// Generate the CSV from the temp BIN file	
								AvExportAT2000TraceToCSV(strBinFile, strCSVFile);
							}
						}
					}
					catch(Exception e)
					{
						System.Windows.Forms.MessageBox.Show(e.Message);
					}
				}
			}
		}

		/// <summary>
		/// On success, returns true and the translator that was used. Any exception is written to
		/// the trace, the translator is set to null and false is returned.
		/// </summary>
		public bool ExportChannelFileToCSV(string SCPFile, string ChannelPlan, string CSVFile, 
		out AvChannelPlan.At2000Translator translator)
		{
			try
			{
				AvChannelPlan.At2000Translator at2000Translator = new AvChannelPlan.At2000Translator();
								
				at2000Translator.OpenChannelPlanFile(SCPFile);

				at2000Translator.Export(new string[]{ChannelPlan}, CSVFile, AvChannelPlan.ENUM_EXPORT_FORMAT.CPEF_BASIC_CSV);
								
				translator = at2000Translator;

				return true;
			}
		
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLine(e.Message);
				translator = null;
				return false;
			}
		}

		/// <summary>
		/// Clicking the sorted column again flips the direction; a new column starts ascending. The
		/// sorter must be a FileListItemComparer.
		/// </summary>
		private void OnChangeSortColumn(int column)
		{
			if (((FileListItemComparer) ActiveFileView.ListViewItemSorter).SortColumn != column)
			{
				ActiveFileView.Sorting = SortOrder.Ascending;
			}
			else
			{
				if (ActiveFileView.Sorting == SortOrder.Ascending)
				{
					ActiveFileView.Sorting = SortOrder.Descending;
				}
				else
				{
					ActiveFileView.Sorting = SortOrder.Ascending;
				}
			}
			((FileListItemComparer) ActiveFileView.ListViewItemSorter).SortColumn = column;
			ActiveFileView.Sort();
		}
		
		/// <summary>
		/// Returns whether closing may go ahead. On the first call settings are saved. If
		/// connected, the current operation is cancelled, a logoff that closes the app is issued,
		/// and a one-shot 1000 ms timer starts, so false is returned. Later calls return true only
		/// once that timer has fired, because with AutoReset off it disables itself.
		/// </summary>
		private bool CloseForm()
		{
			bool b = true;

			if (mForcedExit == null)
			{
				ApplicationSettings.Save();
				if (mRLBLL.Connected == true)
				{
					mRLBLL.CancelCurrentOperation();
					mRLBLL.Disconnect(new LogoffEventHandler(this, true));
					mForcedExit = new System.Timers.Timer();
					mForcedExit.AutoReset = false;
					mForcedExit.Interval = 1000;
					mForcedExit.Elapsed += new ElapsedEventHandler(forcedExit_Elapsed);
					mForcedExit.Start();
					b = false;
				}
			}
			else
			{
				b = !mForcedExit.Enabled;
			}

			return b;
		}

		/// <summary>
		/// Shown only when connected and not busy, so it never overlaps another command.
		/// </summary>
		private void ShowVersionInformation()
		{
			if (mRLBLL.Connected == true && mRLBLL.Busy == false)
			{
				ShowInfoEventHandler		requestInfoHandler = new ShowInfoEventHandler(this);
				requestInfoHandler.Begin();
			}
		}

		/// <summary>
		/// Null when neither view is active; callers that cast its sorter need a real view.
		/// </summary>
		private ListView ActiveFileView
		{
			get
			{
				switch (mActiveFileView)
				{
					case ACTIVEFILEVIEWTYPE.LocalView :
					{
						return filesLocal;
					}
					case ACTIVEFILEVIEWTYPE.RemoteView :
					{
						return filesRemote;
					}
					default :
					{
						return null;
					}
				}
			}
		}

		private void LaunchChannelPlanEditor()
		{
			string strPath = BrinoTro.GetApplicationPath() + "ChannelPlan.exe";
			
			// The existence check uses BrinoTro.GetApplicationPath, but the process is started from
			// the executable's own folder. The two paths must point to the same place.
			if (File.Exists(strPath))
			{
				try
				{
					string strPath2 = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + System.IO.Path.DirectorySeparatorChar + "ChannelPlan.exe";
					
					ProcessStartInfo psi = new ProcessStartInfo();
					psi.FileName = strPath2;
					psi.UseShellExecute = false;
					Process p = Process.Start(psi);
					p.Close();
				}
				catch (Exception)
				{
					MessageBox.Show(this, "Unable to start application", 
						this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			else
			{
				MessageBox.Show(this, "Application file not found",
					this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Registration here only refreshes the remote file types.
		/// </summary>
		private void RegisterApplication()
		{
			OnRefreshRemoteFileTypes();
		}
		#endregion
	}
}
