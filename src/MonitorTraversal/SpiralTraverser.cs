using System.Collections.Generic;
using DorveTra.Common;

namespace DorveTra.MonitorTraversal
{
    /// <summary>
    /// Spiral Traverser to generate the monitor traversal sequence in spiral direction.
    /// </summary>
    public class SpiralTraverser : AMonitorTraverser
    {
        /// <summary>
        /// The integer TWO constant.
        /// </summary>
        private const int TWO = 2;

        /// <summary>
        /// Initializes a new instance of the <see cref="DorveTra.MonitorTraversal.SpiralTraverser"/> class.
        /// </summary>
        /// <param name="rows">The number of monitor rows.</param>
        /// <param name="columns">The number of monitor columns.</param>
        /// <param name="startPostition">The starting position of monitors traversal.</param>
        public SpiralTraverser(int rows, int columns, MonitorStartPosition startPostition)
            : base(rows, columns, startPostition)
        {

        }

        /// <summary>
        /// Traverses from the source to destination in a spiral direction, 
        /// starting from top left position recursively.
        /// </summary>
        /// <param name="startX">The source row.</param>
        /// <param name="startY">The source column.</param>
        /// <param name="rows">The destination row.</param>
        /// <param name="columns">Destination column.</param>
        private void spiralTopLeft(int startX, int startY, int rows, int columns)
        {
            // Each pass numbers the outer ring of the current sub-rectangle, then recurses on the
            // ring inside it. Rows and columns shrink by TWO each time.
            if (MonitorsTraversed >= TotalMonitors)
            {
                return;
            }
            // Corner cells are shared by two sides. GoSouth, GoWest and GoNorth skip them because
            // they are already numbered, so no number is duplicated.
            GoEast(startX, startY, columns);
            startY = startY + (columns - 1);
            GoSouth(startX, startY, rows);
            startX = startX + (rows - 1);
            GoWest(startX, startY, columns);
            startY = startY - (columns - 1);
            // GoNorth climbs back to the starting row, but that corner is already numbered, so it
            // only fills the left column.
            GoNorth(startX, startY, rows);
            startX = startX - (rows - 1);
            // Moves diagonally inward one cell. For example, a 4x5 grid gives an inner 2x3 ring
            // starting at (1,1).
            startX = startX + 1;
            startY = startY + 1;
            // When an odd dimension shrinks to 1, that sub-rectangle is a single line, and the
            // skip-visited rule keeps it from being counted twice.
            rows = rows - TWO;
            columns = columns - TWO;
            spiralTopLeft(startX, startY, rows, columns);
        }

        /// <summary>
        /// Traverses from the source to destination in a spiral direction, 
        /// starting from top right position recursively.
        /// </summary>
        /// <param name="startX">The source row.</param>
        /// <param name="startY">The source column.</param>
        /// <param name="rows">The destination row.</param>
        /// <param name="columns">Destination column.</param>
        private void spiralTopRight(int startX, int startY, int rows, int columns)
        {
            if (MonitorsTraversed >= TotalMonitors)
            {
                return;
            }
            // This mirrors spiralTopLeft: west along the top, down, east, then up, moving inward
            // to the lower-left of the corner.
            GoWest(startX, startY, columns);
            startY = startY - (columns - 1);
            GoSouth(startX, startY, rows);
            startX = startX + (rows - 1);
            GoEast(startX, startY, columns);
            startY = startY + (columns - 1);
            GoNorth(startX, startY, rows);
            startX = startX - (rows - 1);
            startX = startX + 1;
            startY = startY - 1;
            rows = rows - TWO;
            columns = columns - TWO;
            spiralTopRight(startX, startY, rows, columns);
        }

        /// <summary>
        /// Traverses from the source to destination in a spiral direction, 
        /// starting from bottom left position recursively.
        /// </summary>
        /// <param name="startX">The source row.</param>
        /// <param name="startY">The source column.</param>
        /// <param name="rows">The destination row.</param>
        /// <param name="columns">Destination column.</param>
        private void spiralBottomLeft(int startX, int startY, int rows, int columns)
        {
            if (MonitorsTraversed >= TotalMonitors)
            {
                return;
            }
            // This starts along the bottom row: east, north up the right side, west along the top,
            // then south. The inner ring begins one row up and one column right.
            GoEast(startX, startY, columns);
            startY = startY + (columns - 1);
            GoNorth(startX, startY, rows);
            startX = startX - (rows - 1);
            GoWest(startX, startY, columns);
            startY = startY - (columns - 1);
            GoSouth(startX, startY, rows);
            startX = startX + (rows - 1);
            startX = startX - 1;
            startY = startY + 1;
            rows = rows - TWO;
            columns = columns - TWO;
            spiralBottomLeft(startX, startY, rows, columns);
        }

        /// <summary>
        /// Traverses from the source to destination in a spiral direction, 
        /// starting from bottom right position recursively.
        /// </summary>
        /// <param name="startX">The source row.</param>
        /// <param name="startY">The source column.</param>
        /// <param name="rows">The destination row.</param>
        /// <param name="columns">Destination column.</param>
        private void spiralBottomRight(int startX, int startY, int rows, int columns)
        {
            if (MonitorsTraversed >= TotalMonitors)
            {
                return;
            }
            // This starts at the bottom-right corner and runs west, north, east and south,
            // stepping inward up and to the left.
            GoWest(startX, startY, columns);
            startY = startY - (columns - 1);
            GoNorth(startX, startY, rows);
            startX = startX - (rows - 1);
            GoEast(startX, startY, columns);
            startY = startY + (columns - 1);
            GoSouth(startX, startY, rows);
            startX = startX + (rows - 1);
            startX = startX - 1;
            startY = startY - 1;
            rows = rows - TWO;
            columns = columns - TWO;
            spiralBottomRight(startX, startY, rows, columns);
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
                    spiralTopLeft(StartX, StartY, Rows, Columns);
                    break;
                case MonitorStartPosition.TopRight:
                    spiralTopRight(StartX, StartY, Rows, Columns);
                    break;
                case MonitorStartPosition.BottomLeft:
                    spiralBottomLeft(StartX, StartY, Rows, Columns);
                    break;
                case MonitorStartPosition.BottomRight:
                    spiralBottomRight(StartX, StartY, Rows, Columns);
                    break;
            }
            // The matrix is flattened only after the spiral has numbered every cell.
            CreatePathFromMatrix();
            return GeneratedPath;
        }
    }
}
