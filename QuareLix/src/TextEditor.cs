using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace QuareLix
{
	public class TextEditor : System.Drawing.Design.UITypeEditor
	{
		public TextEditor()
		{
		}

		// overrides the UITypeEditor's method to define the button
		// so that pop up functionality will work.
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		// this is the function that actually does the work. We launch a
		// new instance of the Form and, when the value is a string, return
		// the edited text. Returning the input object means no change occurred.
		public override object EditValue(ITypeDescriptorContext context,
			System.IServiceProvider provider,
			object value)
		{
			object result = value;

			// create our form instance
			TextEditorForm editor = new TextEditorForm();
			editor.Text = context.PropertyDescriptor.Name;

			// Only string values can be edited. Any other value is shown with an explanatory
			// message and returned unchanged.
			editor.AllowEdition = value is string;
			if ( editor.AllowEdition )
				editor.EditedText = (string)value;
			else
				editor.EditedText = "The provided value is not a string and cannot be edited with this editor";

			// display the form
			editor.ShowDialog();
			// The text is read back after the dialog closes whatever way it was closed, so closing
			// it still returns the current text.
			if ( editor.AllowEdition )
				result = editor.EditedText;

			// return the new (or unchanged) value
			return result;
		}
	}
}
