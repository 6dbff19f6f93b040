using System;

namespace Alrovia.Service.Addressing
{
    /// <summary>
    /// One text box of the address form: the address fields it holds (Name, e.g. "STREET" or "CITY,STATE"),
    /// its hint, its maximum length (-1: none) and where its suggestions come from ("RECENTANDFAV", "ADDRESSCACHE").
    /// </summary>
    public class ACE40TemplateField
    {
        public String Name { get; set; }

        public String Hint { get; set; }

        public Int32 MaxLen { get; set; }

        public String AutoSuggestDataSource { get; set; }

        public String AutoSuggestFormat { get; set; }

        public ACE40TemplateField()
        {
            Name = String.Empty;
            Hint = String.Empty;
            MaxLen = -1;
            AutoSuggestDataSource = String.Empty;
            AutoSuggestFormat = String.Empty;
        }
    }
}
