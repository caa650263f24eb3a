/*
 * Holds a snapshot of the instrument's state and persists it as XML through XmlSerializer. Load
 * builds a new instance from a file, Save writes the current instance to a file, and DeleteXmlFile
 * removes a file. Each of these takes the path on every call, so the instance stores no file name,
 * and each one logs through Trace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace DRALAREN.Guide.Common.Maestro
{
    public class MaestroState : DRALAREN.WinPREP.ManagedCode.IInstrumentState
    {
        /// <summary>
        /// Created in the constructor and never reassigned, so WinPREPDeckList is never null and
        /// Add can be called straight away.
        /// </summary>
        private List<DRALAREN.WinPREP.ManagedCode.WinPREPDeckItem> m_deckList;

        /// <summary>
        /// CTOR...
        /// </summary>
        public MaestroState()
        {
            m_deckList = new List<DRALAREN.WinPREP.ManagedCode.WinPREPDeckItem>();
        }

        #region Properties...

        public string ActiveDocument { get; set; }

        public string InstrumentFrameType { get; set; }

        /// <summary>
        /// A plain int, not UserAccessLevelEnum.
        /// </summary>
        public int UserAccessLevel { get; set; }

        public bool VarispanSubsystemAvailable { get; set; }

        public bool MDTSubsystemAvailable { get; set; }

        /// <summary>
        /// Get-only: callers can change the list's contents but cannot replace the list itself.
        /// </summary>
        public List<DRALAREN.WinPREP.ManagedCode.WinPREPDeckItem> WinPREPDeckList
        {
            get
            {
                return m_deckList;
            }
        }

        public void Add(DRALAREN.WinPREP.ManagedCode.WinPREPDeckItem deckItem)
        {
            m_deckList.Add(deckItem);
        }

        /// <summary>
        /// Unlike the deck list, no instance is created here, so this property stays null until
        /// something sets it.
        /// </summary>
        public List<DRALAREN.WinPREP.ManagedCode.WinPREPOnDeckLabwareItem> WinPREPOnDeckLabwareItems { get; set; }

        #endregion Properties...

        #region Public methods...

        /// <summary>
        /// Returns null when the file does not exist. Any other failure, such as a missing
        /// directory or malformed XML, propagates to the caller once the finally block has closed
        /// the stream.
        /// </summary>
        public static MaestroState Load(string fileName)
        {
            System.Diagnostics.Trace.WriteLine("MaestroState - Reading file: " + fileName);

            MaestroState maestroState = null;
            FileStream readStream = null;

            try
            {
                // FileShare.Read lets other readers open the same file at the same time.
                readStream = new FileStream(fileName, System.IO.FileMode.Open,
                    System.IO.FileAccess.Read, System.IO.FileShare.Read);

                // Create an XmlSerializer
                XmlSerializer serializer = new XmlSerializer(typeof(MaestroState));

                // Deserialize the xml file into the state.
                maestroState = serializer.Deserialize(readStream) as MaestroState;
            }
            catch (System.IO.FileNotFoundException fileNotFoundEx)
            {
                System.Diagnostics.Trace.WriteLine(fileNotFoundEx);

                return null;
            }
            finally
            {
                if (readStream != null)
                {
                    readStream.Close();
                    readStream.Dispose();
                }
            }

            return maestroState;
        }

        /// <summary>
        /// Returns true after a successful write and false after any exception, which is logged. By
        /// the time false is returned, FileMode.Create may already have created or truncated the
        /// file.
        /// </summary>
        public bool Save(string fileName)
        {
            System.Diagnostics.Trace.WriteLine("MaestroState - Writing file: " + fileName);

            FileStream writeStream = null;

            try
            {
                // Create the file stream object
                writeStream = new FileStream(fileName, System.IO.FileMode.Create);

                // Create an XmlSerializer
                XmlSerializer serializer = new XmlSerializer(typeof(MaestroState));

                // serialize the state to xml
                serializer.Serialize(writeStream, this);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);

                return false;
            }
            finally
            {
                if (writeStream != null)
                {
                    writeStream.Close();
                    writeStream.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// Does nothing when the file is absent. Attributes are reset first because File.Delete
        /// rejects read-only files. Failures are logged by message only and are not rethrown.
        /// </summary>
        public void DeleteXmlFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                try
                {
                    File.SetAttributes(fileName, FileAttributes.Normal);
                    File.Delete(fileName);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message);
                }
            }
        }

        #endregion Public methods...
    }
}
