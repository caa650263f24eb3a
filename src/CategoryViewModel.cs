/*
 * Wraps one category model for data binding and keeps an observable list of protocol view models
 * that mirrors the model's protocol collection. Init subscribes to that collection's
 * CollectionChanged event and does a first rebuild, so both the constructor and Clone call it once
 * the model field is set. Name edits, adds, deletes and CopyFrom all write to the model, and the
 * view model list follows through the change handler. Validation asks the owning category list
 * first and falls back to the model's own IDataErrorInfo.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using DRALAREN.WPF.Framework;
using System.Collections.Specialized;

namespace DRALAREN.Guide.Common
{
    public class CategoryViewModel : BaseViewModel, ICloneable, IDataErrorInfo
    {
        /// <summary>
        /// Owning list, used only for list-level validation; when it is null that check is skipped
        /// and only the model's own rules apply.
        /// </summary>
        protected CategoryListViewModel CategoryListViewModel { get; set; }

        private CategoryModel m_category;

        public CategoryViewModel(CategoryModel category, CategoryListViewModel categoryListViewModel) : base()
        {
            m_category = category;
            CategoryListViewModel = categoryListViewModel;

            Init();
        }

        public object Clone()
        {
            // MemberwiseClone copies field references, so until the next two lines the clone
            // shares both the model and the ProtocolViewModelList of the original.
            var cat = (CategoryViewModel)this.MemberwiseClone();
            cat.m_category = (CategoryModel)m_category.Clone();
            // Re-running Init gives the clone its own view model list and subscribes it to the
            // cloned model's collection; without it the clone would keep showing the original's
            // protocols.
            cat.Init();
            return cat;
        }

        protected void Init()
        {
            ProtocolViewModelList = new ObservableCollection<ProtocolViewModel>();
            m_category.ProtocolList.CollectionChanged += OnProtocolCollectionChanged;

            // Null event args are fine here because the handler never reads them and always
            // rebuilds the whole list.
            OnProtocolCollectionChanged(this, null);
        }

        public void CopyFrom(CategoryViewModel fromCategoryViewModel)
        {
            this.Name = fromCategoryViewModel.Name;

            // Remove and replace the category's list of protocols.
            m_category.ProtocolList.Clear();

            // Each Add raises CollectionChanged, so the view model list is rebuilt once after the
            // Clear and again for every protocol; the same ProtocolModel instances are then shared
            // with the source category rather than copied.
            foreach (ProtocolModel protocolModel in fromCategoryViewModel.m_category.ProtocolList)
            {
                m_category.ProtocolList.Add(protocolModel);
            }
        }

        #region properties
        public CategoryModel Category
        {
            get
            {
                return m_category;
            }
        }

        public string Name
        {
            get
            {
                return m_category.Name;
            }
            set
            {
                if (value != m_category.Name)
                {
                    m_category.Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public ObservableCollection<ProtocolViewModel> ProtocolViewModelList { get; protected set; }

        public List<ProtocolViewModel> FilteredProtocolViewModelList
        {
            get
            {
                // Builds a new list on every read, so a binding only picks up changes to Hidden
                // flags when NotifyProtocolList raises a change for this property.
                return this.ProtocolViewModelList.Where(x => x.Hidden == false).ToList();
            }
        }

        #endregion

        #region operations
        public void AddProtocol(ProtocolModel protocolModel)
        {
            m_category.ProtocolList.Add(protocolModel);
        }

        public void DeleteProtocol(ProtocolViewModel protocolViewModel)
        {
            // The protocol view model removes its own model from the collection, and the resulting
            // change event rebuilds ProtocolViewModelList.
            protocolViewModel.DeleteFrom(m_category.ProtocolList);
        }

        #endregion

        #region IDataErrorInfo
        string IDataErrorInfo.Error
        {
            get
            {
                return ((IDataErrorInfo)Category).Error;
            }
        }

        string IDataErrorInfo.this[string propertyName]
        {
            get
            {
                if (this.CategoryListViewModel != null)
                {
                    // A list-level error takes precedence and is returned for any propertyName;
                    // only when it is null does the model's per-property check run.
                    string error = this.CategoryListViewModel.Validate(this.Category);
                    if (error != null)
                    {
                        return error;
                    }
                }

                return ((IDataErrorInfo)Category)[propertyName];
            }
        }
        #endregion

        protected override object GetModel()
        {
            return m_category;
        }

        protected void OnProtocolCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every change, whatever its action, discards all view models and creates new ones, so
            // references held to earlier ProtocolViewModel instances stop matching the list.
            ProtocolViewModelList.Clear();

            foreach (ProtocolModel protocolModel in m_category.ProtocolList)
            {
                ProtocolViewModelList.Add(new ProtocolViewModel(protocolModel));
            }
        }

        public void NotifyProtocolList()
        {
            // Call this after protocol visibility changes so that bound views re-read the filtered
            // list.
            OnPropertyChanged("FilteredProtocolViewModelList");
        }
    }
}
