/*
 * Holds one schedulable activity's settings so XmlSerializer can read and write lists of them, as
 * GetActivities and SaveActivities in BaseDataModel do. Most values are stored as XML attributes;
 * Description and the per-culture texts are stored as child elements. Validation hooks into
 * BaseModel through ValidatedProperties and GetValidationError.
 */
using System;
using System.Xml.Serialization;

using DRALAREN.WPF.Framework;
using System.Collections.Generic;

namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// Represents a schedulable activity.
    /// </summary>
    public class ActivityModel : BaseModel, IActivityModel
    {
        #region Properties
        [XmlAttribute]
        public String Name { get; set; }

        [XmlElement]
        public String Description { get; set; }

        [XmlAttribute]
        public String VideoFileName { get; set; }

        /// <summary>
        /// Written as an XML attribute, so it round-trips in XmlSerializer's standard date-time
        /// text form.
        /// </summary>
        [XmlAttribute]
        public DateTime LastRunDate { get; set; }

        [XmlAttribute]
        public String ActivityType { get; set; }

        [XmlAttribute]
        public String ActivityTypeData { get; set; }

        [XmlAttribute]
        public String ActivitySchedule { get; set; }

        [XmlAttribute]
        public String SubsystemsRequired { get; set; }

        [XmlAttribute]
        public bool Enabled { get; set; }

        /// <summary>
        /// XmlElement on a list writes each CultureString as a repeated element directly under the
        /// activity, with no wrapping list element.
        /// </summary>
        [XmlElement]
        public  List<CultureString> CultureStrings { get; set; }

        #endregion

        #region BaseModel Members

        /// <summary>
        /// Validate this <c>ActivityModel</c>.
        /// </summary>
        protected override string GetValidationError(String propertyName)
        {
            // Properties outside ValidatedPropertiesList are never checked and report no error.
            if (Array.IndexOf(ValidatedProperties(), propertyName) < 0)
                return null;

            switch (propertyName)
            {
                case "Name":
                    {
                        break;
                    }
                case "Description":
                    {
                        break;
                    }
            }

            return null;
        }

        protected static readonly String[] ValidatedPropertiesList =
		{
			"Name",
            "Description",
            "VideoFileName",
            "LastRunDate",
            "ActivityType",
            "ActivityTypeData",
            "ActivitySchedule",
            "SubsystemsRequired",
            "Enabled"
		};

        /// <summary>
        /// Hands back the one static array that all ActivityModel instances share.
        /// </summary>
        protected override String[] ValidatedProperties()
        {
            return ValidatedPropertiesList;
        }

        #endregion
    }
}
