/*
 * A Button whose paint override only calls the base painting.
 */
using System.Windows.Forms;

namespace QuavoRix.Controls
{
    class ButtonMenu : Button
    {

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            
        }


    }
}
