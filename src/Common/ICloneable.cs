/*
 * Defines a typed clone for reference types, returning T rather than the object that
 * System.ICloneable returns.
 */
namespace DorveTra.Common
{
    public interface ICloneable<T> where T : class
    {
        T Clone();
    }
}
