/*
 * Numbers incident kinds from 1 to 6 and adds uppercase aliases for them. IncidentRemoved is
 * listed after the aliases but takes the new value 7, not an alias value.
 */
namespace Alrovia.Service.Navigation
{
    public enum IncidentType
    {
        Accident = 1,
        Congestion = 2,
        Warning = 3,
        Construction = 4,//roadwork
        SpeedTrap = 5,//with speed
        SpeedCamera = 6,//no speed
        ACCIDENT = Accident,
        CONGESTION = Congestion,
        HAZARD = Warning,
        ROADWORK = Construction,
        POLICE = SpeedTrap,
        CAMERA = SpeedCamera,
        IncidentRemoved = 7
    }
}
