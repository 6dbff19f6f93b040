/*
 * Numbers shortcut pins from 0 to 3; every name after PinMyPlaces aliases one of those four
 * values.
 */
namespace Alrovia.Service.Logging
{
    public enum ShortcutInfo
    {
		Default = 0,
        PinMyNav = 1, 
        PinMyMap = 2, 
        PinMyPlaces = 3,

        None = Default,
        NavToSaved = PinMyNav,
        SavedMaps = PinMyMap,
        SavedPlaces = PinMyPlaces,
    };
}
