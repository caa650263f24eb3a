namespace DRALAREN.Guide.Common.Maestro
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;
    using CaliperLifeSciences.Maestro.ICPInterfaces;
    using CaliperLifeSciences.Maestro.MaestroProjectInterfaces;
    using CaliperLifeSciences.Maestro.MaestroPersistInterfaces;
    using CaliperLifeSciences.Maestro.MaestroPersist;
    using CaliperLifeSciences.Maestro.DeckLocatorParam;
    using CaliperLifeSciences.Shared.Consumables;
    using CaliperLifeSciences.Shared.VariablesInterfaces;
    using WinPREP.ManagedCode;
    using DRALAREN.Tools;

    /// <summary>
    /// Maestro data model class to retrieve the maestro information
    /// </summary>
    public class MaestroDataModel : DRALAREN.WPF.Framework.BaseDataModel, IDataModel
    {
        private IEditBuildEngine _editBuildEngine;
        
        private List<CaliperLifeSciences.Maestro.MaestroProjectInterfaces.IVariablesPool> _layouts;

        private Dictionary<string, double> _rowPhysicalLocation;

        private Dictionary<string, double> _colPhysicalLocation;

        private double _xDeckOffset;

        private double _yDeckOffset;

        private double _xDeckWidth;

        private double _yDeckDepth;

        /// <summary>
        /// Character to number offset value
        /// </summary>
        private const int CharacterToNumberOffsetValue = 64;

        /// <summary>
        /// Maestro to WinPrep conversion X offset value.
        /// </summary>
        private const int MaestroToWinprepConversionXOffset = -13; 

        /// <summary>
        /// Maestro to WinPrep conversion Y offset value.
        /// </summary>
        private const int MaestroToWinprepConversionYOffset = -45;

        /// <summary>
        /// Name of the deck.
        /// </summary>
        private const string DeckName = "Var-Left";

        /// <summary>
        /// Maestro state file name
        /// </summary>
        private const string MaestroStateFile = "\\MaestroState.xml";

        /// <summary>
        /// Right deck offset
        /// </summary>
        private const double RightDeckOffset = 18.29; 

        /// <summary>
        /// Maestro support tile name.
        /// This should be the same as what GuideNativeDataMode::GetAdditionalActivityProperties uses 
        /// to determine if the support tiles is associated with an instance
        /// </summary>
        private const string MaestroSupportTileName = "Plate Locator";

        /// <summary>
        /// Plate adapter support tile
        /// </summary>
        private const string DefaultSupportTile = "Plate-Adapter Support Tile";

        /// <summary>
        /// Append outline image for sciclone
        /// </summary>
        private const string ScicloneAppendFileName = "Sciclone";

        /// <summary>
        /// Append outline image for zephyr
        /// </summary>
        private const string ZephyrAppendFileName = "Zephyr";

        /// <summary>
        /// Deck image for sciclone.
        /// If sciclone is in the right deck, the deck back ground image will be sciclone only. 
        /// Regardless it is a sciclone or zephyr.
        /// </summary>
        private const string ScicloneDeckImageName = "Sciclone";

        /// <summary>
        /// Deck image for zephyr.
        /// </summary>
        private const string ZephyrDeckImageName = "Zephyr";

        /// <summary>
        /// Maestro executable name
        /// </summary>
        private const string MaestroExeName = "MaestroICP.exe";

        /// <summary>
        /// Gets the name of the Maestro application on the instrument's touch panel currently in use.
        /// </summary>
        /// <value>
        /// The name of the Maestro application on the instrument's touch panel currently in use.
        /// </value>
        public string CurrentTopLevelProcedureName { get; private set; }

        /// <summary>
        /// Event raised by the model into which the instrument can fold Instrument
        /// events.
        /// </summary>
        /// <value>
        /// The instrument events interface.
        /// </value>
        public IInstrumentEvents InstrumentEvents { get; set; }
        
        /// <summary>
        /// Gets or sets the instrument request visitor.
        /// </summary>
        /// <value>
        /// The instrument request visitor.
        /// </value>
        public IInstrumentRequestVisitor InstrumentRequestVisitor { get; set; }

        /// <summary>
        /// Opens the instrument procedure (the people on the instrument call these applications or apps).
        /// </summary>
        /// <param name="protocolName">The name of the protocol to open.</param>
        /// <returns>Whether the opening of the procedure/app succeeded.</returns>
        public bool OpenProtocol(string protocolName)
        {
            try
            {
                // With no engine attached, nothing is opened and the method still reports success.
                if (_editBuildEngine != null)
                {
                    // Handlers of this event are expected to load the protocol into the engine,
                    // because WorkingApplication is read right after.
                    FireOpenApplicationEvent(protocolName);
                    IProgrammingProject protocol = _editBuildEngine.WorkingApplication;

                    _layouts = protocol.GetLayouts();

                    IProgram mainMethod = protocol.GetProgramWithID(protocol.StartupMethod);
                    // When the startup method hides its parameter dialog, there are no
                    // parameters to ask for, so an earlier protocol's are not kept.
                    if (!mainMethod.HideParametersDialog)
                    {
                        Parameters = mainMethod.TheParameters;
                    }
                    else
                    {
                        Parameters = null;
                    }

                    GenerateProcedureList(Path.GetFileName(protocolName));
                }
            }
            catch (Exception)
            {
                // Any failure, including a missing startup method, is reported only as false.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the instrument state.
        /// </summary>
        /// <returns>The instrument state</returns>
        public IInstrumentState GetInstrumentState()
        {
            return MaestroState.Load(GetWorkingDirectory() + MaestroStateFile);
        }
        
        /// <summary>
        /// Fire Operator Request event.
        /// </summary>
        /// <param name="request">The ui request.</param>
        [CLSCompliant(false)] 
        public void FireOperatorRequestEvent(UIRequests request)
        {
            if (OperatorRequest != null)
            {
                OperatorRequest(request);
            }
        }

        /// <summary>
        /// Gets or sets the custom start-up option.
        /// </summary>
        /// <value>
        /// The custom start up option.
        /// </value>
        [CLSCompliant(false)] 
        public enumStartupOptions StartupOption { get; set; }

        /// <summary>
        /// used as a break-point for test suite
        /// </summary>
        /// <returns>True if the client was shutdown, false otherwise.</returns>
        public bool ShutDownClient()
        {
            try
            {
                // for the simulator
                if (StartupOption == enumStartupOptions.eNormal)
                {
                    FireOperatorRequestEvent(UIRequests.ReqDisableHamburgerMenu);
                    
                    // Close Active application.
                    FireOperatorRequestEvent(UIRequests.ReqCloseActiveApp);
                    return false;
                }
            
                // customized shut-down option - from OrderOfOperations activity
                ShutDownMaestro();
                return true;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Error while shutdown Maestro client, MaestroModel.ShutDownClient - " + e.Message);
                // The client was not shut down.
                return false;
            }
        }

        /// <summary>
        /// Gets the type of the instrument.
        /// </summary>
        /// <returns>The type of the instrument.</returns>
        public string GetInstrumentType()
        {
            string instrumentType = string.Empty;
            try
            {
                // Gets the instrument String
                instrumentType = GetInstrumentType(InstrumentType.Maestro);
            }
            catch (Exception)
            {
            }

            // An empty result comes back when the lookup throws.
            return instrumentType.Trim();
        }

        /// <summary>
        /// Gets the JAA version.
        /// </summary>
        /// <returns>The JAA version.</returns>
        public string GetJAAVersion()
        {
            try
            {
                FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(Path.Combine(this.GetWorkingDirectory(), MaestroExeName));
                return string.Format("{0}.{1}.{2}", fileInfo.FileMajorPart, fileInfo.FileMinorPart, fileInfo.FilePrivatePart);
            }
            catch (FileNotFoundException)
            {
            }

            // Only a missing executable is handled. Other errors propagate.
            return string.Empty;
        }

        /// <summary>
        /// Gets the labware on the deck in a list of LabwareModels.
        /// </summary>
        /// <returns>
        /// The labware on the deck in a list of LabwareModels.
        /// </returns>
        public List<LabwareModel> GetLabwareOnDeck()
        {
            List<LabwareModel> labwareList = new List<LabwareModel>();
            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(this.GetWorkingDirectory() + "\\~JAAData1.xml", FileMode.Open, FileAccess.Read, FileShare.Read);

                XmlSerializer serializer = new XmlSerializer(typeof(List<LabwareModel>));
                // This flag is static and is reset in the finally block, so it is cleared even
                // when deserialization fails.
                LabwareModel.IsSerializingClassLoad = true;
                labwareList = serializer.Deserialize(fileStream) as List<LabwareModel>;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
            finally
            {
                LabwareModel.IsSerializingClassLoad = false;
                // The list is null when the deserialized object is not a List<LabwareModel>. After
                // an error it stays as the empty list.
                if (labwareList != null)
                {
                    foreach (LabwareModel labware in labwareList)
                    {
                        labware.PostSerializeAction();
                    }
                }

                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }

            return labwareList;
        }

        /// <summary>
        /// Gets or sets the Maestro Procedure process and inter-relation list 
        /// </summary>
        public List<ProcedureModel> ProcedureList { get; set; }

        /// <summary>
        /// Gets or sets the Maestro Parameter Object (IVariablesPool)
        /// </summary>
        [CLSCompliant(false)] 
        public IVariablesPool Parameters { get; set; }

        /// <summary>
        /// Gets or sets Maestro Edit Build Engine.
        /// </summary>
        /// <value>IEditBuildEngine.</value>
        [CLSCompliant(false)] 
        public IEditBuildEngine EditBuildEngine
        {
            get
            {
                return _editBuildEngine;
            }

            set
            {
                _editBuildEngine = value;
            }
        }

        /// <summary>
        /// Gets the initial user query.
        /// </summary>
        /// <param name="instrumentRequestVisitor">The instrument request visitor.</param>
        /// <returns>Whether the set up of the Maestro protocol's variables succeeded.</returns>
        public bool GetInitialUserQuery(IInstrumentRequestVisitor instrumentRequestVisitor)
        {
            if (Parameters == null)
            {
                return false;
            }

            UserQueryDialogRequest userQueryRequest = new UserQueryDialogRequest();
            userQueryRequest.IsInitiaUserQuery = true;
            // These constants are made available to the query dialog request by name.
            userQueryRequest.Constants = new MslConstants { { "ONERR_ABORT", 3 }, { "ONERR_OK", 0 } };
            List<UserQueryItem> queryItems = new List<UserQueryItem>();

            foreach (IVVariable variable in Parameters.GetAllVariables())
            {
                // Variable types not listed in GetControlType get an empty control type.
                string controlType = this.GetControlType(variable);
                UserQueryItem item = new UserQueryItem
                {
                    ControlType = controlType
                };

                if (controlType == "ComboBox")
                {
                    // Boolean variables are offered as a two-entry choice. Every other type gets
                    // "N/A".
                    item.ComboBoxEntries = "True\nFalse";
                }
                else
                {
                    item.ComboBoxEntries = "N/A";
                }

                item.PageTitle = variable.PoolDesignation;
                item.Prompt = variable.Designation;
                item.RuntimeVariableDefaultValue = variable.ValueImage;
                item.RuntimeVariableName = variable.Designation;
                item.HelpText = variable.Description;
                item.InitialDirectory = "N/A";
                item.DefaultExtension = "N/A";
                item.IsReadonly = false;
                item.Title = "N/A";
                item.Filter = "N/A";
                item.FileButtonIsSave = false;
                queryItems.Add(item);
            }

            userQueryRequest.QueryItems = queryItems;
            // The request is sent to the visitor passed in, not to the InstrumentRequestVisitor
            // property.
            instrumentRequestVisitor.Visit(userQueryRequest);
            return true;
        }
                
        /// <summary>
        /// Gets the activities.
        /// </summary>
        /// <param name="activityListFileName">Name of the activity list file.</param>
        /// <returns>Activities.
        /// Appends the sciclone or zephyr file name based on the instrument type
        /// </returns>
        public override List<IActivityModel> GetActivities(string activityListFileName)
        {
            try
            {
                // The instrument type chooses the file set. "Activities.xml" becomes
                // "ZephyrActivities.xml" or "SciloneActivities.xml" under the working directory.
                string appendFileName = _editBuildEngine.TypeIsZephyr ? ZephyrAppendFileName : ScicloneAppendFileName;
                string modifiedFileName = appendFileName + activityListFileName;
                string modifiedFileNameWithPath = Path.Combine(this.GetWorkingDirectory(), modifiedFileName);
                
                // _editBuildEngine must be set, or this throws before the base call.
                return base.GetActivities(modifiedFileNameWithPath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Saves the activities.
        /// </summary>
        /// <param name="activityListFileName">Name of the activity list file.</param>
        /// <param name="activityList">The activity list.</param>
        /// <returns>Whether the save action succeeded.
        /// Appends the sciclone or zephyr file name based on the instrument type
        /// </returns>
        public override bool SaveActivities(string activityListFileName, System.Collections.ObjectModel.ObservableCollection<ActivityModel> activityList)
        {
            string appendFileName = _editBuildEngine.TypeIsZephyr ? ZephyrAppendFileName : ScicloneAppendFileName;
            string modifiedFileName = appendFileName + activityListFileName;
            string modifiedFileNameWithPath = Path.Combine(this.GetWorkingDirectory(), modifiedFileName);
            return base.SaveActivities(modifiedFileNameWithPath, activityList);
        }
        
        /// <summary>
        /// Gets the working directory.
        /// </summary>
        /// <returns>
        /// The working directory
        /// </returns>
        public string GetWorkingDirectory()
        {
            // The assembly folder is used when the registry key is absent. If the key exists but
            // has no MaestroRoot value, the result is null.
            string workingDirectory = Path.GetDirectoryName(typeof(Misc).Assembly.Location);

            // If this is the real MaestroICP process, we should return the MaestroRoot registry key.
            Microsoft.Win32.RegistryKey softwareRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CaliperLS\Maestro");
            if (softwareRegKey != null)
            {
                workingDirectory = softwareRegKey.GetValue("MaestroRoot") as string;
                softwareRegKey.Close();
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("GetInstrumentDataPath failed");
            }
            
            return workingDirectory;
        }

        /// <summary>
        /// Cleanups this instance.
        /// </summary>
        public void Cleanup()
        {
            string jaaDataFile = this.GetWorkingDirectory() + "\\~JAAData1.xml";
            if (File.Exists(jaaDataFile))
            {
                // A read-only file cannot be deleted, so its attributes are cleared first.
                File.SetAttributes(jaaDataFile, FileAttributes.Normal);
                File.Delete(jaaDataFile);
            }

            // Remove GUIDE xml file.
            MaestroState maestroState = new MaestroState();
            maestroState.DeleteXmlFile(this.GetWorkingDirectory() + MaestroStateFile);
        }
        
        /// <summary>
        /// Gets the deck layout.
        /// </summary>
        /// <param name="deckFilePath">Deck File Paths.</param>
        /// <returns>
        /// Positions object
        /// </returns>
        public override List<DeckModel> GetDeckLayout(string deckFilePath)
        {
            string deckFileName = "Decks.XML";
            string deckFileNameWithPath = Path.Combine(deckFilePath, deckFileName);
            return base.GetDeckLayout(deckFileNameWithPath);
        }

        /// <summary>
        /// Validates the direct control access.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="errMessage">The err message.</param>
        /// <returns>
        /// Whether the validation succeeded or failed.
        /// </returns>
        public bool ValidateDirectControlAccess(string userName, string password, out string errMessage)
        {               
            errMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Logon with UserName password and the domain.
        /// Note: This API internally calls logon API and returns login result.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">Password.</param>
        /// <param name="domain">Domain.</param>
        public void Logon(string userName, string password, string domain)
        {
        }

        /// <summary>
        /// Gets or sets the invalid application list
        /// </summary>
        /// <value>The invalid application list.</value>
        public List<string> InvalidApplications { get; set; }

        /// <summary>
        /// Gets the protocol categories.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <returns>
        /// Category List
        /// </returns>
        public List<CategoryModel> GetProtocolCategories(string filePath)
        {
            List<CategoryModel> categories = base.GetProtocolCategories(filePath);
            if (categories != null)
            {                
                foreach (ProtocolModel protocol in categories.SelectMany(category => category.ProtocolList))
                {
                    // With no invalid-application list at all, every protocol is hidden.
                    protocol.Hidden = (InvalidApplications == null || InvalidApplications.Contains(protocol.FileName));
                }
            }

            return categories;
        }

        /// <summary>
        /// Fire Open Application.
        /// </summary>
        /// <param name="appName">Application Name.</param>
        public void FireOpenApplicationEvent(string appName)
        {
            if (OpenApplicationByName != null)
            {
                this.OpenApplicationByName(appName);
            }
        }

        /// <summary>
        /// Generates method hierarchy/Procedure list
        /// </summary>
        /// <param name="appName">Maestro application name</param>
        public void GenerateProcedureList(string appName)
        {
            ProcedureList = new List<ProcedureModel>();
            if (_editBuildEngine != null)
            {
                List<IProgramVariable> progs = _editBuildEngine.WorkingApplication.GetPrograms();
                // An application with no programs leaves ProcedureList empty rather than null.
                if (progs.Count > 0)
                {
                    int sequenceID = 1;
                    IProgram mainMethod = _editBuildEngine.WorkingApplication.GetProgramWithID(_editBuildEngine.WorkingApplication.StartupMethod);
                    // The startup method is always the first entry, at level 0, followed by the
                    // depth-first hierarchy.
                    ProcedureModel rootProcedureModel = new ProcedureModel(mainMethod.Designation, 0);
                    rootProcedureModel.Total = mainMethod.InstructionsCount;
                    ProcedureList.Add(rootProcedureModel);
                    GenerateMaestroMethodHierarchy(mainMethod, ref progs, ref sequenceID, 0, 1);
                }
            }
        }

        /// <summary>
        /// Recursively generate method hierarchy for each program
        /// </summary>
        /// <param name="prog">CaliperLifeSciences.Maestro.MaestroProjectInterfaces.IProgram</param>
        /// <param name="progs">List if IProgramVariable</param>
        /// <param name="sequenceID">Method's SequenceID</param>
        /// <param name="levelOfHierarchy">method's level of hierarchy </param>
        /// <param name="parentID">ID of parent in order to keep track of parent child relationship</param>
        [CLSCompliant(false)]
        public void GenerateMaestroMethodHierarchy(IProgram prog, ref List<IProgramVariable> progs, ref int sequenceID, int levelOfHierarchy, int parentID)
        {
            IProgram childProgram = null;
            // The returned entries are "Name,SequenceId,LineTag" strings for each call instruction
            // in this method. levelOfHierarchy is raised by one inside the call, and because it is
            // passed by ref, this method's own local value changes too.
            IEnumerable<string> methodList = ConstructMethodSubHierarchy(prog, ref sequenceID, ref levelOfHierarchy, parentID, prog.CustomProperty, progs).Distinct();
            string[] methodParts = null;
            foreach (string methodData in methodList)
            {
                // The depth limit stops runaway recursion when methods call each other in a cycle.
                // The partial list is cleared before the exception, so callers never see a
                // half-built hierarchy.
                if (levelOfHierarchy > 3000)
                {
                    ProcedureList.Clear();
                    System.Diagnostics.Trace.WriteLine("GenerateMaestroMethodHierarchy - : Logical error in program hierarchy. Please recheck the program logic.");
                    throw new Exception("GenerateMaestroMethodHierarchy - : Logical error in program hierarchy. Please recheck the program logic.");
                }

                // Parse methodData
                // methodData is a string of form "Name,SequenceId,LineTag"
                methodParts = methodData.Split(',');
                // A method name or line tag that contains a comma gives more than three parts, and
                // that entry is skipped.
                if (methodParts.Length == 3)
                {
                    // When several programs share the name, the last one in the list is used.
                    childProgram = GetProgram(methodParts[0], progs);
                    ProcedureModel childProcedureModel = new ProcedureModel(methodParts[0], levelOfHierarchy);
                    var customPropStr = methodParts[2];
                    if (!string.IsNullOrEmpty(customPropStr))
                    {
                        childProcedureModel.DisplayName = customPropStr;
                    }

                    // childProgram is null if no program has that name, and this line would then throw.
                    childProcedureModel.Total = childProgram.InstructionsCount;
                    ProcedureList.Add(childProcedureModel);
                    // The child's sequence ID becomes the parent ID for its own children.
                    // sequenceID is shared by ref, so IDs stay unique across the whole tree: all
                    // direct children are numbered before any of them is descended into.
                    GenerateMaestroMethodHierarchy(childProgram, ref progs, ref sequenceID, levelOfHierarchy, Convert.ToInt32(methodParts[1]));
                }
            }
        }

        /// <summary>
        /// Loads available maestro applications
        /// </summary>
        /// <returns>Available applications object</returns>
        public CategoryListViewModel LoadAvailableMaestroApplications()
        {
            System.Diagnostics.Trace.WriteLine("LoadAvailableMaestroApplications from Maestro - start");
            CategoryListViewModel categoryListViewModel = new CategoryListViewModel();
            try
            {
                CMaestroDBPersist maestroDbPersist = new CMaestroDBPersist(enumDBType.dbtLocalMSAccess);
                enumObjectType objectType = enumObjectType.eLocalApp;

                List<IMaestroDBFolder> folders = ((IMaestroDBPersist)maestroDbPersist).GetFolders(objectType);
                List<IMaestroDBObject> protocols = ((IMaestroDBPersist)maestroDbPersist).GetDBObjects(objectType);

                ProtocolModel protocolModel = null;
                CategoryModel categoryModel = null;

                foreach (IMaestroDBFolder folder in folders)
                {
                    IEnumerable<IMaestroDBObject> filterProtocols = protocols.Where(x => x.ParentFolderID == folder.FolderID);
                    // Folders that contain no protocols produce no category.
                    if (filterProtocols.ToList().Count != 0)
                    {
                        categoryModel = new CategoryModel();
                        categoryModel.Name = folder.FolderName;
                        foreach (IMaestroDBObject pro in filterProtocols)
                        {
                            protocolModel = new ProtocolModel();
                            protocolModel.ID = pro.ID;
                            protocolModel.FileName = pro.FullPath;
                            protocolModel.Description = pro.Description;
                            categoryModel.ProtocolList.Add(protocolModel);
                        }

                        categoryListViewModel.CategoryList.CategoryList.Add(categoryModel);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("LoadAvailableMaestroApplications from Maestro - Unable to connect to maestro DB: " + ex.Message);
            }

            System.Diagnostics.Trace.WriteLine("LoadAvailableMaestroApplications from Maestro - End");
            return categoryListViewModel;
        }

        /// <summary>
        /// Generate JAA Data
        /// </summary>
        /// <param name="guideData">List of Guide Data</param>
        [CLSCompliant(false)]
        protected void GenerateJAAData(List<ILabwareModel> guideData)
        {
            if (guideData != null)
            {
                // A null list writes nothing. An empty list is rebuilt from the application's deck
                // layouts before it is saved.
                if (guideData.Count == 0)
                {
                    List<IVariablesPool> layouts = EditBuildEngine.WorkingApplication.GetLayouts();
                    guideData = new List<ILabwareModel>(PopulateLabwareList(layouts));
                }

                LabwareListModel labwareListModel = new LabwareListModel();
                foreach (LabwareModel labware in MapLabwareModel(guideData))
                {
                    labwareListModel.LabwareList.Add(labware);
                }

                labwareListModel.Save(this);
            }
        }

        /// <summary>
        /// Maps the ILabware model to Based Labware Model.
        /// </summary>
        /// <param name="guideData">The guide data.</param>
        /// <returns>Base Labware Model</returns>
        private List<LabwareModel> MapLabwareModel(List<ILabwareModel> guideData)
        {
            return guideData.Select(data => new LabwareModel()
            {
                LabwareInstanceName = data.LabwareInstanceName,
                LabwareID = data.LabwareID,
                LabwareName = data.LabwareName,
                LabwareImageFileName = data.LabwareImageFileName,
                LabwareDeckImageFileName = data.LabwareDeckImageFileName,
                LabwareFileName = data.LabwareFileName,
                SupportFileName = data.SupportFileName,
                SupportName = data.SupportName,
                SupportInstanceName = data.SupportInstanceName,
                Position = data.Position,
                NumPositions = data.NumPositions,
                StorageLocation = data.StorageLocation,
                PartNumber = data.PartNumber,
                Vendor = data.Vendor,
                X = data.X,
                Y = data.Y,
                Z = data.Z,
                Width = data.Width,
                Length = data.Length,
                Height = data.Height,
                SupportedLabwareHeight = data.SupportedLabwareHeight,
                Rotation = data.Rotation,
                EndOfProtocolAction = data.EndOfProtocolAction,
                OnDeckAtStartOfProtocol = data.OnDeckAtStartOfProtocol,
                Note = data.Note
            }).ToList();
        }

        /// <summary>
        /// Generates the maestro state from current application.
        /// Similar to generate JAA Data, GENERATES GUIDE xml file with required info for localization
        /// </summary>
        [CLSCompliant(false)]
        protected void GenerateMaestroStateFromCurrentApplication()
        {
            IProgrammingProject mainApplication = _editBuildEngine.WorkingApplication;

            MaestroState maestroState = new MaestroState();
            maestroState.ActiveDocument = mainApplication.FullPath;

            // Add the deck back ground image
            WinPREPDeckItem deckItem = new WinPREPDeckItem()
            {
                Height = 0,
                XWidth = _xDeckWidth,
                YDepth = _yDeckDepth,
                Name = this.GetDeckBackroundImageName(mainApplication.GetLayouts()),
                X = 0,
                Y = 0
            };

            maestroState.Add(deckItem);
            
            // The Cast relies on PopulateLabwareList returning LabwareModel items. The deck item
            // is added first, so it comes before all labware.
            IEnumerable<LabwareModel> labwareItems = PopulateLabwareList(EditBuildEngine.WorkingApplication.GetLayouts()).Cast<LabwareModel>();
            maestroState.WinPREPOnDeckLabwareItems = labwareItems.Select(CreateOnDeckItem).ToList();

            maestroState.Save(GetWorkingDirectory() + MaestroStateFile);
        }

        /// <summary>
        /// Gets the name of the deck background image.
        /// </summary>
        /// <param name="layouts">The layouts.</param>
        /// <returns>Name of the deck background image</returns>
        private string GetDeckBackroundImageName(List<IVariablesPool> layouts)
        {
            bool positionFive = false;

            string deckBackroundImageName = string.Empty;

            if (layouts != null)
            {
                // iterate the all the layouts
                foreach (List<IVVariable> layout in layouts.Select(layout => layout.GetAllVariables()))
                {
                    // Every non-null variable in a layout must be a deck locator position, or the
                    // Cast throws.
                    foreach (IDeckLocatorPosition deckLocatorPosition in layout.Where(variable => variable != null).Cast<IDeckLocatorPosition>())
                    {
                        string locatorDesignation = deckLocatorPosition.LocatorDesignation;
                        // Any use of A5, B5, C5 or row D forces the Sciclone deck image, whatever
                        // the instrument type.
                        if (locatorDesignation != null && (locatorDesignation == "A5" || locatorDesignation == "B5" || locatorDesignation == "C5" || locatorDesignation == "D1" || locatorDesignation == "D2" || locatorDesignation == "D3" || locatorDesignation == "D4" || locatorDesignation == "D5"))
                        {
                            positionFive = true;
                        }

                        if (positionFive)
                        {
                            break;
                        }
                    }

                    if (positionFive)
                    {
                        break;
                    }                  
                }

                // If position 5 is used, the sciclone deck image is used, otherwise the image of the instrument type
                deckBackroundImageName = positionFive ? ScicloneDeckImageName : (_editBuildEngine.TypeIsZephyr ? ZephyrDeckImageName : ScicloneDeckImageName);
            }

            // if it is an interface instrument, set instrument name.
            if (_editBuildEngine.ExternalInstruments != null)
            {
                // Each external instrument's text is appended to the image name. For example, a
                // Zephyr deck with one instrument "X" gives "ZephyrX".
                deckBackroundImageName = _editBuildEngine.ExternalInstruments.Aggregate(deckBackroundImageName, (current, instrument) => current + instrument);
            }

            return deckBackroundImageName;
        }

        /// <summary>
        /// Gets the main program.
        /// </summary>
        /// <param name="name">Program name</param>
        /// <param name="progs">List of IProgramVariables</param>
        /// <returns>The last program with the given name, or null if there is none.</returns>
        private IProgram GetProgram(string name, List<IProgramVariable> progs)
        {
            IProgram p = null;
            // The loop keeps overwriting p, so the last match wins, and null comes back if nothing
            // matches.
            foreach (IProgramVariable programVariable in progs.Where(programVariable => programVariable.Program.Designation == name))
            {
                p = programVariable.Program;
            }

            return p;
        }

        /// <summary>
        /// Constructs method sub hierarchy
        /// </summary>
        /// <param name="prog">CaliperLifeSciences.Maestro.MaestroProjectInterfaces.IProgram</param>
        /// <param name="sequenceID">Method's SequenceID</param>
        /// <param name="levelOfHierarchy">method's level of hierarchy</param>
        /// <param name="parentID">Parent ID. in order to keep track of parent child relationship</param>
        /// <param name="customPropStr">custom property</param>
        /// <param name="progs">List of IProgramVariable</param>
        /// <returns>List of methods with a sequence id</returns>
        private List<string> ConstructMethodSubHierarchy(IProgram prog, ref int sequenceID, ref int levelOfHierarchy, int parentID, string customPropStr, List<IProgramVariable> progs)
        {
            List<string> methodList = new List<string>();
            IProgramInstruction methodInstruction = null;
            IControlInstruction controlInstruction = null;
            ICtrlInstrCallProgram callProgInstr = null;

            // Every call goes one level deeper. The root is level 0, so direct calls from the
            // startup method are level 1.
            levelOfHierarchy++;
            for (int i = 0; i < prog.InstructionsCount; i++)
            {
                methodInstruction = prog.InstructionAt(i);
                if (methodInstruction.KindOfInstruction == enumKindOfInstruction.eControlInstr)
                {
                    controlInstruction = methodInstruction.ControlInstruction;
                    if (controlInstruction is ICtrlInstrCallProgram)
                    {
                        callProgInstr = (ICtrlInstrCallProgram)controlInstruction;

                        // Finding Program
                        GetProgram(callProgInstr.ProgramName, progs);
                        // IDs begin at 2 for the first call, because GenerateProcedureList starts
                        // the counter at 1.
                        sequenceID++;
                        // The line tag becomes the display name of the child when it is not empty.
                        methodList.Add(callProgInstr.ProgramName + "," + sequenceID.ToString() + "," + methodInstruction.LineTag);
                    }
                }
            }

            return methodList;
        }

        /// <summary>
        /// Gets the deck plate details
        /// </summary>
        protected void GetDeckPlateDetails()
        {
            try
            {
                // Do not reload the dimensions once loaded.
                if (_colPhysicalLocation != null && _rowPhysicalLocation != null)
                {
                    return;
                }

                double sum = 0.00;
                string deckFilePathWithPath = this.GetWorkingDirectory() + "\\Var-Left.xml";

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(deckFilePathWithPath);

                // Get the deck offset.
                this._xDeckOffset = Convert.ToDouble(xmlDoc.SelectSingleNode("DeckPlate/Grids/Grid/XOffset")?.InnerText);
                this._yDeckOffset = Convert.ToDouble(xmlDoc.SelectSingleNode("DeckPlate/Grids/Grid/YOffset")?.InnerText);
                this._xDeckWidth = Convert.ToDouble(xmlDoc.SelectSingleNode("DeckPlate/XWidth")?.InnerText);
                this._yDeckDepth = Convert.ToDouble(xmlDoc.SelectSingleNode("DeckPlate/YDepth")?.InnerText);

                XmlNodeList gridRows = xmlDoc.SelectNodes("/DeckPlate/Grids/Grid/GridRows/GridRow");
                XmlNodeList gridCols = xmlDoc.SelectNodes("/DeckPlate/Grids/Grid/GridColumns/GridColumn");

                // The column table is created even when no column nodes were found, but the row
                // table is created only inside the null check. The cache test above therefore
                // depends on both.
                this._colPhysicalLocation = new Dictionary<string, double>(); 
                if (gridCols != null)
                {
                    for (int i = 0; i < gridCols.Count; i++)
                    {
                        // The column positions are running totals of the spacings, keyed "1", "2"
                        // and so on. Spacings 9, 9 and 9 give 9, 18 and 27.
                        sum += Convert.ToDouble(gridCols[i].Attributes?["ColumnSpacing"].Value);
                        this._colPhysicalLocation.Add((i + 1).ToString(), sum);
                    }
                }

                if (gridRows != null)
                {
                    sum = 0.00;
                    this._rowPhysicalLocation = new Dictionary<string, double>();
                    for (int j = 0; j < gridRows.Count; j++)
                    {
                        // Rows are built the same way, with the sum reset first so they do not
                        // continue from the column total.
                        sum += Convert.ToDouble(gridRows[j].Attributes?["RowSpacing"].Value);
                        this._rowPhysicalLocation.Add((j + 1).ToString(), sum);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("MaestroModel::GetDeckPlateDetails. Exception: " + ex.Message);
            }
        }
        
        /// <summary>
        /// Maestro to WInprep location mapping.
        /// </summary>
        /// <param name="deckPosition">The deck position.</param>
        /// <returns>WinPREP deck location.</returns>
        private string GetWinprepDeckPositionFromMaestroPosition(string deckPosition)
        {
            // If invalid maestro position, just return at this point.
            if (deckPosition.Length == 2 && char.IsLetter(deckPosition[0]) && char.IsNumber(deckPosition[1]))
            {
                // Calculate the row value.
                int row = char.ToUpper(deckPosition[0]) - CharacterToNumberOffsetValue;
                Int16 rowValue = Convert.ToInt16(row.ToString());
                // Maestro rows map onto every other WinPREP row, so A becomes row 1, B row 3 and C
                // row 5. For "B3", row 2 becomes 1 + (2 - 1) * 2 = 3.
                int convertedRow = (1 + ((rowValue - 1) * 2));

                // Calculate the column value.
                int column;
                // The length check already allows only one digit, so this parse always succeeds
                // for the grid path.
                if (!int.TryParse(deckPosition.Substring(1), out column))
                {
                    return string.Empty;
                }

                // Maestro columns map onto every third WinPREP column, so 1 becomes 1, 2 becomes 4
                // and 3 becomes 7. "B3" therefore maps to "C7".
                int convertedColumn = 1 + ((column - 1) * 3);

                // The 64 offset turns the number back into a letter, because 'A' is 65. Row 3
                // becomes 'C'.
                char convertedRowValue = Convert.ToChar(convertedRow + CharacterToNumberOffsetValue);
                return convertedRowValue.ToString() + convertedColumn.ToString();
            }

            // Continue on to map the Maestro Interface position.
            string[] interfaceInstrumentMaestroPosition = deckPosition.Split(':');
            if (interfaceInstrumentMaestroPosition.Length >= 1)
            {
                // Interface instruments have fixed WinPREP cells instead of a computed grid
                // position. Unknown names map to an empty string.
                switch (interfaceInstrumentMaestroPosition[0])
                {
                    // TwisterII with position settings.
                    case "TwisterII1":
                        // TwisterII positions carry a tag after the colon, and each tag selects
                        // one of six fixed cells.
                        switch (interfaceInstrumentMaestroPosition[1])
                        {
                            case "tag0":
                                return "E18";
                            case "tag1":
                                return "E21";
                            case "tag2":
                                return "E24";
                            case "tag3":
                                return "G18";
                            case "tag4":
                                return "G21";
                            case "tag5":
                                return "G24";
                            default:
                                return string.Empty;
                        }

                    case "Incubator 1":
                        return "A24";
                    case "MDC Reader 1":
                        return "A21";

                    // Not a known interface instrument type, return blank.
                    default:
                        return string.Empty;
                }
            }
            
            // Invalid Maestro or Interface Position Format. Return empty.
            return string.Empty;
        }

        /// <summary>
        /// Populates the labware list
        /// </summary>
        /// <param name="layouts">List of deck layout variable.</param>
        /// <returns>Populate the StandardActionDataModel of all labware on deck</returns>
        [CLSCompliant(false)]
        protected List<LabwareModel> PopulateLabwareList(List<IVariablesPool> layouts)
        {
            List<LabwareModel> labwareList = new List<LabwareModel>();
            if (_editBuildEngine != null)
            {
                IProgrammingProject mainApplication = _editBuildEngine.WorkingApplication;
                IProgram mainMethod = mainApplication.GetProgramWithID(mainApplication.StartupMethod);

                try
                {
                    foreach (IVariablesPool layout in layouts)
                    {
                        // Only labware in the startup method's layout is marked as on deck at the
                        // start of the protocol.
                        bool onprotocol = layout.ID == mainMethod.layoutID;
                        List<IVVariable> allVariables = layout.GetAllVariables();

                        foreach (IVVariable locatorVariable in allVariables.Where(item => item != null))
                        {
                            // Every non-null variable is assumed to be a deck locator variable.
                            // Any other type throws, and the catch below then ends the whole scan,
                            // returning only the labware collected so far.
                            IDeckLocatorMaterial currentValue = ((IVDeckLocatorVariable)locatorVariable).Value;
                            if (currentValue == null)
                            {
                                continue;
                            }

                            string uniqueID = currentValue.IDAccOrConsSaved;
                            LabwareModel labware = new LabwareModel
                            {
                                LabwareInstanceName = currentValue.Designation
                            };

                            // The WinPREP position is used only for size and placement. Position
                            // itself keeps the Maestro designation.
                            string labwareLocation = GetWinprepDeckPositionFromMaestroPosition(locatorVariable.Designation);
                            labware.Position = locatorVariable.Designation;

                            if (currentValue.eAccOrConsTypeSaved == enumDeckLocMaterialType.eConsumable)
                            {
                                // The consumable is resolved from the saved ID and stored back on
                                // the locator value before it is read.
                                currentValue.Consumable = _editBuildEngine.GetConsumableForConsumableID(ref uniqueID);

                                clsConsumable consumable = currentValue.Consumable;

                                // The lookup key for the image table is "<Category> <Density>".
                                string consumableName = consumable.Category + " " + consumable.Density;
                                UpdateLabwareInfo(ref labware, consumableName, labwareLocation);

                                labware.LabwareID = consumable.ConsumableID;
                                labware.Note = consumable.ConsumableDescription;
                                labware.LabwareName = consumable.ConsumableName;
                                if (consumable.GetCategoryAsEnum() != enumConsumableCategory.LabWare)
                                {
                                    // Any consumable that is not plain labware sits on a support
                                    // tile, named "<instance>_Plate-Adapter Support Tile".
                                    labware.SupportFileName = currentValue.Designation + "_" + DefaultSupportTile;
                                }
                            }
                            else if (currentValue.eAccOrConsTypeSaved == enumDeckLocMaterialType.eAccessory)
                            {
                                currentValue.Accessory = _editBuildEngine.GetAccessoryForAccessoryID(ref uniqueID);

                                clsAccessory accessory = currentValue.Accessory;
                                UpdateLabwareInfo(ref labware, accessory.AccessoryName, labwareLocation);

                                labware.LabwareID = accessory.AccessoryID;
                                labware.Note = accessory.AccessoryDescription;
                                labware.LabwareName = accessory.AccessoryName;
                                // Only adapter accessories get a support tile.
                                if (accessory.AccessoryType == enumAccessoryType.eAccessory_Adapter)
                                {
                                    labware.SupportFileName = currentValue.Designation + "_" + DefaultSupportTile;
                                }
                            }

                            labware.OnDeckAtStartOfProtocol = onprotocol;

                            labware.LabwareFileName = string.Empty;

                            // There is no equivalent in Maestro to handle this.
                            labware.StorageLocation = "N/A";
                            labware.EndOfProtocolAction = string.Empty;

                            // Add support tile for labware in Maestro UI
                            if (!string.IsNullOrEmpty(labware.SupportFileName))
                            {
                                labware.SupportName = DefaultSupportTile;
                                labware.SupportInstanceName = DefaultSupportTile;

                                // The support tile shares the labware's position and
                                // start-of-protocol flag. It is added to the list before its
                                // labware.
                                LabwareModel supportTileLabware = new LabwareModel()
                                {
                                    LabwareInstanceName = labware.SupportFileName,
                                    LabwareFileName = DefaultSupportTile,
                                    StorageLocation = "N/A",
                                    SupportFileName = string.Empty,
                                    SupportInstanceName = string.Empty,
                                    Position = labware.Position,
                                    OnDeckAtStartOfProtocol = onprotocol
                                };

                                // Size and image for the tile come from the "Plate Locator" entry,
                                // which must match the name the native model checks.
                                this.UpdateLabwareInfo(ref supportTileLabware, MaestroSupportTileName, labwareLocation);
                                labwareList.Add(supportTileLabware);
                            }

                            labwareList.Add(labware);
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("MaestroModel::PopulateLabwareList. Exception: " + ex.Message);
                }
            }

            return labwareList;
        }
        
        /// <summary>
        /// Gets the type of the control.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns>Control type</returns>
        private string GetControlType(IVVariable variable)
        {
            string controlType = string.Empty;
            if (variable is IStringVariable)
            {
                controlType = "TextEditBox";
            }
            else if (variable is ISingleVariable)
            {
                controlType = "FloatEditBox";
            }
            else if (variable is IBooleanVariable)
            {
                controlType = "ComboBox";
            }
            else if (variable is ITimeVariable)
            {
                controlType = "TimeOfDay";
            }

            return controlType;
        }
        
        /// <summary>
        /// Updates the labware info.
        /// </summary>
        /// <param name="labwareModel">The labware model.</param>
        /// <param name="consumableName">Name of the consumable.</param>
        /// <param name="labwareLocation">The labware location.</param>
        /// <returns>
        /// Whether the update of the labware succeeded.
        /// </returns>
        private bool UpdateLabwareInfo(ref LabwareModel labwareModel, string consumableName, string labwareLocation)
        {
            string labwareInfoFile = this.GetWorkingDirectory() + "\\MaestroLabwareImagesInfo.xml";
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(labwareInfoFile);
                XmlNodeList imageNodes = xmlDoc.SelectNodes("/ArrayOfLabwareImageModel/LabwareImageModel");
                // The image entry is the first one whose ConsumableName attribute equals the given
                // name exactly. When nothing matches, the labware keeps its Maestro names and gets
                // no image or size, and the method still returns true.
                XmlNode imageNode = imageNodes?.Cast<XmlNode>().FirstOrDefault(node => node.Attributes?["ConsumableName"]?.Value == consumableName);
                if (imageNode?.Attributes != null)
                {
                    // Name is the base of both image file names: "<Name>_Hero.PNG" and
                    // "<Name>.PNG".
                    string fileName = imageNode.Attributes["Name"].Value;
                    labwareModel.LabwareName = fileName;
                    labwareModel.LabwareImageFileName = fileName + "_Hero.PNG";
                    labwareModel.LabwareDeckImageFileName = fileName + ".PNG";
                    labwareModel.Vendor = imageNode.Attributes["Vendor"].Value;
                    labwareModel.PartNumber = imageNode.Attributes["PartNumber"].Value;

                    // Each attribute read here must be present and numeric. A missing attribute
                    // throws, the error is traced, and the method returns false with the model
                    // only partly updated.
                    double xdelta = Convert.ToDouble(imageNode.Attributes["XDelta"].Value);
                    labwareModel.SupportedLabwareHeight = Convert.ToDouble(imageNode.Attributes["SupportedHeightDelta"].Value);
                    // Length is read from WidthDelta and Width from LengthDelta. CreateOnDeckItem
                    // then writes Width to XWidth and Length to YDepth, so changing one side
                    // changes the on-deck footprint.
                    labwareModel.Length = Convert.ToDouble(imageNode.Attributes["WidthDelta"].Value);
                    labwareModel.Width = Convert.ToDouble(imageNode.Attributes["LengthDelta"].Value);
                    labwareModel.Height = Convert.ToDouble(imageNode.Attributes["HeightDelta"].Value);

                    // The tables exist only after GetDeckPlateDetails has loaded them. Before
                    // that, X and Y are left untouched while names, images and sizes are still
                    // filled in.
                    if (this._rowPhysicalLocation != null && this._colPhysicalLocation != null)
                    {
                        int col;
                        // The column comes from the converted WinPREP position, for example "C7"
                        // gives 7. It must exist in the spacing table read from Var-Left.xml, or X
                        // keeps its previous value.
                        if (
                            int.TryParse(labwareLocation.Substring(1), out col) && this._colPhysicalLocation.ContainsKey(col.ToString())) {
                            // X is the grid X offset, plus the cumulative column spacing for the
                            // WinPREP column, plus the image's XDelta, minus 13. For example,
                            // offset 10, cumulative spacing 100 and XDelta 2 give 10 + 100 + 2 -
                            // 13 = 99.
                            labwareModel.X = this._xDeckOffset + this._colPhysicalLocation[col.ToString()] + xdelta + MaestroToWinprepConversionXOffset;
                        }

                        // The row letter of the WinPREP position is turned back into its number,
                        // for example 'C' gives "3". That number is the key into the cumulative
                        // row table.
                        string row = (char.ToUpper(labwareLocation[0]) - CharacterToNumberOffsetValue).ToString();
                        if (this._rowPhysicalLocation.ContainsKey(row))
                        {
                            // Y is the grid Y offset plus the cumulative row spacing, minus 45.
                            // Unlike X, no per-image delta is added.
                            labwareModel.Y = this._yDeckOffset + this._rowPhysicalLocation[row] + MaestroToWinprepConversionYOffset;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shut down Maestro client:
        /// 1. Send Shutdown Request to Server.
        /// 2. Exit Process.
        /// </summary>
        private void ShutDownMaestro()
        {
            // The instrument server is told to shut down before the process exits. Reversing the
            // order would exit before the request is sent.
            _editBuildEngine.theICP.Shutdown();
            Application.Exit();
        }

        /// <summary>
        /// Creates the on deck item.
        /// </summary>
        /// <param name="labwareModel">The labware model.</param>
        /// <returns>
        /// Single On Deck Item
        /// </returns>
        private WinPREPOnDeckLabwareItem CreateOnDeckItem(LabwareModel labwareModel)
        {
            return new WinPREPOnDeckLabwareItem
            {
                InstanceName = labwareModel.LabwareInstanceName,
                PlateId = labwareModel.LabwareID,
                Name = labwareModel.LabwareName,
                ImageFileName = labwareModel.LabwareImageFileName,
                DeckImageFileName = labwareModel.LabwareDeckImageFileName,
                FileName = labwareModel.LabwareFileName,
                SupportFileName = labwareModel.SupportFileName,
                SupportName = labwareModel.SupportName,
                SupportInstanceName = labwareModel.SupportInstanceName,
                DeckPositionDisplayName = labwareModel.Position,
                NumberOfReagentPositions = labwareModel.NumPositions,
                StorageLocation = labwareModel.StorageLocation,
                PartNumber = labwareModel.PartNumber,
                Vendor = labwareModel.Vendor,
                X = labwareModel.X,
                Y = labwareModel.Y,
                XWidth = labwareModel.Width,
                YDepth = labwareModel.Length,
                Height = labwareModel.Height,
                SupportedLabwareHeight = labwareModel.SupportedLabwareHeight,
                Rotation = labwareModel.Rotation
            };
        }

        /// <summary>
        /// Validate the new labware items to reset onDeckAtStartOfProtocol to false, this is required
        /// for: DCS to Maestro translation: In DCS, users can add the same lab ware for each symbol position, as the instrument from GUIDE use same  
        /// translation script, guide application different Locator position instances, e.g.A1, A2, B1, etc,in order to load on the instrument correctly, 
        /// the first locator position which has the same lab ware should be marked with onDeckAtStartOfProtocol == true, so that when touchpanel and 
        /// instrument loading labware instance, touchpanel looks for onDeckAtStartOfProtocol propery and sends only one instance to the instrument for each consumable type,
        /// this method resets the variables properly.
        /// </summary>
        /// <param name="labwareList">List of labware on deck/list of on deck labware</param>
        /// <param name="newlabwareList">List of new labware items</param>
        protected void ValidateNewLabwareItems(ref LabwareListModel labwareList, List<LabwareModel> newlabwareList)
        {
            IProgrammingProject mainApplication = EditBuildEngine.WorkingApplication;
            IProgram mainMethod = mainApplication.GetProgramWithID(mainApplication.StartupMethod);
            // Only layouts other than the startup layout are examined, because those duplicates
            // must not be loaded at start.
            foreach (IVariablesPool layout in mainApplication.GetLayouts().Where(layout => layout.ID != mainMethod.layoutID))
            {
                foreach (IDeckLocatorMaterial currentValue in ((IVVariablesPool)layout).GetAllVariables().Where(variable => variable != null).Select(variable => ((IVDeckLocatorVariable)variable).Value).Where(currentValue => currentValue != null))
                {
                    // Matching is by instance name, and only the first labware with that name is
                    // changed.
                    LabwareModel labwareModelMatch = labwareList.LabwareList.FirstOrDefault(labwareModel => labwareModel.LabwareInstanceName == currentValue.Designation);
                    // Labware that is not part of the new list keeps its flag.
                    if (labwareModelMatch != null && newlabwareList.Contains(labwareModelMatch))
                    {
                        labwareModelMatch.OnDeckAtStartOfProtocol = false;

                        // user can add support tile as well, this section is required to set support tile for onDeckAtStartOfProtocol to false, as this is part of new labware list
                        LabwareModel supportlabwareModelMatch = labwareList.LabwareList.FirstOrDefault(labwareModel => labwareModel.LabwareInstanceName == labwareModelMatch.SupportFileName);
                        if (supportlabwareModelMatch != null)
                        {
                            supportlabwareModelMatch.OnDeckAtStartOfProtocol = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when operator request.
        /// </summary>
        [CLSCompliant(false)] 
        public event OperatorRequestDelegate OperatorRequest;

        /// <summary>
        /// Occurs when open application by name.
        /// </summary>
        [CLSCompliant(false)] 
        public event UIRequestOpenApplicationByName OpenApplicationByName;
    }
}
