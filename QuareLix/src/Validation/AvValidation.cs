/*
 * Checks the text or selection of Windows Forms controls and reports failures through an
 * ErrorProvider bound to the parent form. Each Validate method returns true on success. On failure
 * it passes a message, usually a localized string looked up through AvResource, to SetError. A
 * passing check never clears an earlier error, so callers clear it with ResetError. An optional
 * message control set by SetErrorTextControl also shows the first error text.
 */
using System;
using System.Windows.Forms;

namespace QuareLix.Validation
{
	public class AvValidation {
		public AvResource mRes;
		public Control mMsgControl;
		private ErrorProvider mErrorItems = null;

		public AvValidation(ContainerControl formParent) {
			mRes = new AvResource();
			mMsgControl = null;
			this.mErrorItems = new ErrorProvider(formParent);
			// With this blink style the icon blinks when a control's error text changes to a
			// different message.
			mErrorItems.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.BlinkIfDifferentError;
		}

		public void SetErrorTextControl(Control msgControl) {
			this.mMsgControl = msgControl;
		}

		public bool ValidateDecimalRange(Control cont, decimal limitLow, decimal limitHigh) {
			decimal val;
			bool valid = false;
			// Limits given in reverse order are swapped, so (10, 1) checks 1 to 10; both limits
			// are inclusive.
			if (limitLow > limitHigh) {
				decimal saveVal = limitHigh;
				limitHigh = limitLow;
				limitLow = saveVal;
			}
			try {
				val = decimal.Parse(cont.Text);
				if (val < limitLow || val > limitHigh) {
					string addInfo = String.Format(mRes.Mgr.GetString("ErrOutOfRange"),
						limitLow, limitHigh);
					SetError(cont, addInfo);
				}
				else
					valid = true;
			}
			catch (Exception e) {
				string addInfo = String.Format(mRes.Mgr.GetString("ErrOutOfRange"),
					limitLow, limitHigh);
				// Text that decimal.Parse rejects, such as "abc" or an empty string, fails and
				// shows the parse exception's own message.
				SetError(cont, e.Message);
			}
			return valid;
		}
		public bool ValidateUInt32Range(Control cont, uint limitLow, uint limitHigh) {
			uint val;
			bool valid = false;
			if (limitLow > limitHigh) {
				uint saveVal = limitHigh;
				limitHigh = limitLow;
				limitLow = saveVal;
			}
			try {
				val = uint.Parse(cont.Text);
				if (val < limitLow || val > limitHigh) {
					string addInfo = String.Format(mRes.Mgr.GetString("ErrOutOfRange"),
						limitLow, limitHigh);
					SetError(cont, addInfo);
				}
				else
					valid = true;
			}
			catch (Exception e) {
				string addInfo = String.Format(mRes.Mgr.GetString("ErrIntOutOfRange"),
					limitLow, limitHigh);
				// Negative numbers and values above uint.MaxValue also land here, since uint.Parse
				// rejects them.
				SetError(cont, e.Message);
			}
			return valid;
		}

		/// <summary>
		/// The error goes on parent rather than on the buttons; an empty radioBtns list always
		/// fails.
		/// </summary>
		public bool ValidateRadioSelection(Control parent, params RadioButton[] radioBtns) {
			bool sel = false;
			foreach(RadioButton rb in radioBtns) {
				if (rb.Checked) {
					sel = true;
					break;
				}
			}

			if (sel == false) {
				String sMsg = this.mRes.Mgr.GetString("ErrNoSelection");
				this.SetError(parent, sMsg);
			}
			return sel;
		}

		public bool ValidateFileExists(Control ctrl) {
			bool fExist;
			string fileName = ctrl.Text;
			// File.Exists returns false for an empty name or a directory path, so both fail here.
			fExist = System.IO.File.Exists(fileName);

			if (fExist == false) {
				string errText = mRes.Mgr.GetString("ErrFileNotExist");
				this.SetError(ctrl, errText);
			}
			return fExist;
		}
		public bool ValidatePathCharacters(Control ctrl) {
			bool fIsValid;
			string name = ctrl.Text;
			// Only characters in Path.InvalidPathChars fail; an empty name passes.
			fIsValid = (name.IndexOfAny(System.IO.Path.InvalidPathChars) < 0);

			if (fIsValid == false) {
				string errText = mRes.Mgr.GetString("errInvalidCharactersInPath");
				this.SetError(ctrl, errText);
			}
			return fIsValid;
		}

		public bool ValidateControlNotEmpty(Control ctrl) {
			bool valid = (ctrl.Text != null && ctrl.Text.Length > 0);
			if (!valid) {
				string errText = mRes.Mgr.GetString("ErrNoValue");
				this.SetError(ctrl, errText);
			}
			return valid;
		}

		public bool ValidateComboSelection(ComboBox cb) {
			// SelectedIndex is -1 while no item is selected.
			bool valid = (cb.SelectedIndex >= 0);
			if (!valid) {
				string errText = mRes.Mgr.GetString("ErrNoSelection");
				this.SetError(cb, errText);
			}
			return valid;
		}

		public bool ValidateRegexp(Control ctrl, String regexp, String errMsg) {
			bool valid;
			// The pattern is not anchored, so "\d+" accepts "a1"; errMsg is shown as given, not
			// looked up in resources.
			System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex(regexp);

			valid = regEx.IsMatch(ctrl.Text);

			if (!valid) {
				this.SetError(ctrl, errMsg);
			}
			return valid;
		}

		public void ResetError(Control ctrl) {
			this.SetError(ctrl, null);
		}

		public void SetError(Control cont, string textValue) {
			// The negative padding draws the icon over the control's right edge.
			this.mErrorItems.SetIconPadding(cont, -10);
			this.mErrorItems.SetIconAlignment(cont, ErrorIconAlignment.MiddleRight);
			mErrorItems.SetError(cont, textValue);
			if (mMsgControl != null) {
				// Null empties the message control; otherwise text is written only into an empty
				// one, so the first error stays shown until a reset.
				if (textValue == null) {
					mMsgControl.Text = "";
				}
				else {
					if (mMsgControl.Text.Length == 0)
						mMsgControl.Text = textValue;
				}
			}
		}
	}
}
