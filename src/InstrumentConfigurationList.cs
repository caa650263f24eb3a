/*
 * Reads instrument configurations from an XML file in the data model's working directory and looks
 * them up by frame name, ignoring case under the current culture. Load appends the deserialized
 * entries without clearing the list, so a second Load duplicates them and
 * FindInstrumentConfiguration then returns the first match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;

namespace DRALAREN.Guide.Common
{
    public class InstrumentConfigurationList
    {
        //
        // Fields
        //
        protected readonly List<InstrumentConfiguration> m_instrumentConfigurationList;

        private const string InstrumentConfigurationFileName = "InstrumentConfigurations.XML";


        //
        // Constructors
        //

        public InstrumentConfigurationList()
        {
            m_instrumentConfigurationList = new List<InstrumentConfiguration>();
        }

        //
        // Methods - Public
        //
        public InstrumentConfiguration FindInstrumentConfiguration(string frame)
        {
            // Returns null when no entry has a matching frame.
            return m_instrumentConfigurationList.Find(
                c => String.Compare(c.Frame, frame, true, CultureInfo.CurrentCulture) == 0);
        }

        public bool Load(IDataModel dataModel)
        {
            bool ret = true;

            FileStream fs = null;
            try
            {
                fs = new FileStream(Path.Combine(dataModel.GetWorkingDirectory(), InstrumentConfigurationFileName), FileMode.Open,
                    FileAccess.Read);

                // The serializer is built for the list type itself, so the file's root element
                // must be the one XmlSerializer expects for List<InstrumentConfiguration>.
                var listSerializer = new XmlSerializer(m_instrumentConfigurationList.GetType());
                var thisList = (listSerializer.Deserialize(fs) as List<InstrumentConfiguration>);
                foreach (var i in thisList)
                {
                    m_instrumentConfigurationList.Add(i);
                }
            }
            catch (FileNotFoundException fnfe)
            {
                // A missing file is only traced; Load still returns true and the list stays as it
                // was.
                Trace.WriteLine(fnfe);
            }
            catch (Exception exception)
            {
                Trace.WriteLine(InstrumentConfigurationList.InstrumentConfigurationFileName + " could not be loaded: " +
                                DRALAREN.Tools.Misc.BuildExceptionMessage(exception, true));

                // Any other failure, such as malformed XML, is traced with its exception message
                // and makes Load return false.
                ret = false;
            }
            finally
            {
                if (null != fs)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }

            return ret;
        }
    }
}
