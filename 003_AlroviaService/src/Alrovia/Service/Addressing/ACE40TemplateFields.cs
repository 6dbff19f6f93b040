using System.Collections.Generic;

namespace Alrovia.Service.Addressing
{
    /// <summary>
    /// One line of the address form: the text boxes shown side by side.
    /// </summary>
    public class ACE40TemplateFields
    {
        public List<ACE40TemplateField> Fields { get; set; }

        public ACE40TemplateFields()
        {
            Fields = new List<ACE40TemplateField>();
        }
    }
}
