/*
 * Names five orders for stepping through the monitors of an array.
 */
namespace DorveTra.Common
{
    public enum TraversalSequence
    {
        HorizontalS, VerticalS, HorizontalZ, VerticalZ, Spiral
    }
}
