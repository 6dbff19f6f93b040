using System.Windows.Controls;

namespace Alrovia.Service.Map
{
    /// <summary>
    /// Controls laid over a MapControl (zoom buttons, map options ...)
    /// </summary>
    public class MapOverlap : UserControl
    {
        /// <summary>
        /// Brings the controls up to date with the map (zoom level ...)
        /// </summary>
        public virtual void UpdateUI()
        {
        }
    }
}
