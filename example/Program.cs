/*
 * Runs the add-in as a standalone WPF program. It first puts one item-type schema with a
 * signature-sheet class into the session's active file, plus one instance of that class on a cell
 * header of the active model. It then uses reflection to find the add-in type, builds it through
 * its non-public constructor with a zero descriptor, and calls its non-public Run with no
 * arguments. Finally it hands the thread to the WPF dispatcher.
 */
using System;
using System.Linq;
using System.Reflection;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.DgnPlatformNET.Elements;
using Bentley.ECObjects.Schema;
using Bentley.MstnPlatformNET;

namespace EvraZo.Example
{
    /// <summary>
    /// Does MicroStation's part, and no more: a signature sheet in the active model, the add-in
    /// loaded as MicroStation loads it, and WPF's dispatcher so that its window stays.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            DgnFile file = Session.Instance.GetActiveDgnFile();
            DgnModel model = Session.Instance.GetActiveDgnModel();
            ECSchema schema = new ECSchema("DgnCustomItemTypes_SOLRIMEX_ItemTypes");
            ECClass sheet = new ECClass("SOLRIMEX_Signature_Sheet");
            schema.AddClass(sheet);
            file.Schemas.Add(schema);
            // ModelRef and Model are both the active model and the element is a cell header, so
            // the tests' rules let hasSignatureItemType count this instance.
            file.Instances.Add(new DgnECInstance { InstanceId = "1", ClassDefinition = sheet, Element = new Element { ElementType = MSElementType.CellHeader }, ModelRef = model, Model = model });

            System.Windows.Application app = new System.Windows.Application();
            // Single throws unless exactly one type in the assembly carries AddInAttribute.
            Type addInType = typeof(EvraZo.Globals.GlobalVars).Assembly.GetTypes().Single(t => t.IsDefined(typeof(AddInAttribute), false));
            object addIn = Activator.CreateInstance(addInType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero }, null);
            addInType.GetMethod("Run", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(addIn, new object[] { new string[0] });
            app.Run();
        }
    }
}
