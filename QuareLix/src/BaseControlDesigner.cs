/*
 * Design-time support for BaseControl: offers two cached designer verbs and a typed view of the
 * designed control.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using QuareLix.WindowlessControls;

namespace QuareLix
{
	/// <summary>
	/// BaseControlDesigner provides the needed services
	///  for our controls.
	/// 
	/// </summary>
	public class BaseControlDesigner : System.Windows.Forms.Design.ControlDesigner
	{

		//	The Designer Executable Commands (Verbs)
		private DesignerVerbCollection m_Verbs;

		public override System.ComponentModel.Design.DesignerVerbCollection Verbs
		{
			get
			{
				// Built on first request and reused afterwards; both verbs are created with no
				// handler.
				if (m_Verbs == null)
				{
					m_Verbs = new DesignerVerbCollection();
					m_Verbs.Add(new DesignerVerb("Auto Format", null));
                    m_Verbs.Add(new DesignerVerb("Something Else", null));

				}
				return m_Verbs;
			}
		}

		public BaseControl BaseControl
		{
			// Casting means accessing this throws InvalidCastException if the designed component
			// is not a BaseControl.
			get { return (BaseControl)Control; }
		}

	}

}
