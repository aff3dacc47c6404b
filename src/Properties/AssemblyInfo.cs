using System.Reflection;

namespace EvraZo.Properties
{
    /// <summary>
    /// The assembly's version, shown in the window title.
    /// </summary>
    public class AssemblyInfo
    {
        public string AssemblyVersion { get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); } }
    }
}
