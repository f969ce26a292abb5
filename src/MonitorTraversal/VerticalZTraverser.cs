/*
 * Builds a monitor visiting order for a grid by walking every column in the same vertical
 * direction, like a Z turned on its side. GenerateTraversingSequence picks one of four recursive
 * walkers by start corner. Each covers one full column through a base class Go* call, shifts one
 * column sideways and recurses. CreatePathFromMatrix then converts the recorded matrix into the
 * returned GeneratedPath.
 */
using System.Collections.Generic;
using DorveTra.Common;

namespace DorveTra.MonitorTraversal
{
    public class VerticalZTraverser : AMonitorTraverser
    {
        public VerticalZTraverser(
            int rows,
            int columns,
            MonitorStartPosition startPosition)
            :
            base(rows, columns, startPosition)
        {
        }

        /// <summary>
        /// Unlike the S walk, X never changes here, so each column starts again from the same row.
        /// With rows=3 from (0,0), it calls GoSouth(0,0,3), then GoSouth(0,1,3), and so on.
        /// </summary>
        private void verticalZTopLeft(
            // where to start the go from
            int startX,
            int startY,
            // what 'sized' chunks
            int rows,
            int columns)
        {
            // boundary condition
            if (MonitorsTraversed >= TotalMonitors) return;
            // The walk moves down one column of rows cells, then shifts one column right without
            // any sideways Go* step.
            GoSouth(startX, startY, rows);
            startY = startY + 1;
            verticalZTopLeft(startX, startY, rows, columns);
        }

        /// <summary>
        /// This goes down each column while Y decreases by 1, so from (0,c) it covers columns c,
        /// c-1, c-2 and so on.
        /// </summary>
        private void verticalZTopRight(
            int startX,
            int startY,
            int rows, 
            int columns)
        {
            if (MonitorsTraversed >= TotalMonitors) return;

            GoSouth(startX, startY, rows);
            startY = startY - 1;

            verticalZTopRight(
                startX,
                startY,
                rows,
                columns);
        }

        /// <summary>
        /// X stays on the start row, typically the bottom one, and every column is covered upward
        /// while Y increases.
        /// </summary>
        private void verticalZBottomLeft(
            int startX,
            int startY,
            int rows, 
            int columns)
        {
            if (MonitorsTraversed >= TotalMonitors) return;

            GoNorth(startX, startY, rows);
            startY = startY + 1;

            verticalZBottomLeft(
                startX,
                startY,
                rows,
                columns);
        }
        
        /// <summary>
        /// This goes up each column while Y decreases by 1, mirroring the bottom-left walk. As in
        /// the other walkers, recursion ends only when MonitorsTraversed reaches TotalMonitors.
        /// </summary>
        private void verticalZBottomRight(
            int startX,
            int startY,
            int rows, 
            int columns)
        {
            if (MonitorsTraversed >= TotalMonitors) return;
            GoNorth(startX, startY, rows);
            startY = startY - 1;

            verticalZBottomRight(
                startX,
                startY,
                rows,
                columns);
        }
        
        /// <summary>
        /// The walker is chosen from StartPostition; a value outside the four cases runs no walk.
        /// </summary>
        public override IList<int> GenerateTraversingSequence()
        {
            switch (StartPostition)
            {
                case MonitorStartPosition.TopLeft:
                    verticalZTopLeft(
                        StartX,
                        StartY,
                        Rows,
                        Columns);
                    break;

                case MonitorStartPosition.TopRight:
                    verticalZTopRight(
                        StartX,
                        StartY,
                        Rows,
                        Columns);
                    break;

                case MonitorStartPosition.BottomLeft:
                    verticalZBottomLeft(
                        StartX,
                        StartY,
                        Rows,
                        Columns);
                    break;

                case MonitorStartPosition.BottomRight:
                    verticalZBottomRight(
                        StartX,
                        StartY,
                        Rows,
                        Columns);
                    break;
            }

            // The path is built only after the recursive walk has recorded every step, then
            // returned as GeneratedPath.
            CreatePathFromMatrix();
            return GeneratedPath;
        }
    }
}
