using System;
using System.Windows.Forms;

namespace Safemoney
{
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on its UI thread.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.Run(new MainWindow());
        }
    }
}
