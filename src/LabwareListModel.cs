using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DRALAREN.WinPREP.ManagedCode;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// This is the labware list.
    /// </summary>
    /// <remarks>
    /// There is also a reagent list.  See ReagentList.
    /// </remarks>
    public class LabwareListModel
    {
        #region public
        /// <summary>
        /// Polls the WinPREP side current state including labwares loaded and reagent info.
        /// Uses the current list of reagents to determine the reagent state.
        /// </summary>
        /// <param name="dataModel"></param>
        public bool MergeLabwareData(IDataModel dataModel)
        {
            // Returns true only when the merge reports a change. A null instrument state returns
            // false and leaves the list untouched.
            bool ret = false;
            IInstrumentState instrumentState = dataModel.GetInstrumentState();
            if(null != instrumentState)
            {
                // Stored even when the instrument reports no deck list.
                this.ActiveDocument = instrumentState.ActiveDocument; // obsolete as a label but useful to store
                List<WinPREPOnDeckLabwareItem> onDeckLabwareList = instrumentState.WinPREPOnDeckLabwareItems;
                if (null != onDeckLabwareList)
                {
                    ret = MergeLabwareData(onDeckLabwareList);
                }
                // Runs even when there is no deck list, so support heights are applied again to
                // whatever the list holds now.
                ConfigureLabwareData();
            }
            return ret;
        }

        protected void ConfigureLabwareData()
        {
            foreach (LabwareModel labwareModel in this.LabwareList)
            {
                LabwareModel labwareSupport = FindLabwareSupport(this.LabwareList, labwareModel);
                if (null != labwareSupport)
                {
                    // Labware sitting on a support starts at that support's
                    // SupportedLabwareHeight. Labware with no support keeps its current Z.
                    labwareModel.Z = labwareSupport.SupportedLabwareHeight;
                }
            }
        }

        protected static LabwareModel FindLabwareSupport(
            ObservableCollection<LabwareModel> labwareModelList, LabwareModel labwareModel)
        {
            if (null == labwareModelList || null == labwareModel)
                return null;

            foreach (LabwareModel item in labwareModelList)
            {
                if (null != item)
                {
                    // A support only matches when it is at the same position and its instance name
                    // equals the labware's SupportInstanceName, both compared without case.
                    if (item.IsSupport &&
                        String.Compare(item.Position, labwareModel.Position, StringComparison.InvariantCultureIgnoreCase) == 0
                        && String.Compare(item.LabwareInstanceName, labwareModel.SupportInstanceName, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        #endregion

        #region protected

        protected bool MergeLabwareData(List<WinPREPOnDeckLabwareItem> onDeckLabwareList)
        {
            bool newDataExists = false;
            bool allowUISelectionChange = true;
            // On the first load, added items do not count as new data, so a fresh list does not
            // set off a UI selection change.
            if(LabwareList.Count == 0)
            {
                // first load
                allowUISelectionChange = false;
            }
            List<LabwareModel> addList = new List<LabwareModel>();
            List<LabwareModel> remList = new List<LabwareModel>();

            // Items are collected in addList and remList and applied after the loops, because
            // changing LabwareList while looping over it would throw.
            foreach (LabwareModel labwareModel in LabwareList)
                {
                    bool match = false;
                    // check for matching data
                    foreach (WinPREPOnDeckLabwareItem item in onDeckLabwareList)
                    {
                        if (item.InstanceName.Equals(labwareModel.LabwareInstanceName,
                            StringComparison.CurrentCultureIgnoreCase))
                        {
                            // A match refreshes the model in place, so bindings to the existing
                            // object stay valid.
                            labwareModel.Copy(item);
                            match = true;
                            break;
                        }
                    }
                    if (!match)
                    {
                        // when the labware is not found on the WinPREP side, 
                        // delete from the model side
                        remList.Add(labwareModel);
                        // Removals always count as new data, even on the first load.
                        newDataExists = true;
                    }
                }

            // check for new labware
            foreach (WinPREPOnDeckLabwareItem item in onDeckLabwareList)
            {
                bool match = false;
                foreach (LabwareModel labwareModel in LabwareList)
                {
                    if (item.InstanceName.Equals(labwareModel.LabwareInstanceName,
                        StringComparison.CurrentCultureIgnoreCase))
                    {
                        match = true;
                        break;
                    }
                }

                if (!match) // item is on deck but not found in our listodel
                {
                    LabwareModel newLabwareModel = new LabwareModel(item);
                    addList.Add(newLabwareModel);
                    // An addition on the first load leaves newDataExists false. With three items
                    // on deck and an empty list this method returns false.
                    newDataExists |= allowUISelectionChange;
                }

            }

            foreach (LabwareModel addLabware in addList)
            {
                foreach (LabwareModel removeLabware in remList)
                {
                    // When a labware is replaced at the same position and is of the same kind, the
                    // user's note and protocol settings carry over to the new one.
                    if (removeLabware.Position.Equals(addLabware.Position,
                            StringComparison.CurrentCultureIgnoreCase))
                    {
                        // SupportFileName must not be null here; Copy takes it straight from the
                        // deck item.
                        bool bothAreSupports = (0 < removeLabware.SupportFileName.Length && 0 < addLabware.SupportFileName.Length);
                        bool neitherAreSupports = (0 == removeLabware.SupportFileName.Length && 0 == addLabware.SupportFileName.Length);
                        if (bothAreSupports || neitherAreSupports)
                        {
                            // exceptions are the note, etc.
                            addLabware.Note = removeLabware.Note;
                            addLabware.OnDeckAtStartOfProtocol = removeLabware.OnDeckAtStartOfProtocol;
                            addLabware.EndOfProtocolAction = removeLabware.EndOfProtocolAction;
                            // Only the first matching removed labware is used for each new one.
                            break;
                        }
                    }
                }
            }


            foreach (LabwareModel labwareModel in addList)
            {
                // New items are added before old ones are removed, so the collection goes through
                // every change in sequence.
                LabwareList.Add(labwareModel);
            }

            foreach (LabwareModel labwareModel in remList)
            {
                LabwareList.Remove(labwareModel);
            }

            return newDataExists;
        }

        #endregion

        #region LabwareList methods
        /// <summary>
        /// Class constructor.
        /// </summary>
        public LabwareListModel()
        {
            this.m_labwareList = new ObservableCollection<LabwareModel>();
        }

        /// <summary>
        /// Labware List accessor.
        /// </summary>
        public ObservableCollection<LabwareModel> LabwareList
        {
            get { return this.m_labwareList; }
        }

        /// <summary>
        /// labels in WinPREP do not exist
        /// labels are only a Guide.dll entity 
        /// but the GUId needs access to them so they are added to this container
        /// which is the most obvious place
        /// </summary>
        public string ActiveDocument
        {
            get;
            set;
        }
        #endregion


        /// <summary>
        /// The leading backslash is there because this name is joined by plain string concatenation
        /// in Save, not Path.Combine.
        /// </summary>
        const string LabwareFileName = "\\~JAAData1.xml";

        /// <summary>
		/// Loads the labware data from the file system.
		/// </summary>
        public void Load(IDataModel dataModel)
		{
            // Load replaces the list instead of appending, unlike the image and configuration
            // loads.
            List<LabwareModel> list = dataModel.GetLabwareOnDeck();
            LabwareList.Clear();
            if (null != list)
            {
                foreach (LabwareModel item in list)
                {
                    LabwareList.Add(item);
                }
            }
            ConfigureLabwareData();
		}

        /// <summary>
		/// Saves the labware data to the file system.
        /// </summary>
        public bool Save(IDataModel dataModel)
		{
            bool ret = true;

			FileStream fs = null;
			try
			{
                fs = new FileStream(
                    dataModel.GetWorkingDirectory() + LabwareFileName,
					FileMode.Create);

				XmlSerializer listSerializer = new XmlSerializer(
					typeof(ObservableCollection<LabwareModel>));
				// Set just before serializing, so empty reagent lists are left out of the file.
				// The finally block always clears it, so a failure cannot leave later reads of
				// ReagentList returning null.
				LabwareModel.IsSerializingClassSave = true;
				listSerializer.Serialize(fs, LabwareList);
			}
			catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                ret = false;
			}
			finally
			{
				LabwareModel.IsSerializingClassSave = false;
				if (fs != null)
				{
					fs.Close();
					fs.Dispose();
				}
			}

            return ret;
		}

        /// <summary>
		/// adds a labware to the list maintaining the sort order.
        /// </summary>
        public bool Add(LabwareModel labware)
        {
            if(null == labware)
                return false;
            // Invalid labware is turned away, for example when LabwareFileName or Position is
            // empty. The item is appended at the end; no sort order is applied.
            if(!labware.IsValid)
                return false;

            LabwareList.Add(labware);
            return true;
        }


        #region Fields

        protected readonly ObservableCollection<LabwareModel> m_labwareList;

        #endregion
    }
}
