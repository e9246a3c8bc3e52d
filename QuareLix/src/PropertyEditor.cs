/*
 * Edits a property value in a modal PropertyEditorForm that holds a property grid. It works on a
 * clone when the value is a cloneable class, and it forwards each grid value change to the static
 * PropertyValueChanged event.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace QuareLix
{
	public class PropertyEditor : UITypeEditor
	{
		public PropertyEditor()
		{
		}

		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// The handler is static, so subscribers hear changes made through every editor instance.
		/// </summary>
		private static PropertyValueChangedEventHandler mVchEventHandler;
		public static event PropertyValueChangedEventHandler PropertyValueChanged
		{
			add
			{
				mVchEventHandler += value;
			}
			remove
			{
				mVchEventHandler -= value;
			}
		}

		public override object EditValue(ITypeDescriptorContext context,
			System.IServiceProvider provider, object value)
		{
			object result = value;

			// instantiate our UI form
			PropertyEditorForm p = new PropertyEditorForm();
			p.Text = context.PropertyDescriptor.Name;
			// Cloning keeps the grid's edits off the original object; any other value is edited in
			// the grid as it is given.
			if (value != null && value.GetType().IsClass && value is ICloneable)
			{
				ICloneable cValue = value as ICloneable;
				result = cValue.Clone();
			}
			p.propertyGrid.SelectedObject = result;
			p.propertyGrid.PropertyValueChanged +=
				new PropertyValueChangedEventHandler(propertyGrid_PropertyValueChanged);
			p.ShowDialog();
			return result;	// return the result
		}

		private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			if (mVchEventHandler != null)
				mVchEventHandler(s, e);
		}
	}
}
