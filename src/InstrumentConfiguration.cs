/*
 * Holds one instrument frame's front-panel image file name and its width, depth and height as XML
 * attributes, plus a path property that is never serialized.
 */
using System.Xml.Serialization;

namespace DRALAREN.Guide.Common
{
    public class InstrumentConfiguration
    {
        [XmlAttribute]
        public string Frame { get; set; }

        [XmlAttribute]
        public string FrontPanelImageFileName { get; set; }

        [XmlAttribute]
        public double FrontPanelWidth { get; set; }

        [XmlAttribute]
        public double FrontPanelDepth { get; set; }

        [XmlAttribute]
        public double FrontPanelHeight { get; set; }

        [XmlIgnore]
        public string FrontPanelImageFilePath
        {
            get
            {
                // An empty or null name both give null, so callers only need to test for null.
                if (string.IsNullOrEmpty(FrontPanelImageFileName))
                    return null;
                return FrontPanelImageFileName;
            }
        }
    }
}
