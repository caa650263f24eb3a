namespace DRALAREN.Guide.Common
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    using DRALAREN.WPF.Framework;
    using System.Collections.Generic;
    
    /// <summary>
    /// Model for protocol Categories in Guide and LEAP.
    /// </summary>

    public class CategoryListModel
    {
        #region Member Variables
        /// <summary>
        /// Represents the list of protocol Categories that will be displayed by the Protocol Group CategoryList Control.
        /// </summary>
        protected readonly ObservableCollection<CategoryModel> m_categoryList;

        /// <summary>
        /// Category file name to be written to the working directory.
        /// </summary>
        
        private const String CategoryFileName = "\\Categories.xml";

        /// <summary>
        /// Category file qualified path name.
        /// </summary>
        
        private static String _categoryFileName = String.Empty;
        #endregion

        #region Constructors
        
        /// <summary>
        /// Instantiates the model for protocol Categories.
        /// </summary>

        public CategoryListModel()
        {
            m_categoryList = new ObservableCollection<CategoryModel>();
        }

        #endregion
        #region CategoryListModel Properties

        /// <summary>
        /// Gets the list of protocol Categories.
        /// </summary>

        public ObservableCollection<CategoryModel> CategoryList { get { return m_categoryList; } }

        public bool ShowTreeView{ get; set; }

        #endregion

        #region CategoryListModel Methods

        /// <summary>
        /// Load this <c>CategoryListModel</c> from a stored representation.
        /// </summary>
        /// <param name="dataModel">Data model that contains the protocol Category list to be loaded.</param>
        public void Load(IDataModel dataModel)
        {
            String workingDirectoryPath = dataModel != null ? dataModel.GetWorkingDirectory() : null;
            // The path is static and set only once, so a later Load with another working directory
            // still uses the first file; SetCategoryFileName replaces it.
            if( _categoryFileName == String.Empty )  
            {
                // Plain concatenation, because the constant starts with a backslash, e.g.
                // "C:\Work" gives "C:\Work\Categories.xml".
                _categoryFileName = workingDirectoryPath + CategoryFileName;
            }
            // try creating folder if it doesn't exist already
            if (!Directory.Exists(workingDirectoryPath))
            {
                try
                {
                    Directory.CreateDirectory(workingDirectoryPath);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("CategoryListModel constructor failed to create folder:" + workingDirectoryPath + " " + ex.Message);
                }
            }
            // Only a missing file is caught; a missing directory or malformed XML throws out of
            // Load.
            try
            {
                ShowTreeView = Convert.ToBoolean(GetOrSetShowTreeViewValue(_categoryFileName));
            }
            catch (FileNotFoundException ex)
            {
                Trace.WriteLine(ex);
            }       
            List<CategoryModel> categoryList = dataModel != null ? dataModel.GetProtocolCategories(_categoryFileName) : null;            

            if (categoryList != null)
            {
                foreach (CategoryModel category in categoryList )
                {
                    // Only categories with no Name validation error are loaded; an empty or
                    // over-long name is dropped without notice.
                    if (category["Name"] == null)
                    {
                        CategoryList.Add(category);                        
                    }
                }                
            }
            
        }

        /// <summary>
        /// Reads the ShowTreeView element under the root. If it is missing, the current property
        /// value is appended and the file is saved again, so reading can write to the file.
        /// </summary>
        private string GetOrSetShowTreeViewValue(string categoryFileName)
        {
            string showTreeViewElementName = "ShowTreeView";
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(categoryFileName);

            XmlNode showTreeViewNode = xmlDoc.SelectSingleNode("ArrayOfCategoryModel/" + showTreeViewElementName);
            if (showTreeViewNode == null)
            {
                showTreeViewNode = xmlDoc.CreateNode(XmlNodeType.Element, showTreeViewElementName, null);

                showTreeViewNode.InnerText = ShowTreeView.ToString();
                xmlDoc.DocumentElement.AppendChild(showTreeViewNode);
                xmlDoc.Save(categoryFileName);
            }
            return showTreeViewNode.InnerText;
        }

	/// <summary>
        /// Save the contents of this <c>CategoryListModel</c> into a data model for later retrieval.
        /// </summary>
        /// <param name="dataModel">Data model to which the protocol Category list to be saved will be saved in.</param>
        /// <returns>Returns true if the Category list was successfully saved; otherwise false.</returns>
        public bool Save(IDataModel dataModel)
        {
            bool success = true;

            if (_categoryFileName == String.Empty)
            {
                _categoryFileName = dataModel.GetWorkingDirectory() + CategoryFileName;
            }

            FileStream fs = null;

            try
            {
                // FileMode.Create truncates any existing file before serializing.
                fs = new FileStream(_categoryFileName, FileMode.Create);
                XmlSerializer serializer = new XmlSerializer(typeof(ObservableCollection<CategoryModel>));
                serializer.Serialize(fs, CategoryList);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                success = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                    // The serializer does not write ShowTreeView, so it is added back after every
                    // successful save; a failed save may have left a file that cannot be read.
                    if (success)
                    {
                        GetOrSetShowTreeViewValue(_categoryFileName);
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Add a Category to the Category List in the app.
        /// </summary>
        /// <param name="category">Category to be added.</param>
        /// <returns>True if Category is added to the CategoryList; otherwise false.</returns>
        public bool Add(CategoryModel category)
        {
            if (category == null)
            {
                return false;
            }

            if(!category.IsValid)
            {
                return false;
            }

            // Add item to the list if not found.

            if (Validate( category ) == null)
            {
                CategoryList.Add( category );
                return true;
            }

            return false;
        }

        /// <summary>
        /// Delete a Category from the Category List in the app.
        /// </summary>
        /// <param name="category">Category to be deleted.</param>
        /// <returns>True the Category is deleted from CategoryList; otherwise false.</returns>
        public bool Delete(CategoryModel category)
        {
            if (category == null)
            {
                return false;
            }

            return CategoryList.Remove(category);
        }

        /// <summary>
        /// Moves given Category up .
        /// </summary>
        /// <param name="category">Category to go up by one.</param>
        /// <returns>true if the Category is moved up by one.</returns>
        public bool MoveUp(CategoryModel category)
        {
            bool success = false;      
            if (category != null)
            {
                int index = CategoryList.IndexOf(category);
                //can not move at position 0
                if (index > 0)
                {
                    // Inserting at index - 1 pushes the original entry from index to index + 1, so
                    // that is the one removed. For example, with [A,B,C], moving C gives [A,C,B,C]
                    // and then [A,C,B].
                    CategoryList.Insert(index - 1, category);
                    CategoryList.RemoveAt(index + 1);
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Moves given Category down .
        /// </summary>
        /// <param name="category">Category to go down by one.</param>
        /// <returns>true if the Category is moved down by one.</returns>
        public bool MoveDown(CategoryModel category)
        {
            bool success = false; 
            if (category != null)
            {
                int index = CategoryList.IndexOf(category);
                //can not move if it is last item of the list
                if (index >= 0 && index < CategoryList.Count - 1)
                {
                    // Inserting after the next item first leaves the original at index, which is
                    // then removed. For example, with [A,B,C], moving A gives [A,B,A,C] and then
                    // [B,A,C].
                    CategoryList.Insert(index + 2, category);
                    CategoryList.RemoveAt(index);
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Find a Category with given name in the Category List in the app.
        /// </summary>
        /// <param name="name">Category name to be found.</param>
        /// <returns>A Category if found; otherwise null.</returns>
        public CategoryModel Find(String name)
        {
            foreach (CategoryModel category in CategoryList)
            {
                if (name.Equals(category.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return category;
                }
            }
            return null;
        }

        /// <summary>
        /// Validate a Category name to be added to the Category List in the app.
        /// </summary>
        /// <param name="category">Category to be validated.</param>
        /// <returns>The existing Category with the same name if found; otherwise null.</returns>
        public CategoryModel Validate(CategoryModel category)
        {
            return Find(category.Name);
        }

        /// <summary>
        /// Delete the Category list file.
        /// </summary>
        public static void DeleteExistingCategoriesFile()
        {
            if (File.Exists(_categoryFileName))
            {
                // Clears read-only and other attributes, because File.Delete fails on a read-only
                // file.
                File.SetAttributes(_categoryFileName, FileAttributes.Normal);
                File.Delete(_categoryFileName);
            }
        }

        /// <summary>
        /// Set the qualified path of the Category list file.
        /// </summary>
        /// <param name="fileName">The desired qualified path of the Category list file.</param>
        public static void SetCategoryFileName(String fileName)
        {
            _categoryFileName = fileName;
        }

        /// <summary>
        /// Check to see if the loaded categories are in the correct order.
        /// </summary>
        /// <param name="categoryNames">DRALAREN Category names.</param>
        public bool CheckCategoryOrder (params String[] categoryNames)
        {
            if (CategoryList.Count < categoryNames.Length)
            {
                return false;
            }

            // Every matched name is collected in list order. This works because each model matches
            // at most one entry unless the given names repeat.
            List<String> consideredList = new List<String>(categoryNames.Length);
            foreach (CategoryModel model in CategoryList)
            {
                for (int index = 0; index < categoryNames.Length; index++)
                {
                    if (model.Name == categoryNames[index])
                    {
                        consideredList.Add(model.Name);
                    }
                }
            }

            if (consideredList.Count != categoryNames.Length)
                return false;

            int nameIndex = 0;
            foreach (String name in consideredList )
            {
                if ( name != categoryNames[nameIndex] )
                {
                    return false;
                }
                nameIndex++;
            }
            return true;
        }
        #endregion
    }
}
