/*
 * Holds the feedback form template, a version plus four item lists with one per feedback kind, and
 * reads and writes it as XML through IXmlSerializable. WriteXml emits version, then poilist,
 * poidetail, generic and rateme elements, each wrapping item elements that contain an
 * XmlSerializer-written FeedbackItem. ReadXml expects exactly that order and consumes it step by
 * step with ReadStartElement, so the two methods must change together. ReadXml appends to the
 * existing lists rather than replacing them, and clear empties them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Alrovia.Service.Help
{
    /// <summary>
    /// One entry of a form; Type holds one of the FeedbackItemType strings and is compared in
    /// CreateProtoFeedback.
    /// </summary>
    [DataContract()]
    public class FeedbackItem
    {
        public string ID { get; set; }

        public string Label { get; set; }

        public string Value { get; set; }

        public string Type { get; set; }
    }
    
    [DataContract()]
    public class FeedbackTemplate : IXmlSerializable
    {
        /// <summary>
        /// Element names used by both ReadXml and WriteXml; changing one stops files written
        /// earlier from being read.
        /// </summary>
        private const String ELEMENT_NAME_VERSION = "version";
        private const String ELEMENT_NAME_ITEM = "item";
        private const String ELEMENT_NAME_POI_DETAIL = "poidetail";
        private const String ELEMENT_NAME_POI_LIST = "poilist";
        private const String ELEMENT_NAME_GENERIC = "generic";
        private const String ELEMENT_NAME_RATINGME = "rateme";

        public List<FeedbackItem> POIListFeedbackItemList { get; set; }
        public List<FeedbackItem> POIDetailFeedbackItemList { get; set; }
        public List<FeedbackItem> GenericFeedbackItemList { get; set; }
        public List<FeedbackItem> RatingMeFeedbackItemList { get; set; }
        public String Version { get; set; }

        public FeedbackTemplate()
        {
            // Version starts empty rather than null.
            Version = string.Empty;
            this.POIListFeedbackItemList = new List<FeedbackItem>();
            this.POIDetailFeedbackItemList = new List<FeedbackItem>();
            this.GenericFeedbackItemList = new List<FeedbackItem>();
            this.RatingMeFeedbackItemList = new List<FeedbackItem>();
        }

        /// <summary>
        /// clear data
        /// </summary>
        public void clear()
        {
            // Empties the existing list instances, so anyone holding a list reference sees it
            // cleared.
            Version = string.Empty;
            this.POIListFeedbackItemList.Clear();
            this.POIDetailFeedbackItemList.Clear();
            this.GenericFeedbackItemList.Clear();
            this.RatingMeFeedbackItemList.Clear();
        }

        public XmlSchema GetSchema()
        {
            // Returning null from GetSchema is the usual IXmlSerializable practice.
            return (null);
        }

        /// <summary>
        /// parse template Xml file
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // An empty wrapper element means no content, and Version and the lists keep their
            // current values.
            if (reader.IsEmptyElement)
                return;

            XmlSerializer serialize1 = new XmlSerializer(typeof(string));
            XmlSerializer serialize2 = new XmlSerializer(typeof(FeedbackItem));
            // Steps from the wrapper's start tag to its first child, which must be version.
            reader.Read();
            reader.ReadStartElement(ELEMENT_NAME_VERSION);
            // The string serializer reads the nested string element that WriteXml wrote inside
            // version.
            Version = (string)serialize1.Deserialize(reader);
            reader.ReadEndElement();


            //POI list
            reader.MoveToContent();
            // The empty flag must be read before ReadStartElement consumes the tag; an empty
            // poilist element has no end tag, so the loop and the ReadEndElement below are
            // skipped.
            bool emptyPOIList = reader.IsEmptyElement;
            reader.ReadStartElement(ELEMENT_NAME_POI_LIST);
            // Each pass consumes the item start tag, the nested FeedbackItem element and the item
            // end tag; MoveToContent skips whitespace so NodeType shows either the next item or
            // the closing poilist tag.
            while (!emptyPOIList && reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement(ELEMENT_NAME_ITEM);
                FeedbackItem item = (FeedbackItem)serialize2.Deserialize(reader);
                this.POIListFeedbackItemList.Add(item);
                reader.ReadEndElement();
                reader.MoveToContent();
            }
            if (!emptyPOIList)
                reader.ReadEndElement();
            //POI detail
            reader.MoveToContent();
            // Same pattern as the POI list, for the poidetail element.
            bool emptyPOIDetail = reader.IsEmptyElement;
            reader.ReadStartElement(ELEMENT_NAME_POI_DETAIL);
            while (!emptyPOIDetail && reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement(ELEMENT_NAME_ITEM);
                FeedbackItem item = (FeedbackItem)serialize2.Deserialize(reader);
                this.POIDetailFeedbackItemList.Add(item);
                reader.ReadEndElement();
                reader.MoveToContent();
            }
            if (!emptyPOIDetail)
                reader.ReadEndElement();
            //generic
            reader.MoveToContent();
            // Same pattern, for the generic element.
            bool emptyGeneric = reader.IsEmptyElement;
            reader.ReadStartElement(ELEMENT_NAME_GENERIC);
            while (!emptyGeneric && reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement(ELEMENT_NAME_ITEM);
                FeedbackItem item = (FeedbackItem)serialize2.Deserialize(reader);
                this.GenericFeedbackItemList.Add(item);
                reader.ReadEndElement();
                reader.MoveToContent();
            }
            if (!emptyGeneric)
                reader.ReadEndElement();

            //ratemethis
            reader.MoveToContent();
            // Same pattern, for the rateme element, which is the last one read.
            bool emptyRatingMe = reader.IsEmptyElement;
            reader.ReadStartElement(ELEMENT_NAME_RATINGME);
            while (!emptyRatingMe && reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement(ELEMENT_NAME_ITEM);
                FeedbackItem item = (FeedbackItem)serialize2.Deserialize(reader);
                this.RatingMeFeedbackItemList.Add(item);
                reader.ReadEndElement();
                reader.MoveToContent();
            }
            if (!emptyRatingMe)
                reader.ReadEndElement();
        }
 
        /// <summary>
        /// Write xml
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // Only the child elements are written here; the surrounding element is left to the
            // caller.
            XmlSerializer serialize1 = new XmlSerializer(typeof(string));
            XmlSerializer serialize2 = new XmlSerializer(typeof(FeedbackItem));
            writer.WriteStartElement(ELEMENT_NAME_VERSION);
            serialize1.Serialize(writer, this.Version);
            writer.WriteEndElement();

            //POI list
            writer.WriteStartElement(ELEMENT_NAME_POI_LIST);
            // For an empty list, WriteEndElement closes the start tag in its short self-closing
            // form, which is the empty case ReadXml checks with IsEmptyElement.
            foreach (FeedbackItem item in POIListFeedbackItemList)
            {
                writer.WriteStartElement(ELEMENT_NAME_ITEM);
                // Produces an item element that wraps a FeedbackItem element, the nesting that
                // ReadXml unwraps.
                serialize2.Serialize(writer, item);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            //POI detail
            writer.WriteStartElement(ELEMENT_NAME_POI_DETAIL);
            foreach (FeedbackItem item in POIDetailFeedbackItemList)
            {
                writer.WriteStartElement(ELEMENT_NAME_ITEM);
                serialize2.Serialize(writer, item);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            //generic
            writer.WriteStartElement(ELEMENT_NAME_GENERIC);
            foreach (FeedbackItem item in GenericFeedbackItemList)
            {
                writer.WriteStartElement(ELEMENT_NAME_ITEM);
                serialize2.Serialize(writer, item);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            //ratemethis
            writer.WriteStartElement(ELEMENT_NAME_RATINGME);
            foreach (FeedbackItem item in RatingMeFeedbackItemList)
            {
                writer.WriteStartElement(ELEMENT_NAME_ITEM);
                serialize2.Serialize(writer, item);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
