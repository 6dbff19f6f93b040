// Stand-in for Delay's HybridOrientationChangesFrame (a PhoneApplicationFrame that animates the page
// when the phone turns): here a plain PhoneApplicationFrame, as nothing is drawn.
using Microsoft.Phone.Controls;

namespace Delay
{
    public class HybridOrientationChangesFrame : PhoneApplicationFrame
    {
    }
}
