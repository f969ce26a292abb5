using System.Collections.Generic;
using DorveTra.ViewModel.Monitors;

namespace DorveTra.Common
{
    public static class GenericHelpers
    {
        /// <summary>
        /// Swaps the elements.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="i">The i.</param>
        /// <param name="j">The j.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        public static void SwapElements(IList<MonitorInfoModel> collection, int i, int j)
        {
            // Indices must lie within the collection, or the indexer throws. Swapping an index
            // with itself leaves the list unchanged.
            MonitorInfoModel temp = collection[i];
            collection[i] = collection[j];
            collection[j] = temp;
        }
    }
}
