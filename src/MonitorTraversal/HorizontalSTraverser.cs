using System.Collections.Generic;
using DorveTra.Common;

namespace DorveTra.MonitorTraversal
{
    /// <summary>
    /// HorizontalS Traverser to generate the monitor traversal sequence in Horizontal-S direction.
    /// </summary>
    public class HorizontalSTraverser : AMonitorTraverser
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DorveTra.MonitorTraversal.HorizontalSTraverser"/> class.
        /// </summary>
        /// <param name="rows">The number of monitor rows.</param>
        /// <param name="columns">The number of monitor columns.</param>
        /// <param name="startPosition">The starting position of monitors traversal.</param>
        public HorizontalSTraverser(int rows, int columns, MonitorStartPosition startPosition)
            : base(rows, columns, startPosition)
        {
        }

        /// <summary>
        /// Traverses from the source to destination in HorizontalTopLeft direction recursively.
        /// </summary>
        /// <param name="startX">The source row.</param>
        /// <param name="startY">The source column.</param>
        /// <param name="rows">The destination row.</param>
        /// <param name="columns">Destination column.</param>
        private void horizontalSTopLeft(int startX, int startY, int rows, int columns)
        {
            // Recursion ends only on the monitor total, so each pass depends on the Go methods
            // stopping at the last cell.
            if (MonitorsTraversed >= TotalMonitors)
            {
                return;
            }
            // Each pass covers two rows: east along one row, step down, then west along the next
            // row. This is the snake pattern.
            GoEast(startX, startY, columns);
            startY = startY + (columns - 1);
            // The single-step moves land on the next row's end cell and number it early, so the
            // following GoWest skips it as already visited.
            GoSouth(startX, startY, 1);
            startX = startX + 1;
            GoWest(startX, startY, columns);
            startY = startY - (columns - 1);
            // With an odd row count, this step goes below the grid after the last row. It is
            // reached only if cells remain unnumbered.
            GoSouth(startX, startY, 1);
            startX = startX + 1;
            // The recursion depth is about rows / 2. The rows argument is passed along but never
            // read.
            horizontalSTopLeft(startX, startY, rows, columns);
        }

        /// <summary>
        /// Traverses from the source to destination in HorizontalTopRight direction recursively.
        /// </summary>
        /// <param name="startX">The source row.</param>
        /// <param name="startY">The source column.</param>
        /// <param name="rows">The destination row.</param>
        /// <param name="columns">Destination column.</param>
        private void horizontalSTopRight(int startX, int startY, int rows, int columns)
        {
            if (MonitorsTraversed >= TotalMonitors)
            {
                return;
            }
            // This mirrors horizontalSTopLeft: west first from the top-right corner, then east on
            // the next row.
            GoWest(startX, startY, columns);
            startY = startY - (columns - 1);
            GoSouth(startX, startY, 1);
            startX = startX + 1;
            GoEast(startX, startY, columns);
            startY = startY + (columns - 1);
            GoSouth(startX, startY, 1);
            startX = startX + 1;
            horizontalSTopRight(startX, startY, rows, columns);
        }

        /// <summary>
        /// Traverses from the source to destination in HorizontalBottomLeft direction recursively.
        /// </summary>
        /// <param name="startX">The source row.</param>
        /// <param name="startY">The source column.</param>
        /// <param name="rows">The destination row.</param>
        /// <param name="columns">Destination column.</param>
        private void horizontalSBottomLeft(int startX, int startY, int rows, int columns)
        {
            if (MonitorsTraversed >= TotalMonitors)
            {
                return;
            }
            // This runs upward from the bottom row, so the row index decreases by one after each
            // sweep.
            GoEast(startX, startY, columns);
            startY = startY + (columns - 1);
            GoNorth(startX, startY, 1);
            startX = startX - 1;
            GoWest(startX, startY, columns);
            startY = startY - (columns - 1);
            GoNorth(startX, startY, 1);
            startX = startX - 1;
            horizontalSBottomLeft(startX, startY, rows, columns);
        }

        /// <summary>
        /// Traverses from the source to destination in HorizontalBottomRight direction recursively.
        /// </summary>
        /// <param name="startX">The source row.</param>
        /// <param name="startY">The source column.</param>
        /// <param name="rows">The destination row.</param>
        /// <param name="columns">Destination column.</param>
        private void horizontalSBottomRight(int startX, int startY, int rows, int columns)
        {
            if (MonitorsTraversed >= TotalMonitors)
            {
                return;
            }
            // This starts at the bottom-right corner: west, step up, then east, two rows per pass.
            GoWest(startX, startY, columns);
            startY = startY - (columns - 1);
            GoNorth(startX, startY, 1);
            startX = startX - 1;
            GoEast(startX, startY, columns);
            startY = startY + (columns - 1);
            GoNorth(startX, startY, 1);
            startX = startX - 1;
            horizontalSBottomRight(startX, startY, rows, columns);
        }

        /// <summary>
        /// Generates the monitor traversing sequence.
        /// </summary>
        /// <returns>The monitor traversing sequence.</returns>
        public override IList<int> GenerateTraversingSequence()
        {
            switch (StartPostition)
            {
                case MonitorStartPosition.TopLeft:
                    horizontalSTopLeft(StartX, StartY, Rows, Columns);
                    break;
                case MonitorStartPosition.TopRight:
                    horizontalSTopRight(StartX, StartY, Rows, Columns);
                    break;
                case MonitorStartPosition.BottomLeft:
                    horizontalSBottomLeft(StartX, StartY, Rows, Columns);
                    break;
                case MonitorStartPosition.BottomRight:
                    horizontalSBottomRight(StartX, StartY, Rows, Columns);
                    break;
            }
            // The matrix is flattened only after the full walk, so the result reflects every visit
            // number.
            CreatePathFromMatrix();
            return GeneratedPath;
        }
    }
}
