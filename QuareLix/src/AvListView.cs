namespace QuareLix {
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// This list view lets an IAllowChanges handler veto mouse clicks and key presses before they
	/// can change the selection.
	/// </summary>
	public class AvListView : ListView, IMessageFilter	{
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
			// Under Mono the clicks and keys go to inner windows of the list view (its item area),
			// not to WndProc; a message filter puts them through the same check.
			if (System.Type.GetType("Mono.Runtime") != null) {
				Application.AddMessageFilter(this);
			}
		}

		/// <summary>
		/// Mono only: a click or key meant for one of the list view's inner windows is dropped
		/// when the handler refuses the change, as WndProc drops the list view's own.
		/// </summary>
		public bool PreFilterMessage(ref Message m) {
			if ((m.Msg == WM_LBUTTONDOWN  ||  m.Msg == WM_KEYDOWN) && IsHandleCreated && m.HWnd != Handle) {
				Control target = Control.FromHandle(m.HWnd);
				if (target != null && Contains(target)) {
					return !this.mIAllowChanges.AllowSelectionChange(this);
				}
			}
			return false;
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
				Application.RemoveMessageFilter(this);
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
	}
