/*
 * Combines 2D or 3D with north-up or heading-up as 1 to 4, then adds aliases; Mode3D is north-up,
 * while Map3D is heading-up.
 */
namespace Alrovia.Service.Map
{
    public enum MapRenderingMode
    {
        R2DNorthUp = 1,
        R2DHeadingUp = 2,
        R3DNorthUp = 3,
        R3DHeadingUp = 4,
        Map2D = R2DHeadingUp,
        Map3D = R3DHeadingUp,
        Mode3D = R3DNorthUp,
        H2D = R2DHeadingUp,
        StartWithNorthDown = R2DNorthUp,
        Satellite = 5,
    };
}
