/*
 * Holds seven static lookup tables from strings to integer codes, shared across the assembly.
 */
using System.Collections.Generic;

internal class InternalSourceMaps
{
    /// <summary>
    /// The fields have no initializers, so each one is null until assigned, and a lookup on it
    /// before then throws NullReferenceException.
    /// </summary>
    internal static Dictionary<string, int> SourceMap1;
    internal static Dictionary<string, int> SourceMap2;
    internal static Dictionary<string, int> SourceMap3;
    internal static Dictionary<string, int> SourceMap4;
    internal static Dictionary<string, int> SourceMap5;
    internal static Dictionary<string, int> SourceMap6;
    internal static Dictionary<string, int> SourceMap7;
}
