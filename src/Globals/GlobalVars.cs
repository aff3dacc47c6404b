/*
 * Holds mutable static settings, filled from workspace configuration variables when
 * MainWindowViewModel is constructed.
 */
using System;

namespace EvraZo.Globals
{
    public static class GlobalVars
    {
        public static string dscriptPath = "";
        public static string WorkSpaceName = "";
        public static string strTextStylePrefix = "";
        public static Boolean isPW = false;
    }
}
