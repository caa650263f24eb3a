/*
 * Wraps a CassetteModel so WPF bindings can edit it. Each property reads and writes the wrapped
 * model and raises a change notice only when the new value differs from the stored one. Clone
 * copies both the view model and its model, so a copy can be edited apart from the original.
 * CopyFrom goes through the setters, so this instance's bindings are notified. DeleteFrom removes
 * the wrapped model from a caller's list.
 */
namespace DRALAREN.Guide.Common
{
	using System;
	using System.Collections.ObjectModel;

	using DRALAREN.WPF.Framework;
	
	/// <summary>
	/// Represents a cassette on the instrument.
	/// </summary>
	
	public class CassetteViewModel : BaseViewModel, ICloneable
	{
		#region Constructors
		
		public CassetteViewModel(CassetteModel cassette)
		{
			m_cassette = cassette;
		}
		
		#endregion
		
		#region ICloneable Members
		
		public Object Clone()
		{
			var cassetteViewModel = (CassetteViewModel)MemberwiseClone();
			// Without this the clone would share m_cassette, and edits made through the copy would
			// change the original cassette. The model's fields are strings, an int and a bool, so
			// its shallow clone is an independent copy.
			cassetteViewModel.m_cassette = (CassetteModel)m_cassette.Clone();
			return cassetteViewModel;
		}
		
		#endregion
		
		#region Static Properties
		
		public static EndOfProtocolActions EndOfProtocolActions { get; protected set; }

		#endregion

		#region Static Constructor
		
		/// <summary>
		/// Runs once before the type is first used, so every cassette view model sees the same
		/// EndOfProtocolActions instance.
		/// </summary>
		static CassetteViewModel()
		{
			EndOfProtocolActions = new EndOfProtocolActions();
		}
		
		#endregion

		#region CassetteViewModel Methods
		
		/// <summary>
		/// A null argument throws, because its members are read without a check.
		/// </summary>
		public void CopyFrom(CassetteViewModel fromCassetteViewModel)
		{
			Name = fromCassetteViewModel.Name;
			Capacity = fromCassetteViewModel.Capacity;
			OnDeckAtStartOfProtocol = fromCassetteViewModel.OnDeckAtStartOfProtocol;
			// The model's own value, not the "not applicable" text shown for an empty one.
			EndOfProtocolAction = fromCassetteViewModel.m_cassette.EndOfProtocolAction;
			Note = fromCassetteViewModel.Note;
		}
		
		public bool DeleteFrom(ObservableCollection<CassetteModel> cassetteList)
		{
			// Reports false when the wrapped model is not in the list; the list is otherwise
			// unchanged.
			return cassetteList.Remove(m_cassette);
		}
		
		#endregion
		
		#region CassetteViewModel Properties
		
		public String Name
		{
			get
			{
				return m_cassette.Name;
			}

			set
			{
				if (value != m_cassette.Name)
				{
					m_cassette.Name = value;
					OnPropertyChanged("Name");
				}
			}
		}
		
		public int Capacity
		{
			get
			{
				return m_cassette.Capacity;
			}

			set
			{
				if (value != m_cassette.Capacity)
				{
					m_cassette.Capacity = value;
					OnPropertyChanged("Capacity");
				}
			}
		}
		
		public bool OnDeckAtStartOfProtocol
		{
			get
			{
				return m_cassette.OnDeckAtStartOfProtocol;
			}

			set
			{
				if (value != m_cassette.OnDeckAtStartOfProtocol)
				{
					m_cassette.OnDeckAtStartOfProtocol = value;
					OnPropertyChanged("OnDeckAtStartOfProtocol");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating the end of protocol action to be performed with the cassette
		/// </summary>
		public String EndOfProtocolAction
		{
			get
			{
                // An empty or null model value reads as the localized not-applicable text. The
                // setter compares against the raw model value, so assigning that text stores it in
                // the model.
                if (String.IsNullOrEmpty(m_cassette.EndOfProtocolAction))
                    return Resources.GetString("Msg18 End Of Protocol Action NA");
				return m_cassette.EndOfProtocolAction;
			}

			set
			{
				if (value != m_cassette.EndOfProtocolAction)
				{
					m_cassette.EndOfProtocolAction = value;
					OnPropertyChanged("EndOfProtocolAction");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating additional note
		/// </summary>
		public String Note
		{
			get
			{
				return m_cassette.Note;
			}

			set
			{
				if (value != m_cassette.Note)
				{
					m_cassette.Note = value;
					OnPropertyChanged("Note");
				}
			}
		}
		
		#endregion

		#region protected methods
		
		/// <summary>
		/// Gives the base class the wrapped model rather than this wrapper.
		/// </summary>
		protected override Object GetModel()
		{
			return m_cassette;
		}
		#endregion
		#region protected Data Members
		
		/// <summary>
		/// The constructor assigns whatever it is given without a check, so a null cassette makes
		/// every property throw.
		/// </summary>
		protected CassetteModel m_cassette = null;

		#endregion
	}
}
