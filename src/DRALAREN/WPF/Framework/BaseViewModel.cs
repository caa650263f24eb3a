using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DRALAREN.WPF.Framework
{
	/// <summary>
	/// Base class for view models: tells the view of changed properties, and answers the view's
	/// validation through its model when that is a BaseModel; a view model whose GetModel gives null
	/// has no errors.
	/// </summary>
	public abstract class BaseViewModel : INotifyPropertyChanged, IDataErrorInfo
	{
		protected BaseViewModel()
		{
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The model behind this view model, or null when it has none to validate.
		/// </summary>
		protected abstract object GetModel();

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Sets the field and tells of the change; false when the value was already there.
		/// </summary>
		protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}
			field = value;
			OnPropertyChanged(propertyName);
			return true;
		}

		string IDataErrorInfo.Error
		{
			get
			{
				IDataErrorInfo model = GetModel() as BaseModel;
				return model == null ? null : model.Error;
			}
		}

		string IDataErrorInfo.this[string propertyName]
		{
			get
			{
				BaseModel model = GetModel() as BaseModel;
				return model == null ? null : model[propertyName];
			}
		}
	}
}
