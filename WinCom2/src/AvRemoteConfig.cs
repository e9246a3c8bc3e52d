/*
 * Reads a remote device's TCP/IP settings over the parent form's connection, lets the user edit
 * them and sends them back. The settings travel through a temporary XML file:
 * RetrieveTCPIPSettings asks the logic layer to fill it, ICLLEvent.OnCompleted loads it into the
 * controls, and DownloadRemoteConfig writes the controls back into it and sends it. While the
 * dialog is open it replaces the layer's event handler with itself, and Closed puts the previous
 * handler back. A set of flags (waiting, in progress, tried, completed, dirty, closing,
 * disconnecting) drives OnRefreshDialogState, the single place that shows, hides and enables
 * controls. Closing is vetoed until m_bCanClose is set, either at once or after AbortConnection
 * sees the link drop.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using MelneVel.Av2500XMLFiles;
using ObroTo.ProgressAndStatus;
using AvCommunicationLogicLayer;

namespace WinCom2
{
    /// <summary>
    /// Summary description for AvRemoteConfig.
    /// </summary>
    public class AvRemoteConfig : System.Windows.Forms.Form, IProgressHandler,ICompletionHandler,ICLLEvent
    {
        /// <summary>
        /// Used with Invoke to move status text from worker threads onto the UI thread.
        /// </summary>
        public delegate void StatusChangeDelegate(string strStatus);
        /// <summary>
        /// Wraps parameterless UI methods so callbacks from the logic layer can Invoke them on the
        /// UI thread.
        /// </summary>
        public delegate void RefreshDialogState();

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox confDHCP;
        private System.Windows.Forms.TextBox confIP;
        private System.Windows.Forms.TextBox confMask;
        private System.Windows.Forms.TextBox confGateway;
        private System.Windows.Forms.TextBox confHost;
        private System.Windows.Forms.TextBox confDomain;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button confOK;
        private System.Windows.Forms.Button confCancel;
        private System.Windows.Forms.TextBox confStatus;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox confConnectionName;

        /// <summary>
        /// One parser instance is bound to the temporary file and is used both for the received
        /// settings and for the ones sent.
        /// </summary>
        private AT2500RemoteIPConfigXMLParser m_File =null;
        /// <summary>
        /// Built in the constructor and deleted in Closed, with any delete error ignored.
        /// </summary>
        private string m_strFileName = null;
        /// <summary>
        /// Handler that was installed on the logic layer before this dialog took over.
        /// </summary>
        private ICLLEvent       mOldEvent=null;
        /// <summary>
        /// True from the start of a send until its completion or error; OnCompleted uses it to tell
        /// a send result from a retrieve result.
        /// </summary>
        private bool mCommunicationInProgress=false;
        /// <summary>
        /// Set when a send is attempted, which swaps the fields for the status box and turns the OK
        /// button into Retry; a Retry click clears it.
        /// </summary>
        private bool mCommunicationTried = false;
        /// <summary>
        /// True while settings are being retrieved, including the busy retry wait, until
        /// OnCompleted or OnError.
        /// </summary>
        private bool m_bWaitingForSettings = false;
        /// <summary>
        /// Set by any edit, including edits made in code. It enables Apply and is cleared after a
        /// load or when a send starts.
        /// </summary>
        private bool mConfigInfoDirty = false;
        /// <summary>
        /// Set once a send completes, and never cleared, so Retry stays disabled afterwards.
        /// </summary>
        private bool m_bCompleted = false;
        private bool m_bConnectionChanged = false;
        private string  m_strCommittedIp=null;
        /// <summary>
        /// Address shown when the dialog opened (the host IP, or the host name as fallback); a send
        /// that completes with a different IP marks the connection as changed.
        /// </summary>
        private string m_strOriginalIp = null;
        /// <summary>
        /// Once set, it blocks repeated Close clicks, suppresses error boxes and hides the
        /// exception passed on for connection loss.
        /// </summary>
        private bool m_bClosing = false;
        /// <summary>
        /// Set when AbortConnection has asked for a disconnect; later timer ticks only wait for
        /// Connected to become false.
        /// </summary>
        private bool m_bDisconnecting = false;
        /// <summary>
        /// The Closing handler lets the form close only when this is true.
        /// </summary>
        private bool m_bCanClose = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// One-shot timer that calls RetrieveTCPIPSettings again after 500 ms while the layer is
        /// busy; its callback runs on a thread-pool thread.
        /// </summary>
        private System.Threading.Timer mRetrieveTimer=null;
        /// <summary>
        /// Repeating 500 ms timer that drives AbortConnection on the UI thread.
        /// </summary>
        private System.Timers.Timer mtAbortTimer = null;
        private WinCom2Form mRlForm=null;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label lblErrorOffline;

        /// <summary>
        /// Derives all control state from the flags. For example, during a retrieve
        /// m_bWaitingForSettings is true, so the fields are hidden, the status box and progress
        /// label show, and Apply is disabled.
        /// </summary>
        private void OnRefreshDialogState()
        {
            // Counts as connected only when the parent, its logic layer and the layer's Connected
            // flag are all present and true.
            bool bConnected = (mRlForm != null && mRlForm.mRLBLL != null && mRlForm.mRLBLL.Connected);

            label2.Visible = !mCommunicationTried && !m_bWaitingForSettings;
            label3.Visible = !mCommunicationTried && !m_bWaitingForSettings;
            label4.Visible = !mCommunicationTried && !m_bWaitingForSettings;
            label5.Visible = !mCommunicationTried && !m_bWaitingForSettings;
            label6.Visible = !mCommunicationTried && !m_bWaitingForSettings;
            label9.Visible = mCommunicationTried || m_bWaitingForSettings;

            confDHCP.Visible   = !mCommunicationTried && !m_bWaitingForSettings;
            confIP.Visible     = !mCommunicationTried && !m_bWaitingForSettings;
            confMask.Visible   = !mCommunicationTried && !m_bWaitingForSettings;
            confGateway.Visible= !mCommunicationTried && !m_bWaitingForSettings;
            confHost.Visible   = !mCommunicationTried && !m_bWaitingForSettings;
            confDomain.Visible = !mCommunicationTried && !m_bWaitingForSettings;
            confCancel.Enabled = true;
            confStatus.Visible = mCommunicationTried||m_bWaitingForSettings;
            confIP.Enabled = !confDHCP.Checked;
            // The label text comes from the parent's string table: Retry after an attempt, Apply
            // otherwise.
            confOK.Text     = mRlForm.GetString(mCommunicationTried?"RetryButtonLabel":"ApplyButtonLabel");
            if (mCommunicationTried)
            {
                // Retry needs the send to be finished and not yet successful, and a live
                // connection.
                confOK.Enabled = !mCommunicationInProgress && !m_bCompleted && bConnected ;
            }
            else
            {
                // Apply needs unsaved edits, a live connection and no pending retrieve.
                confOK.Enabled = mConfigInfoDirty && bConnected==true && !m_bWaitingForSettings ;
            }
            // The offline warning stays hidden once a send has completed, even if the link later
            // drops.
            lblErrorOffline.Visible=(!bConnected && !m_bCompleted);
        }

        public AvRemoteConfig(WinCom2Form rlForm)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            mRlForm = rlForm;

            // The suffix is Ticks modulo 100000, so it lies between 0 and 99999; for example,
            // ticks ending in 1234567 give remoteip-34567.xml.
            m_strFileName = System.IO.Path.GetTempPath() + @"remoteip-" + (System.DateTime.Now.Ticks % 100000) + ".xml";
            m_File = new AT2500RemoteIPConfigXMLParser(m_strFileName);
            // Each text assignment here and below fires OnDataChanged, so mConfigInfoDirty is
            // already true when construction ends.
            LoadFromXML();
            if (mRlForm != null && mRlForm.mRLBLL != null)
            {
                if(mRlForm.ConnectionName != null)
                {
                    confConnectionName.Text = mRlForm.ConnectionName;
                }
                // Shows the host address of the live connection, or the host name when no address
                // is known.
                if(mRlForm.mRLBLL.HostIpAddress!=null && mRlForm.mRLBLL.HostIpAddress.Length>0)
                {
                    confIP.Text = mRlForm.mRLBLL.HostIpAddress;
                }
                else
                {
                    confIP.Text = mRlForm.mRLBLL.HostName;
                }
                // Captured after the fallback, so it is exactly what the IP box displayed at
                // opening.
                m_strOriginalIp = confIP.Text;
            } 
            OnRefreshDialogState();
        }

        /// <summary>
        /// Also serves as the retry timer's callback, so it may run off the UI thread. While the
        /// layer is busy it posts a status line and re-arms the timer; otherwise it drops the timer
        /// and starts the request, whose result arrives in ICLLEvent.OnCompleted or OnError.
        /// </summary>
        public void RetrieveTCPIPSettings(object UserParam)
        {
            if (mRlForm.mRLBLL.Busy)
            {
                OnStatusChanged("System is currently busy. Waiting...");
                if (mRetrieveTimer == null)
                {
                    m_bWaitingForSettings = true;
                    System.Threading.TimerCallback timerDelegate = new System.Threading.TimerCallback(RetrieveTCPIPSettings);
                    // A due time of 500 and an infinite period make the timer fire once; it is
                    // re-armed on each busy pass.
                    mRetrieveTimer = new System.Threading.Timer(timerDelegate, this,  500, System.Threading.Timeout.Infinite);  
                }
                else
                {
                    mRetrieveTimer.Change(500, System.Threading.Timeout.Infinite);
                }
            }
            else
            {
                if (mRetrieveTimer != null)
                {
                    mRetrieveTimer.Dispose();
                    mRetrieveTimer = null;
                }
                
                // The handler is swapped before the request so that its completion and error
                // callbacks reach this dialog.
                mOldEvent = mRlForm.mRLBLL.EventHandler;
                mRlForm.mRLBLL.EventHandler = this;
                // When the request is refused, only a trace line is written and the waiting flag
                // is not set here.
                if (mRlForm.mRLBLL.RetrieveTCPIPConfig(m_strFileName, null) != true)
                {
                    System.Diagnostics.Trace.WriteLine("Unable to retrieve TCPIP settings");
                }
                else 
                {
                    m_bWaitingForSettings = true;
                }
            }
        }

        /// <summary>
        /// Called first from the Close button with null arguments, then on each abort-timer tick.
        /// Each pass cancels the running operation while the layer is busy, and disconnects once it
        /// is idle. Once disconnecting, ticks wait until Connected is false, then stop the timer,
        /// allow closing and close. For example, a click during a send cancels it, a later tick
        /// disconnects, and the tick after the link drops closes the form.
        /// </summary>
        public void AbortConnection(Object Sender, System.Timers.ElapsedEventArgs e)
        {
            if (m_bDisconnecting)
            {
                if (!mRlForm.mRLBLL.Connected)
                {
                    if (mtAbortTimer != null)
                    {
                        mtAbortTimer.Stop();
                        mtAbortTimer.Dispose();
                        mtAbortTimer = null;
                    }
                    m_bCanClose = true;
                    Close();
                }
            }
            else
            {
                if (mRlForm.mRLBLL.Busy) // Cancel on going retrieve TCPIPConfig
                {
                    mRlForm.mRLBLL.CancelCurrentOperation();
                }
                else
                {
                    m_bDisconnecting = true;
                    mRlForm.mRLBLL.Disconnect(null);
                }
                // The timer is created only once; later ticks reuse it.
                if (mtAbortTimer == null)
                {
                    mtAbortTimer = new System.Timers.Timer(500);
                    // The synchronizing object makes Elapsed run on the form's thread, so Close
                    // and control access are allowed there.
                    mtAbortTimer.SynchronizingObject = this;
                    mtAbortTimer.Elapsed += new System.Timers.ElapsedEventHandler(AbortConnection);
                    mtAbortTimer.Start();
                }
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AvRemoteConfig));
            this.label1 = new System.Windows.Forms.Label();
            this.confConnectionName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.confDHCP = new System.Windows.Forms.CheckBox();
            this.confIP = new System.Windows.Forms.TextBox();
            this.confMask = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.confGateway = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.confHost = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.confDomain = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.confOK = new System.Windows.Forms.Button();
            this.confCancel = new System.Windows.Forms.Button();
            this.confStatus = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.lblErrorOffline = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 45);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Connection name:";
            // 
            // confConnectionName
            // 
            this.confConnectionName.Location = new System.Drawing.Point(122, 43);
            this.confConnectionName.Name = "confConnectionName";
            this.confConnectionName.ReadOnly = true;
            this.confConnectionName.Size = new System.Drawing.Size(151, 20);
            this.confConnectionName.TabIndex = 1;
            this.confConnectionName.TabStop = false;
            this.confConnectionName.Text = "";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(45, 97);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "IP Address:";
            // 
            // confDHCP
            // 
            this.confDHCP.Location = new System.Drawing.Point(122, 67);
            this.confDHCP.Name = "confDHCP";
            this.confDHCP.Size = new System.Drawing.Size(86, 21);
            this.confDHCP.TabIndex = 3;
            this.confDHCP.Text = "&DHCP";
            this.confDHCP.CheckedChanged += new System.EventHandler(this.OnDataChanged);
            // 
            // confIP
            // 
            this.confIP.Location = new System.Drawing.Point(122, 94);
            this.confIP.MaxLength = 64;
            this.confIP.Name = "confIP";
            this.confIP.Size = new System.Drawing.Size(117, 20);
            this.confIP.TabIndex = 4;
            this.confIP.Text = "";
            this.confIP.TextChanged += new System.EventHandler(this.OnDataChanged);
            // 
            // confMask
            // 
            this.confMask.Location = new System.Drawing.Point(122, 119);
            this.confMask.MaxLength = 24;
            this.confMask.Name = "confMask";
            this.confMask.Size = new System.Drawing.Size(117, 20);
            this.confMask.TabIndex = 6;
            this.confMask.Text = "";
            this.confMask.TextChanged += new System.EventHandler(this.OnDataChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(53, 122);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 16);
            this.label3.TabIndex = 5;
            this.label3.Text = "Net Mask:";
            // 
            // confGateway
            // 
            this.confGateway.Location = new System.Drawing.Point(122, 146);
            this.confGateway.MaxLength = 64;
            this.confGateway.Name = "confGateway";
            this.confGateway.Size = new System.Drawing.Size(117, 20);
            this.confGateway.TabIndex = 8;
            this.confGateway.Text = "";
            this.confGateway.TextChanged += new System.EventHandler(this.OnDataChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(56, 149);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(52, 16);
            this.label4.TabIndex = 7;
            this.label4.Text = "Gateway:";
            // 
            // confHost
            // 
            this.confHost.Location = new System.Drawing.Point(351, 94);
            this.confHost.MaxLength = 64;
            this.confHost.Name = "confHost";
            this.confHost.Size = new System.Drawing.Size(117, 20);
            this.confHost.TabIndex = 10;
            this.confHost.Text = "";
            this.confHost.TextChanged += new System.EventHandler(this.OnDataChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(273, 97);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(64, 16);
            this.label5.TabIndex = 9;
            this.label5.Text = "Host Name:";
            // 
            // confDomain
            // 
            this.confDomain.Location = new System.Drawing.Point(351, 119);
            this.confDomain.MaxLength = 64;
            this.confDomain.Name = "confDomain";
            this.confDomain.Size = new System.Drawing.Size(117, 20);
            this.confDomain.TabIndex = 12;
            this.confDomain.Text = "";
            this.confDomain.TextChanged += new System.EventHandler(this.OnDataChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(258, 122);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 16);
            this.label6.TabIndex = 11;
            this.label6.Text = "Domain Name:";
            // 
            // confOK
            // 
            this.confOK.Location = new System.Drawing.Point(315, 185);
            this.confOK.Name = "confOK";
            this.confOK.Size = new System.Drawing.Size(75, 22);
            this.confOK.TabIndex = 13;
            this.confOK.Text = "Apply";
            this.confOK.Click += new System.EventHandler(this.confOK_Click);
            // 
            // confCancel
            // 
            this.confCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.confCancel.Location = new System.Drawing.Point(396, 186);
            this.confCancel.Name = "confCancel";
            this.confCancel.Size = new System.Drawing.Size(75, 20);
            this.confCancel.TabIndex = 14;
            this.confCancel.Text = "Close";
            this.confCancel.Click += new System.EventHandler(this.confCancel_Click);
            // 
            // confStatus
            // 
            this.confStatus.Location = new System.Drawing.Point(13, 81);
            this.confStatus.Multiline = true;
            this.confStatus.Name = "confStatus";
            this.confStatus.ReadOnly = true;
            this.confStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.confStatus.Size = new System.Drawing.Size(457, 103);
            this.confStatus.TabIndex = 15;
            this.confStatus.Text = "xxx";
            this.confStatus.Visible = false;
            // 
            // label7
            // 
            this.label7.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label7.Location = new System.Drawing.Point(23, 186);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(281, 27);
            this.label7.TabIndex = 16;
            this.label7.Text = "The status text area below is hidden and only shown while communication is in pro" +
                "gress";
            this.label7.Visible = false;
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label8.ForeColor = System.Drawing.Color.Firebrick;
            this.label8.Location = new System.Drawing.Point(48, 7);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(391, 28);
            this.label8.TabIndex = 17;
            this.label8.Text = "Warning : this dialog is used to change the TCP/IP settings of an AT2500, Not to" +
                " configure the connection to an AT2500.";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(13, 64);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(66, 14);
            this.label9.TabIndex = 19;
            this.label9.Text = "Progress :";
            this.label9.Visible = false;
            // 
            // lblErrorOffline
            // 
            this.lblErrorOffline.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblErrorOffline.ForeColor = System.Drawing.Color.Red;
            this.lblErrorOffline.Location = new System.Drawing.Point(280, 42);
            this.lblErrorOffline.Name = "lblErrorOffline";
            this.lblErrorOffline.Size = new System.Drawing.Size(190, 32);
            this.lblErrorOffline.TabIndex = 20;
            this.lblErrorOffline.Text = "The connection is current offline. It is impossible to apply the new settings.";
            this.lblErrorOffline.Visible = false;
            // 
            // AvRemoteConfig
            // 
            this.AcceptButton = this.confOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.confCancel;
            this.ClientSize = new System.Drawing.Size(482, 215);
            this.Controls.Add(this.lblErrorOffline);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.confCancel);
            this.Controls.Add(this.confOK);
            this.Controls.Add(this.confDomain);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.confHost);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.confGateway);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.confMask);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.confIP);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.confConnectionName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.confStatus);
            this.Controls.Add(this.confDHCP);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AvRemoteConfig";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Remote TCP/IP Configuration";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.AvRemoteConfig_Closing);
            this.Load += new System.EventHandler(this.AvRemoteConfig_Load);
            this.Closed += new System.EventHandler(this.AvRemoteConfig_Closed);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Shared by every edit box and the DHCP checkbox. The first edit raises the status box in
        /// the z-order and marks the data dirty; every edit refreshes the state, so Apply and the
        /// IP box enabling follow at once.
        /// </summary>
        private void OnDataChanged(object sender, System.EventArgs e)
        {
            if (!mConfigInfoDirty)
            {
                confStatus.BringToFront();
                mConfigInfoDirty = true;
            }
            OnRefreshDialogState();
        }

        /// <summary>
        /// Apply sends the settings. Retry only clears the tried flag, which returns to the edit
        /// view with the values last sent so they can be changed and sent again.
        /// </summary>
        private void confOK_Click(object sender, System.EventArgs e)
        {
            if (!mCommunicationTried)
            {
                DownloadRemoteConfig();
                OnRefreshDialogState();
            }
            else
            {
                mCommunicationTried = false;
                OnRefreshDialogState();
            }
        }

        /// <summary>
        /// Registers this dialog with the parent as a progress handler, and starts a retrieve only
        /// when connected; otherwise the fields keep the values set by the constructor and the
        /// offline warning shows.
        /// </summary>
        private void AvRemoteConfig_Load(object sender, System.EventArgs e)
        {
            CenterToParent();
            if (mRlForm != null)
            {
                mRlForm.AddProgressHandler(this,null, null);
            }
            if (mRlForm != null && mRlForm.mRLBLL != null && mRlForm.mRLBLL.Connected == true)
            {
                confStatus.Text="Retrieving current configuration from AT2500\r\n";
                RetrieveTCPIPSettings(this);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Not connected");
            }
            OnRefreshDialogState();
        }

        /// <summary>
        /// With DHCP checked the user must confirm, and No leaves everything unchanged. The flags
        /// are set and the view refreshed before the file is written, so the status box is showing
        /// when progress arrives. An exception from the send is shown in the status box and allows
        /// Retry.
        /// </summary>
        private void DownloadRemoteConfig()
        {
            if (confDHCP.Checked == true && ( MessageBox.Show(mRlForm.GetString("ConfigDHCPEnabled"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No))
            {
                return;
            }

            mConfigInfoDirty = false;
            mCommunicationInProgress = true;
            mCommunicationTried = true;
            OnRefreshDialogState();
            SaveToXML();
            m_File.Save();
            confStatus.Text="";
            try
            {
                mRlForm.mRLBLL.SendTCPIPConfig(m_strFileName, null);
            }
            catch (Exception ex)
            {
                OnStatusChanged(ex.Message);
                mCommunicationInProgress = false;
                OnRefreshDialogState();
            }
        }

        /// <summary>
        /// DHCP is checked only for the exact value "enabled". Every assignment fires
        /// OnDataChanged.
        /// </summary>
        private void LoadFromXML()
        {
            confIP.Text = m_File.IpAddress;
            confMask.Text = m_File.NetMask;
            confGateway.Text = m_File.Gateway;
            confDomain.Text = m_File.DomainName;
            confHost.Text = m_File.HostName;
            confDHCP.Checked = (m_File.DHCP == "enabled");
        }

        private void SaveToXML()
        {
            // The adapter is always written as eth0, and DHCP uses the same enabled/disabled words
            // that LoadFromXML reads. The IP is written even when DHCP is checked.
            m_File.Adapter="eth0";
            m_File.DHCP = confDHCP.Checked?"enabled":"disabled";
            m_File.NetMask = confMask.Text ;
            m_File.IpAddress = confIP.Text;
            m_File.Gateway = confGateway.Text;
            m_File.HostName = confHost.Text;
            m_File.DomainName = confDomain.Text;
        }

        /// <summary>
        /// Repeated clicks are ignored once closing has begun. A running send asks for confirmation
        /// first. While the layer is busy or a send is running, the abort sequence closes the form
        /// later; otherwise it closes now.
        /// </summary>
        private void confCancel_Click(object sender, System.EventArgs e)
        {
            if (!m_bClosing)
            {
                if (CanCloseDialogBox()==true)
                {
                    m_bClosing = true;
                    if (mRlForm.mRLBLL.Busy || mCommunicationInProgress)
                    {
                        AbortConnection(this, null);
                    }
                    else
                    {
                        m_bCanClose = true;
                        Close();
                    }
                }
            }
        }

        private void AvRemoteConfig_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Any close attempt, such as the window's close box, is cancelled unless m_bCanClose
            // has been set by confCancel_Click or AbortConnection.
            e.Cancel = !m_bCanClose;
        }

        #region IProgressHandler Members

        public void OnCompleted(object userState)
        {
        }

        public void SetAbortHandler(IProgressAborter iHandler, object userState)
        {
        }

        /// <summary>
        /// Must run on the UI thread. After the append the text ends in CR LF, so the selection
        /// lands on that CR and the box scrolls to the newest line.
        /// </summary>
        public void ChangeStatus(string strStatus)
        {           
            confStatus.Text += strStatus+"\r\n";
            confStatus.Select(confStatus.Text.Length-2, 1);
            confStatus.ScrollToCaret();
        }
      

        public void OnStatusChanged(string strStatus)
        {
            StatusChangeDelegate del = new StatusChangeDelegate(ChangeStatus);
            // Invoke blocks the caller until the UI thread has applied the text; it needs the
            // window handle to exist.
            Invoke(del, new object[] {strStatus});
        }

        public bool AllowAbortion
        {
            get
            {
                // Always reports that aborting is not allowed; the setter ignores its value.
                return false;
            }
            set
            {
            }
        }

        public void OnProgressChanged(uint uiProgress, uint uiUpperBound, string strUnit)
        {
        }

        #endregion

        #region ICLLEvent Members

        /// <summary>
        /// Implemented explicitly, so it is reached only through ICLLEvent and stays apart from the
        /// one-argument OnCompleted above. It may run off the UI thread. A send result is checked
        /// first, then a retrieve result; otherwise a string UserParam is shown.
        /// </summary>
        void ICLLEvent.OnCompleted(object Result, object UserParam)
        {
            if (mCommunicationInProgress)
            {
                m_bCompleted = true;
                mCommunicationInProgress = false;
                // Compares the IP just sent with the one shown at opening; when they differ,
                // ConnectionChanged becomes true and IpAddress returns the sent value.
                if (m_File.IpAddress != m_strOriginalIp)
                {
                    m_bConnectionChanged = true;
                    m_strCommittedIp = m_File.IpAddress;
                }
            }
            else if(m_bWaitingForSettings)
            {
                // Cleared before loading, so a file that fails to parse still ends the wait; the
                // fields then keep their values.
                m_bWaitingForSettings = false;
                try
                {
                    m_File.Load();
                    Invoke(new RefreshDialogState(LoadFromXML));
                    // Cleared after the load, because LoadFromXML's assignments set the dirty flag
                    // through OnDataChanged.
                    mConfigInfoDirty=false;
                }
                catch (Exception)
                {
                }
            }
            else if (UserParam != null)
            {
                MessageBox.Show((string)UserParam);
            }
            Invoke(new RefreshDialogState(OnRefreshDialogState));
        }

        /// <summary>
        /// Writes the error to the status box, ends any send or wait, and shows a message box
        /// unless closing. After a failed send, Retry becomes available while still connected.
        /// </summary>
        public void OnError(Exception ex, object UserParam)
        {
            OnStatusChanged(ex.Message);
            if (mCommunicationInProgress)
            {
                mCommunicationInProgress = false;
            }
            m_bWaitingForSettings = false;
            if (!m_bClosing)
            {
                MessageBox.Show(ex.Message);
            }
            Invoke(new RefreshDialogState(OnRefreshDialogState));
        }

        public void OnConnectionLost(Exception ex)
        {
            // While closing, the drop comes from the dialog's own disconnect, so the parent
            // receives null instead of the exception.
            if (m_bClosing)
                ex = null;
            mRlForm.OnConnectionLost(ex);
        }

        #endregion

        private void AvRemoteConfig_Closed(object sender, System.EventArgs e)
        {
            // Puts the old handler back only if this dialog is still installed, so a handler set
            // by someone else is left alone.
            if (mRlForm.mRLBLL.EventHandler == this)
            {
                mRlForm.mRLBLL.EventHandler = mOldEvent;
            }
            if (mRetrieveTimer != null)
            {
                mRetrieveTimer.Dispose();
                mRetrieveTimer = null;
            }
            mRlForm.RemoveProgressHandler(this);
            try
            {
                System.IO.File.Delete(m_strFileName);
            }
            catch( Exception )
            {
            }
        }

        //
        // properties
        //

        public bool ConnectionChanged
        {
            // True only after a send completed with an IP different from the one shown at opening;
            // it stays false after a failure or a cancel.
            get
            {
                return m_bConnectionChanged;
            }
        }
        public string IpAddress
        {
            get
            {
                // Null unless ConnectionChanged has become true; then it holds the IP address that
                // was sent.
                return m_strCommittedIp;
            }

        }

        //
        // Private functions
        //

        private bool CanCloseDialogBox()
        {
            // Returns true unless a send is running; in that case a warning asks for OK, and
            // Cancel keeps the dialog open.
            bool bRetVal = true;
            if (mCommunicationInProgress)
            {
                if (MessageBox.Show(mRlForm.GetString("errIPCancelWhileCommunicating"), Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                {
                    bRetVal = false;
                }
            }
            return bRetVal;
        }
    }
}
