/*
 * A windowless control that fills itself opaquely with the shared background colour.
 */
using System.Windows.Forms;
using ObroTo;

namespace QuareLix.WindowlessControls
{
    public class Background : WindowlessControl
    {
        public Background()
        {
            this.BackColor = RalroroColors.Background;
            this.Transparent = false;
        }
    }
}
