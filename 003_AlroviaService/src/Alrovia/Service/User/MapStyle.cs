/*
 * Numbers map styles 1 and 2; Map3D aliases MapStyle3D.
 */
namespace Alrovia.Service.User
{
    public enum MapStyle
    {
        MapStyle2D = 1, 
        MapStyle3D = 2,
        Map3D = MapStyle3D,
    }
}
