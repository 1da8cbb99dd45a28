/*
 * Groups eight named rectangles for regions of a layout into one mutable value type.
 */
using System.Drawing;

namespace App
{
    public struct LayoutBounds
    {
        #region Fields

        /// <summary>
        /// Struct and rectangles are values, so editing a copied LayoutBounds leaves the source
        /// unchanged.
        /// </summary>
        public Rectangle HeaderBounds;
        public Rectangle FooterBounds;
        public Rectangle LeftBounds;
        public Rectangle RightBounds;
        public Rectangle TopBounds;
        public Rectangle BottomBounds;
        public Rectangle ContentBounds;
        public Rectangle MarginBounds;

        #endregion Fields
    }
}
