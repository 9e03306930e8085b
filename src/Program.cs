/*
 * Runs the Windows Forms message loop with a new TForm as its main window.
 */
using System;
using System.Windows.Forms;

namespace TForm
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new TForm());
        }
    }
}
