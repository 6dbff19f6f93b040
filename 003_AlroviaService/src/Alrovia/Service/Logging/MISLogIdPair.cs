namespace Alrovia.Service.Logging
{
    /// <summary>
    /// Data structure containing an id of the log and a MIS log object.
    /// </summary>
    public class MISLogIdPair
    {
        /// <summary>
        /// Request id for the corresponding MIS log.
        /// </summary>
        public int RequestId { get; set; }

        /// <summary>
        /// The actual MIS log.
        /// </summary>
        public MISLog Log { get; set; }
    }
}
