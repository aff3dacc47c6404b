// A stand-in for MicroStation's SDK (Bentley.Interop.MicroStationDGN): the parts of its COM object
// model that EvraZo calls. Nothing is drawn; the active model keeps the elements added to it, with
// what was set on them, so they can be read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bentley.Interop.MicroStationDGN
{
    public enum MsdDrawingMode { msdDrawingModeNormal = 0 }
    public enum MsdFillMode { msdFillModeNotFilled = 0 }

    public struct Point3d
    {
        public double X, Y, Z;
    }

    public struct Matrix3d { }

    public class View { }

    public interface IPrimitiveCommandEvents
    {
        void Cleanup();
        void DataPoint(ref Point3d Point, View View);
        void Dynamics(ref Point3d Point, View View, MsdDrawingMode DrawMode);
        void Keyin(string Keyin);
        void Reset();
        void Start();
    }

    /// <summary>
    /// One primitive command runs at a time. What MicroStation then sends it (data points, resets,
    /// cursor moves) comes from whoever plays MicroStation.
    /// </summary>
    public class CommandState
    {
        internal IPrimitiveCommandEvents primitive;

        public void StartPrimitive(IPrimitiveCommandEvents Primitive, bool UseCommandName)
        {
            StartDefaultCommand();
            primitive = Primitive;
            primitive.Start();
        }

        public void StartDefaultCommand()
        {
            IPrimitiveCommandEvents ended = primitive;
            primitive = null;
            if (ended != null)
            {
                ended.Cleanup();
            }
        }

        /// <summary>
        /// Does nothing in this stub, and nothing here ever sends cursor moves, so Dynamics is
        /// never called. In MicroStation this call makes the running primitive's Dynamics draw the
        /// element under the cursor.
        /// </summary>
        public void StartDynamics() { }
    }

    /// <summary>
    /// MicroStation's input, sent to the running primitive.
    /// </summary>
    public class CadInputQueue
    {
        private readonly CommandState commandState;
        internal CadInputQueue(CommandState commandState) { this.commandState = commandState; }
        public void SendDataPoint(ref Point3d Point) { commandState.primitive?.DataPoint(ref Point, new View()); }
        public void SendReset() { commandState.primitive?.Reset(); }
    }

    public class TextStyle
    {
        public string Name { get; set; }
    }

    public class TextStyles
    {
        private readonly List<TextStyle> styles = new List<TextStyle>();
        public TextStyle Add(string Name) { TextStyle style = new TextStyle { Name = Name }; styles.Add(style); return style; }
        public TextStyle Find(string Name) { return styles.FirstOrDefault(s => s.Name == Name); }
    }

    public class DesignFile
    {
        public TextStyles TextStyles { get; } = new TextStyles();
    }

    public class ElementEnumerator
    {
        private readonly Element[] elements;
        public ElementEnumerator(IEnumerable<Element> elements) { this.elements = elements.ToArray(); }
        public Element[] BuildArrayFromContents() { return elements; }
    }

    public class ModelReference
    {
        private readonly List<Element> elements = new List<Element>();
        public void AddElement(Element Element) { elements.Add(Element); }
        public ElementEnumerator Scan() { return new ElementEnumerator(elements); }
    }

    public abstract class Element
    {
        /// <summary>
        /// Draws nothing in this stub; in MicroStation, Redraw displays the element in its views in
        /// the given mode.
        /// </summary>
        public void Redraw(MsdDrawingMode DrawMode = MsdDrawingMode.msdDrawingModeNormal) { }

        public abstract void ScaleAll(ref Point3d Origin, double ScaleX, double ScaleY, double ScaleZ);

        protected static Point3d Scale(Point3d point, Point3d origin, double scaleX, double scaleY, double scaleZ)
        {
            return new Point3d { X = origin.X + (point.X - origin.X) * scaleX, Y = origin.Y + (point.Y - origin.Y) * scaleY, Z = origin.Z + (point.Z - origin.Z) * scaleZ };
        }
    }

    public class EllipseElement : Element
    {
        public Point3d CenterPoint { get; set; }
        public double PrimaryRadius { get; set; }
        public double SecondaryRadius { get; set; }

        public override void ScaleAll(ref Point3d Origin, double ScaleX, double ScaleY, double ScaleZ)
        {
            CenterPoint = Scale(CenterPoint, Origin, ScaleX, ScaleY, ScaleZ);
            PrimaryRadius *= ScaleX;
            SecondaryRadius *= ScaleY;
        }
    }

    public class ShapeElement : Element
    {
        private Point3d[] vertices;
        public ShapeElement(Point3d[] vertices) { this.vertices = (Point3d[])vertices.Clone(); }
        public Point3d[] GetVertices() { return (Point3d[])vertices.Clone(); }

        public override void ScaleAll(ref Point3d Origin, double ScaleX, double ScaleY, double ScaleZ)
        {
            Point3d origin = Origin;
            vertices = vertices.Select(v => Scale(v, origin, ScaleX, ScaleY, ScaleZ)).ToArray();
        }
    }

    public class TextElement : Element
    {
        public string Text { get; set; }
        public Point3d Origin { get; set; }
        public TextStyle TextStyle { get; set; }

        /// <summary>
        /// Moves only the origin; MicroStation's ScaleAll also scales the text's size.
        /// </summary>
        public override void ScaleAll(ref Point3d Origin, double ScaleX, double ScaleY, double ScaleZ)
        {
            this.Origin = Scale(this.Origin, Origin, ScaleX, ScaleY, ScaleZ);
        }
    }

    public class CellElement : Element
    {
        private readonly Element[] elements;
        public CellElement(Element[] elements) { this.elements = (Element[])elements.Clone(); }
        public string Name { get; set; }
        public Point3d Origin { get; set; }
        public ElementEnumerator GetSubElements() { return new ElementEnumerator(elements); }

        public override void ScaleAll(ref Point3d Origin, double ScaleX, double ScaleY, double ScaleZ)
        {
            this.Origin = Scale(this.Origin, Origin, ScaleX, ScaleY, ScaleZ);
            foreach (Element element in elements)
            {
                element.ScaleAll(ref Origin, ScaleX, ScaleY, ScaleZ);
            }
        }
    }

    public class Application
    {
        public Application() { CadInputQueue = new CadInputQueue(CommandState); }
        public CommandState CommandState { get; } = new CommandState();
        public CadInputQueue CadInputQueue { get; }
        public DesignFile ActiveDesignFile { get; } = new DesignFile();
        public ModelReference ActiveModelReference { get; } = new ModelReference();

        // MicroStation shows these in its message center; the stand-in writes them to standard output.
        public void ShowCommand(string Command) { Console.WriteLine(Command); }
        public void ShowPrompt(string Prompt) { Console.WriteLine(Prompt); }
        public void ShowError(string Message) { Console.WriteLine(Message); }

        /// <summary>
        /// An empty matrix. The Create methods below ignore it, along with Template and the fill
        /// mode. MicroStation orients new elements by the rotation and takes their symbology from
        /// the template.
        /// </summary>
        public Matrix3d Matrix3dIdentity() { return new Matrix3d(); }

        public EllipseElement CreateEllipseElement2(Element Template, ref Point3d Origin, double PrimaryRadius, double SecondaryRadius, ref Matrix3d Rotation, MsdFillMode FillMode)
        {
            return new EllipseElement { CenterPoint = Origin, PrimaryRadius = PrimaryRadius, SecondaryRadius = SecondaryRadius };
        }

        public ShapeElement CreateShapeElement1(Element Template, ref Point3d[] Vertices, MsdFillMode FillMode)
        {
            return new ShapeElement(Vertices);
        }

        public TextElement CreateTextElement1(Element Template, string Text, ref Point3d Origin, ref Matrix3d Rotation)
        {
            return new TextElement { Text = Text, Origin = Origin };
        }

        public CellElement CreateCellElement1(string Name, ref Element[] Elements, ref Point3d Origin, bool IsPointCell)
        {
            return new CellElement(Elements) { Name = Name, Origin = Origin };
        }
    }
}
