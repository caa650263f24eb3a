/*
 * Checks the models that carry a run's per-sample outcomes, procedure progress and barcodes, and
 * how the security object behaves when no security server is present. StepResult splits
 * plate:position strings and turns error codes into named errors. SampleResults collects steps
 * under a barcode. The view models are expected to raise PropertyChanged only when a value really
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DRALAREN.Guide.Common;
using DRALAREN.Guide.Guide;
using Xunit;

public class ResultsAndAccessTests
{
	[Fact]
	public void StepResultsAreReadFromResultRows()
	{
		// Every part is trimmed, including around the colon. Empty error strings on both sides
		// make the step succeed.
		StepResult done = new StepResult(" Step 1 ", "Plate1 : A3", "", "Plate2:B4", " ");
		Assert.Equal(new[] { "Step 1", "Plate1", "A3", "", "Plate2", "B4" }, new[] { done.Step, done.AspiratePlate, done.AspiratePosition, done.AspirateError, done.DispensePlate, done.DispensePosition });
		Assert.True(done.Succeeded);

		// The barcode is trimmed as well; TotalStepCount counts the added steps.
		SampleResults sample = new SampleResults(" BC-1 ");
		sample.Steps.Add(done);
		sample.Steps.Add(new StepResult("Step 2", "Plate1:A4", "", "Plate2:B5", ""));
		Assert.Equal("BC-1", sample.Barcode);
		Assert.Equal(2, sample.TotalStepCount);
		// A second argument of Positive is expected to mark the sample as a control.
		Assert.True(new SampleResults("BC-2", "Positive").IsControl);
	}

	[Fact]
	public void StepResultErrorsAndMissingTransfers()
	{
		// An empty aspirate gives NoAspirateError and leaves even the given dispense unread, so
		// DispensePlate stays empty.
		StepResult noAspirate = new StepResult("S", "", "", "Plate2:B4", "");
		Assert.False(noAspirate.Succeeded);
		Assert.Equal(StepResult.NoAspirateError, noAspirate.AspirateError);
		Assert.Equal("", noAspirate.DispensePlate);
		StepResult noDispense = new StepResult("S", "P:A1", "", "", "");
		Assert.False(noDispense.Succeeded);
		Assert.Equal(StepResult.NoDispenseError, noDispense.DispenseError);
		// Numeric error codes, once trimmed, become their named errors.
		StepResult bothFailed = new StepResult("S", "P:A1", " 91 ", "Q:B1", "96");
		Assert.False(bothFailed.Succeeded);
		Assert.Equal(StepResult.MSL__PIPFAILTOASP, bothFailed.AspirateError);
		Assert.Equal(StepResult.MSL__PIPFAILTODSP, bothFailed.DispenseError);
		// An error that is not a known code still fails the step.
		Assert.False(new StepResult("S", "P:A1", "", "Q:B1", "IL17").Succeeded);
		// A location with two colons, or with none, throws ArgumentException.
		Assert.Throws<ArgumentException>(() => new StepResult("S", "P:1:2", "", "Q:B1", ""));
		Assert.Throws<ArgumentException>(() => new StepResult("S", "P:A1", "", "QB1", ""));
	}

	[Fact]
	public void SampleListViewModelTellsOfRealChanges()
	{
		SampleListModel samples = new SampleListModel();
		SampleListViewModel viewModel = new SampleListViewModel(samples);
		List<string> changed = new List<string>();
		viewModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
		viewModel.FileName = "samples.csv";
		// Assigning the same file name again raises no event.
		viewModel.FileName = "samples.csv";
		viewModel.NumMissingSamples = 2;
		Assert.Equal(new[] { "FileName", "NumMissingSamples" }, changed);
		// FileName is written through to the model.
		Assert.Equal("samples.csv", samples.FileName);
	}

	[Fact]
	public void ProcedureStatusAndFind()
	{
		ProcedureViewModel wash = new ProcedureViewModel(new ProcedureModel("Wash", 1) { Total = 9 });
		ProcedureViewModel washAgain = new ProcedureViewModel(new ProcedureModel("Wash", 1));
		List<string> changed = new List<string>();
		wash.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
		wash.CurrentProgress = 7;
		// Status shows progress against Total; without progress, Status is empty.
		Assert.Equal("7 of 9", wash.Status);
		Assert.Contains("Status", changed);
		Assert.Equal(string.Empty, washAgain.Status);

		ObservableCollection<ProcedureViewModel> procedures = new ObservableCollection<ProcedureViewModel> { wash, washAgain };
		// Find gives the first procedure of that name not yet completed. The name match is case
		// sensitive, and a null list gives null.
		Assert.Same(wash, ProcedureViewModel.Find(procedures, "Wash"));
		wash.IsProcedureCompleted = true;
		Assert.Same(washAgain, ProcedureViewModel.Find(procedures, "Wash"));
		Assert.Null(ProcedureViewModel.Find(procedures, "wash"));
		Assert.Null(ProcedureViewModel.Find(null, "Wash"));
	}

	[Fact]
	public void BarcodeRulesAndStatus()
	{
		Assert.Equal("The barcode cannot be empty.", new BarcodeModel()["Id"]);
		// 63 characters is the upper bound; 64 fails.
		Assert.Equal("The barcode cannot be longer than 63 characters.", new BarcodeModel { Id = new string('b', 64) }["Id"]);
		Assert.True(new BarcodeModel { Id = new string('b', 63) }.IsValid);

		BarcodeViewModel barcode = new BarcodeViewModel(new BarcodeModel { Id = "BC-1", Status = "Read" });
		// SkipItemString is static, so it applies to every barcode view model.
		BarcodeViewModel.SkipItemString = "Skipped";
		List<string> changed = new List<string>();
		barcode.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
		Assert.Equal("Read", barcode.DisplayStatus);
		barcode.Skip = true;
		Assert.Equal("Skipped", barcode.DisplayStatus);
		barcode.Status = "Read failed";
		// Skip and Status each raise their own name, followed by DisplayStatus.
		Assert.Equal(new[] { "Skip", "DisplayStatus", "Status", "DisplayStatus" }, changed);
	}

	[Fact]
	public void SecurityIsOffWithoutTheSecurityServer()
	{
		// WinPREPModel.ValidateDirectControlAccess needs System.DirectoryServices.AccountManagement,
		// which Mono does not have. Without the 21 CFR security server, security is off.
		string message;
		EnhancedSecurity security = EnhancedSecurity.Instance;
		Assert.False(security.IsEnhancedSecurityEnabled);
		// Any credentials are accepted, with an empty message.
		Assert.True(security.LogonWithCredentials("Janus", "operator", "secret", "LAB", out message));
		Assert.Equal(string.Empty, message);
		Assert.True(security.LogonWithUIIfRequired("Janus"));
		// The domain list holds only the machine name.
		Assert.Equal(new[] { Environment.MachineName }, security.EnumerateDomains());
	}
}
