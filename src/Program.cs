using System;
using System.Windows.Forms;

namespace QuavoRix
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Runs the message loop until MainForm closes.
            Application.Run(new MainForm());
            
        }
    }
}
