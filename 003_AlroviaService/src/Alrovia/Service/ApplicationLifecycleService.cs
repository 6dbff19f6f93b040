/*
 * Passes an application lifecycle transition to the navigation SDK by wrapping the given type in a
 * request and handing it to the lifecycle service proxy.
 */
using Tn.NavSdk.Services.CX;
using Tn.NavSdk.Events.CX;
using Alrovia.Service.Navigation;

namespace Alrovia.Service
{
    public class ApplicationLifecycleService
    {
        public static void SetApplicationLifecycleTransition(ApplicationLifecycleTransitionType type)
        {
            ApplicationLifecycletransitionRequest request = new ApplicationLifecycletransitionRequest();
            request.setTransition(type);
            ApplicationLifecycleServiceProxy.applicationLifecycletransition(request);
        }
    }
}
