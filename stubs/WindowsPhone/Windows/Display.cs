// Stand-in for Windows.Graphics.Display.DisplayProperties: nothing is drawn here, so the display is
// the phone's base one, 96 logical dots per inch (scale 1).
namespace Windows.Graphics.Display
{
    public static class DisplayProperties
    {
        public static float LogicalDpi { get { return 96f; } }
    }
}
