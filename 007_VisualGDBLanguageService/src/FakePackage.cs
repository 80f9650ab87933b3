/*
 * Exposes a Package subclass's Initialize internally. It also provides a factory that builds a
 * VisualGDBLanguageService around a raw ILanguageService, sites it, and runs post-site setup. Any
 * exception makes the factory return null.
 */
using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.Shell;

namespace VisualGDB.LanguageService
{
	public class FakePackage : Microsoft.VisualStudio.Shell.Package
	{
		public FakePackage()
			: base()
		{
		}

		internal new void Initialize()
		{
			base.Initialize();
		}
	}

	public class LanguageServiceFactory:ILanguageServiceWrapperFactory
	{
		public ILanguageServiceWrapper CreateVsLanguageService(IServiceContainer site, ILanguageService rawService, bool firstTimeSinceInstallation)
		{
			try
			{
				VisualGDBLanguageService lang = new VisualGDBLanguageService(rawService);
				lang.SetSite(site);
				// Must follow SetSite, because the font and color reset looks up services through
				// the site.
				lang.PerformPostSetSiteInitialization(firstTimeSinceInstallation);
				return lang;
			}
			catch (Exception ex)
			{
				return null;
			}
		}		
	}
}
