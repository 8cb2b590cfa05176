/*
 * Holds one static string-to-int dictionary, null until something assigns it.
 */
using System.Collections.Generic;

internal class SharedState{
	internal static Dictionary<string, int> LookupTable;
}
