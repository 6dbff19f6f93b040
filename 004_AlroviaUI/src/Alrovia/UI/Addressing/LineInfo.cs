/*
 * Holds one template field together with a line number and a default text for it.
 */
using Alrovia.Service.Addressing;

namespace Alrovia.UI.Addressing
{
    internal class LineInfo
    {
        public ACE40TemplateField Filed { get; set; }
        public int Line { get; set; }
        public string DefaultValue { get; set; }
    }
}
