/*
 * Loads the current amplitude and temperature units into two lists, and on OK writes the chosen
 * ones back into the shared UnitsDisplayGlobalSettings instance. Cancel closes without touching
 * the settings.
 */
using System;
using System.Windows.Forms;
using ObroTo;
using ObroTo.Units;

namespace AvCommonDialogs
{
	/// <summary>
	/// Chooses the units values are shown in (UnitsDisplayGlobalSettings): amplitude in dBmV or
	/// dBuV, temperature in Celsius or Fahrenheit. OK applies and stores them.
	/// </summary>
	public class DisplayUnitsConfigForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The order of both arrays matches the strings given to AddChoice, so a combo index is an
		/// array index.
		/// </summary>
		private static readonly TensionUnits[] mTensionUnits = new TensionUnits[] { TensionUnits.dBmV, TensionUnits.dBuV };
		private static readonly TemperatureUnits[] mTemperatureUnits = new TemperatureUnits[] { TemperatureUnits.Celsius, TemperatureUnits.Farenheits };

		private Label		labelTension;
		private ComboBox	comboTension;
		private Label		labelTemperature;
		private ComboBox	comboTemperature;
		private Button		buttonOK;
		private Button		buttonCancel;

		public DisplayUnitsConfigForm()
		{
			InitializeComponent();
			UnitsDisplayGlobalSettings settings = UnitsDisplayGlobalSettings.Instance;
			// A unit missing from the array gives -1 and leaves the box with no choice.
			comboTension.SelectedIndex = Array.IndexOf(mTensionUnits, settings.TensionUnits);
			comboTemperature.SelectedIndex = Array.IndexOf(mTemperatureUnits, settings.TemperatureUnits);
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			UnitsDisplayGlobalSettings settings = UnitsDisplayGlobalSettings.Instance;
			settings.TensionUnits = mTensionUnits[comboTension.SelectedIndex];
			settings.TemperatureUnits = mTemperatureUnits[comboTemperature.SelectedIndex];
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Adds a label and a drop-down list of fixed choices on one row and returns the list.
		/// </summary>
		private ComboBox AddChoice(Label label, string text, string[] choices, int top)
		{
			label.Text = text;
			label.Location = new System.Drawing.Point(12, top + 3);
			label.Size = new System.Drawing.Size(110, 16);
			Controls.Add(label);
			ComboBox combo = new ComboBox();
			combo.DropDownStyle = ComboBoxStyle.DropDownList;
			combo.Items.AddRange(choices);
			combo.Location = new System.Drawing.Point(126, top);
			combo.Size = new System.Drawing.Size(120, 21);
			Controls.Add(combo);
			return combo;
		}

		private void InitializeComponent()
		{
			this.labelTension = new Label();
			this.comboTension = AddChoice(this.labelTension, "Amplitude units:", new string[] { "dBmV", "dBuV" }, 12);
			this.labelTemperature = new Label();
			this.comboTemperature = AddChoice(this.labelTemperature, "Temperature units:", new string[] { "Celsius", "Fahrenheit" }, 40);
			this.buttonOK = new Button();
			this.buttonOK.Location = new System.Drawing.Point(90, 76);
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.Controls.Add(this.buttonOK);
			this.buttonCancel = new Button();
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(171, 76);
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.Text = "Cancel";
			this.Controls.Add(this.buttonCancel);
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(258, 111);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Units";
		}
	}
}
