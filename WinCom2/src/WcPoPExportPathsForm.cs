/*
 * Dialog that collects an export folder, a channel plan file and one plan name read from that
 * file, and enables OK only when all three are usable. Changing the file path, whether typed or
 * chosen with Browse, rebuilds the plan list through UpdateChannelPlanList. That method loads the
 * file's plan names into the drop-down list, reselects the stored ChannelPlan or falls back to the
 * first plan, and then runs FormValidate. The plan name lives in m_strChannelPlan and is kept in
 * step with the combo box in both directions. Callers read the three public properties after the
 * dialog closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WinCom2
{
	public class WcPoPExportPathsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtExportFolder;
		private System.Windows.Forms.Button btnBrowseExportFolder;
		private System.Windows.Forms.Button btnBrowseChannelPlan;
		private System.Windows.Forms.TextBox txtChannelPlanFile;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox comboChannelPlans;
		private QuareLix.Validation.AvValidation mValidator;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Caller-supplied manager that provides the browse dialog titles and the validation error
		/// text.
		/// </summary>
		private System.Resources.ResourceManager mResMgr;  // the process resources
		/// <summary>
		/// Last chosen or assigned plan name; it can name a plan that is not in the list until
		/// UpdateChannelPlanList replaces it with the first plan of a loaded file.
		/// </summary>
		private string m_strChannelPlan;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The validator is attached to this form before the controls are built, and FormValidate
		/// reports all its errors through it.
		/// </summary>
		public WcPoPExportPathsForm( System.Resources.ResourceManager ResMgr )
		{
			mResMgr = ResMgr;

			// create validation
			mValidator = new QuareLix.Validation.AvValidation(this);

			// Required for Windows Form Designer support
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WcPoPExportPathsForm));
			this.label1 = new System.Windows.Forms.Label();
			this.txtExportFolder = new System.Windows.Forms.TextBox();
			this.btnBrowseExportFolder = new System.Windows.Forms.Button();
			this.btnBrowseChannelPlan = new System.Windows.Forms.Button();
			this.txtChannelPlanFile = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.comboChannelPlans = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(38, 18);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 27);
			this.label1.TabIndex = 0;
			this.label1.Text = "Export folder :";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtExportFolder
			// 
			this.txtExportFolder.Location = new System.Drawing.Point(144, 18);
			this.txtExportFolder.Name = "txtExportFolder";
			this.txtExportFolder.Size = new System.Drawing.Size(384, 22);
			this.txtExportFolder.TabIndex = 2;
			this.txtExportFolder.Text = "textBox1";
			this.txtExportFolder.TextChanged += new System.EventHandler(this.txtExportFolder_TextChanged);
			// 
			// btnBrowseExportFolder
			// 
			this.btnBrowseExportFolder.Location = new System.Drawing.Point(547, 18);
			this.btnBrowseExportFolder.Name = "btnBrowseExportFolder";
			this.btnBrowseExportFolder.Size = new System.Drawing.Size(90, 27);
			this.btnBrowseExportFolder.TabIndex = 3;
			this.btnBrowseExportFolder.Text = "Browse...";
			this.btnBrowseExportFolder.Click += new System.EventHandler(this.btnBrowseExportFolder_Click);
			// 
			// btnBrowseChannelPlan
			// 
			this.btnBrowseChannelPlan.Location = new System.Drawing.Point(547, 55);
			this.btnBrowseChannelPlan.Name = "btnBrowseChannelPlan";
			this.btnBrowseChannelPlan.Size = new System.Drawing.Size(90, 27);
			this.btnBrowseChannelPlan.TabIndex = 5;
			this.btnBrowseChannelPlan.Text = "Browse...";
			this.btnBrowseChannelPlan.Click += new System.EventHandler(this.btnBrowseChannelPlan_Click);
			// 
			// txtChannelPlanFile
			// 
			this.txtChannelPlanFile.Location = new System.Drawing.Point(144, 55);
			this.txtChannelPlanFile.Name = "txtChannelPlanFile";
			this.txtChannelPlanFile.Size = new System.Drawing.Size(384, 22);
			this.txtChannelPlanFile.TabIndex = 4;
			this.txtChannelPlanFile.Text = "textBox2";
			this.txtChannelPlanFile.TextChanged += new System.EventHandler(this.txtChannelPlanFile_TextChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(19, 55);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(115, 27);
			this.label2.TabIndex = 1;
			this.label2.Text = "Channel Plan file :";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(672, 18);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(90, 27);
			this.btnOK.TabIndex = 8;
			this.btnOK.Text = "OK";
			// 
			// comboChannelPlans
			// 
			this.comboChannelPlans.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboChannelPlans.Location = new System.Drawing.Point(144, 92);
			this.comboChannelPlans.Name = "comboChannelPlans";
			this.comboChannelPlans.Size = new System.Drawing.Size(384, 24);
			this.comboChannelPlans.TabIndex = 7;
			this.comboChannelPlans.SelectedIndexChanged += new System.EventHandler(this.comboChannelPlans_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(19, 92);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(115, 27);
			this.label3.TabIndex = 8;
			this.label3.Text = "Channel Plan :";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(672, 55);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(90, 27);
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "Cancel";
			// 
			// WcPoPExportPathsForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(786, 136);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.comboChannelPlans);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnBrowseChannelPlan);
			this.Controls.Add(this.btnBrowseExportFolder);
			this.Controls.Add(this.txtChannelPlanFile);
			this.Controls.Add(this.txtExportFolder);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WcPoPExportPathsForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "BrasaTor PoP macro configuration";
			this.ResumeLayout(false);

		}
		#endregion

		private void btnBrowseExportFolder_Click(object sender, System.EventArgs e)
		{
			// user wants to browse the export folder

			FolderBrowserDialog FolderSelector = new FolderBrowserDialog();

			FolderSelector.Description = mResMgr.GetString( "SelectPOPFolder" );
			// The browser starts at the folder already typed; accepting writes back through
			// ExportFolder, whose TextChanged event revalidates the form.
			FolderSelector.SelectedPath = this.ExportFolder;
			FolderSelector.ShowNewFolderButton = true;

			System.Windows.Forms.DialogResult result = FolderSelector.ShowDialog();

			if ( result == DialogResult.OK ) 
			{
				this.ExportFolder = FolderSelector.SelectedPath;			
			}

		}

		private void btnBrowseChannelPlan_Click(object sender, System.EventArgs e)
		{
			// user wants to browse for the channel plan file

			OpenFileDialog FileSelector = new OpenFileDialog();

			FileSelector.FileName = this.ChannelPlanFile;
			FileSelector.Filter = "Channel Plan files (*.scp)|*.scp|All files (*.*)|*.*" ;
			FileSelector.FilterIndex = 0 ;

			// The dialog returns OK only for an existing file, so the assignment below always
			// leads to a load attempt.
			FileSelector.CheckFileExists= true;
			FileSelector.CheckPathExists = true;
			FileSelector.DefaultExt = "scp";
			FileSelector.Title = mResMgr.GetString( "SelectChannelPlanFile" );
			FileSelector.Multiselect = false;

			System.Windows.Forms.DialogResult result = FileSelector.ShowDialog();

			if(result == DialogResult.OK)
			{
				// Goes through the property so the plan list is rebuilt even when the chosen path
				// equals the current text.
				this.ChannelPlanFile = FileSelector.FileName;
			}
		}

		private void txtChannelPlanFile_TextChanged(object sender, System.EventArgs e)
		{
			// user changed the Channel Plan file, so update the Channel plan list 
			UpdateChannelPlanList();
		}

		public string ExportFolder
		{
			get
			{
				return txtExportFolder.Text;
			}
			set
			{
				txtExportFolder.Text = value;
			}
		}

		public string ChannelPlanFile
		{
			get
			{
				return txtChannelPlanFile.Text;
			}
			set
			{
				txtChannelPlanFile.Text = value;
				// Called explicitly as well as by TextChanged, so a new path loads the list twice
				// and an unchanged path still reloads it once.
				UpdateChannelPlanList();
			}
		}
		public string ChannelPlan
		{
			get
			{
				return m_strChannelPlan;
			}
			set
			{
				m_strChannelPlan = value;
				// While the list is disabled or empty this only stores the name, and
				// UpdateChannelPlanList applies it later; setting ChannelPlan before
				// ChannelPlanFile keeps it if the file contains that plan.
				SelectChannelPlan( value );
			}
		}
		protected void UpdateChannelPlanList()
		{
			// Update the channel plan list based upon the selected channel plan file
			comboChannelPlans.Items.Clear();
			// The list stays disabled unless the file yields at least one plan, and FormValidate
			// treats a disabled list as an unusable file.
			comboChannelPlans.Enabled = false;

			try
			{
				AvChannelPlan.At2000Translator	Translator = new AvChannelPlan.At2000Translator();
				
				if (System.IO.File.Exists( this.ChannelPlanFile ))
				{
					// channel plan file selected, try to open

					try
					{
						// Any exception from opening or listing lands in the inner catch, leaving
						// the list empty and disabled while FormValidate still runs.
						Translator.OpenChannelPlanFile( this.ChannelPlanFile );

						string[]	strPlans = null;
						Translator.GetPlanList( out strPlans );

						if ( strPlans != null )
						{
							foreach( string strPlan in strPlans )
							{
								this.comboChannelPlans.Items.Add( strPlan );
							}

							comboChannelPlans.Enabled = comboChannelPlans.Items.Count > 0;
							// Reapplies the stored name now that the list is filled; a name not
							// found in the file is replaced by the first plan.
							SelectChannelPlan( ChannelPlan );
						}
					}
					catch( Exception )
					{
						// permission denied or file does not exist anymore
					}
				}
				// update controls
				FormValidate();
			}
			catch( Exception e )
			{
				// Failures outside the file handling, including inside FormValidate, are only
				// traced, so the OK button can keep its previous state.
				System.Diagnostics.Trace.WriteLine( e.Message );
			}
		}

		/// <summary>
		/// Example: list A, B with name C selects index 0, which fires SelectedIndexChanged and
		/// sets ChannelPlan to A; the nested call finds A in the list and stops, so the recursion
		/// ends after one level.
		/// </summary>
		protected void SelectChannelPlan( string sChannelPlan )
		{
			// Automatically select the first item if an invalid value was set
			if ( comboChannelPlans.Enabled && comboChannelPlans.Items.Count > 0 )
			{
				if ( sChannelPlan != null && comboChannelPlans.Items.Contains( sChannelPlan ) )
				{
					comboChannelPlans.SelectedItem = sChannelPlan;
				}
				else
				{
					comboChannelPlans.SelectedIndex = 0;
					ChannelPlan = (string)comboChannelPlans.SelectedItem;
				}
			}
		}

		private void comboChannelPlans_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// DropDownList style means only names loaded from the file can be chosen here.
			ChannelPlan = (string)comboChannelPlans.SelectedItem;
		}

		/// <summary>
		/// The &amp;= chain runs every check instead of stopping at the first failure, so each
		/// control gets its own error marker; the plan file must exist and must have produced an
		/// enabled plan list.
		/// </summary>
		private bool FormValidate()
		{
			bool bOk = true;
			mValidator.ResetError( txtChannelPlanFile );
			mValidator.ResetError( txtExportFolder );

			bOk &= mValidator.ValidateControlNotEmpty( txtExportFolder );
			bOk &= mValidator.ValidatePathCharacters( txtExportFolder );

			if ( mValidator.ValidateFileExists( txtChannelPlanFile ) )
			{
				// file exists => verify that the chanplan is valid with this channel plan file
				if ( comboChannelPlans.Enabled == false )
				{
					mValidator.SetError( txtChannelPlanFile, mResMgr.GetString( "UnableToExportChannelPlanFile" ) );
					bOk = false;
				}
			}
			else
				bOk = false;

			// Enable OK button
			btnOK.Enabled = bOk;

			return bOk;
		}

		private void txtExportFolder_TextChanged(object sender, System.EventArgs e)
		{
			FormValidate();
		}
	}
}
