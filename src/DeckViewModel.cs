/*
 * Exposes a DeckModel to data binding. Most properties pass straight through to the model. Each
 * setter writes only when the value differs and then raises PropertyChanged with the property's
 * name, so assigning the same value again stays silent. IsPresent, IsInstrumentDeck and
 * ImageFileName are read-only here. The model is held by reference, so writes through this view
 * model are seen by anyone else holding the same DeckModel, while writes made directly on the
 * model raise no notification here.
 */
using System.IO;
using System.Windows;
using DRALAREN.WinPREP.ManagedCode;
using Path = System.IO.Path;
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
    public class DeckViewModel : BaseViewModel
    {
        /// <summary>
        /// Every property dereferences this field without a check, so the constructor needs a
        /// non-null deck.
        /// </summary>
        protected DeckModel m_deck;

        #region Constructors

        public DeckViewModel(DeckModel deck) : base ()
        {
            m_deck = deck;
        }

        #endregion

        #region Properties

        public string Name
        {
            get
            {
                return m_deck.Name;
            }

            set
            {
                if (value != m_deck.Name)
                {
                    m_deck.Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// No setter and no change notification; the value reflects whatever
        /// LoadInstrumentInformation last wrote to the model.
        /// </summary>
        public bool IsPresent
        {
            get { return m_deck.IsPresent; }
        }

        public bool IsInstrumentDeck
        {
            get { return m_deck.IsInstrumentDeck; }
        }

        public double X
        {
            get
            {
                return m_deck.X;
            }
            set
            {
                // Doubles are compared exactly with !=. Because NaN != NaN is true, assigning NaN
                // always writes and notifies, even when the model already holds NaN.
                if (value != m_deck.X)
                {
                    m_deck.X = value;
                    OnPropertyChanged("X");
                }
            }
        }

        public double Y
        {
            get
            {
                return m_deck.Y;
            }
            set
            {
                if (value != m_deck.Y)
                {
                    m_deck.Y = value;
                    OnPropertyChanged("Y");
                }
            }
        }

        public double Width
        {
            get
            {
                return m_deck.Width;
            }
            set
            {
                if (value != m_deck.Width)
                {
                    m_deck.Width = value;
                    OnPropertyChanged("Width");
                }
            }
        }

        public double Depth
        {
            get
            {
                return m_deck.Depth;
            }
            set
            {
                if (value != m_deck.Depth)
                {
                    m_deck.Depth = value;
                    OnPropertyChanged("Depth");
                }
            }
        }

        public double Height
        {
            get
            {
                return m_deck.Height;
            }
            set
            {
                if (value != m_deck.Height)
                {
                    m_deck.Height = value;
                    OnPropertyChanged("Height");
                }
            }
        }

        /// <summary>
        /// The delta properties are the XML-attribute settings read from the layout file, separate
        /// from the instrument geometry above.
        /// </summary>
        public double XDelta
        {
            get
            {
                return m_deck.XDelta;
            }

            set
            {
                if (value != m_deck.XDelta)
                {
                    m_deck.XDelta = value;
                    OnPropertyChanged("XDelta");
                }
            }
        }

        public double YDelta
        {
            get
            {
                return m_deck.YDelta;
            }

            set
            {
                if (value != m_deck.YDelta)
                {
                    m_deck.YDelta = value;
                    OnPropertyChanged("YDelta");
                }
            }
        }

        public double WidthDelta
        {
            get
            {
                return m_deck.WidthDelta;
            }

            set
            {
                if (value != m_deck.WidthDelta)
                {
                    m_deck.WidthDelta = value;
                    OnPropertyChanged("WidthDelta");
                }
            }
        }

        public double LengthDelta
        {
            get
            {
                return m_deck.LengthDelta;
            }

            set
            {
                if (value != m_deck.LengthDelta)
                {
                    m_deck.LengthDelta = value;
                    OnPropertyChanged("LengthDelta");
                }
            }
        }

        public double LabwareHeightDelta
        {
            get
            {
                return m_deck.LabwareHeightDelta;
            }

            set
            {
                if (value != m_deck.LabwareHeightDelta)
                {
                    m_deck.LabwareHeightDelta = value;
                    OnPropertyChanged("LabwareHeightDelta");
                }
            }
        }

        public string ImageFileName
        {
            get
            {
                // Null and empty both come out as null, so a binding sees a single "no image"
                // value; for example an empty ImageFileName returns null.
                if (string.IsNullOrEmpty(m_deck.ImageFileName))
                {
                    return null;
                }

                return m_deck.ImageFileName;
            }

        }
        #endregion

        /// <summary>
        /// Supplies the wrapped deck as the model object to BaseViewModel.
        /// </summary>
        protected override object GetModel()
        {
            return m_deck;
        }
    }
}
