/*
 * Wraps a BarcodeModel for binding. Each setter writes through to the model and raises a notice
 * only when the value changes. DisplayStatus is derived from two fields: it shows SkipItemString
 * when Skip is set, and the model's status otherwise. For that reason, both the Status and Skip
 * setters also raise a DisplayStatus notice. The two status strings are static, so one value is
 * shared by every barcode.
 */
using System;

using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Guide
{
	/// <summary>
	/// Represents a barcode that has been read by the instrument.
	/// </summary>

  	public class BarcodeViewModel : BaseViewModel, ICloneable
	{
		#region Constructors
	
		public BarcodeViewModel(BarcodeModel barcode) : base()
		{
			m_barcode = barcode;
		}
		
		#endregion

		#region ICloneable Members
		
		public Object Clone()
		{
			BarcodeViewModel barcodeViewModel = (BarcodeViewModel)MemberwiseClone();
			// Clones the model too, so edits to the copy leave the original barcode untouched.
			barcodeViewModel.m_barcode = (BarcodeModel)m_barcode.Clone();
			return barcodeViewModel;
		}

		#endregion

		#region BarcodeViewModel Properties
		
		public String Id
		{
			get
			{
				return m_barcode.Id;
			}

			set
			{
				if (value != m_barcode.Id)
				{
					m_barcode.Id = value;
                    OnPropertyChanged( "Id" );
				}
			}
		}

        public String Position
        {
            get
            {
                return m_barcode.Position;
            }

            set
            {
                if (value != m_barcode.Position)
                {
                    m_barcode.Position = value;
                    OnPropertyChanged( "Position" );
                }
            }
        }

        /// <summary>
        /// For example, with Status "OK" and Skip true this returns SkipItemString; once Skip is
        /// cleared it returns "OK".
        /// </summary>
        public String DisplayStatus
        {
            get
            {
                // If SkipItemString was never assigned, a skipped barcode shows null here.
                if(Skip)
                {
                    return SkipItemString;
                }
                return m_barcode.Status;
            }
        }

        public String Status
        {
            get
            {
                return m_barcode.Status;
            }

            set
            {
                if (value != m_barcode.Status)
                {
                    m_barcode.Status = value;
                    OnPropertyChanged( "Status" );
                    // DisplayStatus shows the status unless Skip is set, so bindings to it must be
                    // told to refresh as well.
                    OnPropertyChanged("DisplayStatus");
                }
            }
        }

        public bool Skip
        {
            get
            {
                return m_barcode.Skip;
            }

            set
            {
                if (value != m_barcode.Skip)
                {
                    m_barcode.Skip = value;
                    OnPropertyChanged("Skip");
                    // Skip decides which text DisplayStatus shows, so its bindings need refreshing
                    // too.
                    OnPropertyChanged("DisplayStatus");
                }
            }
        }

        /// <summary>
        /// Static, so assigning it changes the skip text for all barcode view models at once.
        /// </summary>
        public static String SkipItemString { get; set;}
        public static String ReadFailedStatusString { get; set;}
        #endregion

		#region protected Method
		
		protected override Object GetModel()
		{
			return m_barcode;
		}
		#endregion
		#region protected Data Members
		
		/// <summary>
		/// Assigned unchecked by the constructor; a null model makes every property throw.
		/// </summary>
		protected BarcodeModel m_barcode = null;

		#endregion
	}
}
