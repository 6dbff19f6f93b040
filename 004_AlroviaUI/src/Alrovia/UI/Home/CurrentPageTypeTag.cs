/*
 * Three page tag strings; as constants, their values compile into code using them.
 */
namespace Alrovia.UI.Home
{
    public class CurrentPageTypeTag
    {
        public const string MyNavPageTag = "Main";
        public const string MyPlacePageTag = "Places";
        public const string ProfilePageTag = "Profile";
    }
}
