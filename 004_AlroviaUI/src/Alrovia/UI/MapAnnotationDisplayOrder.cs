/*
 * Holds z-order numbers 1 to 5 for kinds of map annotations; the fields are static and writable.
 */
namespace Alrovia.UI
{
    public class MapAnnotationDisplayOrder
    {
        public MapAnnotationDisplayOrder() { }

        public static int NavgationAnoZOrder = 1;

        public static int AddrDetailAnoZorder = 2;

        public static int POIPinAnoZOrder = 3;

        public static int SearchAlongAnoZOrder = 4;

        public static int FavoritesOnMap = 5;
    }
}
