/*
 * Names seven map configuration kinds from 0 to 6, with Resolution as the zero default.
 */
namespace Alrovia.Service.Map
{
    public enum MapConfigType
    {
        Resolution = 0,
        Overall = 1,    
        Nighttime = 2,  
        Daytime = 3,    
        Maps = 4,       
        Navigation = 5, 
        Aerial = 6,
    }
}
