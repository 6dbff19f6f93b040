namespace Alrovia.Service.User
{
    /// <summary>
    ///  This enumeration represents various types of rules that are applied before playing audio bites.
    /// </summary>
    internal enum RuleType
    {
        /// <summary>
        ///  Rule based on the distance.
        /// </summary>
        DISTANCE = 1,

        /// <summary>
        ///  Rule based on the navigation action.
        /// </summary>
        NAVACTION = 3,

        /// <summary>
        ///  Rule based on the navigation information.
        /// </summary>
        NAVINFO = 4,

        /// <summary>
        ///  Rule based on the navigation information.
        /// </summary>
        NAVTIGHTTURN = 5,

        /// <summary>
        ///  Rule based on the navigation information.
        /// </summary>
        NAVADI = 6,

        /// <summary>
        ///  Rule based on the traffic information.
        /// </summary>
        TRAFFICINFO = 7,

        /// <summary>
        ///  Used Internally. Do not use.
        /// </summary>
        DSRCONFIRMADDRESS = 8,

        /// <summary>
        ///  Used Internally. Do not use.
        /// </summary>
        DSRCONFIRMPOI = 9,

        /// <summary>
        ///  Used Internally. Do not use.
        /// </summary>
        DSRCONFIRMPOINOSTOP = 10,

        /// <summary>
        ///  Used Internally. Do not use.
        /// </summary>
        DSRGETROUTE = 11,

        /// <summary>
        ///  Used Internally. Do not use.
        /// </summary>
        DSRSELECTPOI = 12,

        /// <summary>
        ///  Used Internally. Do not use. 
        /// </summary>
        DSRPOIPLAYBACK = 13,

        /// <summary>
        ///  Used Internally. Do not use.
        /// </summary>
        DSRMULTIPLEMATCHES = 14,

        /// <summary>
        ///  Rule based on the traffic incident.
        /// </summary>
        TRAFFICINCIDENT = 15,

        /// <summary>
        /// Play first prompt
        /// </summary>
        DSRPROMPT = 16,

        /// <summary>
        ///  Plays second prompt
        /// </summary>
        DSRSECONDPROMPT = 17,
        
        /// <summary>
        /// Plays Destination reached
        /// </summary>
        NAVDESTINATION = 18,
        
        /// <summary>
        /// Plays Speed Trap Warning
        /// </summary>
        SPEEDTRAPWARNINGAUDIO = 19
    }
}
