/*
 * Holds the type identifier strings used for extension data types. Every full type name here
 * begins with rt, while EntityIdentifierPreffix holds only a two-letter prefix.
 */
namespace BridaNia.Model.Implementation.Extensions {
	/// <summary>
	/// Class with public names for the different types.
	/// </summary>
	public static class ExtensionTypeNames {

		public const string BinaryData = "rtBinaryData";
		public const string Boolean = "rtBoolean";
		public const string Currency = "rtCurrency";
		public const string Date = "rtDate";
		public const string DateTime = "rtDateTime";
		public const string Decimal = "rtDecimal";
		public const string Integer = "rtInteger";
		public const string LongInteger = "rtLongInteger";
		public const string Object = "rtObject";
		public const string PhoneNumber = "rtPhoneNumber";
		public const string Email = "rtEmail";
		public const string Record = "rtRecord";
		public const string RecordList = "rtRecordList";
		public const string Text = "rtText";
		public const string Time = "rtTime";
		public const string Unknown = "rtUnknown";
		public const string EntityReferenceLongInteger = "rtEntityReferenceLongInteger";
		public const string EntityReference = "rtEntityReference";
		public const string EntityReferenceText = "rtEntityReferenceText";
		/// <summary>
		/// This value is a prefix rather than a complete type name like the entries above.
		/// </summary>
		public const string EntityIdentifierPreffix = "bt";
	}
}
