using System;
using System.Collections.Generic;
using DRALAREN.WPF.Framework;
using System.Xml.Serialization;

namespace DRALAREN.Guide.Common
{
	/// <summary>
	/// This class is used by the LoadLabware procedure.
    /// It stores information abotu the labware images
	/// </summary>
	public class LabwareImageModel : BaseModel
	{
        #region Serialized Properties

        /// <summary>
        /// Store labware name
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// Store labware rotation
        /// </summary>
        [XmlAttribute]
        public int Rotation { get; set; }
        /// <summary>
        /// Store Drawing offset X value
        /// </summary>
        [XmlAttribute]
        public double XDelta { get; set; }
        /// <summary>
        /// Store Drawing offset Y value
        /// </summary>
        [XmlAttribute]
        public double YDelta { get; set; }
        /// <summary>
        /// Store the width delta.
        /// </summary>
        /// <remarks>
        /// Offset may be needed to fix drawing if image does not match size,
        /// Or to Display correctly on screen. (see sawtooth and table for example)
        /// </remarks>
        [XmlAttribute]
        public double WidthDelta { get; set; }
        /// <summary>
        /// Store the length delta.
        /// </summary>
        /// <remarks>
        /// Offset may be needed to fix drawing if image does not match size,
        /// Or to Display correctly on screen. (see sawtooth and table for example)
        /// </remarks>
        [XmlAttribute]
        public double LengthDelta { get; set; }

        /// <summary>
        /// Store the height delta in Z direction(vertical).
        /// </summary>
        /// <remarks>
        /// Offset may be needed to fix drawing if image does not match size,
        /// Or to Display correctly on screen. (see sawtooth and table for example)
        /// </remarks>
        [XmlAttribute]
        public double HeightDelta { get; set; }

        /// <summary>
        /// Store the height delta in Z direction(vertical) for support labware.
        /// </summary>
        /// <remarks>
        /// Offset may be needed to fix drawing if image does not match size,
        /// Or to Display correctly on screen. (see sawtooth and table for example)
        /// Unusual because it is the height of the labware support before anything is added to the support.
        /// </remarks>
        [XmlAttribute]
        public double SupportedHeightDelta { get; set; }

        #endregion

        #region Validation Methods

        /// <summary>
        /// Gets the custom error message for a specific property/
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <returns>Validation summary or null if there are no problems.</returns>
        protected override string GetValidationError(string propertyName)
        {
            // Names outside the list return null. Names inside it also return null, so no property
            // of this class ever reports an error.
            if (Array.IndexOf(ValidatedProperties(), propertyName) < 0)
                return null;

            return null;
        }

        /// <summary>
        /// These names must match the property names exactly, because the lookup above uses
        /// Array.IndexOf, which is case-sensitive.
        /// </summary>
        protected static readonly string[] ValidatedPropertiesList = new string[]
		{
            "Name", "Rotation", "XDelta", "YDelta", "WidthDelta", "LengthDelta", "HeightDelta", "SupportedHeightDelta"
		};

        /// <summary>
        /// List of property names to be validated.
        /// </summary>
        /// <returns>Property names to be validated.</returns>
        protected override string[] ValidatedProperties()
        {
            return ValidatedPropertiesList;
        }

        #endregion
	}
}
