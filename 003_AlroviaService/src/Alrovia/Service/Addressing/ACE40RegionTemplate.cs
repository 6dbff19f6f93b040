using System.Collections.Generic;

namespace Alrovia.Service.Addressing
{
    /// <summary>
    /// The address form of one region ("US", …): its lines, top to bottom.
    /// </summary>
    public class ACE40RegionTemplate
    {
        public List<ACE40TemplateFields> Fileds { get; set; }

        public ACE40RegionTemplate()
        {
            Fileds = new List<ACE40TemplateFields>();
        }
    }
}
