/*
 * Holds the expected and actual labware state for one deck position: the required and actual type,
 * barcode, tip count and orientation flag. The constructor sets the strings to empty, the tip
 * count to zero and orientation to true, so a new entry has no null strings. The validation hooks
 * list the four string properties but return no error for any of them.
 */
using System;
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
    public class DeckLayoutModel : BaseModel
    {
        #region constructors
        public DeckLayoutModel()
            : base()
        {
            Position = string.Empty;
            RequiredType = string.Empty;
            ActualType = string.Empty;
            Barcode = string.Empty;
            TipCount = 0;
            IsCorrectOrientation = true;
        }
        #endregion

        #region properties
        public string Position { get; set; }

        public string RequiredType { get; set; }

        public string ActualType { get; set; }

        public string Barcode { get; set; }

        public int TipCount { get; set; }

        public bool IsCorrectOrientation { get; set; }

        #endregion

        #region validation

        protected static readonly string[] ValidatedPropertiesList =
        {
            "Position",
            "RequiredType",
            "ActualType",
            "Barcode"
        };

        protected override string[] ValidatedProperties() { return ValidatedPropertiesList; }

        protected override string GetValidationError(string propertyName)
        {
            // Names outside ValidatedPropertiesList return null here without reaching the switch.
            if (Array.IndexOf(this.ValidatedProperties(), propertyName) < 0)
            {
                return null;
            }

            string error = null;
            // Every case breaks with error still null, so a listed name also yields null.
            switch (propertyName)
            {
                case "Position": break;
                case "RequiredType": break;
                case "ActualType": break;
                case "Barcode": break;
            }

            return error;
        }
        #endregion
    }
}
