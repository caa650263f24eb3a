using System.Collections.Generic;
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
	/// <summary>
	/// View model for sample list information
	/// </summary>
	public class SampleListViewModel : BaseViewModel
	{
		/// <summary>
		/// Constructor for the SampleListViewModel that takes the SampleListModel as a parameter
		/// </summary>
		/// <param name="sampleList">Sample List Model</param>
		public SampleListViewModel(SampleListModel sampleList)
		{
			// The model is shared, not copied, so edits made here are visible to anyone else
			// holding the same model.
			m_sampleList = sampleList;
		}

		#region Sample Properties
		/// <summary>
		/// Gets and sets the file name of this sample list
		/// </summary>
		public string FileName
		{
			get
			{
				return m_sampleList.FileName;
			}
			set
			{
				// Notifies only on a real change, which avoids redundant UI refreshes.
				if (value != m_sampleList.FileName)
				{
					m_sampleList.FileName = value;
					OnPropertyChanged("FileName");
				}
			}
		}
		/// <summary>
		/// Gets and sets the number of missing samples in the sample list
		/// </summary>
		public int NumMissingSamples
		{
			get
			{
				return m_sampleList.NumMissingSamples;
			}
			set
			{
				if (value != m_sampleList.NumMissingSamples)
				{
					m_sampleList.NumMissingSamples = value;
					OnPropertyChanged("NumMissingSamples");
				}
			}
		}

		#endregion

		#region BaseViewModel Members

		protected override object GetModel()
		{
			return m_sampleList;
		}

		#endregion

		/// <summary>
		/// Stores the sample list data
		/// </summary>
		protected SampleListModel m_sampleList;

	}
}
