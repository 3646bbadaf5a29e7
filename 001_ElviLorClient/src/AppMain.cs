using System;
using System.Windows;

using Logger = ElviLor.Core.Logger;

namespace ElviLor.Client
{
    /// <summary>
    /// Main entry point for the application
    /// </summary>
    class AppMain
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main(string[] args)
        {

            App app = new ElviLor.Client.App();
            SetUpdateCheck(args);
            app.InitializeComponent();
            app.Run();

        }


        private static void SetUpdateCheck(string[] args)
        {
            try {
                if (args != null && args.Length > 0 && args[0] == "force_launcher") {
                    App.IsCheckUpdate = false;
                }
            } catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }

    }
}
