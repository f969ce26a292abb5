/*
 * Builds a monitor visiting order for a grid by walking columns in a vertical S (snake) pattern.
 * GenerateTraversingSequence picks one of four recursive walkers by start corner. Each walker
 * calls the base class Go* steps for one column down and the next column up, then recurses two
 * columns over. Once the walk finishes, CreatePathFromMatrix turns the recorded matrix into
 * GeneratedPath, which is returned.
 */
using System.Collections.Generic;
using DorveTra.Common;

namespace DorveTra.MonitorTraversal
{
    public class VerticalSTraverser : AMonitorTraverser
    {
        public VerticalSTraverser(
            int rows,
            int columns,
            MonitorStartPosition startPosition)
            :
            base(rows, columns, startPosition)
        {
        }

        /// <summary>
        /// X is used as the row index and Y as the column index. Tracing rows=3 from (0,0):
        /// GoSouth(0,0,3); X becomes 2; GoEast(2,0,1); Y becomes 1; GoNorth(2,1,3); X goes back to
        /// 0; GoEast(0,1,1); Y becomes 2; then the method recurses at (0,2).
        /// </summary>
        private void verticalSTopLeft(
            // where to start the go from
            int startX,
            int startY,
            // what 'sized' chunks
            int rows,
            int columns)
        {
            // This is the only exit. Recursion stops once MonitorsTraversed reaches TotalMonitors,
            // so it relies on the Go* calls advancing that count, and each level pushes one stack
            // frame per pair of columns.
            if (MonitorsTraversed >= TotalMonitors) return;

            GoSouth(startX, startY, rows);

            // move 1 step right
            startX = startX + rows - 1;
            GoEast(startX, startY, 1);
            startY = startY + 1;

            GoNorth(startX, startY, rows);
            startX = startX - (rows - 1);
            GoEast(startX, startY, 1);
            startY = startY + 1;

            verticalSTopLeft(
                startX,
                startY,
                rows,
                columns);
        }

        /// <summary>
        /// This mirrors the top-left walk but steps west, so Y drops by 1 after each column. For
        /// rows=3 from (0,c), it goes down column c, up column c-1, then recurses at (0,c-2).
        /// </summary>
        private void verticalSTopRight(
            int startX,
            int startY,
            int rows, 
            int columns)
        {
            if (MonitorsTraversed >= TotalMonitors) return;

            GoSouth(startX, startY, rows);

            // move 1 step left
            startX = startX + rows - 1;
            GoWest(startX, startY, 1);
            startY = startY - 1;

            GoNorth(startX, startY, rows);
            startX = startX - (rows - 1);
            GoWest(startX, startY, 1);
            startY = startY - 1;

            verticalSTopRight(
                startX,
                startY,
                rows,
                columns);
        }

        /// <summary>
        /// Starting on the bottom row, the walk goes north first. With rows=3 from (2,0):
        /// GoNorth(2,0,3); X becomes 0; GoEast(0,0,1); Y becomes 1; GoSouth(0,1,3); X goes back to
        /// 2; then it recurses at (2,2).
        /// </summary>
        private void verticalSBottomLeft(
            int startX,
            int startY,
            int rows, 
            int columns)
        {
            if (MonitorsTraversed >= TotalMonitors) return;

            GoNorth(startX, startY, rows);

            // move 1 step right
            startX = startX - (rows - 1);
            GoEast(startX, startY, 1);
            startY = startY + 1;

            GoSouth(startX, startY, rows);
            startX = startX + rows - 1;
            GoEast(startX, startY, 1);
            startY = startY + 1;

            verticalSBottomLeft(
                startX,
                startY,
                rows,
                columns);
        }
        
        /// <summary>
        /// This mirrors the bottom-left walk toward lower columns: up column c, down column c-1,
        /// then it recurses with Y at c-2 and X back on the bottom row.
        /// </summary>
        private void verticalSBottomRight(
            int startX,
            int startY,
            int rows, 
            int columns)
        {
            if (MonitorsTraversed >= TotalMonitors) return;
            GoNorth(startX, startY, rows);

            // move 1 step left
            startX = startX - (rows - 1);
            GoWest(startX, startY, 1);
            startY = startY - 1;

            GoSouth(startX, startY, rows);
            startX = startX + rows - 1;
            GoWest(startX, startY, 1);
            startY = startY - 1;

            verticalSBottomRight(
                startX,
                startY,
                rows,
                columns);
        }
        
        /// <summary>
        /// StartX and StartY come from the base class for the chosen corner and are passed straight
        /// in. A StartPostition outside the four cases runs no walk before the path is built.
        /// </summary>
        public override IList<int> GenerateTraversingSequence()
        {
            switch (StartPostition)
            {
                case MonitorStartPosition.TopLeft:
                    verticalSTopLeft(
                        StartX,
                        StartY,
                        Rows,
                        Columns);
                    break;

                case MonitorStartPosition.TopRight:
                    verticalSTopRight(
                        StartX,
                        StartY,
                        Rows,
                        Columns);
                    break;

                case MonitorStartPosition.BottomLeft:
                    verticalSBottomLeft(
                        StartX,
                        StartY,
                        Rows,
                        Columns);
                    break;

                case MonitorStartPosition.BottomRight:
                    verticalSBottomRight(
                        StartX,
                        StartY,
                        Rows,
                        Columns);
                    break;
            }

            // CreatePathFromMatrix must run after the walk, since it reads what the Go* calls
            // recorded; GeneratedPath is only meaningful after this call.
            CreatePathFromMatrix();
            return GeneratedPath;
        }
    }
}
