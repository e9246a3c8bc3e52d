/*
 * Message-box front end that builds each dialog title from a shared application name plus a
 * caption chosen by icon. The static constructor loads the five captions from AvResource.Mgr on
 * first use of the class, and callers may override them or set ApplicationName through the static
 * properties. Every Show overload gets its title from GetTitle and passes the rest to
 * MessageBox.Show.
 */
using System.Text;
using System.Windows.Forms;
using ObroTo;

namespace ObroTo.UI
{
	/// <summary>
	/// Summary description for AvPgmException.
	/// </summary>
	public class AvPgmException
	{
		#region static members
		private static string mParentAppname;
		private static string mDefaultErrorTitle;
		private static string mDefaultWarningTitle;
		private static string mDefaultQuestionTitle;
		private static string mDefaultInfoTitle;
		private static string mDefaultNoneTitle;

		public static string ApplicationName { get{ return mParentAppname; } set{ mParentAppname = value;}}
		public static string ErrorTitle { get{ return mDefaultErrorTitle; } set{ mDefaultErrorTitle = value;}}
		public static string WarningTitle { get{ return mDefaultWarningTitle; } set{ mDefaultWarningTitle = value;}}
		public static string QuestionTitle { get{ return mDefaultQuestionTitle; } set{ mDefaultQuestionTitle = value;}}
		public static string InfoTitle { get{ return mDefaultInfoTitle; } set{ mDefaultInfoTitle = value;}}
		public static string NoneTitle { get{ return mDefaultNoneTitle; } set{ mDefaultNoneTitle = value;}}

		/// <summary>
		/// Runs once, before any Show call. A resource name missing from the manager yields a null
		/// caption, which string concatenation treats as empty.
		/// </summary>
		static AvPgmException()
		{
			ErrorTitle		= AvResource.Mgr.GetString("DefaultErrorTitle");
			WarningTitle	= AvResource.Mgr.GetString("DefaultWarningTitle");
			QuestionTitle	= AvResource.Mgr.GetString("DefaultQuestionTitle");
			InfoTitle		= AvResource.Mgr.GetString("DefaultInfoTitle");
			NoneTitle		= AvResource.Mgr.GetString("DefaultNoneTitle");
		}

		#endregion
		#region 'Show' Methods

		/// <summary>
		/// The two shortest overloads use the Error caption but pass no icon, so the box shows
		/// none.
		/// </summary>
		public static System.Windows.Forms.DialogResult Show (System.Windows.Forms.IWin32Window owner, string text)
		{
			return MessageBox.Show ( owner, text, GetTitle(MessageBoxIcon.Error));
		}


		public static System.Windows.Forms.DialogResult Show (System.Windows.Forms.IWin32Window owner, string text, MessageBoxButtons buttons)
		{
			return MessageBox.Show ( owner, text, GetTitle(MessageBoxIcon.Error), buttons);
		}


		public static System.Windows.Forms.DialogResult Show (System.Windows.Forms.IWin32Window owner, string text, MessageBoxButtons buttons, MessageBoxIcon mbicon)
		{
			return MessageBox.Show ( owner, text, GetTitle(mbicon), buttons, mbicon);
		}


		public static System.Windows.Forms.DialogResult Show (System.Windows.Forms.IWin32Window owner, string text, MessageBoxButtons buttons, MessageBoxIcon mbicon, MessageBoxDefaultButton defbutton)
		{
			return MessageBox.Show ( owner, text, GetTitle(mbicon), buttons, mbicon, defbutton);
		}


		public static System.Windows.Forms.DialogResult Show (System.Windows.Forms.IWin32Window owner, string text, MessageBoxButtons buttons, MessageBoxIcon mbicon, MessageBoxDefaultButton defbutton, MessageBoxOptions options)
		{
			return MessageBox.Show(owner, text, GetTitle(mbicon), buttons, mbicon, defbutton, options);
		}

		
		#endregion
		#region Utility Methods

		/// <summary>
		/// Example: ApplicationName "Tool" with a Warning icon gives "Tool " followed by
		/// WarningTitle. Icon aliases share values, so Exclamation lands in the Warning case,
		/// Asterisk in Information, and Hand and Stop in Error. With ApplicationName unset, the
		/// title starts with a space.
		/// </summary>
		private static string GetTitle(MessageBoxIcon MsgType)
		{
			switch ( MsgType)
			{
				case MessageBoxIcon.Question:
					return ApplicationName + " " + QuestionTitle;

				case MessageBoxIcon.Information:
					return ApplicationName + " " + InfoTitle;

				case MessageBoxIcon.Warning:
					return ApplicationName + " " + WarningTitle;

				case MessageBoxIcon.None:
					return ApplicationName + " " + NoneTitle;

				case MessageBoxIcon.Error:
				default:
					return ApplicationName + " " + ErrorTitle;
			}
		} // GetTitle(...)

		#endregion
	} // public class AvPgmException 
}
