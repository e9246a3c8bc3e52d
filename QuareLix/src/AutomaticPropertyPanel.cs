namespace QuareLix
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Reflection;
	using ObroTo;
	using ObroTo.Attributes;

	/// <summary>
	/// Presents all properties of the object assigned to the property SelectedObject.
	/// </summary>
	public class AutomaticPropertyPanel : ScrollableControl
	{
		#region private data

		/// <summary>
		/// Holds one Item per category header and per property, in display order; it stays null
		/// until an object is assigned, which the resize and reload paths use as their guard.
		/// </summary>
		private System.Collections.ArrayList	AutoItems;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The handler delegates are created once so that every text box subscribes the same
		/// instances.
		/// </summary>
		private System.EventHandler				mTbValidatedEventHandler = null;
		private System.Windows.Forms.KeyPressEventHandler	mTbKeyPressEventHandler = null;
		public int LabelWidth= 80;
		public int RowHeight= 25;
		public int ControlWidth = 80;
		public int MinimumControlWidth = 60;
		public int LabelControlOffset = 12;
		public int TopOffset = 8;
		public int LeftOffset = 4;
		public int RightOffset = 8;
		public int NumberOfColumns = 1;

		public bool		ShowCategories = true;	// If true the category information will be displayed as well
		private object	mObject = null;
		private System.EventHandler	mUnitsChangedEventHandler = null;
		#endregion
		#region constructor
		/// <summary>
		/// The constructor subscribes to the global units change event, so Dispose must unsubscribe
		/// it or the static event keeps this panel alive.
		/// </summary>
		public AutomaticPropertyPanel ()
		{
			mTbValidatedEventHandler = new EventHandler(this.tb_Validated);
			mTbKeyPressEventHandler = new KeyPressEventHandler(this.tb_KeyPress);
			RefreshOnGlobalUnitsChange = true;
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
	
			InitializeDynamicComponents();
		}
		#endregion
		#region public properties

		/// <summary>
		/// Gets or sets if the selected units should be respected.
		/// </summary>
		public bool RefreshOnGlobalUnitsChange
		{
			get { return (mUnitsChangedEventHandler != null); }
			set 
			{
				// The comparison stops a second subscription when the property is set to true
				// twice, which would otherwise rebuild the panel twice per units change.
				if (RefreshOnGlobalUnitsChange != value)
				{
					if (value)
					{
						mUnitsChangedEventHandler = new EventHandler(this.DisplayUnits_Changed);
						ObroTo.UnitsDisplayGlobalSettings.DisplayUnitsChanged += mUnitsChangedEventHandler;
					}
					else
					{
						ObroTo.UnitsDisplayGlobalSettings.DisplayUnitsChanged -= mUnitsChangedEventHandler;
						mUnitsChangedEventHandler = null;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the object.
		/// </summary>
		public object SelectedObject
		{
			get { return mObject;}
			// Assigning an object, even the same one again, rebuilds every label and editor from
			// scratch.
			set {mObject = value; InitializeDynamicComponents();}
		}
		#endregion
		#region private functions

		/// <summary>
		/// Sets the layout to the default settings
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "AutomaticPropertyPanel";
			this.AutoScroll = true;
			this.Size = new System.Drawing.Size(150, 288);
		}


		/// <summary>
		/// Gets the width of a column
		/// <param name="ColumnNumber">Number of Column</param>
		/// </summary>
		public int GetColumnWidth(int ColumnNumber)
		{
			// The column number is ignored because all columns share one width.
			return LeftOffset + LabelWidth + LabelControlOffset + ControlWidth + RightOffset;

		}

		/// <summary>
		/// Calculates the location of an item 
		/// </summary>
		private Point CalcItemLocation(Item item, bool Label)
		{
			if (AutoItems != null)
			{
				// Items fill the grid row by row. With 3 columns, position 7 lands in column 2 of
				// row 2, whose top is TopOffset + 2 * RowHeight.
				int Column = item.Position % NumberOfColumns + 1;
				int X =0;
				// This adds up the widths of the columns to the left of the item's column.
				while (Column-- > 1)
				{
					X+= this.GetColumnWidth(Column);
				}
				int Row = TopOffset + (item.Position / NumberOfColumns) * RowHeight;
				if (Label)
					return new Point(X + this.LeftOffset, Row );
				else
					return new Point(X + this.LabelWidth + LabelControlOffset, Row + item.ControlVerticalOffset);
			}
			// When there are no items yet, the origin is returned.
			return new Point();
		}

		/// <summary>
		/// Calculate the number of columns
		/// </summary>
		private int CalcNumberOfColumns()
		{
			// This uses MinimumControlWidth rather than ControlWidth, because ControlWidth is
			// derived from the column count afterwards. Example: 4+80+12+60+8 = 164, so a 400 px
			// client area gives 2 columns.
			int ColumnWidth = LeftOffset + LabelWidth + LabelControlOffset + MinimumControlWidth + RightOffset;
			// This never returns fewer than one column, even when the panel is narrower than a
			// single column.
			return Math.Max(this.ClientRectangle.Width / ColumnWidth, 1);
		}

		/// <summary>
		/// Calculates the maximum width of a label
		/// </summary>
		private int CalcMaxLabelWidth()
		{
			int NewWidth = 0;
			if (mObject != null)
			{
				Label lab = new Label();
				// Reading Handle creates the window handle if it does not exist yet, so measuring
				// works before the panel is shown.
				using (Graphics g = Graphics.FromHwnd(this.Handle))
				{
					PropertyDescriptorCollection infoOfProperty = TypeDescriptor.GetProperties(mObject);
					for (int i = 0; i < infoOfProperty.Count; i++)  
					{
						PropertyDescriptor current = infoOfProperty[i];
						// determine size of caption (less formating chars @ front & end)
						SizeF sizeText = g.MeasureString(ObroTo.Attributes.CaptionAttribute.GetStandardLabelCaption(current), lab.Font);
						NewWidth = Math.Max(NewWidth, (int)Math.Ceiling((double)sizeText.Width));
					}
				}
			}
			return NewWidth;
		}
		/// <summary>
		/// Calculates the maximum width of a control
		/// </summary>
		private int CalcControlWidth()
		{
			// The control width is whatever space remains after the fixed parts of every column,
			// divided evenly among the columns, and it never falls below MinimumControlWidth /
			// NumberOfColumns.
			int ColumnWidth = LeftOffset + LabelWidth + LabelControlOffset + RightOffset;
			int NewControlWidth =  this.ClientRectangle.Width - ColumnWidth * NumberOfColumns;
			return Math.Max(NewControlWidth, this.MinimumControlWidth) / NumberOfColumns;
		}
		/// <summary>
		/// Creates the label for a category.
		/// </summary>
		public Label CreateCategoryLabel(string Title)
		{
			Label lab = new Label();
			lab.Width = this.LabelWidth + LabelControlOffset + ControlWidth;
			lab.Name = Title;
			lab.Text = Title;
			lab.Font = new Font(lab.Font.FontFamily, lab.Font.Size, FontStyle.Bold);
			lab.TabIndex = this.Controls.Count;
			return lab;
		}

		/// <summary>
		/// Creates a normal labels.
		/// </summary>
		private Label CreateItemLabel(string Title)
		{
			Label lab = new Label();
			lab.Width = this.LabelWidth;
			lab.Name = Title;
			lab.Text = Title;
			lab.TabIndex = this.Controls.Count;
			lab.TextAlign = ContentAlignment.MiddleRight;
			return lab;
		}

		/// <summary>
		/// Creates a textbox for items
		/// </summary>
		private TextBox CreateItemTextbox(PropertyDescriptor current)
		{
			TextBox tb = new TextBox();
			tb.Tag = current; 
			tb.Width = this.ControlWidth;
			tb.TabIndex = this.Controls.Count;
			// Read-only properties get no write-back handlers, so their text boxes never push
			// values into the object.
			if (!current.IsReadOnly)
			{
				tb.Validated += mTbValidatedEventHandler;
				tb.KeyPress += mTbKeyPressEventHandler;
			}
			tb.ReadOnly = current.IsReadOnly;
			return tb;
		}

		/// <summary>
		/// Creates a enum dropbox for items
		/// </summary>
		private ComboBox CreateItemEnumDropbox(PropertyDescriptor current)
		{
			ComboBox cb = new ComboBox();
			cb.Tag = current; 
			cb.Width = this.ControlWidth;
			cb.TabIndex = this.Controls.Count;
			cb.DropDownStyle = ComboBoxStyle.DropDownList;
			// The list holds the enum member names, and the chosen name is later converted back
			// from the combo box text.
			string[] EnumArray = Enum.GetNames(current.PropertyType);
			foreach(string lElem in EnumArray)
			{
				cb.Items.Add(lElem);
			}
			if (!current.IsReadOnly)
			{
				cb.SelectedValueChanged+= new System.EventHandler(this.OnSelectedValueChanged);
			}
			cb.Enabled = !current.IsReadOnly;
			return cb; 
		}
		/// <summary>
		/// Creates a checkbox for items
		/// </summary>
		private CheckBox CreateItemCheckbox(PropertyDescriptor current)
		{
			CheckBox cb = new CheckBox();
			cb.Tag = current; 
			cb.AutoCheck = !current.IsReadOnly;
			cb.TabIndex = this.Controls.Count;
			// This handler is attached even for read-only properties; AutoCheck = false is what
			// prevents user clicks from toggling the box.
			cb.CheckedChanged+=new EventHandler(this.cb_CheckedChanged);
			return cb;
		}

		/// <summary>
		/// Creates a control for an item depending on the type.
		/// </summary>
		private Control CreateItemControl(PropertyDescriptor current)
		{
			// A read-only enum is shown in a text box instead of a disabled combo box.
			if (current.PropertyType.IsEnum)
			{
				if (current.IsReadOnly)
					return CreateItemTextbox(current);
				else
					return CreateItemEnumDropbox(current);
			}
			else if (current.PropertyType == typeof(bool))
			{
		
				return CreateItemCheckbox(current);
			}
		
			return CreateItemTextbox(current);
		}
		/// <summary>
		/// Adjust the distance between the columns if a category label starts in the middle of a column and crosses its end.
		/// </summary>
		private void AdjustCategoryLineBreak()
		{
			int Position = 0;
			string Category = "";
			// This pass recomputes every Position for the current column count. A category header
			// always starts a new row and always has its row to itself. A change of category
			// without a header also starts a new row.
			foreach (Item item in AutoItems)
			{
				// Adjust the position if the category makes a linefeed
				if (item.IsCategory )
				{
					while (Position % this.NumberOfColumns != 0)
					{
						Position++;
					}
				}
				else if (Category != item.Category && Position % this.NumberOfColumns != 0)
				{
					while (Position % this.NumberOfColumns != 0)
					{
						Position++;
					}
				}
				Category = item.Category;
				item.Position = Position++;

				// Adjust the position for the next item if the condition matches
				if (item.IsCategory )
				{
					while (Position % this.NumberOfColumns != 0)
					{
						Position++;
					}
				}

			}
		}

		private PropertyDescriptorCollection SortProperties(PropertyDescriptorCollection propDescs)
		{
			ObroTo.Attributes.PropertySorter sorter = new ObroTo.Attributes.PropertySorter();
			return propDescs.Sort(sorter);
		}
		/// <summary>
		/// Initializes all controls dynamically
		/// </summary>
		private void InitializeDynamicComponents()
		{
			// Old controls are removed before the null check, so assigning null leaves the panel
			// empty. The previous AutoItems list is dropped in that case.
			Control[] lOldControls = new Control[Controls.Count];
			Controls.CopyTo(lOldControls, 0);
			Controls.Clear();
			AutoItems = null;
			foreach (Control lOldCtrl in lOldControls)
			{
				Item lOldItem = lOldCtrl.Tag as Item;
				if (lOldItem == null)
					continue;
				Font lOldFont = lOldItem.IsCategory ? lOldCtrl.Font : null;
				lOldCtrl.Dispose();
				if (lOldFont != null)
					lOldFont.Dispose();
			}
			if (mObject != null)
			{
				AutoItems = new ArrayList();
				this.SuspendLayout();
				// The widths and column count must be known before the controls are created,
				// because the create methods size the controls from them.
				LabelWidth		= CalcMaxLabelWidth();
				NumberOfColumns = CalcNumberOfColumns();
				ControlWidth	= CalcControlWidth();
				PropertyDescriptorCollection infoOfProperty = TypeDescriptor.GetProperties(mObject);
				// Sorting and category headers are skipped on Windows CE.
				if (Environment.OSVersion.Platform != PlatformID.WinCE)
				{
					infoOfProperty = SortProperties(infoOfProperty);
				}

				ArrayList lCat = new ArrayList();

				for (int i = 0; i < infoOfProperty.Count; i++)  
				{
					if (!lCat.Contains(infoOfProperty[i].Category))
					{
						lCat.Add(infoOfProperty[i].Category);
					}
				}
				string CurrentCategory = "";
				int Position = 0;
				for (int i = 0; i < infoOfProperty.Count; i++)  
				{
					PropertyDescriptor current = infoOfProperty[i]; 
					// A header is added whenever the category differs from the previous property's
					// category, so a category that is split up by the sort gets a second header.
					if (current.Category != CurrentCategory)
					{
						CurrentCategory = current.Category;
						if (this.ShowCategories && Environment.OSVersion.Platform != PlatformID.WinCE)
						{
							Item itemCat = new Item();
							itemCat.IsCategory = true;
							itemCat.Position = Position;
							itemCat.Category = current.Category;
							itemCat.label = CreateCategoryLabel(current.Category);
							this.Controls.Add(itemCat.label);
							itemCat.label.Tag = itemCat;
							AutoItems.Add(itemCat);
							Position++;
						}
					}

					Item item = new Item();
					item.Position = Position;
					item.IsCategory = false;
					item.property = current;
					item.Category = current.Category;
					item.label = CreateItemLabel(CaptionAttribute.GetStandardLabelCaption(current));
					this.Controls.Add(item.label);
					item.control = CreateItemControl(current);
					this.Controls.Add(item.control);
					AutoItems.Add(item);
					Position++;
				}

				// The positions assigned here are provisional; ResizeAutoControls renumbers them
				// through AdjustCategoryLineBreak.
				ResizeAutoControls();
				ReloadDynamicControlsValue();
				this.ResumeLayout(true);
			}
		}
		#endregion
		#region protected functions

		/// <summary>
		/// Free the instance variables of this object.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// Setting this to false unsubscribes from the static units event.
				RefreshOnGlobalUnitsChange = false; // Event wieder abhängen.
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Override of on draw, to inform user, that he is drawing on it
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) 
		{
			base.OnPaint(e);

			if (base.DesignMode == true) 
			{
				using (SolidBrush WarningBrush = new SolidBrush(Color.Orange))
				{
					e.Graphics.FillRectangle(WarningBrush, this.ClientRectangle);
					e.Graphics.DrawString(GetType().Name, this.Font, Brushes.White, 0, 0);
				}
			}
		}

	
		/// <summary>
		/// Refresh all the dynamic controls.
		/// </summary>
		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			// Every invalidation reads all property values back from the object, including after
			// each repaint request.
			ReloadDynamicControlsValue();
			base.OnInvalidated (e);
		}

		/// <summary>
		/// Resize all the dynamic controls.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			// Setting the minimum scroll size to the client size means scrolling never happens
			// horizontally beyond one panel width.
			this.AutoScrollMinSize = this.ClientRectangle.Size; // Only one major collumn.
			this.AutoScrollPosition = new Point(0,0);
			ResizeAutoControls();
			base.OnSizeChanged (e);
		}
		/// <summary>
		/// Resize automatic controls.
		/// </summary>
		private void ResizeAutoControls()
		{

			//width of auto labels
			if (this.AutoItems != null)
			{
				this.SuspendLayout();
				LabelWidth		= CalcMaxLabelWidth();
				NumberOfColumns = CalcNumberOfColumns();
				ControlWidth	= CalcControlWidth();
				AdjustCategoryLineBreak();
				foreach (Item item in this.AutoItems)
				{
					item.label.Location = CalcItemLocation(item, true);
					if (item.IsCategory)
					{
						item.label.Width = this.LabelWidth + LabelControlOffset + ControlWidth;
					}
					else
					{
						item.label.Width = this.LabelWidth;
						if (item.control != null)
						{
							item.control.Location = CalcItemLocation(item, false);
							item.control.Width = this.ControlWidth; 
						}
					}
				}
				this.ResumeLayout(true);
			}
		}
		/// <summary>
		///  Reloads the submitted data into the forms data fields.
		/// </summary>
		protected void ReloadDynamicControlsValue()
		{
			//auto
			if (this.AutoItems != null)
			{
				foreach (Item item in this.AutoItems)
				{
					if (!item.IsCategory)
					{
						PropertyDescriptor current = item.property;
						Control ctrlExtra = item.control;
						if (current.PropertyType == typeof(bool))
						{
							((CheckBox)ctrlExtra).Checked = (bool)current.GetValue(this.mObject);
						} 
						else 
						{
							// Every value except a bool is shown as formatted text, with
							// underscores shown as spaces. This also applies to enum names in
							// combo boxes.
							ctrlExtra.Text = FormatAttribute.GetPropertyFormattedValue(current, this.mObject);
							
							// Unterstriche als Leerzeichen herausgeben, das ist angenehmer zu lesen.
							ctrlExtra.Text = ctrlExtra.Text.Replace("_", " ");

							// Failures from the validator are swallowed; a validator on a property
							// whose editor is not a text box fails the cast and gets no colour.
							try
							{
								if (item.Validator != null)
								{
									if (item.Validator.Validate(current.GetValue(mObject)))
									{
										((TextBox)item.control).BackColor = Color.LightGreen;
									}
									else
									{
										((TextBox)item.control).BackColor = Color.OrangeRed;
									}
								}
							}
							catch (Exception)
							{
							}
						}
					}

				} // foreach AutoItems
			} // if (this.AutoItems != null)
		}
		#endregion

		#region eventhandling for dynamically created controls
		/// <summary>
		/// Refresh if units change.
		/// </summary>
		private void DisplayUnits_Changed(object sender, System.EventArgs e)
		{
			// A units change rebuilds everything, because both the labels and the converted values
			// depend on the units.
			InitializeDynamicComponents();
		}

		/// <summary>
		/// Called if the focus of the TextBox is lost and the text is changed.
		/// </summary>
		private void tb_Validated(object sender, EventArgs e)
		{
			// Validated runs on every focus loss, so the value is written only when the parsed
			// value differs from the current one.
			ReadValueFromTextBox((TextBox)sender, false);
		}
		/// <summary>
		/// Called if the Enter key is pressed. 
		/// </summary>
		private void tb_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				// Enter forces the write even when the value is unchanged, so the setter runs
				// again.
				ReadValueFromTextBox((TextBox)sender, true);
			}
		}
		/// <summary>
		/// Called if the CheckBox state has  changed. 
		/// </summary>
		private void cb_CheckedChanged(object sender, EventArgs e)
		{
			ReadValueFromCheckBox((CheckBox)sender);
		}
		/// <summary>
		/// Called if the selected item changes. 
		/// </summary>
		private void OnSelectedValueChanged(object sender, EventArgs e)
		{
			ReadValueFromDropDown((ComboBox)sender);
		}

		/// <summary>
		/// Reads the value from the TextBox and store the read value into the object.
		/// </summary>
		private void ReadValueFromTextBox(TextBox tb, bool SetEvenIfNotChanged)
		{
			try
			{
				PropertyDescriptor prop  = ((Item)(tb.Tag)).property;
				object obj = prop.GetValue(mObject);
				// The current value is converted to display units first, so that the text is
				// parsed and compared in the same units the user sees.
				obj = ObroTo.Attributes.UnitsAttribute.GetOutputConvertedValue(prop, prop.GetValue(mObject));
				object oldObj = obj;
				if (ObroTo.StringConverter.ConvertFromString(ref obj, tb.Text))
				{
					// The value is converted back to the object's own units before storing. Parse
					// failures and setter exceptions are only traced, and the text box keeps the
					// rejected text until the next reload.
					if (!oldObj.Equals(obj) || SetEvenIfNotChanged)
					{
						prop.SetValue(mObject, ObroTo.Attributes.UnitsAttribute.GetInputConvertedValue(prop, obj));
					}
				}
  
			}
			catch (Exception exc)
			{
				System.Diagnostics.Trace.WriteLine(exc.Message);
			}
		}
		/// <summary>
		/// Reads the value from the CheckBox and store the read value into the object.
		/// </summary>
		private void ReadValueFromCheckBox(CheckBox cb)
		{
			try
			{
				PropertyDescriptor prop = ((Item)(cb.Tag)).property;
				prop.SetValue(mObject, cb.Checked);
			}
			catch (Exception exc)
			{
				System.Diagnostics.Trace.WriteLine(exc.Message);
			}
		}


		
		/// <summary>
		/// Reads the value from the DropDown and store the read value into the object.
		/// </summary>
		private void ReadValueFromDropDown(ComboBox cb)
		{
			try
			{
				PropertyDescriptor prop = ((Item)(cb.Tag)).property;
				object obj = prop.GetValue(mObject);
				if (ObroTo.StringConverter.ConvertFromString(ref obj, cb.Text))
				{
					prop.SetValue(mObject, obj);
				}

			}
			catch (Exception exc)
			{
				System.Diagnostics.Trace.WriteLine(exc.Message);
			}
		}
		#endregion

		/// <summary>
		/// Item links one property or category header to its label and editor. Both the label and
		/// the control point back to the Item through Tag.
		/// </summary>
		class Item
		{
			public int Position;
			public string Category;
			public System.Windows.Forms.Label label
			{
				get {return mLabel;}
				set
				{
					mLabel = value;
					// Setting the label overwrites its Tag with this Item, which is how event
					// handlers find the property.
					mLabel.Tag = this;
				}
			}

			private Label mLabel = null;
			public ObroTo.Attributes.ValidationAttribute Validator = null;
			public System.Windows.Forms.Control control
			{
				get {return mControl;}
				set
				{
					mControl = value;
					mControl.Tag = this;

					// Small upward nudges align the editor with its label text, and a check box
					// sits 2 px higher than the other controls.
					if (mControl.GetType() == typeof(System.Windows.Forms.CheckBox))
						this.ControlVerticalOffset = -4;
					else
						this.ControlVerticalOffset = -2;
				}
			}
			private Control mControl = null;
			public PropertyDescriptor property
			{
				get {return mproperty;}
				set
				{
					mproperty = value;
					// The validator is taken from the property's attributes every time the
					// property is assigned.
					this.Validator = ObroTo.Attributes.ValidationAttribute.GetValidationAttributeOfProperty(value);
				}
			}

			private PropertyDescriptor mproperty = null;
			public bool IsCategory = false;

			public int ControlVerticalOffset = 0;

		}
	}
}
