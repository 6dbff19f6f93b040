using System.Windows;
using Alrovia.UI.PNService;
using Alrovia.UI.Settings;
using Alrovia.Service;
using Alrovia.Foundation.Primitives;

namespace Alrovia.UI.Application
{
    public class MapCommand : AppCommand
    {
        public Address Destination { get; set; }
    }
}
