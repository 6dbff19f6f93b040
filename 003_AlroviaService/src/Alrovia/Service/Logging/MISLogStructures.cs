/*
 * Data shapes for log records: a record holds a type number, a priority that defaults to
 * MISLogPriority_4 and an ordered list of attribute/value items. A default item has attribute 0
 * and an empty value.
 */
using System;
using System.Collections.Generic;
using Alrovia.Foundation;

namespace Alrovia.Service.Logging
{
    public class MISLogItem
    {
        public long Attribute { get; set; }
        public string Value { get; set; }

        public MISLogItem()
        {
            Attribute = 0;
            Value = string.Empty;
        }

        public MISLogItem(long attribute, string value)
        {
            this.Attribute = attribute;
            this.Value = value;
        }
    }

    public class MISLog
    {
        public int Type { get; set; }
        public MISLogPriority Priority { get; set; }
        public List<MISLogItem> Items { get; set; }

        public MISLog()
        {
            Type = 0;
            Priority = MISLogPriority.MISLogPriority_4;
            Items = new List<MISLogItem>();
        }
    }
}
