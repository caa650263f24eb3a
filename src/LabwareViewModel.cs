using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Windows.Input;
using System.Xml.Serialization;
using DRALAREN.Tools;
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
   /// <summary>
   /// Wraps a LabwareModel for binding, keeps a ReagentViewModel for each reagent in the model's
   /// list and builds deck position and image paths from the model. Call Dispose to detach from the
   /// model's reagent list, which otherwise keeps this instance alive.
   /// </summary>
   public class LabwareViewModel : BaseViewModel, ICloneable, IDisposable
   {
      #region protected fields

      /// <summary>
      /// To reduce executable footprint, only one deck description file will be used,
      /// instead of configuring each labware property to its own deck description file
      /// </summary>
      protected static DeckListModel s_deckListModel;

      private ReagentViewModel m_selectedReagentItem;

      /// <summary>
      /// Null until LabwareImageFileName first runs; after that the File.Exists result is cached
      /// for the life of this instance, so an image added or removed later is not seen.
      /// </summary>
      private bool? m_doesLabwareImageExist;

      /// <summary>
      /// Private LabwareList model
      /// </summary>
      protected LabwareModel m_labware;

      #endregion

      #region constructors

      public LabwareViewModel(LabwareModel labware, IDataModel dataModel)
      {
         m_labware = labware;
         _dataModel = dataModel;
         Init();
      }

      public object Clone()
      {
         // MemberwiseClone shares m_labware, ReagentViewModelList and the cached image flag with
         // the source; the next two lines give the clone its own model and its own reagent view
         // models.
         LabwareViewModel cloneObject = (LabwareViewModel)MemberwiseClone();
         cloneObject.m_labware = (LabwareModel)m_labware.Clone();
         // Without Init the clone would keep the source's reagent list and stay unsubscribed from
         // its own model's ReagentList.
         cloneObject.Init();
         return cloneObject;
      }

      protected void Init()
      {
         ReagentViewModelList = new ObservableCollection<ReagentViewModel>();
         m_labware.ReagentList.CollectionChanged += OnReagentCollectionChanged;
         // Called by hand so the reagent view models exist straight away, before the model's
         // collection ever raises CollectionChanged.
         OnReagentCollectionChanged(this, null);
         // Duplicate subscription: OnReagentCollectionChanged has already attached this handler to
         // each item, so every reagent change raises NumReagents twice.
         foreach (ReagentViewModel reagentViewModel in ReagentViewModelList)
         {
            reagentViewModel.PropertyChanged += OnReagentViewModelPropertyChanged;
         }
      }

      /// <summary>
      /// Runs once per process, before first use of the type; the deck description loads here so
      /// all instances share one DeckListModel.
      /// </summary>
      static LabwareViewModel()
      {
         EndOfProtocolActions = new EndOfProtocolActions();
         s_deckListModel = new DeckListModel();
         s_deckListModel.Load();
      }

      #endregion

      #region Public static properties

      public static DeckListModel DeckListModel
      {
         get { return s_deckListModel; }
      }

      public static EndOfProtocolActions EndOfProtocolActions { protected set; get; }

      /// <summary>
      /// Find the LabwareViewModel that is the support for the specified labwareViewModel
      /// </summary>
      /// <param name="labwareViewModelList"></param>
      /// <param name="labwareViewModel"></param>
      /// <returns></returns>
      public static LabwareViewModel FindLabwareSupport(ObservableCollection<LabwareViewModel> labwareViewModelList, LabwareViewModel labwareViewModel)
      {
         // Null list or null item gives null, not an exception.
         if (labwareViewModelList == null || labwareViewModel == null) return null;
         // Matches are case-insensitive, compare Position (not InstrumentPosition) and take the
         // first support found; any other match in the list is ignored.
         foreach (LabwareViewModel lvm in labwareViewModelList)
            if (lvm.IsSupport &&
                String.Compare(lvm.Position, labwareViewModel.Position, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                String.Compare(lvm.LabwareInstanceName, labwareViewModel.SupportInstanceName, StringComparison.InvariantCultureIgnoreCase) == 0)
               return lvm;
         return null;
      }

      #endregion

      #region Public ICommand properties

      public ICommand EditReagentCommand { get; set; }

      #endregion

      #region Public ObservableCollection properties
      /// <summary>
      /// List of ReagentViewModel objects for the LabwareViewModel. Bid to ListView.ItemsSource.
      /// </summary>
      public ObservableCollection<ReagentViewModel> ReagentViewModelList { get; protected set;}

      #endregion

      #region Public get properties

      /// <summary>
      /// When a source well in a multi-well plate is selected and we try to remove
      /// the reagents, this property will get the checkcheck and uncheck event.
      /// </summary>
      public ReagentViewModel SelectedReagentItem
      {
         get { return m_selectedReagentItem; }
         set { SetField(ref m_selectedReagentItem, value, "SelectedReagentItem"); }
      }


      #endregion // Public get properties

      #region Public methods

      /// <summary>
      /// Copies only the protocol settings, the note and the reagents; names, files and position
      /// stay unchanged. The reagent models are shared with the source, not copied.
      /// </summary>
      public void CopyFrom(LabwareViewModel fromLabwareViewModel)
      {
         OnDeckAtStartOfProtocol = fromLabwareViewModel.OnDeckAtStartOfProtocol;
         EndOfProtocolAction = fromLabwareViewModel.EndOfProtocolAction;
         Note = fromLabwareViewModel.Note;
         // Each Clear and Add raises CollectionChanged, so the reagent view models are rebuilt
         // once per item as it is copied.
         m_labware.ReagentList.Clear();
         foreach (ReagentModel reagentModel in fromLabwareViewModel.m_labware.ReagentList)
         {
            m_labware.ReagentList.Add(reagentModel);
         }
      }

      #endregion // Public methods

      #region get/set properties

      /// <summary>
      /// GUI bound property
      /// </summary>
      public string LabwareInstanceName
      {
         get { return m_labware.LabwareInstanceName; }
         set
         {
            if (value != m_labware.LabwareInstanceName)
            {
               m_labware.LabwareInstanceName = value;
               OnPropertyChanged("LabwareInstanceName");
            }
         }
      }

      public string LabwareID
      {
         get { return m_labware.LabwareID; }
         set
         {
            if (value != m_labware.LabwareID)
            {
               m_labware.LabwareID = value;
               OnPropertyChanged("LabwareID");
            }
         }
      }

      /// <summary>
      /// GUI bound property
      /// </summary>
      public string LabwareName
      {
         get { return m_labware.LabwareName; }
         set
         {
            if (value != m_labware.LabwareName)
            {
               m_labware.LabwareName = value;
               OnPropertyChanged("LabwareName");
            }
         }
      }


      /// <summary>
      /// GUI bound property
      /// </summary>
      public string SupportName
      {
         get { return m_labware.SupportName; }
         set
         {
            if (value != m_labware.SupportName)
            {
               m_labware.SupportName = value;
               OnPropertyChanged("SupportName");
            }
         }
      }

      /// <summary>
      /// GUI bound property
      /// </summary>
      public string SupportInstanceName
      {
         get { return m_labware.SupportInstanceName; }
         set
         {
            if (value != m_labware.SupportInstanceName)
            {
               m_labware.SupportInstanceName = value;
               OnPropertyChanged("SupportInstanceName");
            }
         }
      }

      public string InstrumentDeckName
      {
         get
         {
            int idx = FindEndofDeckNamePosition();
            // Example: "Deck1[A3]" gives "Deck1"; a position with no '[' is returned whole.
            return idx >= 0 ? m_labware.Position.Substring(0, idx) : m_labware.Position;
         }
      }

      /// <summary>
      /// Extract the portion of m_labware.Position corresponding to the 
      /// deck to which the labware is assigned (without "[nnn]" part.
      /// </summary>
      public string DeckName
      {
         get
         {
            string deckName = m_labware.Position;
            int idx = FindEndofDeckNamePosition();
            if (idx >= 0)
            {
               string key = m_labware.Position.Substring(0, idx);
               DeckModel deckModel = s_deckListModel.GetDeck(key);
               if (deckModel != null)
               {
                  deckName = deckModel.FriendlyName;
               }
               else
               {
                  // The raw key is shown when the deck list has no entry for it; a position with
                  // no '[' is shown as stored.
                  deckName = key;   // no friendly name, return key
               }
            }
            return deckName;
         }
      }

      /// <summary>
      /// Extract the portion of m_labware.Position corresponding to
      /// the labware location (just the "[nnn]" part).
      /// </summary>
      public string DeckLocation
      {
         get
         {
            int idx = FindEndofDeckNamePosition();
            // Example: "Deck1 [A3]" gives "[A3]"; empty when the position has no bracket.
            return idx >= 0 ? m_labware.Position.Substring(idx).Trim() : String.Empty;
         }
      }

      /// <summary>
      /// Retrieve the deck row of a labware from the labware deck position property.
      /// If the path does not include a deck row then -1 is returned.
      /// </summary>
      public int DeckLocationRow
      {
         get 
         {
            // A position of the form "...[B5]" gives "B", so row 1; "...[LANE 2]" gives "LANE", so
            // row 0. Only a single letter A to Z maps to a row; the upper-case conversion lets
            // lower-case letters match.
            string location = RegExp.ParseString(m_labware.Position.ToUpper(CultureInfo.InvariantCulture), @"^.+\[(\w|LANE )\d+\]$");
            // Every lane position is treated as row 0.
            if (location.IndexOf("LANE") >= 0) return 0;
            if (location.Length == 1)
            {
               char ch = location[0];
               if (ch >= 'A' && ch <= 'Z') return ch - 'A';
            }
            return -1;
         }
      }

      /// <summary>
      /// Retrieve the deck column of a labware from the labware deck position property.
      /// If the path does not include a deck column then -1 is returned.
      /// Note: the deckLocationColumn property is 1 based in the OneStep.sch file, therefore
      /// we avoid that trap by substracting 1 after obtaining the value of deckLocationColumn.
      /// </summary>
      public int DeckLocationColumn
      {
         get 
         {
            // Example: "...[B5]" gives "5", returned as column 4; an unparsable value or a missing
            // bracket gives -1.
            string location = RegExp.ParseString(m_labware.Position.ToUpper(CultureInfo.InvariantCulture), @"^.+\[(?:\w|LANE )(\d+)\]$");
            int column;
            if (location.Length > 0 && Int32.TryParse(location, out column))
               return column - 1;
            return -1;
         }
      }

      /// <summary>
      /// Retrieve the LabwareImageFileName (including path) of the LabwareModel
      /// </summary>
      public string LabwareImageFileName
      {
         get
         {
            // find the full path to the labware file
            string wd = _dataModel.GetWorkingDirectory();
            // The path is relative to the working directory, one level up into "Labware Files".
            string labwareImageFileName = Path.Combine(wd, Path.Combine(LabwareFilesDirectory, m_labware.LabwareImageFileName));
            // check to see if the path labware image exists only once
            if (!m_doesLabwareImageExist.HasValue)
            {
               m_doesLabwareImageExist = File.Exists(labwareImageFileName);
            }
            if (m_doesLabwareImageExist == true)
            {
               return labwareImageFileName;
            }
            // labware image does not exist, return full path to default labware image
            return Path.Combine(wd, Path.Combine(LabwareFilesDirectory, DefaultLabwareImageFileName));
         }
      }

      /// <summary>
      /// Retrieve the name of the file used to display the
      /// labware on the deck (rotated)
      /// </summary>
      public string LabwareDeckImageFileName
      {
         get
         {
            string wd = _dataModel.GetWorkingDirectory();
            if (String.IsNullOrEmpty(m_labware.LabwareDeckImageFileName))
            {
               return null;
            }
            string labwareDeckImageFileName = Path.Combine(wd, Path.Combine(LabwareFilesDirectory, m_labware.LabwareDeckImageFileName));
            string pathWithoutExtension = Misc.RemoveExtension(labwareDeckImageFileName);
            // Example: "Plate.png" at rotation 90 gives "Plate_Deck_90.png" in the same folder.
            // The file's existence is not checked.
            return string.Format("{0}_Deck_{1}{2}", pathWithoutExtension, Rotation, Path.GetExtension(labwareDeckImageFileName));
         }
      }

      /// <summary>
      /// Retrieve the name of the file used to overlay the
      /// labware deck image on the deck (rotated)
      /// </summary>
      public string LabwareDeckOverlayImageFileName
      {
         get
         {
            string wd = _dataModel.GetWorkingDirectory();
            if (String.IsNullOrEmpty(m_labware.LabwareDeckImageFileName))
            {
               return null;
            }
            string labwareDeckImageFileName = Path.Combine(wd, Path.Combine(LabwareFilesDirectory, m_labware.LabwareDeckImageFileName));
            string pathWithoutExtension = Misc.RemoveExtension(labwareDeckImageFileName);
            // Example: "Plate.png" at rotation 90 gives "Plate_Deck_90_Overlay.png".
            return string.Format("{0}_Deck_{1}_Overlay{2}", pathWithoutExtension, Rotation, Path.GetExtension(labwareDeckImageFileName));
         }
      }

      /// <summary>
      /// GUI bound property
      /// </summary>
      public string LabwareFileName
      {
         get { return m_labware.LabwareFileName; }
         set
         {
            if (value != m_labware.LabwareFileName)
            {
               m_labware.LabwareFileName = value;
               OnPropertyChanged("LabwareFileName");
            }
         }
      }

      /// <summary>
      /// GUI bound property
      /// </summary>
      public string SupportFileName
      {
         get { return m_labware.SupportFileName; }
         set
         {
            if (value != m_labware.SupportFileName)
            {
               m_labware.SupportFileName = value;
               OnPropertyChanged("SupportFileName");
            }
         }
      }

      /// <summary>
      /// GUI bound property
      /// </summary>
      public string Position
      {
         get
         {
            // TrimEnd removes the trailing space left when DeckLocation is empty.
            return (DeckName + " " + DeckLocation).TrimEnd();
         }
      }

      public string InstrumentPosition
      {
         get { return m_labware.Position; }
      }

      public string StorageLocation
      {
         get { return m_labware.StorageLocation; }
         set
         {
            if (value != m_labware.StorageLocation)
            {
               m_labware.StorageLocation = value;
               OnPropertyChanged("StorageLocation");
            }
         }
      }

      public bool OnDeckAtStartOfProtocol
      {
         get { return m_labware.OnDeckAtStartOfProtocol; }
         set
         {
            if (value != m_labware.OnDeckAtStartOfProtocol)
            {
               m_labware.OnDeckAtStartOfProtocol = value;
               OnPropertyChanged("OnDeckAtStartOfProtocol");
            }
         }
      }

      /// <summary>
      /// Get if this labware is a labware support
      /// </summary>
      public bool IsSupport
      {
         get { return m_labware.IsSupport; }
      }

      /// <summary>
      /// Get if this labware item has an associated support
      /// </summary>
      public bool HasSupport
      {
         get { return !String.IsNullOrEmpty(m_labware.SupportFileName); }
      }

      public bool AllowReagents
      {
         get { return m_labware.NumPositions > 0; }
      }

      public int NumReagents
      {
         get { return m_labware.NumReagents; }
      }

      public int NumPositions
      {
         get { return m_labware.NumPositions; }
      }

      public string EndOfProtocolAction
      {
         get
         {
            // An empty value falls back to a per-type default text, so the getter never returns
            // the stored empty value itself.
            if (String.IsNullOrEmpty(m_labware.EndOfProtocolAction))
            {
               // not specified at protocol level, check if it's a labware support or not
               return IsSupport ? Resources.GetString("Msg18 End Of Protocol Action NA") : Resources.GetString("Msg15 End Of Protocol Action Dispose");
            }
            return m_labware.EndOfProtocolAction;
         }
         set
         {
            if (value != m_labware.EndOfProtocolAction)
            {
               m_labware.EndOfProtocolAction = value;
               OnPropertyChanged("EndOfProtocolAction");
            }
         }
      }

      public string Note
      {
         get { return m_labware.Note; }
         set
         {
            if (value != m_labware.Note)
            {
               m_labware.Note = value;
               OnPropertyChanged("Note");
            }
         }
      }

      /// <summary>
      /// GUI bound property
      /// </summary>
      public int TipBoxTipCapacity
      {
         get
         {
            return m_labware.TipBoxTipCapacity;
         }
         set
         {
            if (value != m_labware.TipBoxTipCapacity)
            {
               m_labware.TipBoxTipCapacity = value;
               OnPropertyChanged("TipBoxTipCapacity");
            }
         }
      }

      /// <summary>
      /// GUI bound property
      /// </summary>
      public int TipBoxNewTips
      {
         get
         {
            return m_labware.TipBoxNewTips;
         }
         set
         {
            if (value != m_labware.TipBoxNewTips)
            {
               m_labware.TipBoxNewTips = value;
               OnPropertyChanged("TipBoxNewTips");
            }
         }
      }

      /// <summary>
      /// GUI bound property
      /// </summary>
      public int TipBoxUsedTips
      {
         get
         {
            return m_labware.TipBoxUsedTips;
         }
         set
         {
            if (value != m_labware.TipBoxUsedTips)
            {
               m_labware.TipBoxUsedTips = value;
               OnPropertyChanged("TipBoxUsedTips");
            }
         }
      }

      public string PartNumber
      {
         get { return m_labware.PartNumber; }
         set
         {
            if (value != m_labware.PartNumber)
            {
               m_labware.PartNumber = value;
               OnPropertyChanged("PartNumber");
            }
         }
      }

      public string Vendor
      {
         get { return m_labware.Vendor; }
         set
         {
            if (value != m_labware.Vendor)
            {
               m_labware.Vendor = value;
               OnPropertyChanged("Vendor");
            }
         }
      }

      public double X
      {
         get { return m_labware.X; }
      }

      public double Y
      {
         get { return m_labware.Y; }
      }

      public double Z
      {
         get { return m_labware.Z; }
      }

      public double Width
      {
         get { return m_labware.Width; }
      }

      public double Length
      {
         get { return m_labware.Length; }
      }

      public double Height
      {
         get { return m_labware.Height; }
      }

      public double SupportedLabwareHeight
      {
         get { return m_labware.SupportedLabwareHeight; }
      }

      public int Rotation
      {
         get { return m_labware.Rotation; }
      }

      #endregion // get/set properties

      #region read-only get properties

      public bool IsOrderingAvailable
      {
         // Both vendor and part number are needed before ordering is offered.
         get { return !String.IsNullOrEmpty(m_labware.Vendor) && !String.IsNullOrEmpty(m_labware.PartNumber); }
      }

      #endregion // read-only get properties

      #region Public methods

      public void Dispose()
      {
         m_labware.ReagentList.CollectionChanged -= OnReagentCollectionChanged;
      }

      #endregion // Public methods

      #region Protected methods

      protected override object GetModel()
      {
         return m_labware;
      }

      #endregion // Protected methods

      #region Private methods

      /// <summary>
      /// When a ReagentViewModel property is changed, OnPropertyChanged forces a
      /// property changed event into the LabwareViewModel instance to update
      /// the GUI bound controls. Do the same here if changes are detected.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void OnReagentViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // Every reagent property change is reported as a NumReagents change, whichever property
         // changed.
         OnPropertyChanged("NumReagents");
      }

      /// <summary>
      /// Monitor the m_reagentList for changes. If the reagent list is modified,
      /// regenerate the list of view models and register/unregister for the events.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      protected void OnReagentCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         // Handlers are detached before the list is rebuilt so discarded view models do not keep
         // raising events here.
         foreach (ReagentViewModel reagentViewModel in ReagentViewModelList)
            reagentViewModel.PropertyChanged -= OnReagentViewModelPropertyChanged;
         ReagentViewModelList.Clear();
         foreach (ReagentModel reagentModel in m_labware.ReagentList)
         {
            ReagentViewModel reagentViewModel = new ReagentViewModel(reagentModel);
            ReagentViewModelList.Add(reagentViewModel);
            reagentViewModel.PropertyChanged += OnReagentViewModelPropertyChanged;
         }
         OnReagentViewModelPropertyChanged(null, null);
      }

      #endregion // Private methods

      #region Private protected methods

      protected int FindEndofDeckNamePosition()
      {
         // Throws if Position is null; -1 when there is no '['.
         return m_labware.Position.IndexOf('[');
      }

      #endregion // Private protected methods

      private IDataModel _dataModel;
      private const string LabwareFilesDirectory = @"..\Labware Files";
      private const string DefaultLabwareImageFileName = "NoImageHero.png";
   }

   /// <summary>
   /// Only equality is reported: 0 when all compared fields match case-insensitively under the
   /// current culture, otherwise -1 whatever the order, so this is not usable for sorting.
   /// </summary>
   public class LabwareViewModelComparer : IComparer<LabwareViewModel>
   {
      #region IComparer<LabwareViewModel> Members

      public int Compare(LabwareViewModel vm1, LabwareViewModel vm2)
      {
         if (vm1 != null && vm2 != null &&
             String.Compare(vm1.LabwareName, vm2.LabwareName, true, CultureInfo.CurrentCulture) == 0 &&
             String.Compare(vm1.LabwareInstanceName, vm2.LabwareInstanceName, true, CultureInfo.CurrentCulture) == 0 &&
             String.Compare(vm1.LabwareID, vm2.LabwareID, true, CultureInfo.CurrentCulture) == 0 &&
             String.Compare(vm1.LabwareName, vm2.LabwareName, true, CultureInfo.CurrentCulture) == 0 &&
             String.Compare(vm1.LabwareFileName, vm2.LabwareFileName, true, CultureInfo.CurrentCulture) == 0 &&
             String.Compare(vm1.SupportFileName, vm2.SupportFileName, true, CultureInfo.CurrentCulture) == 0 &&
             String.Compare(vm1.SupportName, vm2.SupportName, true, CultureInfo.CurrentCulture) == 0 &&
             String.Compare(vm1.Position, vm2.Position, true, CultureInfo.CurrentCulture) == 0)
            return 0;
         return -1;
      }


      #endregion
   }
}
