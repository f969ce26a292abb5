/*
 * Defines the contract for producing the order in which monitors are visited.
 */
namespace DorveTra.MonitorTraversal
{
    using System.Collections.Generic;

    public interface IMonitorTraverser
    {
        IList<int> GenerateTraversingSequence();
    }
}
