/*
 * Holds one Excel release's display name, numeric version and four relative settings paths, each
 * starting with a backslash and the version number. Instances are plain data carriers. The setters
 * perform no checks.
 */
namespace Fenmetia.XDIF
{
	public class ExcelVersion
	{
		private string _VersionName;
		private double _VersionNumber;
		/// <summary>
		/// The four path fields sit behind internal properties, so code outside this assembly can
		/// read or change only the name and number.
		/// </summary>
		private string _OptionsPath;
		private string _AddInManagerPath;
		private string _SecurityPath;
		private string _DisabledAddInsPath;

		public string VersionName
		{
			get { return _VersionName; }
			set { _VersionName = value; }
		}

		public double VersionNumber
		{
			get { return _VersionNumber; }
			set { _VersionNumber = value; }
		}

		internal string OptionsPath
		{
			get { return _OptionsPath; }
			set { _OptionsPath = value; }
		}

		internal string AddInManagerPath
		{
			get { return _AddInManagerPath; }
			set { _AddInManagerPath = value; }
		}

		internal string SecurityPath
		{
			get { return _SecurityPath; }
			set { _SecurityPath = value; }
		}

		internal string DisabledAddInsPath
		{
			get { return _DisabledAddInsPath; }
			set { _DisabledAddInsPath = value; }
		}

		/// <summary>
		/// Leaves every string null and the version number at 0 until the properties are set.
		/// </summary>
		public ExcelVersion()
		{
		}

		/// <summary>
		/// Assigns through the property setters without validation, so empty strings pass through
		/// unchanged to mark a path a release does not have.
		/// </summary>
		public ExcelVersion(string versionName, double versionNumber, string optionsPath, string addInManagerPath, string securityPath, string disabledAddInsPath)
		{
			VersionName = versionName;
			VersionNumber = versionNumber;
			OptionsPath = optionsPath;
			AddInManagerPath = addInManagerPath;
			SecurityPath = securityPath;
			DisabledAddInsPath = disabledAddInsPath;
		}

	}
}
