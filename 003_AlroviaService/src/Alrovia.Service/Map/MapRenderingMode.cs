namespace Alrovia.Service.Map
{
    public enum MapRenderingMode
    {
        R2DNorthUp = 1,
        R2DHeadingUp = 2,
        R3DNorthUp = 3,
        R3DHeadingUp = 4,
    };
}
