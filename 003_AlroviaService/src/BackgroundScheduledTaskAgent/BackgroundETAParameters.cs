using Alrovia.Foundation.Primitives;
using Alrovia.Service;

namespace BackgroundScheduledTaskAgent
{
    /// <summary>
    /// What the background agent needs for the home and work ETA of the live tile: the ETA service's url
    /// and the home and work addresses, kept in a file the agent reads.
    /// </summary>
    public class BackgroundETAParameters
    {
        public const string BackgroundETAParametersFile = "backgroundETAParameters.xml";

        private static object _locker = new object();

        public string ETAServiceUri { get; set; }
        public POI HomeAddress { get; set; }
        public POI WorkAddress { get; set; }

        /// <summary>
        /// Saves the values given; a value left null keeps what the file held
        /// </summary>
        public static void SaveFile(BackgroundETAParameters parameters)
        {
            lock (_locker)
            {
                BackgroundETAParameters saved = StorageFolders.Service.ReadFile<BackgroundETAParameters>(BackgroundETAParametersFile) as BackgroundETAParameters;
                if (saved == null)
                {
                    saved = new BackgroundETAParameters();
                }

                if (parameters.ETAServiceUri != null)
                {
                    saved.ETAServiceUri = parameters.ETAServiceUri;
                }
                if (parameters.HomeAddress != null)
                {
                    saved.HomeAddress = parameters.HomeAddress;
                }
                if (parameters.WorkAddress != null)
                {
                    saved.WorkAddress = parameters.WorkAddress;
                }

                StorageFolders.Service.SaveFile<BackgroundETAParameters>(saved, BackgroundETAParametersFile);
            }
        }
    }
}
