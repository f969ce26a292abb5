using System.Collections.Generic;
using DorveTra.Common;

namespace DorveTra.MonitorTraversal
{
    /// <summary>
    /// Monitor Traverser to generate the monitor traversal sequence.
    /// </summary>
    public abstract class AMonitorTraverser : IMonitorTraverser
    {
        /// <summary>
        /// The total number of monitors in the measurement room.
        /// </summary>
        private int totalMonitors;
        /// <summary>
        /// The grid array filled with sequence numbers of the monitor traversal.
        /// </summary>
        private int[,] collectionGrid;
        /// <summary>
        /// The starting monitor row.
        /// </summary>
        private int startX;
        /// <summary>
        /// The starting monitor column.
        /// </summary>
        private int startY;
        /// <summary>
        /// The number of rows of monitors in the measurement room.
        /// </summary>
        private int rows;
        /// <summary>
        /// The number of columns of monitors in the measurement room.
        /// </summary>
        private int columns;
        /// <summary>
        /// The generated path sequence to be used for monitor traversal.
        /// </summary>
        private IList<int> generatedPath;
        /// <summary>
        /// Number of monitors already traversed.
        /// </summary>
        private int monitorsTraversed;
        /// <summary>
        /// Sequence Number.
        /// </summary>
        private int iterator = 1;
        /// <summary>
        /// Starting Position
        /// </summary>
        private MonitorStartPosition startPostition;
        /// <summary>
        /// Gets or sets the total number of monitors in the measurement room.
        /// </summary>
        /// <value>The total number of monitors in the measurement room.</value>
        public int TotalMonitors
        {
            get { return totalMonitors; }
            set { totalMonitors = value; }
        }

        /// <summary>
        /// Gets or sets the grid array filled with sequence numbers of the monitor traversal.
        /// </summary>
        /// <value>The grid array filled with sequence numbers of the monitor traversal.</value>
        public int[,] CollectionGrid
        {
            get { return collectionGrid; }
            set { collectionGrid = value; }
        }

        /// <summary>
        /// Gets or sets the starting monitor row.
        /// </summary>
        /// <value>The starting monitor row.</value>
        public int StartX
        {
            get { return startX; }
            set { startX = value; }
        }

        /// <summary>
        /// Gets or sets the starting monitor column.
        /// </summary>
        /// <value>The starting monitor column.</value>
        public int StartY
        {
            get { return startY; }
            set { startY = value; }
        }

        /// <summary>
        /// Gets or sets the number of rows of monitors in the measurement room.
        /// </summary>
        /// <value>The number of rows of monitors in the measurement room.</value>
        public int Rows
        {
            get { return rows; }
            set { rows = value; }
        }

        /// <summary>
        /// Gets or sets the number of columns of monitors in the measurement room.
        /// </summary>
        /// <value>The number of columns of monitors in the measurement room.</value>
        public int Columns
        {
            get { return columns; }
            set { columns = value; }
        }

        /// <summary>
        /// Gets or sets the generated path sequence to be used for monitor traversal.
        /// </summary>
        /// <value>The generated path sequence to be used for monitor traversal.</value>
        public IList<int> GeneratedPath
        {
            get { return generatedPath; }
            set { generatedPath = value; }
        }

        /// <summary>
        /// Gets or sets the number of monitors already traversed.
        /// </summary>
        /// <value>The number of monitors already traversed.</value>
        public int MonitorsTraversed
        {
            get { return monitorsTraversed; }
            set { monitorsTraversed = value; }
        }

        /// <summary>
        /// Gets or sets the starting position of monitors traversal.
        /// </summary>
        /// <value>The starting position of monitors traversal.</value>
        public MonitorStartPosition StartPostition
        {
            get { return startPostition; }
            set { startPostition = value; }
        }

        /// <summary>
        /// Gets or sets the iterator.
        /// </summary>
        /// <value>The iterator.</value>
        public int Iterator
        {
            get { return iterator; }
            set { iterator = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DorveTra.MonitorTraversal.AMonitorTraverser"/> class.
        /// </summary>
        /// <param name="rows">The number of monitor rows.</param>
        /// <param name="columns">The number of monitor columns.</param>
        /// <param name="startPostition">The starting position of monitors traversal.</param>
        protected AMonitorTraverser(int rows, int columns, MonitorStartPosition startPostition)
        {
            // The counter and the grid must start empty, because the Go methods treat 0 as "not
            // yet visited" and stop once monitorsTraversed reaches totalMonitors.
            monitorsTraversed = 0;
            this.startPostition = startPostition;
            this.rows = rows;
            this.columns = columns;
            // This is the stop condition for every traversal. For example, 3 rows by 4 columns
            // gives 12 cells to number.
            totalMonitors = rows * columns;
            generatedPath = new List<int>();
            // A new int array is all zeros. Visit numbers start at 1 (iterator), so 0 can safely
            // mean "unvisited".
            collectionGrid = new int[rows, columns];
            // This must run after rows and columns are assigned, because the corners use rows - 1
            // and columns - 1.
            setStartPosition();
        }

        /// <summary>
        /// Sets the row and start position of start position.
        /// </summary>
        private void setStartPosition()
        {
            // StartX is a row index and StartY is a column index. For a 3x4 grid, BottomRight
            // gives (2,3).
            switch (startPostition)
            {
                case MonitorStartPosition.TopLeft:
                    startX = 0;
                    startY = 0;
                    break;
                case MonitorStartPosition.TopRight:
                    startX = 0;
                    startY = columns - 1;
                    break;
                case MonitorStartPosition.BottomLeft:
                    startX = rows - 1;
                    startY = 0;
                    break;
                case MonitorStartPosition.BottomRight:
                    startX = rows - 1;
                    startY = columns - 1;
                    break;
            }
        }

        /// <summary>
        /// Goes East direction by the specified steps by avoiding pre-traversed monitors.
        /// </summary>
        /// <param name="nStartX">Starting row.</param>
        /// <param name="nStartY">Starting column.</param>
        /// <param name="steps">Steps.</param>
        protected void GoEast(int nStartX, int nStartY, int steps)
        {            
            // The loop walks columns nStartY up to nStartY + steps - 1 along row nStartX. Cells
            // that already have a number are skipped without consuming a number, and the loop
            // stops as soon as every monitor is numbered.
            for (int i = nStartY, stepCounter = nStartY + steps; i < stepCounter && monitorsTraversed < totalMonitors; i++)
            {
                // There is no bounds check here. The callers' step counts and the early stop on
                // the monitor total are what keep the indices inside the grid.
                if (collectionGrid[nStartX, i] == 0)
                {
                    collectionGrid[nStartX, i] = iterator++;
                    monitorsTraversed++;
                }
            }
        }

        /// <summary>
        /// Goes South direction by the specified steps by avoiding pre-traversed monitors.
        /// </summary>
        /// <param name="nStartX">Starting row.</param>
        /// <param name="nStartY">Starting column.</param>
        /// <param name="steps">Steps.</param>
        protected void GoSouth(int nStartX, int nStartY, int steps)
        {            
            for (int i = nStartX, stepCounter = nStartX + steps; i < stepCounter && monitorsTraversed < totalMonitors; i++)
            {
                if (collectionGrid[i, nStartY] == 0)
                {
                    collectionGrid[i, nStartY] = iterator++;
                    monitorsTraversed++;
                }
            }
        }

        /// <summary>
        /// Goes West direction by the specified steps by avoiding pre-traversed monitors.
        /// </summary>
        /// <param name="nStartX">Starting row.</param>
        /// <param name="nStartY">Starting column.</param>
        /// <param name="steps">Steps.</param>
        protected void GoWest(int nStartX, int nStartY, int steps)
        {
            // The loop walks columns from nStartY down to nStartY - steps + 1. For example, a
            // start of 3 with 4 steps visits 3, 2, 1, 0.
            for (int i = nStartY, stepCounter = nStartY - steps; i > stepCounter && monitorsTraversed < totalMonitors; i--)
            {
                if (collectionGrid[nStartX, i] == 0)
                {
                    collectionGrid[nStartX, i] = iterator++;
                    monitorsTraversed++;
                }
            }
        }

        /// <summary>
        /// Goes North direction by the specified steps by avoiding pre-traversed monitors.
        /// </summary>
        /// <param name="nStartX">Starting row.</param>
        /// <param name="nStartY">Starting column.</param>
        /// <param name="steps">Steps.</param>
        protected void GoNorth(int nStartX, int nStartY, int steps)
        {
            // The loop walks rows from nStartX down to nStartX - steps + 1 along column nStartY.
            for (int i = nStartX, stepCounter = nStartX - steps; i > stepCounter && monitorsTraversed < totalMonitors; i--)
            {
                if (collectionGrid[i, nStartY] == 0)
                {
                    collectionGrid[i, nStartY] = iterator++;
                    monitorsTraversed++;
                }
            }
        }

        /// <summary>
        /// Fills the path sequence from the collection matrix.
        /// </summary>
        protected void CreatePathFromMatrix()
        {
            // The output is row-major: entry r * columns + c holds the visit order of cell (r,c),
            // not the cell index of the n-th visit. For example, a 2x2 snake from TopLeft gives
            // 1,2,4,3.
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    // This appends to whatever is already in generatedPath, so calling it twice on
                    // one instance doubles the list.
                    generatedPath.Add(collectionGrid[i, j]);
                }
            }
        }

        /// <summary>
        /// Generates the monitor traversing sequence.
        /// </summary>
        /// <returns>The monitor traversing sequence.</returns>
        public abstract IList<int> GenerateTraversingSequence();
    }
}
