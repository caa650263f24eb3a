using System;
using System.Globalization;
using System.Xml.Serialization;

using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// Single reagent within reagent list
    /// </summary>
    public class ReagentModel : BaseModel, ICloneable
    {
        /// <summary>
        /// Constructor with default position
        /// </summary>
        public ReagentModel()
        {
            // Default values
            this.Position = string.Empty;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="position">position of reagent on the deck</param>
        public ReagentModel(int position)
        {
            // Default values
            this.Position = position.ToString(CultureInfo.InvariantCulture);
            // Name defaults to empty only here; the parameterless constructor leaves it null for
            // the serializer to fill.
            this.Name = string.Empty;
        }

        /// <summary>
        /// Create a copy of myself
        /// </summary>
        /// <returns>copy of this object</returns>
        public object Clone()
        {
            // Shallow copy; both members are strings, so nothing mutable is shared.
            return this.MemberwiseClone();
        }

        #region Attributes

        /// <summary>
        /// Position
        /// </summary>
        [XmlAttribute]
        public string Position { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        #endregion

        #region BaseModel

        /// <summary>
        /// List of validated properties (names) for this model
        /// </summary>
        protected static readonly string[] ValidatedPropertiesList =
        {
            "Name",
            "Position"
        };

        /// <summary>
        /// See BaseModel.ValidatedProperties
        /// </summary>
        protected override string[] ValidatedProperties()
        {
            return ValidatedPropertiesList;
        }

        /// <summary>
        /// See BaseModel.GetValidationError
        /// </summary>
        protected override string GetValidationError(string propertyName)
        {
            // Is this a property name we validate?
            if (Array.IndexOf(ValidatedProperties(), propertyName) < 0)
            {
                return null;
            }

            // Validate property  
            string error = null;

            switch (propertyName)
            {
                case "Name":       
                {
                    // The limit is 60 characters; Position is listed for validation but has no
                    // rule.
                    error = ValidateStringMaxLength(this.Name , 60, "Msg8 Reagent Name Too Long");

                    break;
                }
            }

            return error;
        }

        #endregion
    }
}
