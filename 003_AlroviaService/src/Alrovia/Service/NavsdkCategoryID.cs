/*
 * Holds the SDK category IDs and the extra-attribute key used by the POI conversion code.
 */
namespace Alrovia.Service
{
    internal class NavsdkCategoryID
    {
        public const int MOVIE_ID = 181;
        public const int LODGING_ID = 595;
    }

    internal class NavsdkPOExtraKeyID
    {
        public const string SHORTMESSAGE = "shortMessage";
    }
}
