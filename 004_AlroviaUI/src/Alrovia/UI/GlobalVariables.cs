/*
 * Holds one static POI that any code can set and read.
 */
using Alrovia.Foundation.Primitives;

namespace Alrovia.UI
{
    public static class GlobalVariables
    {
        public static POI PinnedPOI { get; set; }
    }
}
