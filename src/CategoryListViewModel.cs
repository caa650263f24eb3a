namespace DRALAREN.Guide.Common
{
     using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Collections.Specialized;

    using DRALAREN.WPF.Framework;
    using System.Linq;
    using System.Linq.Expressions;
    
    /// <summary>
    /// View Model for Protocol Categories in Guide and LEAP.
    /// </summary>

    public class CategoryListViewModel : BaseViewModel, IDisposable
    {
        #region Member Variables
        /// <summary>
        /// The currently selected protocol category.
        /// </summary>

        private CategoryViewModel m_selectedItem;        
        #endregion

        #region Constructors

        /// <summary>
        /// Instantiates the view model for protocol Categories.
        /// </summary>

        public CategoryListViewModel()
        {
            // The model is created here and its collection is observed, so every add, remove or
            // move rebuilds the view model lists.
            CategoryViewModelList = new ObservableCollection<CategoryViewModel>();
            ProtocolViewModelList = new ObservableCollection<ProtocolViewModel>();
            CategoryList = new CategoryListModel();
            CategoryList.CategoryList.CollectionChanged += OnCategoryListCollectionChanged;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Load this <c>CategoryListViewModel</c> from a stored representation.
        /// </summary>
        /// <param name="dataModel">Data model that contains the protocol Category list to be loaded.</param>
        public void Load(IDataModel dataModel)
        {
            CategoryList.Load(dataModel);
        }

        #endregion
        #region CategoryListViewModel Properties

        /// <summary>
        /// Gets or sets the currently selected protocol category.
        /// </summary>

        public CategoryViewModel SelectedItem
        {
            get
            {
                return m_selectedItem;
            }
            set
            {
                SetField<CategoryViewModel>(ref m_selectedItem, value, "SelectedItem");                
            }
        }

        /// <summary>
        /// Gets the list of protocol Categories.
        /// </summary>

        public ObservableCollection<CategoryViewModel> CategoryViewModelList { get; protected set; }

        /// <summary>
        /// Gets the list of possible protocol.
        /// </summary>

        public ObservableCollection<ProtocolViewModel> ProtocolViewModelList { get; protected set; }

        /// <summary>
        /// Gets the Filtered list of possible protocol.
        /// </summary>

        public List<ProtocolViewModel> FilteredProtocolViewModelList
        {
            get
            {
                return ProtocolViewModelList.Where(x => x.Hidden == false).ToList<ProtocolViewModel>();   
            }
        }

        /// <summary>
        /// Gets the db model of category list.
        /// </summary>

        public CategoryListModel CategoryList { get; protected set; }

        #endregion

        #region CategoryListViewModel Methods

        /// <summary>
        /// Add a Category to the Category List in the app.
        /// </summary>
        /// <param name="categoryViewModel">Category to be added.</param>
        /// <returns>True if Category is added to the CategoryList; otherwise false.</returns>
        public bool Add(CategoryViewModel categoryViewModel)
        {
            if (categoryViewModel == null)
            {
                return false;
            }

            bool success = CategoryList.Add(categoryViewModel.Category);

            if (success)
            {
                // Find matches by name, and the view model list has already been rebuilt by the
                // CollectionChanged handler, so the new entry can be selected.
                SelectedItem = Find(categoryViewModel.Category);
            }

            return success;
        }

        /// <summary>
        /// Delete a Category from the Category List in the app.
        /// </summary>
        /// <param name="categoryViewModel">Category to be deleted.</param>
        /// <returns>True the Category is deleted from CategoryList; otherwise false.</returns>
        public bool Delete(CategoryViewModel categoryViewModel)
        {
            if (categoryViewModel == null)
            {
                return false;
            }

            return CategoryList.Delete(categoryViewModel.Category);
        }

        /// <summary>
        /// Rename a Category from the Category List in the app.
        /// </summary>
        /// <param name="oldCategoryViewModel">Old Category name.</param>
        /// <param name="newCategoryViewModel">New Category name.</param>
        /// <returns>True if the Category is renamed from CategoryList; otherwise false.</returns>
        public bool Rename(CategoryViewModel oldCategoryViewModel, CategoryViewModel newCategoryViewModel)
        {
            if (oldCategoryViewModel == null || newCategoryViewModel == null)
            {
                return false;
            }

            if (((IDataErrorInfo)newCategoryViewModel)["Name"] == null) // No data validation errors.
            {
                oldCategoryViewModel.Name = newCategoryViewModel.Name;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Can move given Category up .
        /// </summary>
        /// <param name="categoryViewModel">Category to go up by one.</param>
        /// <returns>true if the Category can be moved up by one.</returns>
        public bool CanMoveUp(CategoryViewModel categoryViewModel)
        {
            // Reference comparison against the view model list; an item not in the list still
            // returns true unless it is first.
            if (categoryViewModel == null || CategoryViewModelList.Count < 2)
            {
                return false;
            }

            if (CategoryViewModelList[0] == categoryViewModel)
            {
                // Can not move the first item up.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves given Category up .
        /// </summary>
        /// <param name="categoryViewModel">Category to go up by one.</param>
        /// <returns>true if the Category is moved up by one.</returns>
        public bool MoveUp(CategoryViewModel categoryViewModel)
        {
            if (categoryViewModel == null)
            {
                return false;
            }

            CategoryModel category = categoryViewModel.Category;
            // The move raises two collection changes, which rebuild every view model, so the old
            // selection reference is stale and is looked up again by name.
            bool success = CategoryList.MoveUp(categoryViewModel.Category);

            if (success)
            {
                SelectedItem = Find(category);
            }

            return success;
        }

        /// <summary>
        /// Can move given Category down .
        /// </summary>
        /// <param name="categoryViewModel">Category to go down by one.</param>
        /// <returns>true if the Category can be moved down by one.</returns>
        public bool CanMoveDown(CategoryViewModel categoryViewModel)
        {
            if (categoryViewModel == null || CategoryViewModelList.Count < 2)
            {
                return false;
            }

            if (CategoryViewModelList[CategoryViewModelList.Count - 1] == categoryViewModel)
            {
                // Can not move the last item down.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves given Category down .
        /// </summary>
        /// <param name="categoryViewModel">Category to go down by one.</param>
        /// <returns>true if the Category is moved down by one.</returns>
        public bool MoveDown(CategoryViewModel categoryViewModel)
        {
            if (categoryViewModel == null)
            {
                return false;
            }

            CategoryModel category = categoryViewModel.Category;
            bool success = CategoryList.MoveDown(categoryViewModel.Category);

            if (success)
            {
                SelectedItem = Find(category);
            }

            return success;
        }

        public bool IsEditingSelectedItem { get; set; }

        /// <summary>
        /// Validate a Category name to be added to the Category List in the app.
        /// </summary>
        /// <param name="category">Category to be validated.</param>
        /// <returns>An error string if the Category name is invalid; otherwise null.</returns>
        public string Validate(CategoryModel category)
        {
            // Find item.
            CategoryModel validateResult = CategoryList.Find( category.Name );
            if( validateResult != null )
            {
                // Check if editing and its the same entry to be modified.
                if( !(IsEditingSelectedItem) || ( SelectedItem == null ) || !( SelectedItem.Category ).Equals( validateResult ) )
                {
                    return Resources.GetString( "Msg2 Duplicate Category Name" );
                }
            }
            return null;
        }

        /// <summary>
        /// Find a Category view model for the given Category.
        /// </summary>
        /// <param name="category">Category model.</param>
        /// <returns>A Category view model if found; otherwise null.</returns>
        public CategoryViewModel Find(CategoryModel category)
        {
            foreach (CategoryViewModel categoryViewModel in CategoryViewModelList)
            {
                if (categoryViewModel.Name == category.Name)
                {
                    return categoryViewModel;
                }
            }
            return null;
        }

        /// <summary>
        /// Save the contents of this <c>CategoryListViewModel</c> into a data model for later retrieval.
        /// </summary>
        /// <param name="dataModel">Data model to which the Category list will be saved.</param>
        /// <returns>Returns true if the Category list was successfully saved; otherwise false.</returns>
        public bool Save(IDataModel dataModel)
        {
            return CategoryList.Save(dataModel);
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Unsubscribes from the model collection, so the model no longer keeps this view model
        /// alive through the event.
        /// </summary>
        public void Dispose()
        {
            CategoryList.CategoryList.CollectionChanged -= OnCategoryListCollectionChanged;
        }

        #endregion
        #region BaseViewModel Methods

        /// <summary>
        /// Gets the model for this <c>CategoryListViewModel</c>.
        /// </summary>
        /// <returns>A <c>CategoryListModel</c> representing the model for this <c>CategoryListViewModel</c>.</returns>
        protected override object GetModel()
        {
            return CategoryList;
        }

        #endregion
        #region Event Handlers

        /// <summary>
        /// Occurs when the collection of Category models changes.
        /// </summary>
        /// <param name="sender">Object that raised this <c>OnCategoryListCollectionChanged</c> event.  Typically this is the CategoryList.</param>
        /// <param name="e">Contains info about this <c>OnCategoryListCollectionChanged</c> event.</param>
        protected void OnCategoryListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every change rebuilds all view models from scratch, so any reference held to an
            // earlier CategoryViewModel, such as SelectedItem, no longer belongs to the list.
            CategoryViewModelList.Clear();
            foreach (CategoryModel categoryModel in CategoryList.CategoryList)
            {
                CategoryViewModelList.Add( new CategoryViewModel( categoryModel, this ) );
            }

            // The flat protocol list mirrors the categories in order, so it must be rebuilt after
            // the category view models.
            ProtocolViewModelList.Clear();
            foreach( CategoryViewModel categoryViewModel in CategoryViewModelList )
            {
                foreach( ProtocolViewModel protocolViewModel in categoryViewModel.ProtocolViewModelList )
                {
                    ProtocolViewModelList.Add( protocolViewModel );
                }
            }

            // The filtered list is recomputed on each read, so bindings need this notice to pick
            // up the rebuilt protocol list.
            OnPropertyChanged("FilteredProtocolViewModelList");
        }

        #endregion
        #region Event methods
        
        public void NotifyProtocolList()
        {
            foreach (CategoryViewModel catViewModel in CategoryViewModelList )
            {
                catViewModel.NotifyProtocolList();
            }

            // The filtered list is recomputed on each read, so bindings need this notice to pick
            // up changes to the Hidden values.
            OnPropertyChanged("FilteredProtocolViewModelList");
        }

        public bool CheckCategoryOrder(params String[] categoryNames)
        {
            return CategoryList.CheckCategoryOrder(categoryNames);
        }

        #endregion
    }
}
