using System;
using Bentley.MstnPlatformNET;
using EvraZo.Views;

namespace EvraZo
{
    /// <summary>
    /// The class that MicroStation loads with "mdl load EvraZo". It opens the main window.
    /// </summary>
    [AddIn(MdlTaskID = "EvraZo")]
    internal sealed class EvraZoAddIn : AddIn
    {
        private EvraZoAddIn(IntPtr mdlDesc) : base(mdlDesc) { }

        protected override int Run(string[] commandLine)
        {
            new MainWindow().Show();
            return 0;
        }
    }
}
