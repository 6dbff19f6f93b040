// Stand-in for Microsoft.Phone.Scheduler, the phone's background agents: the scheduled actions the
// application registers are kept by name; no background agent runs on this machine.
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledAction
    {
        protected ScheduledAction(string name) { Name = name; }

        public string Name { get; private set; }
        public string Description { get; set; }
    }

    public sealed class PeriodicTask : ScheduledAction
    {
        public PeriodicTask(string name) : base(name) { }
    }

    public class SchedulerServiceException : Exception
    {
        public SchedulerServiceException(string message) : base(message) { }
    }

    public static class ScheduledActionService
    {
        private static readonly Dictionary<string, ScheduledAction> _actions = new Dictionary<string, ScheduledAction>();

        public static ScheduledAction Find(string name)
        {
            lock (_actions)
            {
                ScheduledAction action;
                return _actions.TryGetValue(name, out action) ? action : null;
            }
        }

        /// <summary>
        /// Unlike the phone, which refuses a PeriodicTask whose Description is not set, this stub
        /// stores any action without checking it.
        /// </summary>
        public static void Add(ScheduledAction action)
        {
            lock (_actions)
            {
                if (_actions.ContainsKey(action.Name)) throw new InvalidOperationException("A scheduled action named " + action.Name + " exists already.");
                _actions.Add(action.Name, action);
            }
        }

        public static void Remove(string name)
        {
            lock (_actions)
            {
                if (!_actions.Remove(name)) throw new InvalidOperationException("No scheduled action is named " + name + ".");
            }
        }
    }
}
