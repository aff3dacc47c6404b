using System.Collections.Generic;
using Bentley.Interop.MicroStationDGN;
using static Bentley.MstnPlatformNET.InteropServices.Utilities;

namespace EvraZo
{
    /// <summary>
    /// Places the signature block: one cell holding the signature field, the rectangle that the
    /// design script turns into the PDF's signature field, with the two title lines under it.
    /// </summary>
    public class placeSignaturePrimitiveClass : placePrimitiveClass
    {
        private string strTitle1Signature;
        private string strTitle2Signature;

        public placeSignaturePrimitiveClass(string strTitle1Signature, string strTitle2Signature)
            : base("Place Signature", "Signature")
        {
            this.strTitle1Signature = strTitle1Signature;
            this.strTitle2Signature = strTitle2Signature;
        }

        /// <summary>
        /// The block's bottom-left corner is on the point.
        /// </summary>
        protected override CellElement CreateCell(Point3d point)
        {
            Point3d[] vertices = { Offset(point, 0, 0.5), Offset(point, 3, 0.5), Offset(point, 3, 1.25), Offset(point, 0, 1.25) };
            List<Element> elements = new List<Element> { ComApp.CreateShapeElement1(null, ref vertices, MsdFillMode.msdFillModeNotFilled) };
            AddTexts(elements, point, 1.5, 0.25, strTitle1Signature, strTitle2Signature);
            return CreateCell("SignatureField", elements, point);
        }
    }
}
