using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// Single protocol within protocol list
    /// </summary>
    public class ProtocolModel : BaseModel, ICloneable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ProtocolModel()
        {
            // Default values
            this.ID = string.Empty;
            this.FileName = string.Empty;
            this.Description = string.Empty;
        }

        /// <summary>
        /// Create a copy of myself
        /// </summary>
        /// <returns>copy of this object</returns>
        public object Clone()
        {
            // Shallow copy; all members are strings, a bool and a DateTime, so the copy shares no
            // mutable state.
            return this.MemberwiseClone();
        }

        #region Attributes

        /// <summary>
        /// Protocol Identifier (does not have to be globally unique)
        /// </summary>
        [XmlAttribute]
        public string ID { get; set; }

        /// <summary>
        /// Is this a hidden protocol, i.e. should not be shown in the list
        /// </summary>
        [XmlIgnore]
        public bool Hidden { get; set; }

        /// <summary>
        /// Protocol FileName
        /// </summary>
        [XmlAttribute]
        public string FileName { get; set; }

        /// <summary>
        /// Protocol Description
        /// </summary>
        [XmlAttribute]
        public string Description { get; set; }

        /// <summary>
        /// OPTIONAL: Protocol Information Weblink
        /// </summary>
        [XmlAttribute]
        public string InformationLink { get; set; }

        /// <summary>
        /// Date this protocol was last run
        /// </summary>
        [XmlAttribute]
        public DateTime LastRunDate { get; set; }

        #endregion

        #region BaseModel

        /// <summary>
        /// List of validated properties (names) for this model
        /// </summary>
        protected static readonly string[] ValidatedPropertiesList =
        {
            "FileName",
            "Description",
            "InformationLink",
            "LastRunDate"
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

            // The error text is the message of the key in the string table.
            switch (propertyName) 
            {  
                case "FileName": 
                {
                    error = ValidateStringNotNullOrEmpty(this.FileName, "Msg23 Empty Protocol FileName");

                    break;  
                }       
            }  

            return error;
        }

        #endregion
    }
}
