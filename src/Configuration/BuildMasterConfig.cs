/*
 * Base for configuration readers tied to one named section of the application config. ReadValue
 * returns null when the section is missing, when it isn't a name-value collection, or when the key
 * is absent.
 */
using System.Collections.Specialized;
using System.Configuration;

namespace Privobex.BuildMaster.Configuration
{
	public abstract class BuildMasterConfig
	{
		private readonly string section;

		protected BuildMasterConfig(string section)
		{
			this.section = section;
		}

		protected string ReadValue(string key)
		{
			NameValueCollection values = ConfigurationManager.GetSection(this.section) as NameValueCollection;
			return values == null ? null : values[key];
		}
	}
}
