using System;
using System.Windows.Forms;

namespace WindowsFormsApplication8
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Visual styles and text rendering must be set before any form is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The argument loftyGoalForm1 opens the Customers lookup; without it, the Products lookup.
            Application.Run(args.Length > 0 && args[0] == "loftyGoalForm1" ? (Form)new loftyGoalForm1() : new Form2());
        }
    }
}
