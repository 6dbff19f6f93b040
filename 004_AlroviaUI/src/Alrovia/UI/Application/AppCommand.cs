/*
 * Base for startup commands: callers set NavigationService and NavigationContext, then call
 * Execute, which each subclass implements.
 */
using System.Windows.Navigation;
using Alrovia.Service;

namespace Alrovia.UI.Application
{
    public abstract class AppCommand
    {
        public abstract bool Execute();

        public NavigationContext NavigationContext { get; set; }

        public NavigationService NavigationService { get; set; }
    }
}
