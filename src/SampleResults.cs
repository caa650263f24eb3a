/*
 * Holds one sample's results for a run: its trimmed barcode, an editable description, its step
 * results, a successful-step count, and whether it is a control sample of a given type. Changes to
 * Description and SuccessfulStepCount go through SetField from the base view model.
 */
using System.Collections.Generic;

using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
    /// <summary> 
    /// Each run can have optionally have sample results
    /// </summary>
    public class SampleResults : BaseViewModel
    {
        /// <summary>
        /// barCode must not be null, because it is trimmed here. The barcode cannot change after
        /// construction, since Barcode has no setter.
        /// </summary>
        public SampleResults(string barCode)
        {
            SetField(ref _barCode, barCode.Trim());
            Description = "";
            Steps = new List<StepResult>();
            IsControl = false;
        }

        /// <summary>
        /// Same as the other constructor, except that it marks the sample as a control and records
        /// its control type.
        /// </summary>
        public SampleResults(string barCode, string controlType)
        {
            SetField(ref _barCode, barCode.Trim());
            Description = "";
            Steps = new List<StepResult>();
            IsControl = true;
            ControlType = controlType;
        }

        #region Attributes

        public string Barcode { get { return _barCode; } }

        public string Description
        {
            get { return _description; }
            set { SetField(ref _description, value); }
        }

        public List<StepResult> Steps { get; }

        /// <summary>
        /// Each sample takes four columns, in the order given in the trailing comment.
        /// </summary>
        public const int CsvColumnsPerSample = 4; // Barcode, Description, # Steps, # Errors

        /// <summary>
        /// The count is derived from the Steps list, so it needs no stored field.
        /// </summary>
        public int TotalStepCount
        {
            get // Does not need to be serialized
            { return Steps.Count; }
        }
        
        public int SuccessfulStepCount
        {
            get { return _successfulStepCount; }
            set { SetField(ref _successfulStepCount, value); }
        }
        
        #endregion

        public bool IsControl { get; set; }
        
        public string ControlType { get; set; }
        
        private string _barCode;
        private string _description;
        
        private int _successfulStepCount;

        /// <summary>
        /// No separate model object backs this view model, so null is returned.
        /// </summary>
        protected override object GetModel()
        {
            return null;
        }
    }
}
