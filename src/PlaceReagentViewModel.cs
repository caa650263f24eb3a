/*
 * Presents one reagent, held in a given labware, to the place step through the PlaceViewModel
 * properties. Name and Position come from the reagent. The instruction text joins the reagent name
 * with the labware name and position once, at construction. GetViewModel yields the labware, while
 * the reagent is exposed separately, and the vial counts and slot number are notifying state that
 * callers set.
 */
using System.IO;
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
   public class PlaceReagentViewModel: PlaceViewModel
   {
      #region protected fields

      protected LabwareViewModel m_labwareViewModel;

      protected ReagentViewModel m_reagentViewModel;

      #endregion // protected fields

      #region constructors

      public PlaceReagentViewModel(LabwareViewModel labwareViewModel, ReagentViewModel reagentViewModel, IDataModel dataModel, string barcode)
      {
         // other properties to be populated by platform specific code
         m_labwareViewModel = labwareViewModel;
         m_reagentViewModel = reagentViewModel;
         _dataModel = dataModel;
         m_instructions = string.Format(Properties.Resources.PlaceReagentInstructions, m_reagentViewModel.Name, m_labwareViewModel.LabwareName, m_labwareViewModel.Position);
         ErrorInstructions = string.Empty;
         // Unlike the labware case, the barcode is supplied by the caller.
         Barcode = barcode;
      }

      #endregion // constructors

      #region public properties

      public override string Type { get { return Properties.Resources.Reagent; } }

      public override string Name { get { return m_reagentViewModel.Name; } }

      /// <summary>
      /// Example: reagent "Buffer" at "A1" gives "Buffer A1"; with an empty or null position a
      /// trailing space remains.
      /// </summary>
      public override string InstanceName { get { return m_reagentViewModel.Name + " " + m_reagentViewModel.Position; } }

      public override string Position { get { return m_reagentViewModel.Position; } }

      public override string ImageFileName
      {
         get
         {
            // Every reagent gets the same default image, resolved against the data model's working
            // directory on each read, as in <wd>\..\Labware Files\DefaultReagent.png.
            return Path.Combine(_dataModel.GetWorkingDirectory(), Path.Combine(LabwareFilesDirectory, DefaultReagentImageFileName));
         }
      }

      public override string Note { get { return null; } }

      /// <summary>
      /// Returns the labware, not the reagent; GetReagentViewModel gives the reagent.
      /// </summary>
      public override BaseViewModel GetViewModel { get { return m_labwareViewModel; } }

      public ReagentViewModel GetReagentViewModel { get { return m_reagentViewModel; } }

      private int _totalVialCount;

      public int TotalVialCount
      {
         get { return _totalVialCount; }
         set { SetField(ref _totalVialCount, value, "TotalVialCount"); }
      }

      private int _currentVialCount;

      public int CurrentVialCount
      {
         get { return _currentVialCount; }
         set { SetField(ref _currentVialCount, value, "CurrentVialCount"); }
      }

      private int _slotNumber;

      public int SlotNumber
      {
         get { return _slotNumber; }
         set { SetField(ref _slotNumber, value, "SlotNumber"); }
      }
      #endregion // public properties

      private IDataModel _dataModel;

      private const string LabwareFilesDirectory = @"..\Labware Files";
      private const string DefaultReagentImageFileName = "DefaultReagent.png";

      #region Override methods
      public override string Barcode { get; set; }
      #endregion // Override methods
   }
}
