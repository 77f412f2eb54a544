namespace BridaNia.Model.Implementation.Expressions {
	/// <summary>
	/// Element names for expressions in stored models; these strings are read back from saved
	/// files, so changing one breaks loading of existing models.
	/// </summary>
	public static class ExpressionTagNames {
		public const string ArgumentWithValueExpression = "Argument";
		public const string BinaryOperation = "BinaryOperation";
		public const string BooleanLiteral = "Boolean";
		public const string CallFunction = "Call";
		public const string CompoundCall = "CompoundCall";
		public const string CompoundIdentifier = "CompoundIdentifier";
		public const string DateLiteral = "Date";
		public const string DateTimeLiteral = "DateTime";
		public const string DecimalLiteral = "Decimal";
		public const string EmptyArgumentExpression = "EmptyArgument";
		public const string Identifier = "Identifier";
		public const string Indexer = "Indexer";
		public const string IntegerLiteral = "Integer";
		public const string TextLiteral = "Text";
		public const string TimeLiteral = "Time";
		public const string UnaryOperation = "UnaryOperation";
		public const string RecordLiteral = "RecordLiteral";
		public const string RecordLiteralField = "RecordLiteralField";
		public const string ListLiteral = "ListLiteral";
		
		/// <summary>
		/// Tag for an expression that could not be parsed, so it can still be stored.
		/// </summary>
		public const string Error = "Error";
	}

	/// <summary>
	/// Operator names may be stored, so keep existing names and add new ones only at the end.
	/// </summary>
	public enum BinaryOperator {
		Plus,
		Minus,
		Mul,
		Div,
		Like,
		Eq,
		NEq,
		LT,
		LE,
		GT,
		GE,
		And,
		Or,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Modulo = 13,
		// chosen: the tree holds no value for this (ServiceStudio.BuiltInBehaviors' IncompatibleTypes fixes assignments the way it fixes Eq)
		Assignment = 14,
	}

	public enum UnaryOperator {
		Minus,
		Not,
		// chosen: the tree holds no value for this
		Negate
	}
}
