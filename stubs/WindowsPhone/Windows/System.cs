// Stand-in for Windows.System.Launcher: the phone opens another application (settings pages, the
// browser) for an address; here that is one line on standard output.
using System.Threading.Tasks;

namespace Windows.System
{
    public static class Launcher
    {
        public static Task<bool> LaunchUriAsync(global::System.Uri uri)
        {
            global::System.Console.WriteLine("launch: " + uri);
            return Task.FromResult(true);
        }
    }
}
