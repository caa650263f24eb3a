/*
 * Holds one culture's text for an activity: XmlSerializer writes Culture as an attribute and the
 * other three values as child elements.
 */
namespace DRALAREN.Guide.Common
{
    using System;
    using System.Xml.Serialization;

    public class CultureString
    {
        [XmlAttribute]
        public String Culture { get; set; }

        [XmlElement]
        public String Name { get; set; }

        [XmlElement]
        public String Description { get; set; }

        [XmlElement]
        public String ActivitySchedule { get; set; }

    }
}
