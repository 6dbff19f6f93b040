/*
 * Builds ACE40Template address forms from the server's ProtoACE40Template and keeps the raw
 * template as a protobuf file in the current locale's folder. ParserACTemplate keeps the proto
 * object and groups its fields by region and line into AcTemplate. SaveToFile writes that kept
 * proto, and LoadFromFile reads it back and sends it through ParserACTemplate again. A static lock
 * keeps the file reads and writes of all instances from overlapping.
 */
using System;
using System.IO;
using ProtoBuf;
using com.alrovia.framework.protocol;

namespace Alrovia.Service.Addressing
{
    /// <summary>
    /// Turns the server's ACE40 template into the address forms, and keeps it in the current locale's folder.
    /// </summary>
    public class ACTemplateParser
    {
        private const String AC_TEMPLATE_FILE_NAME = "ace40template.bin";

        /// <summary>
        /// Static, so parsers on different threads cannot read and write the file at the same time.
        /// </summary>
        private static object _lock = new object();

        private ProtoACE40Template _protoTemplate;

        public ACE40Template AcTemplate { get; private set; }

        public ACTemplateParser()
        {
            _protoTemplate = null;
            AcTemplate = null;
        }

        #region LoadFromFile
        /// <summary>
        /// Reads the template kept by the last SaveToFile; null when there is none.
        /// </summary>
        public ACE40Template LoadFromFile()
        {
            try
            {
                byte[] data = null;
                lock (_lock)
                {
                    data = StorageFolders.CurrentLocale.ReadFile<byte[]>(AC_TEMPLATE_FILE_NAME) as byte[];
                }

                // A missing or empty file leaves AcTemplate unchanged, which is null on a new
                // instance.
                if (data != null && data.Length > 0)
                {
                    ParserACTemplate(Serializer.Deserialize<ProtoACE40Template>(new MemoryStream(data)));
                }
            }
            catch
            {
                // Any read or decode error gives null instead of an exception.
                AcTemplate = null;
            }

            return AcTemplate;
        }
        #endregion

        #region SaveToFile
        public void SaveToFile()
        {
            // There is nothing to save until ParserACTemplate, directly or through LoadFromFile,
            // has kept a template on this instance.
            if (_protoTemplate == null)
            {
                return;
            }

            try
            {
                MemoryStream stream = new MemoryStream();
                Serializer.Serialize<ProtoACE40Template>(stream, _protoTemplate);
                lock (_lock)
                {
                    StorageFolders.CurrentLocale.SaveFile<byte[]>(stream.ToArray(), AC_TEMPLATE_FILE_NAME);
                }
            }
            catch
            {
            }
        }
        #endregion

        #region ParserACTemplate
        /// <summary>
        /// Each field of the template names its region and its line (from 0): the fields of one line are shown side by side.
        /// </summary>
        public void ParserACTemplate(ProtoACE40Template template)
        {
            if (template == null)
            {
                return;
            }

            // The raw template is kept so that SaveToFile can write it back unchanged.
            _protoTemplate = template;

            ACE40Template acTemplate = new ACE40Template();
            acTemplate.Version = template.version ?? String.Empty;
            foreach (ProtoACE40Field protoField in template.field)
            {
                ACE40RegionTemplate region = null;
                if (!acTemplate.Ace40RegionTemplate.TryGetValue(protoField.region, out region))
                {
                    region = new ACE40RegionTemplate();
                    acTemplate.Ace40RegionTemplate[protoField.region] = region;
                }

                while (region.Fileds.Count <= protoField.line)
                {
                    region.Fileds.Add(new ACE40TemplateFields());
                }

                // A maxLen of 0 or less becomes -1 (no limit); within a line, fields keep the
                // order they arrive in.
                region.Fileds[protoField.line].Fields.Add(new ACE40TemplateField()
                {
                    Name = protoField.name ?? String.Empty,
                    Hint = protoField.hint ?? String.Empty,
                    MaxLen = protoField.maxLen > 0 ? protoField.maxLen : -1,
                    AutoSuggestDataSource = protoField.autoSuggestDataSource ?? String.Empty,
                    AutoSuggestFormat = protoField.autoSuggestFormat ?? String.Empty
                });
            }

            // AcTemplate is replaced only once the whole template is built.
            AcTemplate = acTemplate;
        }
        #endregion
    }
}
