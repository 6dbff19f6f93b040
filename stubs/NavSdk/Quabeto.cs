// Stands in for the native navigation engine's usage-log service (MIS logs the engine hands the app to report).
// The stand-in engine keeps no usage statistics of its own, so it hands over none.
using System.Collections.Generic;
using Quabeto.NavSdk.Events.CX;

namespace Quabeto.NavSdk.Services.CX
{
    public interface MISLogListener
    {
        void onSendMISLog(SendMISLog cxEvent);
        void onSendMISLogArray(SendMISLogArray cxEvent);
    }

    public static class MISLogServiceProxy
    {
        private static readonly Tn.NavSdk.Listeners<MISLogListener> _listeners = new Tn.NavSdk.Listeners<MISLogListener>();

        public static void addListener(MISLogListener listener)
        {
            _listeners.Add(listener);
        }
    }
}

namespace Quabeto.NavSdk.Events.CX
{
    public class MISLogItemData
    {
        internal long Attr;
        internal string Value;

        public long getAttr() { return Attr; }
        public string getValue() { return Value; }
    }

    public class SendMISLog
    {
        internal int Type, Priority;
        internal readonly List<MISLogItemData> Logitems = new List<MISLogItemData>();

        public int getType() { return Type; }
        // Numbers as the app's MISLogPriority.
        public int getPriority() { return Priority; }
        public int logitemsCount() { return Logitems.Count; }
        public MISLogItemData getLogitems(int index) { return Logitems[index]; }
    }

    public class SendMISLogArray
    {
        internal readonly List<SendMISLog> Logarray = new List<SendMISLog>();

        public int logarrayCount() { return Logarray.Count; }
        public SendMISLog getLogarray(int index) { return Logarray[index]; }
    }
}
