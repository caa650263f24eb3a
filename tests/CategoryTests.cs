/*
 * Checks the category list against a small categories file. Loading is expected to drop the
 * category with an empty name. Edits must keep names unique, non-empty and at most 60 characters,
 * and a move must not push a category past either end of the list. A save followed by a fresh load
 * must give back the edited order. Each test writes or deletes the file first and then builds a
 * new list through Load, so the tests share only the data directory and no list object.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DRALAREN.Guide.Common;
using Xunit;

public class CategoryTests
{
	/// <summary>
	/// Holds three categories, the third with an empty name, plus a ShowTreeView flag; the tests
	/// expect only the two named categories to be listed, and the flag to survive a save.
	/// </summary>
	private const string Categories = @"<ArrayOfCategoryModel>
  <CategoryModel Name=""Assays""><ProtocolList><ProtocolModel FileName=""elisa.mpt"" /><ProtocolModel FileName=""pcr.mpt"" /></ProtocolList></CategoryModel>
  <CategoryModel Name=""Cleaning""><ProtocolList><ProtocolModel FileName=""wash.mpt"" /></ProtocolList></CategoryModel>
  <CategoryModel Name=""""><ProtocolList><ProtocolModel FileName=""lost.mpt"" /></ProtocolList></CategoryModel>
  <ShowTreeView>True</ShowTreeView>
</ArrayOfCategoryModel>";

	/// <summary>
	/// Builds a new list from the file on each call, so a second call reads what Save wrote rather
	/// than the list edited in memory.
	/// </summary>
	private static CategoryListViewModel Load()
	{
		CategoryListViewModel categories = new CategoryListViewModel();
		categories.Load(TestData.DataModel);
		return categories;
	}

	[Fact]
	public void CategoriesAreLoadedEditedAndSaved()
	{
		TestData.Write("Categories.xml", Categories);
		CategoryListViewModel categories = Load();

		Assert.Equal(new[] { "Assays", "Cleaning" }, categories.CategoryViewModelList.Select(c => c.Name));
		Assert.True(categories.CategoryList.ShowTreeView);
		categories.ProtocolViewModelList.First(p => p.FileName == "pcr.mpt").Hidden = true;
		// Hiding pcr.mpt takes it out of the filtered list only; lost.mpt is absent because its
		// unnamed category is not listed.
		Assert.Equal(new[] { "elisa.mpt", "wash.mpt" }, categories.FilteredProtocolViewModelList.Select(p => p.FileName));

		List<string> changed = new List<string>();
		categories.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
		// Add is expected to select the new category and to raise PropertyChanged for the filtered
		// protocol list.
		Assert.True(categories.Add(new CategoryViewModel(new CategoryModel { Name = "New" }, categories)));
		Assert.Contains("FilteredProtocolViewModelList", changed);
		Assert.Equal("New", categories.SelectedItem.Name);
		Assert.True(categories.Rename(categories.SelectedItem, new CategoryViewModel(new CategoryModel { Name = "Setup" }, categories)));
		// Trace of the order: after Add it is Assays, Cleaning, New; the rename makes it Assays,
		// Cleaning, Setup; MoveUp on Setup gives Assays, Setup, Cleaning; MoveDown on Assays gives
		// Setup, Assays, Cleaning; and Delete on the last item removes Cleaning.
		Assert.True(categories.MoveUp(categories.CategoryViewModelList.Last()));
		Assert.True(categories.CheckCategoryOrder("Assays", "Setup", "Cleaning"));
		Assert.True(categories.MoveDown(categories.CategoryViewModelList.First()));
		Assert.True(categories.Delete(categories.CategoryViewModelList.Last()));
		Assert.True(categories.CheckCategoryOrder("Setup", "Assays"));
		Assert.True(categories.Save(TestData.DataModel));

		Assert.Contains("<ShowTreeView>True</ShowTreeView>", File.ReadAllText(Path.Combine(TestData.Dir, "Categories.xml")));
		CategoryListViewModel reloaded = Load();
		Assert.Equal(new[] { "Setup", "Assays" }, reloaded.CategoryViewModelList.Select(c => c.Name));
		// ProtocolViewModelList still lists the hidden pcr.mpt, while wash.mpt went away with
		// Cleaning.
		Assert.Equal(new[] { "elisa.mpt", "pcr.mpt" }, reloaded.ProtocolViewModelList.Select(p => p.FileName));
	}

	[Fact]
	public void RefusedNamesGiveTheirMessages()
	{
		TestData.Write("Categories.xml", Categories);
		CategoryListViewModel categories = Load();
		// Names are compared without regard to case, so "assays" clashes with "Assays". A name
		// made only of blanks counts as empty. A name of 61 characters is one over the limit, and
		// 60 characters passes with a null error.
		CategoryViewModel duplicate = new CategoryViewModel(new CategoryModel { Name = "assays" }, categories);
		CategoryViewModel empty = new CategoryViewModel(new CategoryModel { Name = "  " }, categories);
		CategoryViewModel tooLong = new CategoryViewModel(new CategoryModel { Name = new string('c', 61) }, categories);

		Assert.Equal("A category with this name already exists.", ((IDataErrorInfo)duplicate)["Name"]);
		Assert.Equal("The category name cannot be empty.", ((IDataErrorInfo)empty)["Name"]);
		Assert.Equal("The category name cannot be longer than 60 characters.", ((IDataErrorInfo)tooLong)["Name"]);
		Assert.Null(((IDataErrorInfo)new CategoryViewModel(new CategoryModel { Name = new string('c', 60) }, categories))["Name"]);
		Assert.False(categories.Add(duplicate));
		Assert.False(categories.Add(empty));
		Assert.False(categories.Add(tooLong));
		// Renaming to a clashing name is refused in the same way as Add.
		Assert.False(categories.Rename(categories.CategoryViewModelList[0], duplicate));
		// The first category cannot move up and the last one, index 1 of two, cannot move down;
		// the count check shows that none of the refused calls changed the list.
		Assert.False(categories.CanMoveUp(categories.CategoryViewModelList[0]));
		Assert.False(categories.CanMoveDown(categories.CategoryViewModelList[1]));
		Assert.Equal(2, categories.CategoryViewModelList.Count);
	}

	[Fact]
	public void AMissingFileGivesNoCategories()
	{
		// A missing file gives an empty list, not an exception.
		TestData.Delete("Categories.xml");
		Assert.Empty(Load().CategoryViewModelList);
	}
}
