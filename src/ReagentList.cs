/*
 * Keeps a list of reagents with unique names and loads or saves it as a file named Reagents.XML in
 * the data model's working directory. AddReagent refuses a name that is already present, and
 * FindReagent uses the same match, ignoring case under the current culture. Load replaces the
 * in-memory list with the file's contents, Save overwrites the file with the list, and Delete
 * removes the file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using DRALAREN.Guide.Common;
using System.Diagnostics;
using System.Xml.Serialization;


namespace DRALAREN.Guide.Common
{
    public class ReagentList
    {
        protected List<ReagentInfo> m_reagentList;

        /// <summary>
        /// Every method joins this name to dataModel.GetWorkingDirectory(), so each working
        /// directory holds its own reagent file.
        /// </summary>
        private const string ReagentFileName = "Reagents.XML";

        public ReagentList()
        {
            m_reagentList = new List<ReagentInfo>();
        }

        public bool AddReagent(ReagentInfo reagentInfo)
        {
            // Returns false and leaves the list unchanged when a reagent with the same name,
            // ignoring case, is already present.
            if (FindReagent(reagentInfo.Name) == null)
            {
                m_reagentList.Add(reagentInfo);
                return true;
            }
            return false;
        }

        public ReagentInfo FindReagent(string reagentName)
        {
            return m_reagentList.Find(v => string.Compare(v.Name, reagentName, true, CultureInfo.CurrentCulture) == 0);
        }

        #region Serialize/Deserialize

        /// <summary>
        /// A missing file counts as success and keeps the current list, while any other failure
        /// returns false. On success the list is replaced, not merged, so reagents added earlier
        /// with AddReagent are dropped.
        /// </summary>
        public bool Load(IDataModel dataModel)
        {
            bool result = true;

            FileStream fs = null;
            try
            {
                fs = new FileStream(Path.Combine(dataModel.GetWorkingDirectory(), ReagentFileName), FileMode.Open, FileAccess.Read);
                XmlSerializer xmlSerializer = new XmlSerializer(m_reagentList.GetType());
                m_reagentList = xmlSerializer.Deserialize(fs) as List<ReagentInfo>;
            }
            catch (FileNotFoundException fileNotFoundException)
            {
                Trace.WriteLine(fileNotFoundException);
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
            return result;
        }

        public bool Save(IDataModel dataModel)
        {
            bool result = true;

            FileStream fs = null;
            try
            {
                // FileMode.Create overwrites the previous file. Errors are traced and reported by
                // returning false.
                fs = new FileStream(Path.Combine(dataModel.GetWorkingDirectory(), ReagentFileName), FileMode.Create);
                XmlSerializer xmlSerializer = new XmlSerializer(m_reagentList.GetType());
                xmlSerializer.Serialize(fs, m_reagentList);
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception.Message);
                result = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
            return result;
        }

        protected void Delete(IDataModel dataModel)
        {
            string fileName = Path.Combine(dataModel.GetWorkingDirectory(), ReagentFileName);

            if (File.Exists(fileName))
            {
                // The attributes are reset first so that a read-only file can still be deleted. If
                // the file does not exist, nothing happens.
                File.SetAttributes(fileName, FileAttributes.Normal);
                File.Delete(fileName);
            }
        }

        #endregion
    }

    // One per reagent
    public class ReagentInfo
    {
        /// <summary>
        /// Each property is written as an XML attribute on its reagent element, not as a child
        /// element.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Vendor { get; set; }

        [XmlAttribute]
        public string PartNumber { get; set; }
    }
}
