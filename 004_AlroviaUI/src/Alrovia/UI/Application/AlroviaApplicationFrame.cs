/*
 * Declares the application's root frame as a HybridOrientationChangesFrame subclass that adds
 * nothing.
 */
using Delay;

namespace Alrovia.UI.Application
{
    public class AlroviaApplicationFrame : HybridOrientationChangesFrame
    {
        public AlroviaApplicationFrame()
        {
        }
    }
}
