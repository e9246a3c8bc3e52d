namespace QuareLix {
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// This list view lets an IAllowChanges handler veto mouse clicks and key presses before they
	/// can change the selection.
	/// </summary>
	public class AvListView : ListView	{
		private const int  WM_KEYDOWN =		0x0100;
		private const int  WM_LBUTTONDOWN = 0x0201;
		private IAllowChanges mIAllowChanges;

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AvListView() {
			InitializeComponent();
			mIAllowChanges = null;
		}
		/// <summary> 
		/// Der Designer unterstützt diese Methode. Der Inhalt der Methode sollte
		/// mit dem Code-Editor nicht geändert werden.
		/// </summary>
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}

		public void SetChangeHandler(IAllowChanges allowChanges) {
			mIAllowChanges = allowChanges;
		}

		protected override void WndProc(ref Message m) {
            if(this.mIAllowChanges != null) {
				// Only left mouse down and key down are filtered. When no handler is set, every
				// message passes through.
				if (m.Msg == WM_LBUTTONDOWN  ||  m.Msg == WM_KEYDOWN) {
					if (this.mIAllowChanges.AllowSelectionChange(this)) {
						base.WndProc(ref m);
						return;
					}
					else {
						// Dropping the message means the list view never sees the click or key, so
						// the selection stays as it is.
						return;				// Deactivate message call
					}
				}
			}
			base.WndProc (ref m);
		}

		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
	}
