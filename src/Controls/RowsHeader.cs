using System.Drawing;
using System.Windows.Forms;

namespace QuavoRix.Controls
{
    /// <summary>
    /// The strip above the KPI list with the titles of its columns.
    /// </summary>
    public class RowsHeader : UserControl
    {
        private KpiPanel kpiPanel;
        private bool isShowText = false;
        private Font font = new Font("Arial", 8, FontStyle.Bold);
        private Brush brush = new SolidBrush(Color.FromArgb(187, 95, 49));

        public RowsHeader(KpiPanel kpiPanel)
        {
            this.kpiPanel = kpiPanel;
            BackColor = Color.FromArgb(37, 37, 37);
        }

        public bool IsShowText
        {
            get { return isShowText; }
            set { isShowText = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!isShowText)
                return;
            Graphics gr = e.Graphics;
            int y = (Height - (int)gr.MeasureString("Dummy", font).Height) / 2;
            // The list draws its text from x = 4: title, then the actual value right-aligned in its
            // column, then the variance and its arrow.
            int x = 4;
            gr.DrawString("KPI", font, brush, x, y);
            x += kpiPanel.widthTitle + kpiPanel.widthCurrent;
            gr.DrawString("Actual", font, brush, x - gr.MeasureString("Actual", font).Width, y);
            x += (kpiPanel.widthVar + kpiPanel.widthArrow) / 2;
            gr.DrawString("Variance", font, brush, x - gr.MeasureString("Variance", font).Width / 2, y);
        }
    }
}
