/*
 * Groups five string constants, each holding the same text as its own name, for code that compares
 * or stores carrier identifiers.
 */
namespace Alrovia.UI.Login
{
    public class CarrierList
    {
        public const string IXNOTIA = "IXNOTIA";
        public const string TALVOZO = "TALVOZO";
        public const string SPRINT = "SPRINT";
        public const string BOOST = "BOOST";
        public const string OTHERS = "OTHERS";
    }
}
