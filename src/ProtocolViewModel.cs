using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// View model for single protocol within protocol list
    /// </summary>
    public class ProtocolViewModel : BaseViewModel, ICloneable
    {
        /// <summary>
        /// Protocol within the protocol list
        /// </summary>
        protected ProtocolModel m_protocol;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="protocol">protocol</param>
        public ProtocolViewModel(ProtocolModel protocol)
        {
            this.m_protocol = protocol;
        }

        /// <summary>
        /// Create a copy of myself
        /// </summary>
        /// <returns>copy of this object</returns>
        public object Clone()
        {
            // The model is cloned too, so edits on the clone do not change the original protocol.
            ProtocolViewModel clone = (ProtocolViewModel)this.MemberwiseClone();
            clone.m_protocol = (ProtocolModel)this.m_protocol.Clone();
            return clone;
        }

        /// <summary>
        /// Copy the values from another object of its kind
        /// </summary>
        /// <param name="fromProtocolViewModel">design object to copy from</param>
        public void CopyFrom(ProtocolViewModel fromProtocolViewModel)
        {
            this.ID = fromProtocolViewModel.ID;
            this.FileName = fromProtocolViewModel.FileName;
            this.Description = fromProtocolViewModel.Description;
            this.InformationLink = fromProtocolViewModel.InformationLink;
        }

        /// <summary>
        /// Deletes this protocol from the design list
        /// </summary>
        /// <param name="protocolList">design list</param>
        /// <returns>true if deleted</returns>
        public bool DeleteFrom(ObservableCollection<ProtocolModel> protocolList)
        {
            // Removes by reference equality, so a view model wrapping a cloned model finds nothing
            // and returns false.
            return protocolList.Remove(this.m_protocol);
        }

        /// <summary>
        /// Protocol BaseName of FileName
        /// </summary>
        public string BaseFileName
        {
            // GetFileNameWithoutExtension throws on invalid path characters; the raw file name is
            // returned then.
            get
            {
                try
                {
                    return Path.GetFileNameWithoutExtension(m_protocol.FileName);
                }
                catch { }
                return m_protocol.FileName;
            }
        }

        #region Attributes

        /// <summary>
        /// Protocol Identifier (does not have to be globally unique)
        /// </summary>
        public string ID
        {
            get
            {
                return m_protocol.ID;
            }
            set
            {
                // Notification is raised only on a real change, so bindings are not refreshed by
                // repeated sets.
                if (value != m_protocol.ID)
                {
                    m_protocol.ID = value;
                    OnPropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// Is this a hidden protocol, i.e. should not be shown in the list
        /// </summary>
        public bool Hidden
        {
            get
            {
                return m_protocol.Hidden;
            }
            set
            {
                if (value != m_protocol.Hidden)
                {
                    m_protocol.Hidden = value;
                    OnPropertyChanged("Hidden");
                }
            }
        }

        /// <summary>
        /// Protocol File Name
        /// </summary>
        public string FileName
        {
            get
            {
                return m_protocol.FileName;
            }
            set
            {
                if (value != m_protocol.FileName)
                {
                    m_protocol.FileName = value;
                    OnPropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// Protocol Description
        /// </summary>
        public string Description
        {
            get
            {
                return m_protocol.Description;
            }
            set
            {
                if (value != m_protocol.Description)
                {
                    m_protocol.Description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Is information available on this protocol
        /// </summary>
        public bool IsInformationAvailable
        {
            get
            {
                return !string.IsNullOrEmpty(this.InformationLink);
            }
        }

        /// <summary>
        /// OPTIONAL: Information Weblink
        /// </summary>
        public string InformationLink 
        {
            get
            {
                return m_protocol.InformationLink;
            }
            set
            {
                if (value != m_protocol.InformationLink)
                {   
                    m_protocol.InformationLink = value;
                    OnPropertyChanged("InformationLink");
                }
            }
        }

        /// <summary>
        /// Date this protocol was last run
        /// </summary>
        public DateTime LastRunDate
        {
            get
            {
                return m_protocol.LastRunDate;
            }
            set
            {
                if (value != m_protocol.LastRunDate)
                {
                    m_protocol.LastRunDate = value;
                    OnPropertyChanged("LastRunDate");
                }
            }
        }
        
        #endregion

        #region BaseViewModel

        /// <summary>
        /// See BaseViewModel.GetModel
        /// </summary>
        protected override object GetModel()
        {
            return m_protocol;
        }

        #endregion
    }
}
