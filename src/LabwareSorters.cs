using System.Collections.Generic;

namespace DRALAREN.Guide.Common
{
	/// <summary>
	/// Class defines a set of LabwareViewModel Sorters.
	/// </summary>
	/// <remarks>
	/// Supporters need to come before the supportees on the DECK.
	/// Supporters need to come before the supportees in the TREE_VIEW.
	/// Supportee Labware instance names are sorted.
	/// </remarks>
	public class LabwareSorters
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public LabwareSorters()
		{
		}

		/// <summary>
		/// Sorts labware so that they appear in order.
		/// </summary>
		public class LabwareViewModelDeckSorter<T> : IComparer<T> where T : LabwareViewModel
		{
			/// <summary>
			/// Compare ordering is based on deck positions ONLY.
			/// </summary>
			/// <remarks>
			/// Deck Positions must use format ## or B## for sorting to work.
			/// Supports must be listed before labware that are supported.
			/// </remarks>
			/// <param name="vm1">operand 1</param>
			/// <param name="vm2">operand 2</param>
			/// <returns>compare order sign -1, 0, 1 determining sort order.</returns>
            public int Compare(T vm1, T vm2)
            {
                // Order is deck, then column, then row. At the same spot the labware with the
                // longer SupportFileName comes first.
                if(null != LabwareViewModel.DeckListModel)
                {
                    int deckCompare = LabwareViewModel.DeckListModel.Compare(
                        vm1.InstrumentDeckName, vm2.InstrumentDeckName);
                    if (deckCompare == 0)
                    {
                        if (vm1.DeckLocationColumn == vm2.DeckLocationColumn)
                        {
                            if (vm1.DeckLocationRow == vm2.DeckLocationRow)
                            {
                                // specail check for support first
                                // we do this because there is some support for supports at this location
                                return vm2.SupportFileName.Length - vm1.SupportFileName.Length;
                            }
                            else
                            {
                                return vm1.DeckLocationRow - vm2.DeckLocationRow;
                            }
                        }
                        else
                        {
                            return vm1.DeckLocationColumn - vm2.DeckLocationColumn;
                        }
                    }
                    else
                    {
                        return deckCompare;
                    }

                }
                // With no deck list model there is nothing to order by, so every pair is equal.
                return 0;
            }
		}


		/// <summary>
		/// Sorts supports to the top of the list so that they appear in order in the guiding process.
		/// </summary>
		public class LabwareViewModelDeckSupportsFirstSorter : IComparer<LabwareViewModel>
		{
			/// <summary>
			/// Compare ordering in terms of support labware and supportee labware.
			/// Supporters are performed before the supportees.
			/// Supportee Labware instance names are sorted.
			/// </summary>
			/// <remarks>
			/// Deck Positions must use format ## or B## for sorting to work.
			/// Support and Labware names must be inmemory constructed for sorting to work.
			/// Supportee Label names and instance names must use formats used by LabwareListModel.LabwareName  and  LabwareListModel.LabwareInstanceName.
			/// </remarks>
			/// <param name="vm1">operand 1</param>
			/// <param name="vm2">operand 2</param>
			/// <returns>compare order sign -1, 0, 1 determining sort order.</returns>
			public int Compare(LabwareViewModel vm1, LabwareViewModel vm2)
			{
				// The default of 0 applies when there is no deck list model: every pair is equal,
				// as in the sorter above.
				int ret = 0;

                if (null != LabwareViewModel.DeckListModel)
			    {
			        int deckCompare =
			            LabwareViewModel.DeckListModel.Compare(vm1.InstrumentDeckName, vm2.InstrumentDeckName);
			        if (deckCompare == 0)
			        {
			            if (vm1.DeckLocationColumn == vm2.DeckLocationColumn)
			            {
			                if (vm1.DeckLocationRow == vm2.DeckLocationRow)
			                {
			                    // specail check for support first
                                // don't know why but we need this for simulator sort order seems to be backwards for this
                                ret = vm1.SupportFileName.Length - vm2.SupportFileName.Length;
			                }
			                else
			                {
			                    ret = vm1.DeckLocationRow - vm2.DeckLocationRow;
			                }
			            }
			            else
			            {
			                ret = vm1.DeckLocationColumn - vm2.DeckLocationColumn;
			            }
			        }
			        else
			        {
			            ret = deckCompare;
			        }
			    }
			    return ret;
			}
		}

		/// <summary>
		/// Sort supports and supportees with respect to dependencies between supports and supportees and their Z heights.
        /// the heighest supports are on the bottom.
		/// </summary>
        /// <remarks>
        /// Use when first letter position are sorted and second letter positions are sorted
        /// Not a lowest->heighest sort, but a sort that does that for each deck location row*column.
        /// </remarks>
        public class LabwareViewModelDeckDrawingSorter : IComparer<LabwareViewModel>
		{
			/// <summary>
			/// Compare ordering is based on supports and their supportees with their supporttee labware instance names sorted heigh wise.
			/// </summary>
			/// <remarks>
			/// Deck Positions must use format ## or B## for sorting to work.
			/// Supportee Labware Instance names must use format of LabwareListModel.LabwareInstanceName.
			/// </remarks>
			/// <param name="vm1">operand 1</param>
			/// <param name="vm2">operand 2</param>
			/// <returns>compare order sign -1, 0, 1 determining sort order.</returns>
            public int Compare(LabwareViewModel vm1, LabwareViewModel vm2)
			{
                // Row is compared first here, before the deck. In the other sorters the deck comes
                // first.
                if (vm1.DeckLocationRow == vm2.DeckLocationRow && null != LabwareViewModel.DeckListModel)
                {
                    int deckCompare = 
                        LabwareViewModel.DeckListModel.Compare(vm1.InstrumentDeckName, vm2.InstrumentDeckName);
                    if (deckCompare == 0)
                    {
                        if (vm1.DeckLocationColumn == vm2.DeckLocationColumn)
                        {
                            if (vm1.SupportFileName.Length > 0 && vm2.SupportFileName.Length > 0)
                            {
                                // When both have a non-empty SupportFileName, lower Z comes first.
                                // Equal Z falls back to the instance name, compared without case.
                                int sign = System.Math.Sign(vm1.Z - vm2.Z);
                                if( 0 == sign)
                                {
                                    return string.Compare(vm1.LabwareInstanceName, vm2.LabwareInstanceName, System.StringComparison.CurrentCultureIgnoreCase);
                                }
                                else
                                {
                                    return sign;
                                }
                            }
                            else if(vm1.SupportFileName.Length == 0 && vm2.SupportFileName.Length == 0)
                            {
                                return string.Compare(vm1.LabwareInstanceName, vm2.LabwareInstanceName, System.StringComparison.CurrentCultureIgnoreCase);
                            }
                            else
                            {
                                // When only one has a SupportFileName, the one with the empty name
                                // is drawn first.
                                return vm1.SupportFileName.Length - vm2.SupportFileName.Length;
                            }
                        }
                        else
                        {
                            return vm1.DeckLocationColumn - vm2.DeckLocationColumn;
                        }
                    }
                    else
                    {
                        return deckCompare;
                    }
                }
                else
                {
                    return vm1.DeckLocationRow - vm2.DeckLocationRow;
                }
			}

		}

	}
}
