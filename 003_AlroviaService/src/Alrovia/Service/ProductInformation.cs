namespace Alrovia.Service
{
    using System.Runtime.Serialization;

    [DataContract]
    public class ProductInformation
    {
        [DataMember]
        public string ProgramCode { get; set; }

        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public string ProductVersion { get; set; }

        [DataMember]
        public string ClientVersion { get; set; }

        [DataMember]
        public string BuildNumber { get; set; }

        [DataMember]
        public string Platform { get; set; }

        [DataMember]
        public string MapProvider { get; set; }

        [DataMember]
        public string CopyRight { get; set; }

        /// <summary>
        /// Starts every property as an empty string rather than null, so a new instance can be
        /// serialized or compared without null checks.
        /// </summary>
        public ProductInformation()
        {   
            ProgramCode = string.Empty;
            ProductName = string.Empty;
            ProductVersion = string.Empty;
            ClientVersion = string.Empty;
            BuildNumber = string.Empty;
            Platform = string.Empty;
            MapProvider = string.Empty;
            CopyRight = string.Empty;
        }
    }
}
