/*
 * Adapts one LabwareViewModel to the PlaceViewModel shape used by the place step. Every display
 * property reads through to the wrapped labware, so changes to it show here; Barcode is local
 * state that starts empty.
 */
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
   public class PlaceLabwareViewModel: PlaceViewModel
   {
      #region constructors
      public PlaceLabwareViewModel(LabwareViewModel labwareViewModel)
      {
         m_labwareViewModel = labwareViewModel;
         // The instruction text is built once here from the name and display position, so it does
         // not follow later changes to either.
         m_instructions = string.Format(Properties.Resources.PlaceLabwareInstructions, m_labwareViewModel.LabwareName, m_labwareViewModel.Position);
         ErrorInstructions = string.Empty;
         Barcode = string.Empty;
      }

      #endregion // constructors

      #region public properties

      public override string Type { get { return Properties.Resources.Labware; } }

      public override string Name { get { return m_labwareViewModel.LabwareName; } }

      public override string InstanceName { get { return m_labwareViewModel.LabwareInstanceName; } }

      public override string Position { get { return m_labwareViewModel.Position; } }

      public override string ImageFileName { get { return m_labwareViewModel.LabwareImageFileName; } }

      public override string Note { get { return m_labwareViewModel.Note; } }

      /// <summary>
      /// Returns the wrapped labware view model itself, so callers can reach it through the base
      /// type.
      /// </summary>
      public override BaseViewModel GetViewModel { get { return m_labwareViewModel; } }

      #endregion // public properties

      #region protected fields

      protected LabwareViewModel m_labwareViewModel;

      #endregion // protected fields

      #region Override methods
      public override string Barcode { get; set; }
      #endregion // Override methods
   }
}
