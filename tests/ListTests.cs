/*
 * Checks the reference lists read from the data directory: reagents, storage with its cassettes,
 * labware images, instrument configurations and vendors, plus the activity files that the two data
 * models keep. Each list is saved, reloaded into a new object and searched, with names matched
 * regardless of case. The broken-file test expects a truncated file to make Load return false, and
 * a missing vendor file to give an empty list. The activity test switches the engine type between
 * saves to show which file each type reads and writes.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using DRALAREN.Guide.Common;
using DRALAREN.Guide.Common.Maestro;
using CaliperLifeSciences.Maestro.ICPInterfaces;
using Xunit;

public class ListTests
{
	[Fact]
	public void ReagentsAreAddedFoundSavedAndLoaded()
	{
		ReagentList reagents = new ReagentList();
		Assert.True(reagents.AddReagent(new ReagentInfo { Name = "Buffer", Vendor = "Acme", PartNumber = "B-1" }));
		// A name that differs only in case counts as a duplicate and is refused.
		Assert.False(reagents.AddReagent(new ReagentInfo { Name = "BUFFER" }));
		Assert.True(reagents.Save(TestData.DataModel));

		ReagentList loaded = new ReagentList();
		Assert.True(loaded.Load(TestData.DataModel));
		Assert.Equal("B-1", loaded.FindReagent("buffer").PartNumber);
		Assert.Null(loaded.FindReagent("Water"));
		// A file another reader holds open is still read.
		using (File.OpenRead(Path.Combine(TestData.Dir, "Reagents.XML")))
		{
			Assert.True(new ReagentList().Load(TestData.DataModel));
		}

		// The indexer returns the error for one property: 61 characters is over the limit, and 60
		// gives null.
		Assert.Equal("The reagent name cannot be longer than 60 characters.", new ReagentModel { Name = new string('r', 61) }["Name"]);
		Assert.Null(new ReagentModel { Name = new string('r', 60) }["Name"]);
	}

	[Fact]
	public void StorageAndCassettesAreKeptAndEdited()
	{
		StorageListModel storage = new StorageListModel();
		StorageModel hotel = new StorageModel { Name = "Hotel", Location = "Left" };
		StorageViewModel hotelView = new StorageViewModel(hotel);
		hotelView.AddCassette(new CassetteModel { Name = "C1", Capacity = 10 });
		// C2 is deleted before the save, so the reload finds only C1 with capacity 10. A storage
		// with no name is refused.
		hotelView.AddCassette(new CassetteModel { Name = "C2", Capacity = 5 });
		Assert.Equal(new[] { "C1", "C2" }, hotelView.CassetteViewModelList.Select(c => c.Name));
		hotelView.DeleteCassette(hotelView.CassetteViewModelList[1]);
		Assert.True(storage.Add(hotel));
		Assert.False(storage.Add(new StorageModel()));
		Assert.True(storage.Save(TestData.DataModel));

		StorageListModel loaded = new StorageListModel();
		loaded.Load(TestData.DataModel);
		StorageModel loadedHotel = loaded.StorageList.Single();
		Assert.Equal("Left", loadedHotel.Location);
		Assert.Equal(10, loadedHotel.CassetteList.Single().Capacity);

		// Clone gives a copy whose cassette renames do not reach the loaded model. CopyFrom takes
		// over the name and the cassettes. DeleteFrom removes the matching storage from the list.
		StorageViewModel copy = (StorageViewModel)new StorageViewModel(loadedHotel).Clone();
		copy.CassetteViewModelList[0].Name = "Renamed";
		Assert.Equal("C1", loadedHotel.CassetteList[0].Name);
		StorageViewModel target = new StorageViewModel(new StorageModel());
		target.CopyFrom(new StorageViewModel(loadedHotel));
		Assert.Equal("Hotel", target.Name);
		Assert.Single(target.CassetteViewModelList);
		Assert.True(new StorageViewModel(loadedHotel).DeleteFrom(loaded.StorageList));
		Assert.Empty(loaded.StorageList);
		// A cassette reports "N/A" as its end action.
		Assert.Equal("N/A", target.CassetteViewModelList[0].EndOfProtocolAction);
	}

	[Fact]
	public void StorageAndCassetteRules()
	{
		Assert.Equal("The storage name cannot be empty.", new StorageModel()["Name"]);
		Assert.Equal("The cassette name cannot be empty.", new CassetteModel()["Name"]);
		Assert.Equal("The capacity must be at least 1.", new CassetteModel { Name = "C", Capacity = 0 }["Capacity"]);
		Assert.True(new CassetteModel { Name = "C", Capacity = 1 }.IsValid);
		// A file that is not well-formed XML leaves the storage list empty instead of throwing.
		TestData.Write("~JAAData2.XML", "<not xml");
		StorageListModel storage = new StorageListModel();
		storage.Load(TestData.DataModel);
		Assert.Empty(storage.StorageList);
	}

	[Fact]
	public void ReferenceListsAreReadAndSearched()
	{
		// Two entries share a name and differ in rotation; a lookup needs both to match, with the
		// name compared regardless of case, so rotation 180 finds nothing.
		TestData.Write("LabwareImagesInfo.XML", @"<ArrayOfLabwareImageModel>
  <LabwareImageModel Name=""Plate96"" Rotation=""0"" XDelta=""1"" />
  <LabwareImageModel Name=""Plate96"" Rotation=""90"" XDelta=""2"" />
</ArrayOfLabwareImageModel>");
		TestData.Write("InstrumentConfigurations.XML", @"<ArrayOfInstrumentConfiguration>
  <InstrumentConfiguration Frame=""Janus 4"" FrontPanelImageFileName=""Janus4.png"" FrontPanelWidth=""120"" />
</ArrayOfInstrumentConfiguration>");
		// The first URL has a {0} placeholder that takes the part number. The second has a
		// placeholder that is not numeric and comes back unchanged.
		TestData.Write("Vendors.XML", @"<ArrayOfVendorInfo>
  <VendorInfo Name=""Acme""><OrderUrl>http://acme.invalid/order?part={0}</OrderUrl></VendorInfo>
  <VendorInfo Name=""Broken""><OrderUrl>http://broken.invalid/{part}</OrderUrl></VendorInfo>
</ArrayOfVendorInfo>");

		LabwareImageListModel images = new LabwareImageListModel();
		Assert.True(images.Load(TestData.DataModel));
		Assert.Equal(2, images.GetLabwareImageInfo("plate96", 90).XDelta);
		Assert.Null(images.GetLabwareImageInfo("Plate96", 180));

		InstrumentConfigurationList configurations = new InstrumentConfigurationList();
		Assert.True(configurations.Load(TestData.DataModel));
		Assert.Equal(120, configurations.FindInstrumentConfiguration("JANUS 4").FrontPanelWidth);
		Assert.Null(configurations.FindInstrumentConfiguration("Janus 8"));

		VendorList vendors = new VendorList();
		Assert.True(vendors.Load(TestData.DataModel));
		Assert.Equal("http://acme.invalid/order?part=P-7", vendors.FindVendor("acme").OrderPartUrl("P-7"));
		Assert.Equal("http://broken.invalid/{part}", vendors.FindVendor("Broken").OrderPartUrl("P-7"));
		Assert.False(vendors.AddVendor(new VendorInfo { Name = "ACME" }));
		Assert.True(vendors.AddVendor(new VendorInfo { Name = "Other", OrderUrl = "u" }));
		Assert.True(vendors.Save());
		VendorList reloaded = new VendorList();
		reloaded.Load(TestData.DataModel);
		Assert.Equal("u", reloaded.FindVendor("other").OrderUrl);
	}

	[Fact]
	public void BrokenOrMissingReferenceFiles()
	{
		// Truncated XML makes each Load return false. A missing vendor file still loads, but it
		// finds no vendors.
		TestData.Write("LabwareImagesInfo.XML", "<ArrayOfLabwareImageModel>");
		TestData.Write("InstrumentConfigurations.XML", "<ArrayOfInstrumentConfiguration>");
		TestData.Write("Reagents.XML", "<ArrayOfReagentInfo>");
		TestData.Delete("Vendors.XML");
		Assert.False(new LabwareImageListModel().Load(TestData.DataModel));
		Assert.False(new InstrumentConfigurationList().Load(TestData.DataModel));
		Assert.False(new ReagentList().Load(TestData.DataModel));
		VendorList vendors = new VendorList();
		Assert.True(vendors.Load(TestData.DataModel));
		Assert.Null(vendors.FindVendor("Acme"));
	}

	[Fact]
	public void ActivitiesAreSavedAndReadInTheInstrumentsFile()
	{
		// Activities come back in saved order, can still be read while another stream holds the
		// file open, and a missing file throws FileNotFoundException.
		ObservableCollection<ActivityModel> activities = new ObservableCollection<ActivityModel> { new ActivityModel { Name = "Prime", Enabled = true }, new ActivityModel { Name = "Flush" } };
		Assert.True(TestData.DataModel.SaveActivities("Activities.xml", activities));
		Assert.Equal(new[] { "Prime", "Flush" }, TestData.DataModel.GetActivities("Activities.xml").Select(a => a.Name));
		using (File.OpenRead(Path.Combine(TestData.Dir, "Activities.xml")))
		{
			Assert.Equal(2, TestData.DataModel.GetActivities("Activities.xml").Count);
		}
		Assert.Throws<FileNotFoundException>(() => TestData.DataModel.GetActivities("Missing.xml"));

		// With the type flag set, the save lands in a file named for that type. After the flag is
		// cleared, the read looks for the other type's file, which was deleted, so it throws until
		// a save creates that file.
		EditBuildEngine engine = new EditBuildEngine { TypeIsZephyr = true };
		MaestroDataModel maestro = new MaestroDataModel { EditBuildEngine = engine };
		TestData.Delete("ZephyrActivities.xml", "ScicloneActivities.xml");
		Assert.True(maestro.SaveActivities("Activities.xml", activities));
		Assert.True(TestData.Exists("ZephyrActivities.xml"));
		Assert.Equal(2, maestro.GetActivities("Activities.xml").Count);
		engine.TypeIsZephyr = false;
		Assert.Throws<FileNotFoundException>(() => maestro.GetActivities("Activities.xml"));
		Assert.True(maestro.SaveActivities("Activities.xml", new ObservableCollection<ActivityModel> { new ActivityModel { Name = "Park" } }));
		Assert.Equal("Park", maestro.GetActivities("Activities.xml").Single().Name);
		Assert.True(TestData.Exists("ScicloneActivities.xml"));
	}
}
