/*
 * Edits a copy of the display colours and writes it back only on OK. Picking a preset theme fills
 * the copy with that theme's colours, and changing a single colour marks the copy Custom. Each
 * colour is reached by reflection through the field of the storage named like its enum value, and
 * the list draws a swatch of it.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ObroTo;

namespace AvCommonDialogs
{
	/// <summary>
	/// Edits the display colours (RalroroColors): a preset theme, or single colours changed
	/// through the colour dialog, which makes the theme Custom. OK applies and stores the colours,
	/// Cancel leaves them as they were.
	/// </summary>
	public class RalroroColorEditorForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Same order as the theme combo's strings, so a combo index is an index here.
		/// </summary>
		private static readonly string[] mThemes = new string[] {
			RalroroColors.DefaultTheme, RalroroColors.BlackOnWhiteTheme, RalroroColors.WhiteOnBlackTheme, RalroroColors.CustomTheme };

		/// <summary>
		/// A working copy; the shared colours are changed only by OK.
		/// </summary>
		private RalroroColors.RalroroColorStorage	mColors = RalroroColors.Clone();
		private bool								mLoading = false;
		private Label		labelTheme;
		private ComboBox	comboTheme;
		private ListBox		listColors;
		private Button		buttonChange;
		private Button		buttonOK;
		private Button		buttonCancel;

		public RalroroColorEditorForm()
		{
			InitializeComponent();
			foreach (RalroroColors.RalroroSystemColors id in Enum.GetValues(typeof(RalroroColors.RalroroSystemColors)))
				if (id != RalroroColors.RalroroSystemColors.Unknown)
					listColors.Items.Add(id);
			listColors.SelectedIndex = 0;
			ShowTheme();
		}

		/// <summary>
		/// Each enum name must match a public field of the storage; GetField returns null when none
		/// does.
		/// </summary>
		private static FieldInfo ColorField(object id)
		{
			return typeof(RalroroColors.RalroroColorStorage).GetField(id.ToString());
		}

		private void ShowTheme()
		{
			// Moving the combo here must not run the handler, which would apply the preset colours
			// again.
			mLoading = true;
			comboTheme.SelectedIndex = Array.IndexOf(mThemes, mColors.Theme);
			mLoading = false;
			listColors.Invalidate();
		}

		private void comboTheme_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (mLoading)
				return;
			// Choosing Custom keeps the current colours and only changes the theme name.
			if (mThemes[comboTheme.SelectedIndex] == RalroroColors.CustomTheme)
				mColors.Theme = RalroroColors.CustomTheme;
			else
				RalroroColors.PresetThemeColors(ref mColors, mThemes[comboTheme.SelectedIndex]);
			listColors.Invalidate();
		}

		private void buttonChange_Click(object sender, EventArgs e)
		{
			FieldInfo field = ColorField(listColors.SelectedItem);
			ColorDialog dialog = new ColorDialog();
			dialog.Color = (Color)field.GetValue(mColors);
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				field.SetValue(mColors, dialog.Color);
				// Any single change makes the theme Custom, and ShowTheme moves the combo there
				// without applying a preset.
				mColors.Theme = RalroroColors.CustomTheme;
				ShowTheme();
			}
		}

		private void listColors_DrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index < 0)
				return;
			e.DrawBackground();
			object id = listColors.Items[e.Index];
			// With the item height of 20 the swatch is 28 by 16, leaving room for the name drawn
			// from x 36.
			Rectangle swatch = new Rectangle(e.Bounds.Left + 2, e.Bounds.Top + 2, 28, e.Bounds.Height - 4);
			using (SolidBrush brush = new SolidBrush((Color)ColorField(id).GetValue(mColors)))
				e.Graphics.FillRectangle(brush, swatch);
			e.Graphics.DrawRectangle(Pens.Black, swatch);
			using (SolidBrush text = new SolidBrush(e.ForeColor))
				e.Graphics.DrawString(id.ToString(), e.Font, text, e.Bounds.Left + 36, e.Bounds.Top + 2);
			e.DrawFocusRectangle();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// The edited copy replaces the shared colours.
			RalroroColors.Copy(mColors);
			DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			this.labelTheme = new Label();
			this.labelTheme.Location = new Point(12, 15);
			this.labelTheme.Size = new Size(50, 16);
			this.labelTheme.Text = "Theme:";
			this.Controls.Add(this.labelTheme);
			this.comboTheme = new ComboBox();
			this.comboTheme.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboTheme.Items.AddRange(new object[] { "Default", "Black on white", "White on black", "Custom" });
			this.comboTheme.Location = new Point(66, 12);
			this.comboTheme.Size = new Size(180, 21);
			this.comboTheme.SelectedIndexChanged += new EventHandler(this.comboTheme_SelectedIndexChanged);
			this.Controls.Add(this.comboTheme);
			this.listColors = new ListBox();
			this.listColors.DrawMode = DrawMode.OwnerDrawFixed;
			this.listColors.ItemHeight = 20;
			this.listColors.Location = new Point(12, 42);
			this.listColors.Size = new Size(234, 284);
			this.listColors.DrawItem += new DrawItemEventHandler(this.listColors_DrawItem);
			this.listColors.DoubleClick += new EventHandler(this.buttonChange_Click);
			this.Controls.Add(this.listColors);
			this.buttonChange = new Button();
			this.buttonChange.Location = new Point(256, 42);
			this.buttonChange.Size = new Size(75, 23);
			this.buttonChange.Text = "C&hange...";
			this.buttonChange.Click += new EventHandler(this.buttonChange_Click);
			this.Controls.Add(this.buttonChange);
			this.buttonOK = new Button();
			this.buttonOK.Location = new Point(256, 274);
			this.buttonOK.Size = new Size(75, 23);
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.Controls.Add(this.buttonOK);
			this.buttonCancel = new Button();
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(256, 303);
			this.buttonCancel.Size = new Size(75, 23);
			this.buttonCancel.Text = "Cancel";
			this.Controls.Add(this.buttonCancel);
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(343, 338);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Colors";
		}
	}
}
