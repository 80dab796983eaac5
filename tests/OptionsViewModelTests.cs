/*
 * Tests how OptionsViewModel derives a default folder from product name and architecture, and
 * restores a stored folder with its architecture. xUnit runs the constructor before each test,
 * pinning both Program Files variables process-wide.
 */
using System;
using GalmeVik;
using Xunit;

namespace GalmeVik.Tests
{
	/// <summary>
	/// Sets the variables that Windows gives a 32-bit process on a 64-bit system.
	/// </summary>
	public class OptionsViewModelTests
	{
		public OptionsViewModelTests()
		{
			Environment.SetEnvironmentVariable("ProgramFiles", @"C:\Program Files (x86)");
			Environment.SetEnvironmentVariable("ProgramFiles(x86)", @"C:\Program Files (x86)");
		}

		/// <summary>
		/// A 64-bit process on the same system sees "C:\Program Files".
		/// </summary>
		[Theory]
		[InlineData(@"C:\Program Files (x86)")]
		[InlineData(@"C:\Program Files")]
		public void DefaultFolderFollowsProductNameAndArchitecture(string programFiles)
		{
			Environment.SetEnvironmentVariable("ProgramFiles", programFiles);
			OptionsViewModel viewModel = new OptionsViewModel();

			viewModel.ProductName = "GalmeVikChinese 7.5";
			// Architecture 0 gives C:\Program Files whichever ProgramFiles value is set, and the
			// product name's space is dropped; architecture 1 below gives the (x86) folder.
			Assert.Equal(@"C:\Program Files\GalmeVikChinese7.5", viewModel.InstallLocation);

			viewModel.SelectedArchitecture = 1;
			Assert.Equal(@"C:\Program Files (x86)\GalmeVikChinese7.5", viewModel.InstallLocation);
		}

		[Fact]
		public void RestorePutsBackTheStoredArchitectureAndFolder()
		{
			OptionsViewModel viewModel = new OptionsViewModel();
			viewModel.ProductName = "GalmeVikChinese 7.5";
			viewModel.SelectedArchitecture = 1;
			viewModel.InstallLocation = @"D:\Apps\GalmeVik";
			viewModel.StoreLastInstallLocation();

			// Switching away after storing shows that restore brings back architecture 1 as well
			// as the folder.
			viewModel.SelectedArchitecture = 0;
			viewModel.RestoreLastInstallLocation();

			Assert.Equal(1, viewModel.SelectedArchitecture);
			Assert.Equal(@"D:\Apps\GalmeVik", viewModel.InstallLocation);
		}
	}
}
