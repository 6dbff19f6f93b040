using Alrovia.Foundation.Primitives;

namespace Alrovia.Service.Navigation
{
    /// <summary>
    /// The trip the user did not finish: where it was going.
    /// </summary>
    public class ResumeTrip
    {
        public POI Address { get; set; }

        public ResumeTrip()
        {
            this.Address = null;
        }
    }
}
