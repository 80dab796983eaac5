using GalmeVik;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;

namespace GalmeVik.Tests
{
	public class BootstrapperHostTests
	{
		/// <summary>
		/// Burn's managed host reads this assembly's config, which is src/BootstrapperCore.config,
		/// and creates the class that the BA assembly's attribute names.
		/// </summary>
		[Fact]
		public void FactoryCreatesDorveRiaFromTheShippedConfig()
		{
			Command command = new Command();

			IBootstrapperApplication application = new BootstrapperApplicationFactory().Create(null, ref command);

			DorveRia dorveRia = Assert.IsType<DorveRia>(application);
			Assert.NotNull(dorveRia.Engine);
		}
	}
}
