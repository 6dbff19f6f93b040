// Stand-in for Microsoft.Phone.Shell.PhoneApplicationService: the app's lifetime events and state.
// It is one of the app's lifetime objects: the app's start raises Launching, its end Closing;
// the shell may deactivate and reactivate the app (PerformDeactivate/PerformActivate).
using System;
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled = 0, Disabled = 1 }
    public enum StartupMode { Launch = 0, Activate = 1 }
    public enum DeactivationReason { ApplicationAction = 0, PowerSaverModeOn = 1, ResourcesUnavailable = 2, UserAction = 3 }

    public sealed class LaunchingEventArgs : EventArgs { }
    public sealed class ClosingEventArgs : EventArgs { }
    public sealed class RunningInBackgroundEventArgs : EventArgs { }

    public sealed class ActivatedEventArgs : EventArgs
    {
        public ActivatedEventArgs(bool isApplicationInstancePreserved)
        {
            IsApplicationInstancePreserved = isApplicationInstancePreserved;
        }

        public bool IsApplicationInstancePreserved { get; private set; }
    }

    public sealed class DeactivatedEventArgs : EventArgs
    {
        public DeactivatedEventArgs(DeactivationReason reason)
        {
            Reason = reason;
        }

        public DeactivationReason Reason { get; private set; }
    }

    public class PhoneApplicationService : IApplicationService, IApplicationLifetimeAware
    {
        private static PhoneApplicationService _current;
        private readonly Dictionary<string, object> _state = new Dictionary<string, object>();

        public PhoneApplicationService()
        {
            _current = this;
        }

        public static PhoneApplicationService Current { get { return _current; } }

        public IDictionary<string, object> State { get { return _state; } }
        /// <summary>
        /// Both idle modes are only stored here and change nothing, where the phone acts on them,
        /// for instance keeping the screen from locking when UserIdleDetectionMode is Disabled.
        /// </summary>
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public IdleDetectionMode ApplicationIdleDetectionMode { get; set; }
        public StartupMode StartupMode { get; private set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;
        /// <summary>
        /// Never raised in this stub; the phone raises it when a location-tracking app keeps
        /// running in the background.
        /// </summary>
        public event EventHandler<RunningInBackgroundEventArgs> RunningInBackground;

        void IApplicationService.StartService(ApplicationServiceContext context) { }
        void IApplicationService.StopService() { }

        void IApplicationLifetimeAware.Starting()
        {
            StartupMode = StartupMode.Launch;
            if (Launching != null) Launching(this, new LaunchingEventArgs());
        }

        void IApplicationLifetimeAware.Started() { }

        void IApplicationLifetimeAware.Exiting()
        {
            if (Closing != null) Closing(this, new ClosingEventArgs());
        }

        void IApplicationLifetimeAware.Exited() { }

        /// <summary>The user leaves the app (Start button). Stand-in's own: called by the phone shell.</summary>
        public void PerformDeactivate()
        {
            if (Deactivated != null) Deactivated(this, new DeactivatedEventArgs(DeactivationReason.UserAction));
        }

        /// <summary>The user returns to the app, its instance kept. Stand-in's own: called by the phone shell.</summary>
        public void PerformActivate()
        {
            StartupMode = StartupMode.Activate;
            if (Activated != null) Activated(this, new ActivatedEventArgs(true));
        }
    }
}
