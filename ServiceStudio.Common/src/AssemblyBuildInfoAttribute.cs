using System;
using System.Globalization;

namespace ServiceStudio.Common {

	/// <summary>
	/// Gets extra information on the assembly, that was collected during the build process
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class AssemblyBuildInfoAttribute : Attribute
	{
		/// <summary>
		/// Kept as text and parsed on every BuildDate read with the "u" pattern (yyyy-MM-dd
		/// HH:mm:ssZ). Text in any other form throws FormatException there.
		/// </summary>
		private readonly string buildDate;
		private readonly string revisionNumber;
		private readonly string branch;

		/// <summary>
		/// This form sets revision and branch to empty strings, not null.
		/// </summary>
		public AssemblyBuildInfoAttribute(string buildDate) : this(buildDate, "", "") {}

		public AssemblyBuildInfoAttribute(string buildDate, string revisionNumber, string branch = "")
		{
			this.buildDate = buildDate;
			this.revisionNumber = revisionNumber;
			this.branch = branch;
		}

		/// <summary>
		///  The date on which the assembly was built
		/// </summary>
		public DateTime BuildDate => DateTime.ParseExact(buildDate, "u", CultureInfo.InvariantCulture);

		/// <summary>
		///  The revision number of the source code version that was built into this assembly
		/// </summary>
		public string RevisionNumber => revisionNumber;

		/// <summary>
		/// The branch of the source code version that was built into this assembly
		/// </summary>
		public string Branch => branch;
	}
}
