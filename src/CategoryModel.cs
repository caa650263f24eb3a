namespace DRALAREN.Guide.Common
{
    using System;
    using System.Xml.Serialization;
    using System.Collections.ObjectModel;

    using DRALAREN.WPF.Framework;

    /// <summary>
    /// Represents a Protocol Category to put a Protocol under.
    /// </summary>
    public class CategoryModel : BaseModel, ICloneable
    {
        #region Member Variables

        /// <summary>
        /// Protocol collection for this Category.
        /// </summary>
        
        protected ObservableCollection<ProtocolModel> m_protocolList;
        /// <summary>
        /// The default value for the name given to a Category.
        /// </summary>
        
        protected string m_name = String.Empty;
        
        /// <summary>
        /// The default value indicating whether the tree view is displayed.
        /// </summary>

        protected bool m_treeView = true;
        
        #endregion

        #region Constructors
        /// <summary>
        /// Instantiates a empty Category Model.
        /// </summary>

        public CategoryModel()
        {
            m_protocolList = new ObservableCollection<ProtocolModel>();

            //Initialize the model to default values.
            Name = String.Empty;
            TreeView = true;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Returns a copy of this <c>CategoryModel</c>.
        /// </summary>
        public Object Clone()
        {
            var categoryModel = (CategoryModel)MemberwiseClone();
            // Protocol list is a deep copy on clone, so new's a collection.

            categoryModel.m_protocolList = new ObservableCollection<ProtocolModel>();

            foreach (ProtocolModel model in m_protocolList)
            {
                categoryModel.m_protocolList.Add((ProtocolModel)model.Clone());
            }

            return categoryModel;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating the Category name.
        /// </summary>
        
        [XmlAttribute]
        public String Name
        {
            get
            {
                return m_name;
            }

            set
            {
                //trimming leading and ending spaces
                m_name = value.Trim();
            }
        }

         /// <summary>
        /// Gets or sets a value indicating wether the tree view or combo dropdown is displayed.
        /// </summary>
        
        public bool TreeView
        {
            get
            {
                return m_treeView;
            }

            set
            {                
                m_treeView = value;
            }
        }

        /// <summary>
        /// Gets a list of Protocols contained within a given Category.
        /// </summary>
        public ObservableCollection<ProtocolModel> ProtocolList
        {
            get
            {
                return m_protocolList;
            }
        }

        #endregion

        #region BaseModel Members

        protected static readonly String[] ValidatedPropertiesList =
        {
            "Name",
            "TreeView"
        };
        
        /// <summary>
        /// Validated properties for this <c>CategoryModel</c>.
        /// </summary>

        protected override String[] ValidatedProperties()
        {
            return ValidatedPropertiesList;
        }

        /// <summary>
        /// Validate this <c>CategoryModel</c>.
        /// </summary>
        protected override string GetValidationError(String propertyName)
        {
            if (Array.IndexOf(ValidatedProperties(), propertyName) < 0)
                return null;

            string error = null;

            switch (propertyName)
            {
                case "Name":
                    {
                        // Check name.
                        if( String.IsNullOrEmpty( Name ) )
                        {
                            error = Resources.GetString( "Msg4 Empty Category Name" );
                        }
                        else if( Name.Length > 60 )
                        {
                            error = Resources.GetString( "Msg3 Category Name Too Long", 60 );
                        }
                        break;
                    }
            }

            return error;
        }
        #endregion
    }
}
