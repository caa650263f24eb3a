/*
 * Drives the Maestro data model the way its host would. Each test builds a programming project in
 * memory, hands the model an engine, and lets the model's OpenApplicationByName request put that
 * project in place as the engine's working application. Procedure hierarchies, initial user
 * queries, database listings, exported labware and deck state, and shutdown requests are then
 * checked through the model's public methods. The nested HostDataModel reaches the protected
 * export and validation steps. xUnit builds a new instance for each test, so engine, project and
 * model start fresh, while the files written through TestData go to its shared working directory
 * and are rewritten by each test that needs them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaliperLifeSciences.Maestro.DeckLocatorParam;
using CaliperLifeSciences.Maestro.ICPInterfaces;
using CaliperLifeSciences.Maestro.MaestroPersist;
using CaliperLifeSciences.Maestro.MaestroPersistInterfaces;
using CaliperLifeSciences.Maestro.MaestroProjectInterfaces;
using CaliperLifeSciences.Shared.Consumables;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using DRALAREN.Guide.Common;
using DRALAREN.Guide.Common.Maestro;
using DRALAREN.WinPREP.ManagedCode;
using Xunit;

/// <summary>
/// MaestroDataModel as the Maestro host uses it: the host hands it the engine and answers its
/// requests to open an application.
/// </summary>
public class MaestroTests
{
	/// <summary>
	/// The host's own data model, which runs the protected export steps.
	/// </summary>
	private class HostDataModel : MaestroDataModel
	{
		/// <summary>
		/// Exposes the protected export steps as one call. The tests read its results afterwards
		/// through GetLabwareOnDeck and GetInstrumentState, and call it again after changing the
		/// engine to export anew.
		/// </summary>
		public void Export()
		{
			GetDeckPlateDetails();
			GenerateJAAData(new List<ILabwareModel>());
			GenerateMaestroStateFromCurrentApplication();
		}

		/// <summary>
		/// Forwards to the protected ValidateNewLabwareItems, which takes the list by ref; the test
		/// only inspects the list object it passed in.
		/// </summary>
		public void ValidateNew(LabwareListModel labware, List<LabwareModel> newLabware)
		{
			ValidateNewLabwareItems(ref labware, newLabware);
		}
	}

	/// <summary>
	/// Zephyr decides the deck name in the exported state; the second position test switches it off
	/// to get a different name.
	/// </summary>
	private readonly EditBuildEngine m_engine = new EditBuildEngine { TypeIsZephyr = true };
	/// <summary>
	/// P1 matches the ID of the first program each test adds, which heads the procedure list in the
	/// first test.
	/// </summary>
	private readonly ProgrammingProject m_application = new ProgrammingProject { StartupMethod = "P1", FullPath = "Assay.app" };
	private readonly HostDataModel m_model = new HostDataModel();

	/// <summary>
	/// Whatever name the model asks to open, the handler sets m_application as the working
	/// application. So OpenProtocol with any path, such as C:\Apps\Assay.app or plain Assay.app,
	/// opens the project the test built.
	/// </summary>
	public MaestroTests()
	{
		m_model.EditBuildEngine = m_engine;
		m_model.OpenApplicationByName += name => m_engine.WorkingApplication = m_application;
	}

	/// <summary>
	/// The line tag, empty by default, is what a call can give as the procedure's display name, as
	/// Prepare plates does in the first test.
	/// </summary>
	private static ProgramInstruction Call(string programName, string lineTag = "")
	{
		return new ProgramInstruction { ControlInstruction = new CallProgramInstruction { ProgramName = programName }, LineTag = lineTag };
	}

	/// <summary>
	/// Every program gets layout L1, the ID of the start layout in BuildDeck. So labware of that
	/// layout is expected on deck at the start, and that of L2 is not.
	/// </summary>
	private Program AddProgram(string id, string name, params ProgramInstruction[] instructions)
	{
		Program program = new Program { ID = id, Designation = name, layoutID = "L1" };
		program.Instructions.AddRange(instructions);
		m_application.Programs.Add(program);
		return program;
	}

	[Fact]
	public void OpenProtocolBuildsTheProcedureHierarchy()
	{
		// Main's middle instruction calls nothing and yields no entry, yet it counts toward Main's
		// Total of 3. Total is the called program's instruction count: 2 for Prepare and 3 for
		// Wash.
		AddProgram("P1", "Main", Call("Prepare", "Prepare plates"), new ProgramInstruction(), Call("Wash"));
		// Prepare calls Wash twice, the second time with an explicit control kind and a tag
		// holding a comma. The expected list has one Wash entry at level 2, shown by its name
		// rather than that tag.
		AddProgram("P2", "Prepare", Call("Wash"), new ProgramInstruction { ControlInstruction = new CallProgramInstruction() { ProgramName = "Wash" }, KindOfInstruction = enumKindOfInstruction.eControlInstr, LineTag = "a,b" });
		AddProgram("P3", "Wash", new ProgramInstruction(), new ProgramInstruction(), new ProgramInstruction());

		Assert.True(m_model.OpenProtocol(@"C:\Apps\Assay.app"));

		// Entries come depth first in call order: Main at level 0, Prepare at 1, the Wash it calls
		// at 2, then Main's own call of Wash back at 1.
		Assert.Equal(new[] { "Main 0 3 Main", "Prepare 1 2 Prepare plates", "Wash 2 3 Wash", "Wash 1 3 Wash" },
			m_model.ProcedureList.Select(p => p.Name + " " + p.NestedLevel + " " + p.Total + " " + new ProcedureViewModel(p).DisplayName));
	}

	[Fact]
	public void ACallToAMissingProgramOrACycleFailsTheOpen()
	{
		// A call to a name that no program has makes the open fail.
		AddProgram("P1", "Main", Call("Missing"));
		Assert.False(m_model.OpenProtocol("Assay.app"));

		m_application.Programs.Clear();
		// Ping and Pong call each other. This cycle fails the open, and ProcedureList is expected
		// to be empty afterwards.
		AddProgram("P1", "Main", Call("Ping"));
		AddProgram("P2", "Ping", Call("Pong"));
		AddProgram("P3", "Pong", Call("Ping"));
		Assert.False(m_model.OpenProtocol("Assay.app"));
		Assert.Empty(m_model.ProcedureList);
	}

	[Fact]
	public void TheParametersBecomeTheInitialUserQuery()
	{
		// PoolDesignation becomes each item's page title and so its question category.
		VariablesPool parameters = new VariablesPool();
		parameters.Variables.Add(new StringVariable { PoolDesignation = "Setup", Designation = "Operator", ValueImage = "Ann", Description = "Who runs it" });
		parameters.Variables.Add(new SingleVariable { PoolDesignation = "Setup", Designation = "Volume", ValueImage = "2.5" });
		parameters.Variables.Add(new BooleanVariable { PoolDesignation = "Run", Designation = "Shake", ValueImage = "True" });
		parameters.Variables.Add(new TimeVariable { PoolDesignation = "Run", Designation = "Start", ValueImage = "08:00:00" });
		AddProgram("P1", "Main").TheParameters = parameters;
		RecordingFrontEnd frontEnd = new RecordingFrontEnd();

		// Before any protocol is open there is nothing to ask, and the front end gets no request.
		Assert.False(m_model.GetInitialUserQuery(frontEnd));
		Assert.True(m_model.OpenProtocol("Assay.app"));
		Assert.True(m_model.GetInitialUserQuery(frontEnd));

		UserQueryDialogRequest request = frontEnd.Requests.Single();
		Assert.True(request.IsInitiaUserQuery);
		Assert.Equal(3, request.Constants["ONERR_ABORT"]);
		// Each variable type picks its control: string gives TextEditBox, single gives
		// FloatEditBox, boolean gives a ComboBox with True and False joined by a newline, and time
		// gives TimeOfDay. The other types report N/A as their entries.
		Assert.Equal(new[] { "TextEditBox N/A", "FloatEditBox N/A", "ComboBox True\nFalse", "TimeOfDay N/A" }, request.QueryItems.Select(i => i.ControlType + " " + i.ComboBoxEntries));
		UserQueryItem first = request.QueryItems[0];
		Assert.Equal(new[] { "Setup", "Operator", "Ann", "Who runs it" }, new[] { first.PageTitle, first.RuntimeVariableName, first.RuntimeVariableDefaultValue, first.HelpText });
		// Categories follow the first appearance of each page title, so four questions give two
		// groups.
		Assert.Equal(new[] { "Setup", "Run" }, m_model.GetQuestionCategories(m_model.GetQuestions(request.QueryItems)).Select(g => g.Name));

		// A protocol opened after it, whose startup method hides the dialog, asks nothing.
		m_application.Programs[0].HideParametersDialog = true;
		Assert.True(m_model.OpenProtocol("Assay.app"));
		Assert.False(m_model.GetInitialUserQuery(frontEnd));
	}

	[Fact]
	public void ApplicationsOfTheDatabaseAreListedByFolderAndInvalidOnesHidden()
	{
		// Clear empties the local database first, so rows of earlier runs cannot add folders or
		// applications.
		CMaestroDBPersist database = new CMaestroDBPersist(enumDBType.dbtLocalMSAccess);
		database.Clear();
		database.Store(new MaestroDBFolder { FolderID = 1, FolderName = "Assays" });
		database.Store(new MaestroDBFolder { FolderID = 2, FolderName = "Empty" });
		database.Store(new MaestroDBObject { ParentFolderID = 1, ID = "7", FullPath = "Elisa.app", Description = "ELISA" });
		database.Store(new MaestroDBObject { ParentFolderID = 1, ID = "8", FullPath = "Pcr.app" });

		// Only the Assays folder holds applications, so the Empty folder is expected to give no
		// category.
		CategoryListViewModel applications = m_model.LoadAvailableMaestroApplications();
		Assert.Equal("Assays", applications.CategoryViewModelList.Single().Name);
		// Pcr.app has no description, so its entry ends in the separating space.
		Assert.Equal(new[] { "7 Elisa.app ELISA", "8 Pcr.app " }, applications.ProtocolViewModelList.Select(p => p.ID + " " + p.FileName + " " + p.Description));

		string file = TestData.Write("MaestroCategories.xml", @"<ArrayOfCategoryModel><CategoryModel Name=""Assays""><ProtocolList>
  <ProtocolModel FileName=""Elisa.app"" /><ProtocolModel FileName=""Pcr.app"" /></ProtocolList></CategoryModel></ArrayOfCategoryModel>");
		// An application named in InvalidApplications is hidden and the other one is shown.
		m_model.InvalidApplications = new List<string> { "Pcr.app" };
		Assert.Equal(new[] { false, true }, m_model.GetProtocolCategories(file).Single().ProtocolList.Select(p => p.Hidden));
		// With InvalidApplications null, every application of the file is expected to be hidden.
		m_model.InvalidApplications = null;
		Assert.Equal(new[] { true, true }, m_model.GetProtocolCategories(file).Single().ProtocolList.Select(p => p.Hidden));
	}

	/// <summary>
	/// A null instance name gives a locator with no material, which is an empty position.
	/// Consumable is the default material type.
	/// </summary>
	private static DeckLocatorVariable Locator(string position, string instanceName, string id, enumDeckLocMaterialType type = enumDeckLocMaterialType.eConsumable)
	{
		return new DeckLocatorVariable { Designation = position, Value = instanceName == null ? null : new DeckLocatorMaterial { Designation = instanceName, IDAccOrConsSaved = id, eAccOrConsTypeSaved = type } };
	}

	/// <summary>
	/// Writes Var-Left.xml, a 500 by 300 deck with one grid at offset 10,20 of 8 rows spaced 10 and
	/// 24 columns spaced 5. Also writes the image file that gives consumables their names, vendor,
	/// part number and size deltas. These grid sizes underlie the X and Y values the position tests
	/// expect.
	/// </summary>
	private void WriteDeckFiles()
	{
		StringBuilder deck = new StringBuilder("<DeckPlate><XWidth>500</XWidth><YDepth>300</YDepth><Grids><Grid><XOffset>10</XOffset><YOffset>20</YOffset><GridRows>");
		deck.Append(string.Concat(Enumerable.Repeat(@"<GridRow RowSpacing=""10"" />", 8))).Append("</GridRows><GridColumns>");
		deck.Append(string.Concat(Enumerable.Repeat(@"<GridColumn ColumnSpacing=""5"" />", 24))).Append("</GridColumns></Grid></Grids></DeckPlate>");
		TestData.Write("Var-Left.xml", deck.ToString());
		// LabWare 96 is expected to match the plate C1, whose category is LabWare and density 96.
		// Plate Locator supplies the support tile.
		TestData.Write("MaestroLabwareImagesInfo.xml", @"<ArrayOfLabwareImageModel>
  <LabwareImageModel ConsumableName=""LabWare 96"" Name=""Plate96"" Vendor=""Acme"" PartNumber=""P-96"" XDelta=""2"" SupportedHeightDelta=""0"" WidthDelta=""85"" LengthDelta=""127"" HeightDelta=""14"" />
  <LabwareImageModel ConsumableName=""Plate Locator"" Name=""Tile"" Vendor=""Acme"" PartNumber=""T-1"" XDelta=""1"" SupportedHeightDelta=""5"" WidthDelta=""90"" LengthDelta=""130"" HeightDelta=""5"" />
</ArrayOfLabwareImageModel>");
	}

	private void BuildDeck()
	{
		m_engine.Consumables.Add(new clsConsumable { ConsumableID = "C1", ConsumableName = "96 well plate", ConsumableDescription = "plate", Category = "LabWare", Density = "96" });
		m_engine.Consumables.Add(new clsConsumable { ConsumableID = "C2", ConsumableName = "Tips 200", Category = "Tips", Density = "200" });
		m_engine.Accessories.Add(new clsAccessory { AccessoryID = "A1", AccessoryName = "Shaker Adapter", AccessoryType = enumAccessoryType.eAccessory_Adapter });
		VariablesPool startLayout = new VariablesPool { ID = "L1" };
		// The start layout also holds an empty A2 and a null variable, and neither gives an entry.
		// This layout yields five entries: Plate A, then Tips and Shaker, each after its support
		// tile.
		startLayout.Variables.AddRange(new IVVariable[] { Locator("B3", "Plate A", "C1"), Locator("TwisterII1:tag3", "Tips", "C2"), Locator("A2", null, null), null, Locator("C1", "Shaker", "A1", enumDeckLocMaterialType.eAccessory) });
		VariablesPool laterLayout = new VariablesPool { ID = "L2" };
		// The later layout holds the same three items at other positions and gives five more
		// entries.
		laterLayout.Variables.AddRange(new IVVariable[] { Locator("A1", "Plate A", "C1"), Locator("A3", "Tips", "C2"), Locator("A4", "Shaker", "A1", enumDeckLocMaterialType.eAccessory) });
		m_application.Layouts.Add(startLayout);
		m_application.Layouts.Add(laterLayout);
		AddProgram("P1", "Main");
		// Set directly, because these tests export without calling OpenProtocol.
		m_engine.WorkingApplication = m_application;
	}

	[Fact]
	public void LabwareAndDeckStateAreExportedAndReadBack()
	{
		WriteDeckFiles();
		BuildDeck();

		m_model.Export();

		List<LabwareModel> labware = m_model.GetLabwareOnDeck();
		// Tips and the Shaker accessory each come after a support tile at the same position, named
		// from the instance and Plate-Adapter Support Tile. Plate A comes alone.
		Assert.Equal(new[] { "Plate A B3", "Tips_Plate-Adapter Support Tile TwisterII1:tag3", "Tips TwisterII1:tag3", "Shaker_Plate-Adapter Support Tile C1", "Shaker C1", "Plate A A1", "Tips_Plate-Adapter Support Tile A3", "Tips A3", "Shaker_Plate-Adapter Support Tile A4", "Shaker A4" },
			labware.Select(l => l.LabwareInstanceName + " " + l.Position));
		// The plate's two image names both come from the entry's Name Plate96, with _Hero for the
		// first.
		LabwareModel plate = labware[0];
		Assert.Equal(new object[] { "C1", "96 well plate", "Plate96_Hero.PNG", "Plate96.PNG", "Acme", "P-96", "plate", true, "N/A" },
			new object[] { plate.LabwareID, plate.LabwareName, plate.LabwareImageFileName, plate.LabwareDeckImageFileName, plate.Vendor, plate.PartNumber, plate.Note, plate.OnDeckAtStartOfProtocol, plate.StorageLocation });
		// B3 is WinPREP's C7: X = 10 + 7 * 5 + 2 - 13, Y = 20 + 3 * 10 - 45; Width and Length come crosswise.
		Assert.Equal(new[] { 34.0, 5, 127, 85, 14 }, new[] { plate.X, plate.Y, plate.Width, plate.Length, plate.Height });
		// The tile's SupportedLabwareHeight of 5 is the SupportedHeightDelta of the Plate Locator
		// entry, and its LabwareName Tile is that entry's Name.
		LabwareModel tile = labware[1];
		Assert.Equal(new object[] { "Plate-Adapter Support Tile", "", "Tile", 88.0, 45.0, 5.0 }, new object[] { tile.LabwareFileName, tile.SupportFileName, tile.LabwareName, tile.X, tile.Y, tile.SupportedLabwareHeight });
		// Tips records the tile as its support, by file name and by instance name, and keeps its
		// consumable name Tips 200.
		Assert.Equal(new[] { "Tips_Plate-Adapter Support Tile", "Plate-Adapter Support Tile", "Tips 200" }, new[] { labware[2].SupportFileName, labware[2].SupportInstanceName, labware[2].LabwareName });
		// labware[5] is Plate A of layout L2, which no program uses, so it is not on deck at the
		// start.
		Assert.False(labware[5].OnDeckAtStartOfProtocol);

		IInstrumentState state = m_model.GetInstrumentState();
		Assert.Equal("Assay.app", state.ActiveDocument);
		// The Zephyr engine gives one deck with the deck file's 500 by 300.
		WinPREPDeckItem deck = state.WinPREPDeckList.Single();
		Assert.Equal("Zephyr", deck.Name);
		Assert.Equal(new[] { 500.0, 300 }, new[] { deck.XWidth, deck.YDepth });
		// The state's on-deck items follow the exported labware in the same order. XWidth and
		// YDepth equal the plate's Width and Length.
		Assert.Equal(labware.Select(l => l.LabwareInstanceName), state.WinPREPOnDeckLabwareItems.Select(i => i.InstanceName));
		Assert.Equal(new[] { 34.0, 5, 127, 85 }, new[] { state.WinPREPOnDeckLabwareItems[0].X, state.WinPREPOnDeckLabwareItems[0].Y, state.WinPREPOnDeckLabwareItems[0].XWidth, state.WinPREPOnDeckLabwareItems[0].YDepth });

		// After Cleanup the Maestro model gives an empty list and no state.
		m_model.Cleanup();
		Assert.Empty(m_model.GetLabwareOnDeck());
		Assert.Null(m_model.GetInstrumentState());
	}

	[Fact]
	public void MaestroPositionsMapOntoWinPREPPlacesAndTheDeckImageFollowsThem()
	{
		WriteDeckFiles();
		BuildDeck();
		// Replaces the later layout's items with named Maestro places, a grid position past the
		// grid, and an unknown name.
		VariablesPool layout = m_application.Layouts[1];
		layout.Variables.Clear();
		layout.Variables.AddRange(new IVVariable[] { Locator("TwisterII1:tag0", "T0", "C1"), Locator("Incubator 1", "Inc", "C1"), Locator("MDC Reader 1", "Reader", "C1"), Locator("A1", "A1", "C1"), Locator("H8", "Far", "C1"), Locator("Hotel", "Unknown", "C1") });

		m_model.Export();
		// Skip(5) drops the start layout's five entries. These six items are all LabWare, so no
		// tiles come between them.
		List<LabwareModel> labware = m_model.GetLabwareOnDeck().Skip(5).ToList();
		// E18, A24, A21, A1; H8 is WinPREP's O22, below the grid, so Y stays unset.
		Assert.Equal(new[] { "89 25", "119 -15", "104 -15", "4 -15", "109 0" }, labware.Take(5).Select(l => l.X + " " + l.Y));
		// Hotel maps to no place, so X and Y both stay 0.
		Assert.Equal("0 0", labware[5].X + " " + labware[5].Y);
		Assert.Equal("Zephyr", m_model.GetInstrumentState().WinPREPDeckList[0].Name);

		layout.Variables.Add(Locator("D2", "Row D", "C1"));
		// Without Zephyr, the deck name joins Sciclone with the external instrument names in their
		// order.
		m_engine.TypeIsZephyr = false;
		m_engine.ExternalInstruments = new[] { "Twister", "Reader" };
		m_model.Export();
		Assert.Equal("ScicloneTwisterReader", m_model.GetInstrumentState().WinPREPDeckList[0].Name);
	}

	[Fact]
	public void NewLabwareOfLaterLayoutsIsNotOnDeckAtTheStart()
	{
		WriteDeckFiles();
		BuildDeck();
		m_model.Export();
		// Load fills the list from the model after the export. added holds the Plate A and Tips
		// entries of both layouts, four in all.
		LabwareListModel labware = new LabwareListModel();
		labware.Load(m_model);
		List<LabwareModel> added = labware.LabwareList.Where(l => l.LabwareInstanceName == "Plate A" || l.LabwareInstanceName == "Tips").ToList();

		m_model.ValidateNew(labware, added);

		// The later layout's labware starts off the deck; the start layout's Plate A and Tips with its tile follow it, its Shaker not.
		Assert.Equal(new[] { false, false, false, true, true, false, false, false, false, false },
			labware.LabwareList.Select(l => l.OnDeckAtStartOfProtocol));
	}

	[Fact]
	public void TheNormalStartUpAsksTheHostToCloseTheApplication()
	{
		List<UIRequests> requests = new List<UIRequests>();
		// Each UI request the model raises is recorded in order.
		m_model.OperatorRequest += requests.Add;
		// ShutDownClient returns false and raises ReqDisableHamburgerMenu, then ReqCloseActiveApp;
		// the ICP's ShutdownRequested stays unset.
		Assert.False(m_model.ShutDownClient());
		Assert.Equal("ReqDisableHamburgerMenu ReqCloseActiveApp", string.Join(" ", requests));
		Assert.False(((ICP)m_engine.theICP).ShutdownRequested);
		// GetJAAVersion gives an empty string here.
		Assert.Equal(string.Empty, m_model.GetJAAVersion());
	}
}
