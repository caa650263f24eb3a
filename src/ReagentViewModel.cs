using System;
using System.Linq;

using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// View model for single reagent within reagent list
    /// </summary>
    public class ReagentViewModel : BaseViewModel, ICloneable
    {
        /// <summary>
        /// Reagent within the reagent list
        /// </summary>
        protected ReagentModel m_reagent;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="reagent">reagent info</param>
        public ReagentViewModel(ReagentModel reagent)
        {
            this.m_reagent = reagent;
        }

        /// <summary>
        /// Create a copy of myself
        /// </summary>
        /// <returns>copy of this object</returns>
        public object Clone()
        {
            ReagentViewModel clone = (ReagentViewModel)this.MemberwiseClone();
            // The model is cloned too, so the clone edits its own copy.
            clone.m_reagent = (ReagentModel)this.m_reagent.Clone();
            return clone;
        }

        /// <summary>
        /// Copy the values from another object of its kind
        /// </summary>
        /// <param name="fromReagentViewModel">design object to copy from</param>
        public void CopyFrom(ReagentViewModel fromReagentViewModel)
        {
            this.Name = fromReagentViewModel.Name;
        }

        #region Attributes

        /// <summary>
        /// Position
        /// </summary>
        public string Position
        {
            get
            {
                return m_reagent.Position;
            }
            set
            {
                if (value != m_reagent.Position)
                {
                    m_reagent.Position = value;
                    OnPropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get
            {
                return m_reagent.Name;
            }
            set
            {
                if (value != m_reagent.Name)
                {
                    m_reagent.Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        
        #endregion

        #region BaseViewModel

        /// <summary>
        /// See BaseViewModel.GetModel
        /// </summary>
        protected override object GetModel()
        {
            return m_reagent;
        }

        #endregion
    }
}
