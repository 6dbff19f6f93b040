// Stand-in for KontagentLib.Kontagent, the Kontagent analytics service. There is no analytics
// server here: each event call is kept in a list and written as one line to the debug output.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace KontagentLib
{
    /// <summary>One call made to Kontagent: a custom event or a revenue.</summary>
    public class KontagentEvent
    {
        public string Name { get; internal set; }
        public string Category { get; internal set; }
        public int Value { get; internal set; }
        public IDictionary<string, string> Parameters { get; internal set; }

        public override string ToString()
        {
            return "Kontagent: " + Name + (Category != null ? " / " + Category : "") + " = " + Value;
        }
    }

    public static class Kontagent
    {
        private static readonly List<KontagentEvent> _events = new List<KontagentEvent>();
        private static readonly string _senderId = new Random().NextInt64(1, long.MaxValue).ToString();

        /// <summary>The calls made so far, oldest first.</summary>
        public static IList<KontagentEvent> Events
        {
            get { lock (_events) return _events.ToArray(); }
        }

        /// <summary>The id this installation's events are sent under: one per run.</summary>
        public static string GetSenderId()
        {
            return _senderId;
        }

        public static void CustomEvent(string name, string category, int value = 1)
        {
            Track(new KontagentEvent { Name = name, Category = category, Value = value });
        }

        /// <summary>A revenue, in cents.</summary>
        public static void RevenueTracking(string value, IDictionary<string, string> optionalParams)
        {
            int cents;
            int.TryParse(value, out cents);
            Track(new KontagentEvent { Name = "Revenue", Value = cents, Parameters = optionalParams });
        }

        private static void Track(KontagentEvent e)
        {
            lock (_events) _events.Add(e);
            Debug.WriteLine(e.ToString());
        }
    }
}
