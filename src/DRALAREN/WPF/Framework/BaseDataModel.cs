/*
 * Loads and saves application data through XmlSerializer: protocol categories, deck layouts and
 * schedulable activities. It also turns user query items into variable models and groups them by
 * name. It caches the instrument's display name in BaseApplication.InstrumentType. Each file
 * method closes its stream in finally, but they handle failure differently. The category loader
 * returns null when the file or folder is missing, and the deck loader returns an empty list on
 * any error. The activity loader rethrows a missing-file error, while the activity saver returns
 * false on any exception.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections.ObjectModel;

using DRALAREN.Guide.Common;
using DRALAREN.WinPREP.ManagedCode;


namespace DRALAREN.WPF.Framework
{
    /// <summary>
    /// Base class for project data, i.e. the backend data for 
    /// the application.
    /// </summary>
    public abstract class BaseDataModel
    {
        #region Public Enums
        public enum InstrumentType { Janus, Maestro, Sciclone, Zephyr };
        #endregion


        #region Protected Methods

        protected String GetInstrumentType(InstrumentType instrumentTypeEnm)
        {
            // Only the first call that finds no cached name picks one. Later calls return the
            // cached text whatever their argument. For example, a first call with Sciclone caches
            // the Sciclone text, and a later call with Zephyr still returns it.
            if (BaseApplication.InstrumentType == null)
            {
                switch (instrumentTypeEnm)
                {
                    case InstrumentType.Janus:
                        BaseApplication.InstrumentType = Resources.GetString("Msg27 Instrument Type Janus");
                        break;
                    case InstrumentType.Sciclone:
                        BaseApplication.InstrumentType = Resources.GetString("Msg28 Instrument Type Sciclone");
                        break;
                    case InstrumentType.Zephyr:
                        BaseApplication.InstrumentType = Resources.GetString("Msg29 Instrument Type Zephyr");
                        break;
                    case InstrumentType.Maestro:
                        BaseApplication.InstrumentType = Resources.GetString("Msg30 Default Instrument Type Maestro");
                        break;
                    // Handles integer values cast to the enum that match none of the four named
                    // members, which fall back to the Janus text.
                    default:
                        BaseApplication.InstrumentType = Resources.GetString("Msg27 Instrument Type Janus");
                        break;
                }

            }
            return BaseApplication.InstrumentType;
        }

        #endregion

        #region Public Methods
        public List<DRALAREN.Guide.Common.IVariableModel> GetQuestions(IList<UserQueryItem> queryItems)
        {
            List<DRALAREN.Guide.Common.IVariableModel> variableModelList = new List<DRALAREN.Guide.Common.IVariableModel>();

            // A null list gives an empty result; otherwise there is one variable model per item,
            // in the same order.
            if (queryItems != null)
            {
                foreach (UserQueryItem item in queryItems)
                {
                    variableModelList.Add(VariableModelFactory.Create(item));
                }
            }
            return variableModelList;
        }

        public List<DRALAREN.Guide.Common.IVariableGroupModel> GetQuestionCategories(IList<DRALAREN.Guide.Common.IVariableModel> variableModelList)
        {
            List<IVariableGroupModel> variableGroupList = new List<IVariableGroupModel>();

            if (variableModelList != null)
            {
                foreach (DRALAREN.Guide.Common.IVariableModel variableModel in variableModelList)
                {
                    // Keeps one group per distinct GroupName, in first-seen order, using an
                    // ordinal, case-sensitive comparison. For example, group names "A", "B", "A"
                    // yield groups A and B.
                    if (!variableGroupList.Exists(t => t.Name == variableModel.GroupName))
                    {
                        variableGroupList.Add(new VariableGroupModel() { Name = variableModel.GroupName });
                    }
                }
            }

            return variableGroupList;
        }

        public List<DRALAREN.Guide.Common.CategoryModel> GetProtocolCategories(String filePath)
        {
            List<DRALAREN.Guide.Common.CategoryModel> categoryList = null;
            FileStream fs = null;

            try
            {
                // FileShare.Read lets other readers open the file while it is being deserialized.
                fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                // XmlSerializer skips elements it does not map, such as the ShowTreeView element
                // that CategoryListModel adds to this file. Malformed XML is not caught here and
                // reaches the caller.
                XmlSerializer serializer = new XmlSerializer(typeof(List<DRALAREN.Guide.Common.CategoryModel>));
                categoryList = serializer.Deserialize(fs) as List<DRALAREN.Guide.Common.CategoryModel>;
            }
            catch (FileNotFoundException ex)
            {
                // A missing file or folder yields null, which CategoryListModel.Load treats as no
                // categories.
                Trace.WriteLine(ex);
            }
            catch (DirectoryNotFoundException ex)
            {
                Trace.WriteLine(ex);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
            return categoryList;
        }

        public virtual List<DRALAREN.Guide.Common.DeckModel> GetDeckLayout(String deckQualifiedFilePath)
        {
            List<DRALAREN.Guide.Common.DeckModel> deckList = new List<DRALAREN.Guide.Common.DeckModel>();
            FileStream fs = null;

            try
            {
                fs = new FileStream(deckQualifiedFilePath, FileMode.Open, FileAccess.Read);

                // deckList.GetType() is List<DeckModel>, the same type the cast below expects.
                XmlSerializer serializer = new XmlSerializer( deckList.GetType() );
                List<DRALAREN.Guide.Common.DeckModel> tempDeckList = serializer.Deserialize( fs ) as List<DRALAREN.Guide.Common.DeckModel>;

                foreach( DRALAREN.Guide.Common.DeckModel deck in tempDeckList )
                {
                    deckList.Add( deck );
                }

            }
            catch (FileNotFoundException ex)
            {
                Trace.WriteLine(ex);
            }
            catch
            {
                System.Diagnostics.Trace.WriteLine("Decks.XML could not be loaded");
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
            return deckList;
        }

        /// <summary>
        /// Gets schedulable activities [ .xml file type ].
        /// </summary>
        public virtual List<IActivityModel> GetActivities(String activityListFilePath)
        {
            FileStream fs = null;

            try
            {
                // Unlike the category and deck loaders, a missing file is traced and then
                // rethrown, so callers must handle FileNotFoundException.
                fs = new FileStream(activityListFilePath, FileMode.Open, FileAccess.Read);

                XmlSerializer serializer = new XmlSerializer(typeof(List<ActivityModel>));

                // ConvertAll builds a new list that holds the same ActivityModel objects typed as
                // IActivityModel. The finally block still closes the stream after this return.
                return (serializer.Deserialize(fs) as List<ActivityModel>).ConvertAll<IActivityModel>(delegate(ActivityModel activityModel)
                {
                    return activityModel;
                });
            }
            catch (FileNotFoundException ex)
            {
                Trace.WriteLine("GetActivties() -" + ex);
                throw;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
        }

        /// <summary>
        /// Saves changes to a schedulable activities .xml file.
        /// </summary>
        public virtual bool SaveActivities(String activityListFilePath, ObservableCollection<ActivityModel> activityList)
        {
            bool ret = true;
            FileStream fs = null;

            try
            {
                // FileMode.Create truncates any existing file before serializing begins.
                fs = new FileStream(activityListFilePath, FileMode.Create);
                XmlSerializer serializer = new XmlSerializer(typeof(ObservableCollection<ActivityModel>));
                serializer.Serialize(fs, activityList);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                // Any exception from opening or serializing is reported only as false, with the
                // message traced.
                ret = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
            return ret;
        }

        private const String VendorFileName = "Vendors.XML";
        
        public String GetVendorPath( String filePath )
        {
            // Path.Combine inserts a separator when needed, so "Config" gives "Config\Vendors.XML"
            // on Windows. A null filePath throws ArgumentNullException.
            return Path.Combine( filePath, VendorFileName );      
        }

        #endregion
    }
}
