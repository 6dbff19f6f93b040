namespace Alrovia.Service.Map
{
    public enum MapAnnotationType 
    { 
        Fixed=1,
        Billboard=2,
        Sprite=3,
        Splatted=4,
        Screen=5,
    };
}
