/*
 * Numbers twelve kinds of map annotation from 1 to 12; zero has no name, so
 * default(MapAnnotationType) is unnamed.
 */
namespace Alrovia.Service.Map
{
    public enum MapAnnotationType 
    { 
        Fixed=1,
        Billboard=2,
        Sprite=3,
        Splatted=4,
        Screen=5,
        Global=6,
        Virtual=7,
        CustomPoi=8,
        Destination=9,
        DestinationPin=10,
        Image=11,
        Raster=12,
    };
}
