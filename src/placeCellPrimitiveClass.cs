/*
 * Builds the seal cell that the shared base shows under the cursor and adds at a data point. The
 * constructor copies the window's values, and CreateCell rebuilds the whole cell from them on
 * every call. It draws a circle beside the point, stacks the non-blank texts centred on it in the
 * prefixed Seal style, names the cell for the seal kind, and scales everything about the point.
 */
using System.Collections.Generic;
using Bentley.Interop.MicroStationDGN;
using static Bentley.MstnPlatformNET.InteropServices.Utilities;

namespace EvraZo
{
    /// <summary>
    /// Places the professional seal: one cell, named for the seal kind, with the seal's circle and
    /// its texts.
    /// </summary>
    public class placeCellPrimitiveClass : placePrimitiveClass
    {
        /// <summary>
        /// Circle radius in unscaled units; scale multiplies it at the end, so a scale of 2 gives a
        /// radius of 2.
        /// </summary>
        private const double dblRadius = 1.0;
        private bool isEngSeal;
        private bool isSurvSeal;
        private bool isLandArchSeal;
        private string selTitle;
        private string strSubTitle;
        private string strName1;
        private string strName2;
        private string strName3;
        private string strLicenseNo;
        /// <summary>
        /// The view model enables placement only for a scale above zero, as the tests show.
        /// </summary>
        private double scale;
        private string strPlacementLocation;

        public placeCellPrimitiveClass(bool isEngSeal, bool isSurvSeal, bool isLandArchSeal, string selTitle, string strSubTitle, string strName1, string strName2, string strName3, string strLicenseNo, double scale, string strPlacementLocation)
            : base("Place Seal", "Seal")
        {
            this.isEngSeal = isEngSeal;
            this.isSurvSeal = isSurvSeal;
            this.isLandArchSeal = isLandArchSeal;
            this.selTitle = selTitle;
            this.strSubTitle = strSubTitle;
            this.strName1 = strName1;
            this.strName2 = strName2;
            this.strName3 = strName3;
            this.strLicenseNo = strLicenseNo;
            this.scale = scale;
            this.strPlacementLocation = strPlacementLocation;
        }

        /// <summary>
        /// Example: point (10,20) with Bottom Left gives centre (11,21), so the circle spans x 10
        /// to 12 with its lowest point at y 20. Any location string other than Bottom Right is
        /// treated as Bottom Left.
        /// </summary>
        protected override CellElement CreateCell(Point3d point)
        {
            // "Bottom Right" puts the seal's bottom-right corner on the point, "Bottom Left" its
            // bottom-left corner.
            Point3d center = Offset(point, strPlacementLocation == "Bottom Right" ? -dblRadius : dblRadius, dblRadius);
            Matrix3d rotation = ComApp.Matrix3dIdentity();
            List<Element> elements = new List<Element> { ComApp.CreateEllipseElement2(null, ref center, dblRadius, dblRadius, ref rotation, MsdFillMode.msdFillModeNotFilled) };
            // For a surveyor the title and sub title are the company names.
            AddTexts(elements, center, 0, 0, selTitle, strSubTitle, strName1, strName2, strName3, strLicenseNo);
            // The flags are tested in order, so when more than one is set the engineer name wins;
            // with none set the cell is just Seal.
            string strCellName = isEngSeal ? "EngineerSeal" : isSurvSeal ? "SurveyorSeal" : isLandArchSeal ? "LandscapeArchitectSeal" : "Seal";
            CellElement seal = CreateCell(strCellName, elements, center);
            // Scaling about the data point rather than the centre keeps the chosen corner fixed.
            // With scale 2 and point (10,20) Bottom Left, centre (11,21) moves to (12,22) and the
            // radius becomes 2, so the circle still touches x 10 and y 20.
            seal.ScaleAll(ref point, scale, scale, scale);
            return seal;
        }
    }
}
