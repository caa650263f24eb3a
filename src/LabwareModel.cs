using System;
using System.Collections.ObjectModel;
using DRALAREN.WinPREP.ManagedCode;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using DRALAREN.WPF.Framework;
using System.Xml.Serialization;
using CaliperLifeSciences.Maestro.MaestroProjectInterfaces;

namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// This class defines contents and accessors needed for the WorkFlow Maintenance data stored in the GUI.
    /// </summary>
    public class LabwareModel : BaseModel, ICloneable, ILabwareModel
    {
        /// <summary>
        /// Labware model instance constructors.
        /// </summary>
        public LabwareModel() 
        {
            // Every string starts empty rather than null. The merge and sort code read
            // SupportFileName.Length and Position.Equals without null checks.
            m_reagentList = new ObservableCollection<ReagentModel>();
            this.LabwareInstanceName = string.Empty;
            this.LabwareID = string.Empty;
            this.LabwareName = string.Empty;
            this.LabwareImageFileName = string.Empty;
            this.LabwareDeckImageFileName = string.Empty;
            this.LabwareFileName = string.Empty;
            this.SupportFileName = string.Empty;
            this.SupportName = string.Empty;
            this.SupportInstanceName = string.Empty;
            this.Position = string.Empty;
            this.StorageLocation = string.Empty;
            this.EndOfProtocolAction = string.Empty;
            this.PartNumber = string.Empty;
            this.Vendor = string.Empty;
            this.Note = string.Empty;
            // New labware counts as on deck at the start of the protocol unless a merge or a load
            // says otherwise.
            this.OnDeckAtStartOfProtocol = true;
        }

        /// <summary>
        /// Constructor for on-deck labware.
        /// </summary>
        /// <param name="deckLabware">Deck item source.</param>
        public LabwareModel(WinPREPOnDeckLabwareItem deckLabware)
		{
            // The reagent list must exist before Copy runs, because Copy sets NumPositions, and
            // that setter resizes this list.
            m_reagentList = new ObservableCollection<ReagentModel>();
			this.Copy(deckLabware);
			// Copy leaves these user-entered fields alone, so they are set here to keep them from
			// staying null.
			this.EndOfProtocolAction = string.Empty;
			this.Note = string.Empty;
			this.OnDeckAtStartOfProtocol = true;
		}

        /// <summary>
        /// Static constructor initializing the serialization flags.
        /// </summary>
        static LabwareModel()
        {
            // Both flags start false, so ordinary property use resizes the reagent list and
            // exposes it.
            IsSerializingClassLoad = false;
            IsSerializingClassSave = false;
        }

        /// <summary>
        /// member wise shallow copy
        /// reagent list is copied deep
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone shares the reagent collection, so a new one is built from clones;
            // changes to the copy's reagents then stay out of the original.
            var lwModel = (LabwareModel)this.MemberwiseClone();
            lwModel.m_reagentList = new ObservableCollection<ReagentModel>();
            foreach (var reagentModel in this.m_reagentList)
            {
                lwModel.m_reagentList.Add((ReagentModel)reagentModel.Clone());
            } 
            return lwModel;
        }

        /// <summary>
        /// Copies data from a WinPREP OnDeckLabwareItem.
        /// </summary>
        /// <param name="deckLabware">WinPREP deck labware item.</param>
        public void Copy(WinPREPOnDeckLabwareItem deckLabware)
        {
            // Copy overwrites every instrument-supplied field. Note, EndOfProtocolAction and
            // OnDeckAtStartOfProtocol are kept, so a refresh does not lose what the user entered.
            this.LabwareInstanceName = deckLabware.InstanceName;
            this.LabwareID = deckLabware.PlateId;
            this.LabwareName = deckLabware.Name;
            this.LabwareImageFileName = deckLabware.ImageFileName;
            this.LabwareDeckImageFileName = deckLabware.DeckImageFileName;
            this.LabwareFileName = deckLabware.FileName;
            this.SupportFileName = deckLabware.SupportFileName;
            this.SupportName = deckLabware.SupportName;
            this.SupportInstanceName = deckLabware.SupportInstanceName;
            this.Position = deckLabware.DeckPositionDisplayName;
            // This goes through the NumPositions setter, which grows or trims the reagent list
            // unless an XML load is in progress.
            NumPositions  = deckLabware.NumberOfReagentPositions;
			this.StorageLocation = deckLabware.StorageLocation;
			this.PartNumber = deckLabware.PartNumber;
			this.Vendor = deckLabware.Vendor;
            this.X = deckLabware.X;
            this.Y = deckLabware.Y;
            this.Width = deckLabware.XWidth;
            this.Length = deckLabware.YDepth;
            this.Height = deckLabware.Height;
            this.SupportedLabwareHeight = deckLabware.SupportedLabwareHeight;
		    this.Rotation = deckLabware.Rotation;
        }

        #region Serialized Fields

        private int m_numPositions;
        protected ObservableCollection<ReagentModel> m_reagentList;

        #endregion

        #region Serialized Properties

        /*
            This is important.  The primary key of a labware definition is not the filename
            because the same labware type may be in the labwarelist twice with different
            data/parameters.
            This primary key now called the LabwareInstanceName. 
         */

        [XmlAttribute]
        public string LabwareInstanceName { get; set; }

		[XmlAttribute]
		public string LabwareID { get; set; }

        /// <summary>
        /// Labware title
        /// </summary>
        [XmlAttribute]
        public string LabwareName { get; set; }
        /// <summary>
        /// Labware Image file name
        /// </summary>
        [XmlAttribute]
        public string LabwareImageFileName { get; set; }
        /// <summary>
        /// Labware Image file name
        /// </summary>
        [XmlAttribute]
        public string LabwareDeckImageFileName { get; set; }

        /// <summary>
        /// Labware file name (the definition file)
        /// </summary>
        [XmlAttribute]
        public string LabwareFileName { get; set; }
		/// <summary>
		/// Base helper file name or empty string if no overlay file
		/// </summary>
		[XmlAttribute]
		public string SupportFileName { get; set; }

        /// <summary>
        /// this accessor makes up for empty SupportFileName contents in some XML files
        /// </summary>
        public bool IsSupport
        {
            // Returns true when SupportFileName is null or empty. The merge and drawing sorters
            // treat a non-empty SupportFileName as the opposite case, so check which meaning a
            // caller relies on.
            get { return String.IsNullOrEmpty(SupportFileName); }
        }

        /// <summary>
        /// the protocol is looking for a labware with this name.
        /// That name will be used to find a labware with the SupportInstanceID
        /// </summary>
		[XmlAttribute]
		public string SupportName { get; set; }

        /// <summary>
        /// This is the instance id of the labware that is required to support this labware.
        /// That is, this must be a labware instanca that meets the Protocol definition for being able to support other labware.
        /// </summary>
		[XmlAttribute]
		public string SupportInstanceName { get; set; }


        /// <summary>
        /// Labware Position String
        /// </summary>
        [XmlAttribute]
        public string Position { get; set; }
        /// <summary>
        /// Labware Storage Location (offDeckStorageLocation)
        /// </summary>
        [XmlAttribute]
        public string StorageLocation { get; set; }
        /// <summary>
        /// Action to be performed at the end of a protocol
        /// </summary>
        [XmlAttribute]
        public string EndOfProtocolAction { get; set; }
        /// <summary>
        /// store for note
        /// </summary>
        [XmlAttribute]
        public string Note { get; set; }
        /// <summary>
        /// Labware on Deck at Start of Protocol
        /// </summary>
        [XmlAttribute]
        public bool OnDeckAtStartOfProtocol { get; set; }
        /// <summary>
        /// One plus the number of added reagents to this labware
        /// </summary>
        /// <remarks> 
        /// This field should only be set by loading XML data and 
        /// is not meant to be user editable on the UI.
        /// </remarks>
        [XmlAttribute]
        public int NumPositions
        {
            // The list is resized before the new count is stored. During an XML load the resize is
            // skipped, and PostSerializeAction makes up for it later.
            set 
            {
                ResizeReagentList(value);
                m_numPositions = value;
            }
            get { return m_numPositions; }
        }

        /// <summary>
        /// Number of Reagents that have are named and in the ReagentList
        /// like MG free magic buffer, << empty reagents don't count >>
        /// </summary>
        /// <remarks>
        /// This is a SmartTray and Configure use only.  Do not use for GUI/Guide process object lists.
        /// </remarks>
        [XmlIgnore]
        public int NumReagents
        {
            get
            {
                int numReagents = 0;
                // Entries with an empty name are placeholder positions and are not counted. With 4
                // positions and 1 named reagent this returns 1.
                foreach (ReagentModel rgm in this.m_reagentList)
                {
                    // Count number of reagents that have been added.
                    if (!String.IsNullOrEmpty(rgm.Name))
                        numReagents++;
                }
                return numReagents;
            }
        }
        /// <summary>
        /// In a labware that is SmartTrayTipBoxDefault this is the 
        /// tipCapacity watched by the SmartTray robot.
        /// </summary>
        [XmlIgnore]
        public int TipBoxTipCapacity { get; set; }
        /// <summary>
        /// In a labware that is SmartTrayTipBoxDefault this is the 
        /// new tip count watched by the SmartTray robot.
        /// </summary>
        [XmlIgnore]
        public int TipBoxNewTips { get; set; }
        /// <summary>
        /// In a labware that is SmartTrayTipBoxDefault this is the 
        /// used tip count watched by the SmartTray robot.
        /// </summary>
        [XmlIgnore]
        public int TipBoxUsedTips { get; set; }

        /// <summary>
        /// Labware Part number.
        /// </summary>
        [XmlAttribute]
        public string PartNumber { get; set; }
        /// <summary>
        /// Labware vendor.
        /// </summary>
        [XmlAttribute]
        public string Vendor { get; set; }

        /// <summary>
        /// member X of this labware's labwareDefinition
        /// </summary>
        [XmlAttribute]
        public double X { get; set; }

        [XmlAttribute]
        public double Y { get; set; }

        [XmlAttribute]
        public double Z { get; set; }

        [XmlAttribute]
        public double Width { get; set; }

        [XmlAttribute]
        public double Length { get; set; }

        [XmlAttribute]
        public double Height { get; set; }

        [XmlAttribute]
        public double SupportedLabwareHeight { get; set; }

        [XmlAttribute]
        public int Rotation { get; set; }

        public ObservableCollection<ReagentModel> ReagentList
        {
            get
            {
                // While saving, a list with no named reagents gives null, so XmlSerializer leaves
                // the element out. Any other caller reading this while the flag is set also gets
                // null.
                if (IsSerializingClassSave && NumReagents == 0)
                    return null;
                return m_reagentList;
            }
        }

        /// <summary>
        /// PostSerializeAction is the missing link in resizing
        /// when everything is loaded.
        /// </summary>
        public void PostSerializeAction()
        {
            // Call this after deserializing with IsSerializingClassLoad cleared, or
            // ResizeReagentList will still do nothing. It reads ReagentList, which is null while
            // the save flag is set.
            if (this.NumPositions != this.ReagentList.Count)
                ResizeReagentList(this.NumPositions);
        }

        /// <summary>
        /// These flags are static, so they apply to every LabwareModel in the process while they
        /// are set.
        /// </summary>
        public static bool IsSerializingClassLoad { get; set; }

        public static bool IsSerializingClassSave { get; set; }

        #endregion

        #region Serialized Methods

        /// <summary>
        /// Increment or decrement the reagent list size by 
        /// adding a ReagentModel to the list.
        /// </summary>
        /// <param name="newSize">new size</param>
        /// <remarks>
        /// The XML SerializeClassLoad method tries to create all the reagents specified 
        /// by the XML file. This method is necessary to make sure new ReagentModel
        /// objects are not added on XML load.
        /// NumPositions setter {Property} must be set first.
        /// </remarks>
        protected void ResizeReagentList(int newSize)
        {
            // During an XML load the serializer fills the reagents from the file; resizing here as
            // well would add placeholder entries on top of them.
            if (IsSerializingClassLoad)
                return;

            // Trims from the end, so the lower-numbered reagents are the ones kept.
            while (this.ReagentList.Count > newSize)
            {
                this.ReagentList.RemoveAt(this.ReagentList.Count - 1);
            }

            while (this.ReagentList.Count < newSize)
            {
                // A placeholder's number is its one-based slot. Growing from 2 to 4 adds reagents
                // 3 and 4.
                this.ReagentList.Add(
                    new ReagentModel(this.ReagentList.Count + 1));
            }
        }

        #endregion

        #region Validation Methods

        /// <summary>
        /// Gets the custom error message for a specific property/
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <returns>Validation summary or null if there are no problems.</returns>
        protected override string GetValidationError(string propertyName)
        {
            // skip validation if the property name is not valid for this call context
            if (Array.IndexOf(ValidatedProperties(), propertyName) < 0)
                return null;

            // here use a switch statement if all properties are not benefiting from the same validation
            String returnValue = null;
            // Only LabwareFileName and Position can fail. Every other listed name passes.
            switch (propertyName)
            {
                case "LabwareInstanceName": break;
                case "LabwareID": break;
                case "LabwareName": break;
                case "LabwareImageFileName": break;
                case "LabwareDeckImageFileName": break;
                case "LabwareFileName":
                    // An empty definition file name makes the labware invalid, and Add checks
                    // IsValid before accepting it.
                    returnValue = ValidateStringNotNullOrEmpty(LabwareFileName, "Msg5 Empty Labware Name");
                    break;
                case "SupportFileName": break;
                case "EndOfProtocolAction": break;
                case "Note": break;
                case "OnDeckAtStartOfProtocol": break;
                case "Position":
                    returnValue = ValidateStringNotNullOrEmpty(Position, "Msg6 Empty Deck Name");
                    break;
                case "StorageLocation": break;
                case "PartNumber": break;
                case "Vendor": break;
                case "SupportName": break;   // this is a controller variable
                case "SupportInstanceName": break;   // this is a controller variable
                case "NumPositions": break;  // this is controller variable
            }
            return returnValue;
        }

        /// <summary>
        /// A name left off this list is skipped before the switch, so any new validation case needs
        /// its name added here too.
        /// </summary>
        protected static readonly string[] ValidatedPropertiesList = new string[]
		{
            "LabwareInstanceName", "LabwareID", "LabwareName", "LabwareImageFileName", "LabwareDeckImageFileName", 
            "LabwareFileName", "SupportFileName", 
            "Position", "StorageLocation", "EndOfProtocolAction", "Note", 
            "OnDeckAtStartOfProtocol", 
            "PartNumber", "Vendor", "NumPositions",
            "SupportName", "SupportInstanceName", 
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


        #region Maestro Patch functions of helpers

        /// <summary>
        /// Does nothing; persistence for this model goes through LabwareListModel.Save.
        /// </summary>
        [CLSCompliant(false)]
        public void Load(IGPersistObject aPersistObject, string labwareModelIndex)
        {
        }

        [CLSCompliant(false)]
        public bool Save(IGPersistObject aPersistObject, string labwareModelIndex)
        {
            // Always reports success without writing anything.
            return true;
        }

        #endregion
    }

}
