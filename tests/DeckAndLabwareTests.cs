/*
 * Checks deck and labware handling against instrument state files that the tests write. The deck
 * list reads deck sizes from the state. The labware list saves and reloads its own file, then
 * merges it with the labware that the state reports on the deck. View models turn a position such
 * as "Var-Left[B5]" into a display name, a row, a column and image file names. The sorters and the
 * comparer are checked by sorting one set of view models in three ways. Within a test, only the
 * data directory and the state file carry over between calls.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRALAREN.Guide.Common;
using DRALAREN.WinPREP.ManagedCode;
using Xunit;

public class DeckAndLabwareTests
{
	/// <summary>
	/// Builds an on-deck item whose instance name is also its name and the base of its .lbw file
	/// name, with two reagent positions; the merge tests pass a supportFileName for labware that
	/// stands on a support.
	/// </summary>
	private static WinPREPOnDeckLabwareItem OnDeck(string instanceName, string position, string supportFileName = "", double x = 0)
	{
		return new WinPREPOnDeckLabwareItem { InstanceName = instanceName, Name = instanceName, FileName = instanceName + ".lbw", DeckPositionDisplayName = position, SupportFileName = supportFileName, X = x, NumberOfReagentPositions = 2 };
	}

	[Fact]
	public void DeckLayoutTakesTheInstrumentState()
	{
		// The state names the left deck in lower case and gives the shaker deck a height. The
		// assertions show that deck names match without regard to case and that the shaker's
		// height is read as 0. A deck the state leaves out is listed but not present, and a name
		// unknown to the list gives null.
		TestData.WriteState(null,
			new WinPREPDeckItem { Name = "var-left", X = 10, Y = 20, XWidth = 100, YDepth = 50, Height = 5 },
			new WinPREPDeckItem { Name = "Var-DPC-Shaker", Height = 30 });
		DeckListModel decks = new DeckListModel();

		Assert.True(decks.Load());
		DeckModel left = decks.GetDeck("VAR-LEFT");
		Assert.True(left.IsPresent);
		Assert.Equal(new[] { 10.0, 20, 100, 50, 5 }, new[] { left.X, left.Y, left.Width, left.Depth, left.Height });
		Assert.True(decks.GetDeck("Var-DPC-Shaker").IsPresent);
		Assert.Equal(0.0, decks.GetDeck("Var-DPC-Shaker").Height);
		Assert.False(decks.GetDeck("Var-Right").IsPresent);
		Assert.Null(decks.GetDeck("Var-Missing"));
		// Left sorts before Right, and case does not change the result.
		Assert.Equal(-1, decks.Compare("Var-Left", "Var-Right"));
		Assert.Equal(1, decks.Compare("Var-Right", "Var-Left"));
		Assert.Equal(0, decks.Compare("var-right", "Var-Right"));
	}

	[Fact]
	public void LabwareIsSavedLoadedAndMergedWithTheInstrumentState()
	{
		LabwareListModel labware = new LabwareListModel();
		// Plate1 gets three positions with one named reagent. Plate2 carries the note, the
		// off-deck flag and the end action that the merge must copy to the labware that replaces
		// it.
		LabwareModel plate = TestData.Labware("Plate1", "Var-Left[A1]");
		plate.NumPositions = 3;
		plate.ReagentList[0].Name = "Buffer";
		LabwareModel replaced = TestData.Labware("Plate2", "Var-Left[B1]");
		replaced.Note = "keep cold";
		replaced.OnDeckAtStartOfProtocol = false;
		replaced.EndOfProtocolAction = "Store";
		replaced.NumPositions = 2;
		Assert.True(labware.Add(plate));
		Assert.True(labware.Add(replaced));
		// An empty position is refused, and so is labware that has no instance name.
		Assert.False(labware.Add(TestData.Labware("NoDeck", "")));
		Assert.False(labware.Add(new LabwareModel { Position = "Var-Left[C1]" }));
		Assert.True(labware.Save(TestData.DataModel));

		LabwareListModel loaded = new LabwareListModel();
		loaded.Load(TestData.DataModel);
		Assert.Equal(new[] { "Plate1", "Plate2" }, loaded.LabwareList.Select(l => l.LabwareInstanceName));
		// The reload keeps all three reagent slots, with the unnamed ones as "", and numbers
		// Plate2's positions 1 and 2.
		Assert.Equal(new[] { "Buffer", "", "" }, loaded.LabwareList[0].ReagentList.Select(r => r.Name));
		Assert.Equal(new[] { "1", "2" }, loaded.LabwareList[1].ReagentList.Select(r => r.Position));

		// Plate1 is reported at the same place written in lower case, with a new X. Tile1 is new
		// and stands at that same place. Plate3 takes Plate2's place, B1.
		TestData.WriteState(new List<WinPREPOnDeckLabwareItem>
		{
			OnDeck("Plate1", "var-left[a1]", "tile.lbw", x: 42),
			OnDeck("Tile1", "Var-Left[A1]"),
			OnDeck("Plate3", "Var-Left[B1]"),
		});
		// After the merge, the list follows the state's order. Plate1 takes X = 42 from the state,
		// and its reagents are cut to the state's two positions while Buffer is kept. Plate3
		// inherits Plate2's note, flag and action because it replaced labware of the same kind at
		// B1. Tile1 is new and gets an empty note.
		Assert.True(loaded.MergeLabwareData(TestData.DataModel));

		Assert.Equal("protocol.mpt", loaded.ActiveDocument);
		Assert.Equal(new[] { "Plate1", "Tile1", "Plate3" }, loaded.LabwareList.Select(l => l.LabwareInstanceName));
		Assert.Equal(42, loaded.LabwareList[0].X);
		Assert.Equal(new[] { "Buffer", "" }, loaded.LabwareList[0].ReagentList.Select(r => r.Name));
		LabwareModel replacement = loaded.LabwareList[2];
		Assert.Equal("keep cold", replacement.Note);
		Assert.False(replacement.OnDeckAtStartOfProtocol);
		Assert.Equal("Store", replacement.EndOfProtocolAction);
		Assert.Equal("", loaded.LabwareList[1].Note);
	}

	[Fact]
	public void MergeRules()
	{
		// Only added labware on an empty list is no new data; a replacement of another kind keeps nothing.
		LabwareListModel labware = new LabwareListModel();
		// Plate1 is only added to an empty list, so the merge reports no new data.
		TestData.WriteState(new List<WinPREPOnDeckLabwareItem> { OnDeck("Plate1", "Var-Left[A1]") });
		Assert.False(labware.MergeLabwareData(TestData.DataModel));
		labware.LabwareList[0].Note = "note";
		// Adding Plate2 to a list that is not empty counts as new data, and Plate1 keeps its note.
		TestData.WriteState(new List<WinPREPOnDeckLabwareItem> { OnDeck("Plate1", "Var-Left[A1]"), OnDeck("Plate2", "Var-Left[A2]") });
		Assert.True(labware.MergeLabwareData(TestData.DataModel));
		Assert.Equal("note", labware.LabwareList[0].Note);
		// Adapter stands on a support and replaces the unsupported Plate1 at A1, so the note is
		// not carried over; Plate2 comes first even though the state lists Adapter first.
		TestData.WriteState(new List<WinPREPOnDeckLabwareItem> { OnDeck("Adapter", "Var-Left[A1]", "tile.lbw"), OnDeck("Plate2", "Var-Left[A2]") });
		Assert.True(labware.MergeLabwareData(TestData.DataModel));
		Assert.Equal(new[] { "Plate2", "Adapter" }, labware.LabwareList.Select(l => l.LabwareInstanceName));
		Assert.Equal("", labware.LabwareList[1].Note);

		// Labware on a support stands at the support's height; without a state nothing changes.
		WinPREPOnDeckLabwareItem tile = OnDeck("Tile", "Var-Left[B1]");
		// OnTile names its support "tile" in lower case and has the same place in lower case, so
		// it is expected at Z = 12.5, while the support itself stays at 0.
		tile.SupportedLabwareHeight = 12.5;
		WinPREPOnDeckLabwareItem onTile = OnDeck("OnTile", "var-left[b1]", "tile.lbw");
		onTile.SupportInstanceName = "tile";
		TestData.WriteState(new List<WinPREPOnDeckLabwareItem> { tile, onTile });
		labware.MergeLabwareData(TestData.DataModel);
		Assert.Equal(12.5, labware.LabwareList.Single(l => l.LabwareInstanceName == "OnTile").Z);
		Assert.Equal(0, labware.LabwareList.Single(l => l.LabwareInstanceName == "Tile").Z);
		// With the state file gone, the merge returns false and the two items stay.
		TestData.Delete(WinPREPState.StateFileName);
		Assert.False(labware.MergeLabwareData(TestData.DataModel));
		Assert.Equal(2, labware.LabwareList.Count);
	}

	[Fact]
	public void LabwareViewModelShowsDeckPlaceImagesAndReagents()
	{
		// Creates an empty hero image in "Labware Files" beside the data directory so that the
		// view model finds it. The deck image names are expected even though no such file exists:
		// "Plate.png" at rotation 90 gives "Plate_Deck_90.png" and "Plate_Deck_90_Overlay.png".
		Directory.CreateDirectory(Path.Combine(TestData.Dir, "..", "Labware Files"));
		File.WriteAllText(Path.Combine(TestData.Dir, "..", "Labware Files", "Plate_Hero.png"), "");
		LabwareModel plate = TestData.Labware("Plate1", "Var-Left[B5]", "tile.lbw");
		plate.LabwareImageFileName = "Plate_Hero.png";
		plate.LabwareDeckImageFileName = "Plate.png";
		plate.Rotation = 90;
		LabwareViewModel viewModel = new LabwareViewModel(plate, TestData.DataModel);

		// "Var-Left[B5]" gives the deck "Var-Left", the text "Left Deck [B5]", row 1 (B counted
		// from 0) and column 4 (5 minus 1).
		Assert.Equal("Var-Left", viewModel.InstrumentDeckName);
		Assert.Equal("Left Deck [B5]", viewModel.Position);
		Assert.Equal(1, viewModel.DeckLocationRow);
		Assert.Equal(4, viewModel.DeckLocationColumn);
		Assert.True(File.Exists(viewModel.LabwareImageFileName));
		Assert.EndsWith("Plate_Hero.png", viewModel.LabwareImageFileName);
		Assert.EndsWith("Plate_Deck_90.png", viewModel.LabwareDeckImageFileName);
		Assert.EndsWith("Plate_Deck_90_Overlay.png", viewModel.LabwareDeckOverlayImageFileName);
		Assert.Equal("Dispose", viewModel.EndOfProtocolAction);

		// The reagent view list follows NumPositions on the model each time it is read.
		plate.NumPositions = 2;
		Assert.Equal(new[] { "1", "2" }, viewModel.ReagentViewModelList.Select(r => r.Position));
		plate.NumPositions = 1;
		Assert.Single(viewModel.ReagentViewModelList);

		// A place that is not a letter and a number, "Lane 2", still gives row 0 and column 1.
		// Without images, the view model falls back to NoImageHero.png and a null deck image. A
		// position with no brackets is shown as it stands, with row and column -1.
		LabwareViewModel other = new LabwareViewModel(TestData.Labware("Lane", "Var-Other[Lane 2]"), TestData.DataModel);
		Assert.Equal("Var-Other [Lane 2]", other.Position);
		Assert.Equal(0, other.DeckLocationRow);
		Assert.Equal(1, other.DeckLocationColumn);
		Assert.EndsWith("NoImageHero.png", other.LabwareImageFileName);
		Assert.Null(other.LabwareDeckImageFileName);
		Assert.Equal("N/A", other.EndOfProtocolAction);
		LabwareViewModel noLocation = new LabwareViewModel(TestData.Labware("Off", "Storage"), TestData.DataModel);
		Assert.Equal("Storage", noLocation.Position);
		Assert.Equal(-1, noLocation.DeckLocationRow);
		Assert.Equal(-1, noLocation.DeckLocationColumn);
	}

	[Fact]
	public void LabwareSortersOrderDeckPlaceAndSupport()
	{
		LabwareViewModel right = View("Right", "Var-Right[A1]");
		LabwareViewModel b2 = View("B2", "Var-Left[B2]");
		LabwareViewModel a2 = View("A2", "Var-Left[A2]");
		LabwareViewModel a2OnSupport = View("A2Top", "Var-Left[A2]", "tile.lbw");
		List<LabwareViewModel> all = new List<LabwareViewModel> { right, b2, a2, a2OnSupport };

		// The deck sorter puts supported labware before plain labware at the same place. The
		// supports-first sorter puts the plain A2 first. The drawing sorter orders by row before
		// deck, so Right's A1 comes before Left's B2.
		Assert.Equal(new[] { a2OnSupport, a2, b2, right }, Sorted(all, new LabwareSorters.LabwareViewModelDeckSorter<LabwareViewModel>()));
		Assert.Equal(new[] { a2, a2OnSupport, b2, right }, Sorted(all, new LabwareSorters.LabwareViewModelDeckSupportsFirstSorter()));
		Assert.Equal(new[] { a2, a2OnSupport, right, b2 }, Sorted(all, new LabwareSorters.LabwareViewModelDeckDrawingSorter()));

		LabwareViewModelComparer comparer = new LabwareViewModelComparer();
		// Same name and position compare equal; plain labware sorts before supported labware, and
		// any labware sorts before null.
		Assert.Equal(0, comparer.Compare(a2, View("A2", "Var-Left[A2]")));
		Assert.Equal(-1, comparer.Compare(a2, a2OnSupport));
		Assert.Equal(-1, comparer.Compare(a2, null));
	}

	private static LabwareViewModel View(string name, string position, string supportFileName = "")
	{
		return new LabwareViewModel(TestData.Labware(name, position, supportFileName), TestData.DataModel);
	}

	private static List<LabwareViewModel> Sorted(List<LabwareViewModel> labware, IComparer<LabwareViewModel> sorter)
	{
		// Sorts a copy so that each sorter starts from the same order.
		List<LabwareViewModel> sorted = new List<LabwareViewModel>(labware);
		sorted.Sort(sorter);
		return sorted;
	}

	[Fact]
	public void PlacingPromptsNameTheLabwareAndReagent()
	{
		LabwareModel plate = TestData.Labware("Plate1", "Var-Left[A1]");
		plate.NumPositions = 1;
		plate.ReagentList[0].Name = "Buffer";
		LabwareViewModel labware = new LabwareViewModel(plate, TestData.DataModel);
		PlaceLabwareViewModel placeLabware = new PlaceLabwareViewModel(labware);
		PlaceReagentViewModel placeReagent = new PlaceReagentViewModel(labware, labware.ReagentViewModelList[0], TestData.DataModel, "BC1");

		// The prompts put the labware and reagent names into their sentences. The reagent instance
		// name is the reagent name followed by its position. The image falls back to a default
		// reagent picture, and the barcode is passed through unchanged.
		Assert.Equal("Please ensure the Plate1 are properly registered and secured on the deck.", placeLabware.Instructions);
		Assert.Equal("labware", placeLabware.Type);
		Assert.Equal(labware.LabwareImageFileName, placeLabware.ImageFileName);
		Assert.Equal("Left Deck [A1]", placeLabware.Position);
		Assert.Equal("Please ensure the Buffer are properly placed on the deck.", placeReagent.Instructions);
		Assert.Equal("reagents", placeReagent.Type);
		Assert.Equal("Buffer 1", placeReagent.InstanceName);
		Assert.EndsWith("DefaultReagent.png", placeReagent.ImageFileName);
		Assert.Equal("BC1", placeReagent.Barcode);
	}
}
