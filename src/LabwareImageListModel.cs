/*
 * Loads labware image placement entries from an XML file in the working directory and finds the
 * entry for a labware name and rotation. Load appends to the list that LabwareImageList exposes
 * without clearing it, so loading twice gives duplicate entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DRALAREN.WPF.Framework;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace DRALAREN.Guide.Common
{
    /// <summary>
	/// Class for storing availble Labware nest data.
    /// </summary>
    public class LabwareImageListModel
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public LabwareImageListModel()
        {
            this.m_labwareImageList = new List<LabwareImageModel>();
        }
        public List<LabwareImageModel> LabwareImageList
        {
            get { return this.m_labwareImageList; }
        }

        protected readonly List<LabwareImageModel> m_labwareImageList;
        const string LabwareImageFileName = "LabwareImagesInfo.XML";

        /// <summary>
        /// Loads the labware image data from the file system.
        /// </summary>
        public bool Load(IDataModel dataModel)
        {
            bool ret = true;

            FileStream fs = null;
            // The path is built before the try so the general catch can name it in the trace.
            string fileName = Path.Combine(dataModel.GetWorkingDirectory(), LabwareImageFileName);
            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);

                var listSerializer = new XmlSerializer(this.m_labwareImageList.GetType());
                var thisList = (listSerializer.Deserialize(fs) as List<LabwareImageModel>);
                foreach (var i in thisList)
                {
                    m_labwareImageList.Add(i);
                }
            }
            catch (FileNotFoundException fnfe)
            {
                // A missing file is only traced, and Load still returns true with the list
                // unchanged.
                Trace.WriteLine(fnfe);
            }
            catch
            {
                // Any other failure returns false; only the path is traced, not the exception
                // detail.
                Trace.WriteLine(fileName + " could not be loaded");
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
        /// <summary>
        /// finds specific labware image
        /// </summary>
        /// <param name="labwareName"></param>
        /// <param name="rotation"></param>
        /// <returns></returns>
        public LabwareImageModel GetLabwareImageInfo(string labwareName, int rotation)
        {
            // The name matches ignoring case under the current culture, but the rotation must be
            // equal: an entry stored with 90 is not found for 270 or -90. Returns the first match,
            // or null when none matches.
            return m_labwareImageList.Find(l => String.Compare(l.Name, labwareName, true, CultureInfo.CurrentCulture) == 0 
                                                && l.Rotation == rotation);
        }
    }
}
