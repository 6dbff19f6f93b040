using System;
using System.Collections.Generic;

namespace Alrovia.Service.Addressing
{
    /// <summary>
    /// The address entry template (ACE 4.0) the server sends: one form per region, keyed by the region code.
    /// </summary>
    public class ACE40Template
    {
        public String Version { get; set; }

        public IDictionary<String, ACE40RegionTemplate> Ace40RegionTemplate { get; set; }

        public ACE40Template()
        {
            Version = String.Empty;
            Ace40RegionTemplate = new Dictionary<String, ACE40RegionTemplate>();
        }
    }
}
