/*
 * Drives the view model's placement and validation through MicroStation's COM objects. Each test
 * builds a view model without running its constructor, starts a command, sends data points through
 * ComApp's input queue and reads back the cells added to the active model. ComApp, the session's
 * file and the text styles are static and shared by every test in the process, so the helpers
 * compare element counts before and after. For the same reason, the signature tests clear and
 * refill the file's schemas and instances before checking.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.ECObjects.Schema;
using Bentley.Interop.MicroStationDGN;
using Bentley.MstnPlatformNET;
using EvraZo.Globals;
using EvraZo.ViewModels;
using Xunit;
using static Bentley.MstnPlatformNET.InteropServices.Utilities;

namespace EvraZo.Tests
{
    public class PlacementTests
    {
        static PlacementTests()
        {
            // As the view model's constructor sets it for the OHDOTCEV02 workspace.
            GlobalVars.strTextStylePrefix = "~P_";
            // Both styles must exist under the prefixed names that AddTexts looks up. Without
            // them, TextStyle stays null and the style assertions throw.
            ComApp.ActiveDesignFile.TextStyles.Add("~P_Seal");
            ComApp.ActiveDesignFile.TextStyles.Add("~P_Signature");
        }

        /// <summary>
        /// The view model's constructor shows WPF's message boxes, which Mono lacks, so it is taken
        /// unconstructed, with what its initializers set.
        /// </summary>
        private static MainWindowViewModel ViewModel()
        {
            // GetUninitializedObject skips constructors and field initializers, so every field not
            // set below keeps its type default: null strings and false flags.
            MainWindowViewModel vm = (MainWindowViewModel)FormatterServices.GetUninitializedObject(typeof(MainWindowViewModel));
            vm.TitleCollection = new ObservableCollection<string>();
            // E- matches the engineer seal chosen below, and the seal-kind test relies on this
            // prefix.
            vm.strLicenseNo = "E-";
            // Scale 1 keeps the placed geometry in unscaled units, so the seal circle's radius is
            // 1.
            vm.strScale = "1";
            vm.strPlacementLocation = "Bottom Left";
            vm.isEngSeal = true;
            return vm;
        }

        private static Element[] Elements()
        {
            // The active model keeps every element placed by every test, so callers must not
            // expect an empty model.
            return ComApp.ActiveModelReference.Scan().BuildArrayFromContents();
        }

        private static T[] Parts<T>(CellElement cell)
        {
            // OfType keeps the cell's parts in insertion order: the circle or field rectangle
            // first, then the texts from top to bottom.
            return cell.GetSubElements().BuildArrayFromContents().OfType<T>().ToArray();
        }

        /// <summary>
        /// Sends a data point as MicroStation would, and returns the one cell that it placed.
        /// </summary>
        private static CellElement DataPoint(double x, double y)
        {
            // Counting before and after proves that the data point placed exactly one element.
            // With no primitive running, SendDataPoint does nothing and the assert fails.
            int count = Elements().Length;
            Point3d point = new Point3d { X = x, Y = y };
            ComApp.CadInputQueue.SendDataPoint(ref point);
            Assert.Equal(count + 1, Elements().Length);
            return (CellElement)Elements().Last();
        }

        private static IECClass[] PutSignatureSchema(params string[] strLabels)
        {
            DgnFile file = Session.Instance.GetActiveDgnFile();
            // Clearing both lists keeps schemas and instances from earlier tests out of
            // hasSignatureItemType's count.
            file.Schemas.Clear();
            file.Instances.Clear();
            ECSchema schema = new ECSchema("DgnCustomItemTypes_SOLRIMEX_ItemTypes");
            foreach (string strLabel in strLabels)
            {
                schema.AddClass(new ECClass(strLabel));
            }
            file.Schemas.Add(schema);
            return schema.GetClasses();
        }

        /// <summary>
        /// modelRef and model are passed separately so a test can put an instance under a reference
        /// attachment whose model still carries the active name.
        /// </summary>
        private static void PutInstance(IECClass ecClass, MSElementType elementType, DgnModelRef modelRef, DgnModel model)
        {
            Session.Instance.GetActiveDgnFile().Instances.Add(new DgnECInstance { InstanceId = "1", ClassDefinition = ecClass, Element = new Bentley.DgnPlatformNET.Elements.Element { ElementType = elementType }, ModelRef = modelRef, Model = model });
        }

        [Fact]
        public void PlaceSealPlacesTheSealWithItsTexts()
        {
            MainWindowViewModel vm = ViewModel();
            vm.selTitle = "ROADWAY";
            vm.strSubTitle = "DISTRICT 12";
            vm.strName1 = "JANE DOE";
            // A blank line is dropped by AddTexts, so only five texts remain.
            vm.strName2 = " ";
            vm.strName3 = "JOHN ROE";
            vm.strLicenseNo = "E-12345";
            vm.PlaceSealCommandMethod();
            CellElement seal = DataPoint(10, 20);

            Assert.Equal("EngineerSeal", seal.Name);
            TextElement[] texts = Parts<TextElement>(seal);
            Assert.Equal(new[] { "ROADWAY", "DISTRICT 12", "JANE DOE", "JOHN ROE", "E-12345" }, texts.Select(t => t.Text));
            Assert.All(texts, t => Assert.Equal("~P_Seal", t.TextStyle.Name));
            EllipseElement circle = Parts<EllipseElement>(seal).Single();
            // For point (10,20) with Bottom Left and scale 1, the centre is (11,21) and the radius
            // is 1, so subtracting the radius gives back the point. The precision of 9 digits
            // absorbs rounding.
            Assert.Equal(10, circle.CenterPoint.X - circle.PrimaryRadius, 9);
            Assert.Equal(20, circle.CenterPoint.Y - circle.PrimaryRadius, 9);
        }

        [Fact]
        public void SealKindCornerAndScaleFollowTheWindow()
        {
            MainWindowViewModel vm = ViewModel();
            vm.strName1 = "JANE DOE";
            vm.isEngSeal = false;
            vm.isSurvSeal = true;
            vm.PlaceSealCommandMethod();
            Assert.Equal("SurveyorSeal", DataPoint(0, 0).Name);

            // The base DataPoint ends the command, so each placement below needs its own
            // PlaceSealCommandMethod call.
            vm.isSurvSeal = false;
            vm.isLandArchSeal = true;
            vm.strPlacementLocation = "Bottom Right";
            vm.PlaceSealCommandMethod();
            CellElement seal = DataPoint(10, 20);
            Assert.Equal("LandscapeArchitectSeal", seal.Name);
            EllipseElement circle = Parts<EllipseElement>(seal).Single();
            // Bottom Right puts the circle left of the point, so the centre's x plus the radius
            // equals the point's x.
            Assert.Equal(10, circle.CenterPoint.X + circle.PrimaryRadius, 9);
            Assert.Equal(20, circle.CenterPoint.Y - circle.PrimaryRadius, 9);

            vm.strScale = "2";
            vm.PlaceSealCommandMethod();
            CellElement doubled = DataPoint(10, 20);
            EllipseElement doubledCircle = Parts<EllipseElement>(doubled).Single();
            Assert.Equal(2 * circle.PrimaryRadius, doubledCircle.PrimaryRadius, 9);
            Assert.Equal(10, doubledCircle.CenterPoint.X + doubledCircle.PrimaryRadius, 9);
            // Text offsets from the point double as well: an origin at (10+dx, 20+dy) with scale 1
            // lands at (10+2dx, 20+2dy) with scale 2.
            Point3d text = Parts<TextElement>(seal).First().Origin;
            Point3d doubledText = Parts<TextElement>(doubled).First().Origin;
            Assert.Equal(2 * (text.X - 10), doubledText.X - 10, 9);
            Assert.Equal(2 * (text.Y - 20), doubledText.Y - 20, 9);

            // A reset ends the command without placing.
            vm.PlaceSealCommandMethod();
            int count = Elements().Length;
            // Reset ends the primitive, so the next data point finds none and nothing is added.
            ComApp.CadInputQueue.SendReset();
            Point3d point = new Point3d();
            ComApp.CadInputQueue.SendDataPoint(ref point);
            Assert.Equal(count, Elements().Length);
        }

        [Fact]
        public void SealKindRewritesTheLicensePrefixAndTitleList()
        {
            MainWindowViewModel vm = ViewModel();
            // Each seal flag's setter swaps the licence prefix and keeps the digits: E-12345
            // becomes S-12345, then LA-12345, then E-12345 again.
            vm.strLicenseNo = "E-12345";
            vm.isSurvSeal = true;
            Assert.Equal("S-12345", vm.strLicenseNo);
            // Choosing the surveyor seal empties the title list and clears isNOTSurvSeal; choosing
            // the engineer seal fills the list again.
            Assert.Empty(vm.TitleCollection);
            Assert.False(vm.isNOTSurvSeal);
            vm.isLandArchSeal = true;
            Assert.Equal("LA-12345", vm.strLicenseNo);
            vm.isEngSeal = true;
            Assert.Equal("E-12345", vm.strLicenseNo);
            Assert.Contains("ROADWAY", vm.TitleCollection);
        }

        [Fact]
        public void SealNeedsAScaleAboveZero()
        {
            MainWindowViewModel vm = ViewModel();
            // A blank scale, a non-numeric scale and zero each disable the command and give an
            // IDataErrorInfo message for strScale.
            foreach (string strScale in new[] { " ", "abc", "0" })
            {
                vm.strScale = strScale;
                Assert.False(vm.canPlaceSealCommand);
                Assert.NotNull(((IDataErrorInfo)vm)["strScale"]);
            }
            vm.strScale = "2";
            Assert.True(vm.canPlaceSealCommand);
        }

        [Fact]
        public void PlaceSignaturePlacesTheFieldWithItsTitlesUnderIt()
        {
            MainWindowViewModel vm = ViewModel();
            DgnModel model = Session.Instance.GetActiveDgnModel();
            // PutSignatureSchema clears the file first, so only this one cell-header instance on
            // the active model exists for the check.
            PutInstance(PutSignatureSchema("SOLRIMEX_Signature_Sheet")[0], MSElementType.CellHeader, model, model);
            Assert.True(vm.hasSignatureItemType());
            // As PlaceSignatureCommandMethod starts it; that method needs WPF for its message box.
            ComApp.CommandState.StartPrimitive(new placeSignaturePrimitiveClass("CHIEF ENGINEER", "DATE"), false);
            // With the corner at (5,5), the field rectangle spans x 5 to 8 and y 5.5 to 6.25. The
            // two titles sit centred at x 6.5, at y 5.375 and 5.125, below the field.
            CellElement block = DataPoint(5, 5);

            Assert.Equal("SignatureField", block.Name);
            Point3d[] field = Parts<ShapeElement>(block).Single().GetVertices();
            Assert.Equal(5, field.Min(v => v.X), 9);
            TextElement[] titles = Parts<TextElement>(block);
            Assert.Equal(new[] { "CHIEF ENGINEER", "DATE" }, titles.Select(t => t.Text));
            Assert.All(titles, t => Assert.True(t.Origin.Y >= 5 && t.Origin.Y < field.Min(v => v.Y)));
            Assert.All(titles, t => Assert.Equal("~P_Signature", t.TextStyle.Name));

            // The blank first title is dropped. With one line left the stacking offset is zero, so
            // DATE sits at y 5.25.
            ComApp.CommandState.StartPrimitive(new placeSignaturePrimitiveClass(" ", "DATE"), false);
            Assert.Equal(new[] { "DATE" }, Parts<TextElement>(DataPoint(5, 5)).Select(t => t.Text));
        }

        [Fact]
        public void SignatureSheetCountsOnlyOnTheActiveModel()
        {
            MainWindowViewModel vm = ViewModel();
            DgnModel model = Session.Instance.GetActiveDgnModel();
            Session.Instance.GetActiveDgnFile().Schemas.Clear();
            Assert.False(vm.hasSignatureItemType());

            // Instances of Title_Block do not count even on the active model; only the second
            // class can make the check true.
            IECClass[] classes = PutSignatureSchema("Title_Block", "Solrimex_Signature_Title");
            PutInstance(classes[0], MSElementType.CellHeader, model, model);
            // Each of these three instances misses one condition: the first is a shared cell
            // definition rather than a cell header, the second sits under a reference attachment
            // whose model has the active name, and the third is on another model.
            PutInstance(classes[1], MSElementType.SharedCellDefinition, model, model);
            PutInstance(classes[1], MSElementType.CellHeader, new DgnModelRef { ModelRefType = DgnModelRefType.Reference }, new DgnModel { ModelName = model.ModelName });
            PutInstance(classes[1], MSElementType.CellHeader, new DgnModel { ModelName = "Sheet 2" }, new DgnModel { ModelName = "Sheet 2" });
            Assert.False(vm.hasSignatureItemType());

            // This cell header on the active model is the first instance that meets every
            // condition.
            PutInstance(classes[1], MSElementType.CellHeader, model, model);
            Assert.True(vm.hasSignatureItemType());
        }
    }
}
