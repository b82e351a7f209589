/*
 * Entry point: turns on visual styles and GDI text rendering for controls, then runs the message
 * loop until the Viewer form closes.
 */
using System;
using System.Windows.Forms;

namespace ImageViewer
{
    internal static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
	    Application.Run(new Viewer());
        }
    }
}
