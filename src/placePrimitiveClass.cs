using System.Collections.Generic;
using System.Linq;
using Bentley.Interop.MicroStationDGN;
using static Bentley.MstnPlatformNET.InteropServices.Utilities;
using EvraZo.Globals;

namespace EvraZo
{
    /// <summary>
    /// The flow that both placement commands share: the cell that the subclass builds follows the
    /// cursor, and a data point adds it to the active model.
    /// </summary>
    public abstract class placePrimitiveClass : IPrimitiveCommandEvents
    {
        private const double dblLineSpacing = 0.25;
        private string strCommandName;
        private string strTextStyle;

        protected placePrimitiveClass(string strCommandName, string strTextStyle)
        {
            this.strCommandName = strCommandName;
            this.strTextStyle = strTextStyle;
        }

        /// <summary>
        /// Builds the cell for a data point or cursor position.
        /// </summary>
        protected abstract CellElement CreateCell(Point3d point);

        public void Start()
        {
            ComApp.ShowCommand(strCommandName);
            ComApp.ShowPrompt("Enter placement point");
            ComApp.CommandState.StartDynamics();
        }

        public void Dynamics(ref Point3d Point, View View, MsdDrawingMode DrawMode)
        {
            CreateCell(Point).Redraw(DrawMode);
        }

        public void DataPoint(ref Point3d Point, View View)
        {
            ComApp.ActiveModelReference.AddElement(CreateCell(Point));
            ComApp.CommandState.StartDefaultCommand();
        }

        public void Reset()
        {
            ComApp.CommandState.StartDefaultCommand();
        }

        public void Keyin(string Keyin) { }
        public void Cleanup() { }

        protected static Point3d Offset(Point3d point, double x, double y)
        {
            return new Point3d { X = point.X + x, Y = point.Y + y, Z = point.Z };
        }

        /// <summary>
        /// Adds the lines that are not blank one under another, centred on y, in the text style
        /// named with the workspace's prefix where the file has it.
        /// </summary>
        protected void AddTexts(List<Element> elements, Point3d point, double x, double y, params string[] strLines)
        {
            string[] strTexts = strLines.Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();
            TextStyle style = ComApp.ActiveDesignFile.TextStyles.Find(GlobalVars.strTextStylePrefix + strTextStyle);
            Matrix3d rotation = ComApp.Matrix3dIdentity();
            for (int i = 0; i < strTexts.Length; i++)
            {
                Point3d origin = Offset(point, x, y + (strTexts.Length - 1 - 2 * i) * dblLineSpacing / 2);
                TextElement text = ComApp.CreateTextElement1(null, strTexts[i], ref origin, ref rotation);
                if (style != null)
                {
                    text.TextStyle = style;
                }
                elements.Add(text);
            }
        }

        protected static CellElement CreateCell(string strCellName, List<Element> elements, Point3d origin)
        {
            Element[] cellElements = elements.ToArray();
            return ComApp.CreateCellElement1(strCellName, ref cellElements, ref origin, false);
        }
    }
}
