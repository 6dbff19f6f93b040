// Stand-in for System.Windows.Deployment: the running application's deployment, holding the UI
// thread's dispatcher.
using System.Windows.Threading;

namespace System.Windows
{
    public class Deployment : DependencyObject
    {
        private static readonly Deployment _current = new Deployment();

        public static Deployment Current { get { return _current; } }

        private readonly Dispatcher _dispatcher = new Dispatcher();

        public new Dispatcher Dispatcher { get { return _dispatcher; } }
    }
}
