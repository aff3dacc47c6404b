// A stand-in for MicroStation's SDK (Bentley.MstnPlatformNET): the add-in base that MicroStation
// loads, the session with its active file and model, and the COM application.
using System;
using Bentley.DgnPlatformNET;
using Bentley.Interop.MicroStationDGN;

namespace Bentley.MstnPlatformNET
{
    /// <summary>
    /// MicroStation creates an add-in with its module descriptor, then calls Run.
    /// </summary>
    public abstract class AddIn
    {
        protected AddIn(IntPtr mdlDesc) { }
        protected abstract int Run(string[] commandLine);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddInAttribute : Attribute
    {
        public string MdlTaskID { get; set; }
    }

    /// <summary>
    /// One active file with one model named "Default".
    /// </summary>
    public class Session
    {
        public static Session Instance { get; } = new Session();
        private readonly DgnFile file = new DgnFile();
        private readonly DgnModel model = new DgnModel { ModelName = "Default" };
        public DgnFile GetActiveDgnFile() { return file; }
        public DgnModel GetActiveDgnModel() { return model; }
    }
}

namespace Bentley.MstnPlatformNET.InteropServices
{
    public static class Utilities
    {
        /// <summary>
        /// The one COM application of the process.
        /// </summary>
        public static Application ComApp { get; } = new Application();
    }
}
