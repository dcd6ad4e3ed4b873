using System;
using System.Windows.Forms;

namespace ValmeRia
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ValmeRia form = new ValmeRia();
            // The constructor can call Close before the form is shown, which disposes it.
            if (!form.IsDisposed) Application.Run(form);
        }
    }
}
