using System.Windows.Forms;
using QuavoRix.Controls;
using QuavoRix.Chart;
using QuavoRix.BL;
using System.Resources;
using System.ComponentModel;

namespace QuavoRix.BL
{
    /// <summary>
    /// Application-wide shared state held in static fields; every reader sees the same values.
    /// </summary>
    public class QuavoRixStaticConstants
    {
        public static bool bRedrawgrid;
        
        public static bool bActivated = false;

        public static string QuavoRixVerion = "2.0";
        
        /// <summary>
        /// These controls are created once when the class is first used and shared by every screen
        /// that reads them. The views are panels, which take no focus, so the detail panel keeps
        /// it and reads the keys.
        /// </summary>
        public static TextBox Activate_Text = new TextBox();
        public static TextBox Activate_TextServer = new TextBox();
        public static Control ChartControl = new Panel();
        public static Control NewsControl = new Panel();
        public static Control GridControl = new Panel();
        public static Control ContactControl = new Panel();

        public static ChartGraphics chartGraphics;

        public static Control PieControl = new Panel();
        public static Control LineControl = new Panel();

        /// <summary>
        /// Index of the feed item the Grid reads; it must name an existing item before a grid is
        /// drawn.
        /// </summary>
        public static int iCurrentIndex;

        public static PictureBox Activate_Button;

        public static string strCurrentControl;

        /// <summary>
        /// Resources are looked up under the DetailPanel type, so this manager finds only that
        /// panel's resources.
        /// </summary>
        public static ComponentResourceManager resources = new ComponentResourceManager(typeof(Controls.DetailPanel));

        public static float Hfont;

    }
}
