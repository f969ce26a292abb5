using System.Collections.Generic;
using System.Linq;
using DorveTra.Common;

namespace DorveTra.MonitorTraversal
{
    /// <summary>
    /// Horizontal Z Traverser to generate the monitor traversal sequence in Horizontal-Z direction.
    /// </summary>
    public class HorizontalZTraverser : AMonitorTraverser
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DorveTra.MonitorTraversal.HorizontalZTraverser"/> class.
        /// </summary>
        /// <param name="rows">The number of monitor rows.</param>
        /// <param name="columns">The number of monitor columns.</param>
        /// <param name="startPosition">The starting position of monitors traversal.</param>
        public HorizontalZTraverser(int rows, int columns, MonitorStartPosition startPosition)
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
        private void horizontalZTopLeft(int startX, int startY, int rows, int columns)
        {
            // Every row is walked in the same direction (a Z or raster scan), one row per
            // recursion. The depth equals the row count.
            if (MonitorsTraversed >= TotalMonitors)
            {
                return;
            }
            // Columns is the full width and the start column is the corner column, so each call
            // covers a complete row.
            GoEast(startX, startY, columns);
            startX = startX + 1;
            horizontalZTopLeft(startX, startY, rows, columns);
        }

        /// <summary>
        /// Traverses from the source to destination in HorizontalTopRight direction recursively.
        /// </summary>
        /// <param name="startX">The source row.</param>
        /// <param name="startY">The source column.</param>
        /// <param name="rows">The destination row.</param>
        /// <param name="columns">Destination column.</param>
        private void horizontalZTopRight(int startX, int startY, int rows, int columns)
        {
            if (MonitorsTraversed >= TotalMonitors)
            {
                return;
            }
            // Each row is walked from the right edge to the left, starting at column Columns - 1.
            GoWest(startX, startY, columns);
            startX = startX + 1;
            horizontalZTopRight(startX, startY, rows, columns);
        }

        /// <summary>
        /// Traverses from the source to destination in HorizontalBottomLeft direction recursively.
        /// </summary>
        /// <param name="startX">The source row.</param>
        /// <param name="startY">The source column.</param>
        /// <param name="rows">The destination row.</param>
        /// <param name="columns">Destination column.</param>
        private void horizontalZBottomLeft(int startX, int startY, int rows, int columns)
        {
            if (MonitorsTraversed >= TotalMonitors)
            {
                return;
            }
            GoEast(startX, startY, columns);
            // Moves up one row per call, starting from the bottom row.
            startX = startX - 1;
            horizontalZBottomLeft(startX, startY, rows, columns);
        }

        /// <summary>
        /// Traverses from the source to destination in HorizontalBottomRight direction recursively.
        /// </summary>
        /// <param name="startX">The source row.</param>
        /// <param name="startY">The source column.</param>
        /// <param name="rows">The destination row.</param>
        /// <param name="columns">Destination column.</param>
        private void horizontalZBottomRight(int startX, int startY, int rows, int columns)
        {
            if (MonitorsTraversed >= TotalMonitors)
            {
                return;
            }
            GoWest(startX, startY, columns);
            // Starts at the bottom-right corner and walks each row right to left, moving upward.
            startX = startX - 1;
            horizontalZBottomRight(startX, startY, rows, columns);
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
                    horizontalZTopLeft(StartX, StartY, Rows, Columns);
                    break;
                case MonitorStartPosition.TopRight:
                    horizontalZTopRight(StartX, StartY, Rows, Columns);
                    break;
                case MonitorStartPosition.BottomLeft:
                    horizontalZBottomLeft(StartX, StartY, Rows, Columns);
                    break;
                case MonitorStartPosition.BottomRight:
                    horizontalZBottomRight(StartX, StartY, Rows, Columns);
                    break;
            }
            // Visit numbers are laid out by cell position, not in visit order.
            CreatePathFromMatrix();
            return GeneratedPath;
        }
    }
}
