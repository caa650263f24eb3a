/*
 * Holds the ordered list of deck definitions read through a static IDataModel and overlays it with
 * live instrument geometry. Load replaces the list with the layout from the working directory.
 * LoadInstrumentInformation then matches each instrument deck item by case-insensitive name,
 * copies its position and size onto the deck and marks it present. GetDeck and Compare look decks
 * up by name, and Compare orders two names by where they first appear in the list. DataModel must
 * be assigned before Load or LoadInstrumentInformation runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Diagnostics;
using DRALAREN.WPF.Framework;
using DRALAREN.WinPREP.ManagedCode;

namespace DRALAREN.Guide.Common
{
    public class DeckListModel
    {
        #region constructors
        public DeckListModel() : base()
        {
            m_deckList = new List<DeckModel>();
        }
        #endregion

        #region properties
        public List<DeckModel> DeckList
        {
            get
            {
                return m_deckList;
            }
        }

        /// <summary>
        /// Static and shared by every instance. Load and LoadInstrumentInformation dereference it
        /// without a check, so it must be set first.
        /// </summary>
        public static IDataModel DataModel { get; set; }
        #endregion

        #region methods
        /// <summary>
        /// Load the deck list from the standard location.
        /// </summary>
        public bool Load()
        {
            // Replaces the empty list made by the constructor. If GetDeckLayout returns null, the
            // overlay step is skipped, GetDeck returns null afterwards, and Load still returns
            // true.
            m_deckList = DataModel.GetDeckLayout(DataModel.GetWorkingDirectory());

            if (m_deckList != null)
            {
                LoadInstrumentInformation();
            }

            return true;
        }

        public DeckModel GetDeck(string deckName)
        {
            if (m_deckList != null)
            {
                return m_deckList.Find(
                    delegate(DeckModel d)
                    {
                        // Case-insensitive comparison in the current culture; Find returns the
                        // first match, so duplicate names resolve to the earliest deck.
                        return string.Compare(d.Name, deckName, true, CultureInfo.CurrentCulture) == 0;
                    }
                );
            }

            return null;
        }

        /// <summary>
        /// A null name sorts before any non-null name. Otherwise the name met first in DeckList is
        /// the smaller one. Example: for the list [A, B, C], Compare("C", "A") reaches A first,
        /// which matches deckName2, so the result is 1. Names that match neither each other nor any
        /// deck give 0.
        /// </summary>
        public int Compare(string deckName1, string deckName2)
        {
            if ((deckName1 == null) && (deckName2 == null)) { return 0; }
            else if (deckName1 == null) { return -1; }
            else if (deckName2 == null) { return 1; }
            else if (string.Compare(deckName1, deckName2, StringComparison.InvariantCultureIgnoreCase) == 0) { return 0; }
            else
            {
                // Return the 'first' of the two deck names in the array of decks.
                if (DeckList != null)
                {
                    foreach (DeckModel deck in DeckList)
                    {
                        // The two names are already known to differ here, so checking deckName1
                        // before deckName2 for the same deck cannot change the result.
                        if (string.Compare(deck.Name, deckName1, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            return -1;
                        }

                        if (string.Compare(deck.Name, deckName2, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            return 1;
                        }
                    }
                }

                return 0;
            }
        }

        public void LoadInstrumentInformation()
        {
            IInstrumentState instrumentState = DataModel.GetInstrumentState();
            if (instrumentState != null)
            {
                // Override the properties of the deck layout - this defines the instrument.
                foreach (WinPREPDeckItem winPrepDeckItem in instrumentState.WinPREPDeckList)
                {
                    // An instrument deck with no entry in the layout is only traced and skipped.
                    DeckModel deck = GetDeck(winPrepDeckItem.Name);

                    if (deck != null)
                    {
                        // Only decks that the instrument reports get these values; layout decks
                        // that the instrument does not report keep whatever they held before.
                        deck.IsPresent = true;
                        deck.X = winPrepDeckItem.X;
                        deck.Y = winPrepDeckItem.Y;
                        deck.Width = winPrepDeckItem.XWidth;
                        deck.Depth = winPrepDeckItem.YDepth;
                        deck.Height = winPrepDeckItem.Height;

                        // The Var DPC Shaker Deck ships with a bogus height, so it is zeroed out here.
                        if (string.Compare(deck.Name, "Var-DPC-Shaker", StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            deck.Height = 0.0;
                        }
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("Deck not found - " + winPrepDeckItem.Name);
                    }
                }
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("WinPREP State not found");
            }
        }
        #endregion

        #region fields
        protected List<DeckModel> m_deckList;
        #endregion
    }
}
