/*
 * Arranges the visible children as equal square tiles in a grid. OnMeasure and LayoutChildren both
 * call Columns on the same width, so the height that is asked for and the tiles that are placed
 * agree on column count and tile size. Setting SeperatorSize invalidates the layout, so both run
 * again with the new gap.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace LannoTix.Views.Layout
{
    /// <summary>
    /// Square tiles in rows: as many per row as fit at TileSize, stretched to fill the width, with
    /// SeperatorSize between them. Hidden tiles take no place.
    /// </summary>
    public class HomeLayout : Layout<View>
    {
        private const double TileSize = 110;
        private double _seperatorSize = 10;

        public double SeperatorSize
        {
            get => _seperatorSize;
            set
            {
                _seperatorSize = value;
                InvalidateLayout();
            }
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // An unbounded width falls back to three tiles and two gaps: 3 * 110 + 2 * 10 = 350.
            var width = double.IsInfinity(widthConstraint) ? 3 * TileSize + 2 * SeperatorSize : widthConstraint;
            var (columns, size) = Columns(width);
            // Ceiling division on visible children only: 7 tiles in 3 columns gives (7 + 2) / 3 =
            // 3 rows. With no tiles, rows is 0 and the height formula gives minus one gap, which
            // Math.Max clamps to 0.
            var rows = (Children.Count(c => c.IsVisible) + columns - 1) / columns;
            return new SizeRequest(new Size(width, Math.Max(0, rows * (size + SeperatorSize) - SeperatorSize)));
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var (columns, size) = Columns(width);
            var i = 0;
            foreach (var child in Children.Where(c => c.IsVisible))
            {
                // i % columns picks the column and i / columns the row, with one tile plus one gap
                // per step.
                LayoutChildIntoBoundingRegion(child, new Rectangle(x + i % columns * (size + SeperatorSize), y + i / columns * (size + SeperatorSize), size, size));
                i++;
            }
        }

        private (int Columns, double Size) Columns(double width)
        {
            // A width of 350 gives 360 / 120 = 3 columns of (350 - 20) / 3 = 110. A width of 300
            // gives 2 columns of 145. Math.Max keeps one column on narrow widths, so the division
            // in OnMeasure never meets zero.
            var columns = Math.Max(1, (int)((width + SeperatorSize) / (TileSize + SeperatorSize)));
            return (columns, (width - (columns - 1) * SeperatorSize) / columns);
        }
    }
}
