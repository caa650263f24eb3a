using System.Collections.Generic;
using System.Collections.ObjectModel;
using DRALAREN.WinPREP.ManagedCode;

namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// Provides a common interface to all the methods and properties of a data model class
    /// that holds information for an instrument and its procedures
    /// </summary>
    public interface IDataModel
    {
        /// <summary>
        /// Gets the deck layout the instrument is configured to use
        /// </summary>
        List<DeckModel> GetDeckLayout(string deckFilePath);

        /// <summary>
        /// Gets labware on deck...
        /// </summary>
        List<LabwareModel> GetLabwareOnDeck();

        /// <summary>
        /// Performs the initial user query
        /// </summary>
        bool GetInitialUserQuery(IInstrumentRequestVisitor instrumentRequestVisitor);

        /// <summary>
        /// Builds the question groups from the variables passed in.
        /// </summary>
        List<IVariableGroupModel> GetQuestionCategories(IList<IVariableModel> variableModelList);

        /// <summary>
        /// Gets the questions for the UserQuery
        /// </summary>
        List<IVariableModel> GetQuestions(IList<UserQueryItem> queryItems);

        /// <summary>
        /// Procedures known to the model for the open protocol.
        /// </summary>
        List<ProcedureModel> ProcedureList { get; set; }

        /// <summary>
        /// Gets the protocol categories
        /// </summary>
        List<CategoryModel> GetProtocolCategories(string filePath);

        /// <summary>
        /// Opens the protocol...
        /// </summary>
        bool OpenProtocol(string fileName);

        /// <summary>
        /// Gets the Vendor path from the instrument
        /// </summary>
        string GetVendorPath(string filePath);

        /// <summary>
        /// Gets a list of activities to display in the Activity list
        /// </summary>
        List<IActivityModel> GetActivities(string activityListFileName);

        /// <summary>
        /// Saves the activity list user maintains
        /// </summary>
        bool SaveActivities(string activityListFileName, ObservableCollection<ActivityModel> activityList);

        /// <summary>
        /// Returns the working directory for the application
        /// </summary>
        string GetWorkingDirectory();

        /// <summary>
        /// Cleanup invoked at the end of each run
        /// </summary>
        void Cleanup();

        /// <summary>
        /// Returns whether the client shut down.
        /// </summary>
        bool ShutDownClient();

        /// <summary>
        /// Gets the Instrument type
        /// </summary>
        string GetInstrumentType();

        /// <summary>
        /// Returns a version string for the Jaa run mode.
        /// </summary>
        string GetJAAVersion();

        /// <summary>
        /// Read-only; the model sets it when a procedure starts.
        /// </summary>
        string CurrentTopLevelProcedureName { get; }

        /// <summary>
        /// Callbacks the model uses to report to the front end.
        /// </summary>
        IInstrumentEvents InstrumentEvents { get; set; }

        IInstrumentRequestVisitor InstrumentRequestVisitor { get; set; }

        /// <summary>
        /// Gets the instrument state
        /// </summary>
        IInstrumentState GetInstrumentState();

        /// <summary>
        /// Checks credentials for direct control; on failure errMessage holds the text to show.
        /// </summary>
        bool ValidateDirectControlAccess(string userName, string password, out string errMessage);

        /// <summary>
        /// No result is returned.
        /// </summary>
        void Logon(string userName, string password, string domain);
    }
}
