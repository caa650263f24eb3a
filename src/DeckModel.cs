/*
 * Describes one deck with two groups of properties. The XML-attribute settings are name, friendly
 * name, instrument flag, image file and five delta adjustments. The runtime geometry is presence,
 * X, Y, Width, Depth and Height. The runtime values carry no XmlAttribute marking and are
 * overwritten from instrument state by DeckListModel.LoadInstrumentInformation. Validation lists
 * the attribute properties but returns null for each of them.
 */
using System;
using System.Xml.Serialization;
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
    public class DeckModel : BaseModel
    {
        #region constructors
        public DeckModel()
            : base()
        {
        }

        #endregion
        #region properties

        /// <summary>
        /// The name of the deck must be one of the names defined in the instrument configuration manager.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string FriendlyName { get; set; }

        [XmlAttribute]
        public bool IsInstrumentDeck { get; set; }

        [XmlAttribute]
        public string ImageFileName { get; set; }

        [XmlAttribute]
        public double XDelta { get; set; }

        [XmlAttribute]
        public double YDelta { get; set; }

        [XmlAttribute]
        public double WidthDelta { get; set; }

        [XmlAttribute]
        public double LengthDelta { get; set; }

        [XmlAttribute]
        public double LabwareHeightDelta { get; set; }

        // WinPREP stuff

        public bool IsPresent { get; set; }

        /// <summary>
        /// X and Y are copied from the instrument deck item; Width comes from its XWidth, Depth
        /// from its YDepth and Height from its Height, except that the shaker deck's height is
        /// forced to zero.
        /// </summary>
        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Depth { get; set; }

        public double Height { get; set; }
        #endregion

        #region validation
        protected static readonly string[] ValidatedPropertiesList = 
        {
            "Name",
            "FriendlyName",
            "IsInstrumentDeck",
            "ImageFileName",
            "XDelta",
            "YDelta",
            "WidthDelta",
            "LengthDelta",
            "LabwareHeightDelta"
        };

        protected override string[] ValidatedProperties() { return ValidatedPropertiesList; }

        protected override string GetValidationError(string propertyName)
        {
            // Unlisted names return null here; listed names also end up null because nothing
            // assigns error.
            if (Array.IndexOf(ValidatedProperties(), propertyName) < 0)
            {
                return null;
            }

            string error = null;

            return error;
        }
        #endregion
    }
}
