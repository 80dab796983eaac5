/*
 * Checks the install and modules wording that InstallViewModel builds for a fresh install, an
 * uninstall with install disabled, and an upgrade, all around one version string.
 */
using GalmeVik;
using Xunit;

namespace GalmeVik.Tests
{
	public class InstallViewModelTests
	{
		[Theory]
		[InlineData(false, true,
			"Setup will install GalmeVikChinese 7.5.4 on your computer. Click install to continue. Click options to select the install directory.",
			"Modules to install")]
		[InlineData(false, false,
			"Setup will uninstall GalmeVikChinese 7.5.4 from your computer. Click uninstall to continue.",
			"Modules to uninstall")]
		[InlineData(true, true,
			"Setup will upgrade to GalmeVikChinese 7.5.4 on your computer. Click upgrade to continue. Click options to select the install directory.",
			"Modules to upgrade / install")]
		public void InstallEnabledComposesTheTexts(bool isUpgrade, bool installEnabled, string installText, string modulesText)
		{
			InstallViewModel viewModel = new InstallViewModel();
			viewModel.setVersion("GalmeVikChinese 7.5.4");
			viewModel.IsUpgrade = isUpgrade;

			// The version and upgrade flag are assigned first, so the texts asserted below follow
			// from this InstallEnabled assignment.
			viewModel.InstallEnabled = installEnabled;

			Assert.Equal(installText, viewModel.InstallText);
			Assert.Equal(modulesText, viewModel.ModulesText);
		}
	}
}
