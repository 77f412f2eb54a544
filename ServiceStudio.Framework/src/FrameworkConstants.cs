/*
 * Holds the shared constants and lookup tables for the expression, model, clipboard and import
 * code. Static fields map saved expression tags to element factories and operators to result-type
 * rules, and list which type kinds each kind accepts implicitly. The nested classes add property
 * metadata and fixed strings that writers and readers of stored data must agree on. All state is
 * static and built once when each class is first used, and none of it is changed by the code here.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;

namespace ServiceStudio
{
    public static class FrameworkConstants
    {
        /// <summary>
        /// One day, built with TimeSpan.FromDays so callers compare elapsed time against a TimeSpan
        /// and not a raw number.
        /// </summary>
        public static readonly TimeSpan CommandReopeningExpirationTime = TimeSpan.FromDays(1);
        /// <summary>
        /// The field is readonly but the array is not, so code that writes into an element changes
        /// the list for every caller.
        /// </summary>
        public static readonly ObjectKey[] ProtectedReferenceEntities = {
            BridaNia.IJE.Session.SessionCommon.SessionEntityAttributeHashKey,
            BridaNia.IJE.ExceptionCatching.ExceptionCatchingCommon.ExceptionInternalCallStackEntityAttributeKey,
            BridaNia.IJE.ExceptionCatching.ExceptionCatchingCommon.ExceptionInternalCallStackEntityHashKey,
            GhostUiPattern.Common.UiInputInputCurrUrlEntityKey,
            GhostUiPattern.Common.UiOtherInputCurrUrlEntityKey };

        /// <summary>
        /// Local key of the identifier that Service Studio gives a protected or static reference
        /// entity in place of its own attributes (see ReferenceEntity.StripAttributes).
        /// </summary>
        public static readonly LocalKeyValue IdLocalKey = LocalKeyValue.EntityAttribute; // chosen: the tree holds no value for this

        /// <summary>
        /// Maps a saved expression element tag to a factory for an empty element that is then
        /// filled from the stored attributes. The keys are the elements' TagName values.
        /// </summary>
        public static readonly Dictionary<string, Func<ParsedExpression, ExpressionElement>> TagsToExpressionElements = new Dictionary<string, Func<ParsedExpression, ExpressionElement>>
        {
            { "Argument", e => new ArgumentWithValueExpression(e) },
            { "BinaryOperation", e => new BinaryOperation(e) },
            { "Boolean", e => new BooleanLiteral(e) },
            { "Call", e => new CallFunction(e) },
            { "CompoundCall", e => new CompoundCall(e) },
            { "CompoundIdentifier", e => new CompoundIdentifier(e) },
            { "Date", e => new DateLiteral(e) },
            { "DateTime", e => new DateTimeLiteral(e) },
            { "Decimal", e => new DecimalLiteral(e) },
            { "EmptyArgument", e => new EmptyArgumentExpression(e) },
            { "Identifier", e => new Identifier(e) },
            { "Indexer", e => new Indexer(e) },
            { "Integer", e => new IntegerLiteral(e) },
            { "ListLiteral", e => new ListLiteralElement(e) },
            { "RecordLiteral", e => new RecordLiteralElement(e) },
            { "RecordLiteralField", e => new RecordLiteralFieldElement(e) },
            { "Text", e => new TextLiteral(e) },
            { "Time", e => new TimeLiteral(e) },
            { "UnaryOperation", e => new UnaryOperation(e) }
        };

        /// <summary>Tree folder and tab of entities (the names the entity kinds use).</summary>
        public const string E_SPACE_TREE_FOLDER_ENTITIES = "Entities";
        /// <summary>
        /// Both are const, so their values are copied into calling assemblies at build time, and
        /// changing them needs those callers rebuilt.
        /// </summary>
        public const string E_SPACE_TREE_TAB_DATA = "Data";

        /// <summary>
        /// Only scalar literal tags count here; ListLiteral and RecordLiteral are also factory keys
        /// above, but this check returns false for them.
        /// </summary>
        internal static bool IsLiteral(string tagName)
        {
            return tagName.IsOneOf("Boolean", "Date", "DateTime", "Decimal", "Integer", "Text", "Time");
        }

        /// <summary>
        /// The three values are negative and distinct, so none of them can be taken for another.
        /// </summary>
        public static class Cardinalities
        {
            //Inclusive
            public const int OneOrMore = -1;
            public const int ZeroOrMore = -2;
            public const int ZeroOrOne = -3;

            /// <summary>
            /// Only OneOrMore and ZeroOrOne have a text here, so a lookup of ZeroOrMore finds no
            /// entry.
            /// </summary>
            public static readonly IDictionary<int, string> Descriptions = new Dictionary<int, string> {
                { OneOrMore, "at least one" },
                { ZeroOrOne, "no more than one" }
            };
        }
#pragma warning disable format
        /// <summary>
        /// Each table takes the kinds of two operands, or of one, and returns the kind of the
        /// result, with TypeKind.None meaning the pair is not allowed.
        /// </summary>
        public static class OperationResults
        {
            /// <summary>
            /// These private const aliases only let the tables below read with short names; each
            /// equals the TypeKind member of the same name.
            /// </summary>
            private const TypeKind Text = TypeKind.Text;
            private const TypeKind Integer = TypeKind.Integer;
            private const TypeKind LongInteger = TypeKind.LongInteger;
            private const TypeKind Decimal = TypeKind.Decimal;
            private const TypeKind Boolean = TypeKind.Boolean;
            private const TypeKind DateTime = TypeKind.DateTime;
            private const TypeKind Date = TypeKind.Date;
            private const TypeKind Time = TypeKind.Time;
            private const TypeKind Record = TypeKind.Record;
            private const TypeKind RecordList = TypeKind.RecordList;
            private const TypeKind Object = TypeKind.Object;
            private const TypeKind BinaryData = TypeKind.BinaryData;
            private const TypeKind Currency = TypeKind.Currency;
            private const TypeKind PhoneNumber = TypeKind.PhoneNumber;
            private const TypeKind Email = TypeKind.Email;
            private const TypeKind None = TypeKind.None;
            private const TypeKind LongIntegerReference = TypeKind.LongIntegerReference;
            private const TypeKind EntityReference = TypeKind.EntityReference;
            private const TypeKind TextEntityReference = TypeKind.TextEntityReference;
            /// <summary>
            /// Currency counts as numeric here, while LongIntegerReference and the other reference
            /// kinds do not.
            /// </summary>
            private static bool IsNumeric(TypeKind t)
            {
                return t == Integer || t == LongInteger || t == Decimal || t == Currency;
            }

            /// <summary>
            /// PhoneNumber and Email are treated as text alongside Text itself.
            /// </summary>
            private static bool IsText(TypeKind t)
            {
                return t == Text || t == PhoneNumber || t == Email;
            }

            /// <summary>
            /// Collapses each kind into a family: references, phone numbers and emails become Text,
            /// Currency becomes Decimal, and Date and Time become DateTime. Record, RecordList,
            /// Object, BinaryData and None all give None, which the callers read as a kind the
            /// operator cannot take.
            /// </summary>
            private static TypeKind UnderlyingTypeKind(TypeKind t)
            {
                switch(t) 
                {
                    case Text:
                    case LongIntegerReference:
                    case EntityReference:
                    case TextEntityReference:
                    case PhoneNumber:
                    case Email:
                        return Text;
                    case Decimal:
                    case Currency:
                        return Decimal;
                    case Integer:
                        return Integer;
                    case LongInteger:
                        return LongInteger;
                    case DateTime:
                    case Date:
                    case Time:
                        return DateTime;
                    case Boolean:
                        return Boolean;
                    default:
                        return None;
                }
            }

            /// <summary>
            /// Rejecting the None family first makes Record + Text give None before the text rule
            /// is reached.
            /// </summary>
            public static TypeKind PlusTable(TypeKind left, TypeKind right)
            {
                TypeKind underlyingLeft = UnderlyingTypeKind(left);
                TypeKind underlyingRight = UnderlyingTypeKind(right);

                if(underlyingLeft == None || underlyingRight == None)
                    return TypeKind.None;

                // Text + Numbers = Text
                // Numbers + Text = Text
                // Text + Text = Text
                if(IsText(left) || right == Text)
                    return Text;

                // Numbers (except LongInteger) + Integer/Decimal/Currency = Decimal
                // Numbers (except LongInteger) + Numbers (except LongInteger) = Integer
                if(IsNumeric(left) && IsNumeric(right))
                {
                    // Decimal wins over LongInteger, which wins over Integer: Integer + Currency
                    // gives Decimal because Currency's family is Decimal, and Integer +
                    // LongInteger gives LongInteger.
                    if(underlyingLeft == Decimal || underlyingRight == Decimal)
                        return Decimal;
                    else if(underlyingLeft == LongInteger || underlyingRight == LongInteger)
                        return LongInteger;
                    else
                        return Integer;
                }
                // Non-text, non-numeric pairs end here, for example Date + Date gives None.
                return TypeKind.None;
            }

            /// <summary>
            /// Used for both minus and multiply. The result is the family kind, never Currency:
            /// Currency - Integer gives Decimal, and Integer * Integer gives Integer.
            /// </summary>
            public static TypeKind MinusMulTable(TypeKind left, TypeKind right)
            {
                TypeKind underlyingLeft = UnderlyingTypeKind(left);
                TypeKind underlyingRight = UnderlyingTypeKind(right);

                // The underlying kinds are computed up front but only read inside this branch; any
                // pair where either side is not numeric gives None.
                if(IsNumeric(left) && IsNumeric(right))
                {
                    if(underlyingLeft == Decimal || underlyingRight == Decimal)
                        return Decimal;
                    if(underlyingLeft == LongInteger || underlyingRight == LongInteger)
                        return LongInteger;
                    else
                        return Integer;
                }
                return TypeKind.None;
            }

            /// <summary>
            /// Any numeric pair gives Decimal, so Integer / Integer is Decimal, not Integer.
            /// </summary>
            public static TypeKind DivTable(TypeKind left, TypeKind right)
            {
                if(IsNumeric(left) && IsNumeric(right))
                    return Decimal;
                else
                    return TypeKind.None;
            }

            /// <summary>
            /// Shared by equality and inequality. The checks run in order and the first match
            /// decides.
            /// </summary>
            public static TypeKind EqTable(TypeKind left, TypeKind right)
            {
                // RecordList and None are refused first, even when both sides are the same kind.
                if(left == RecordList || left == None || right == RecordList || right == None)
                    return TypeKind.None;

                // Any other kind equals itself, so Record = Record or BinaryData = BinaryData
                // gives Boolean.
                if(left == right)
                    return Boolean;
                // Identifiers, integers and text compare freely with each other, for example
                // EntityReference = Integer gives Boolean.
                if((left == EntityReference || left == TextEntityReference || left == LongIntegerReference || left == Integer || left == LongInteger || left == Text) &&
                   (right == EntityReference || right == TextEntityReference || right == LongIntegerReference || right == Integer || right == LongInteger || right == Text))
                    return Boolean;
                // Any mix of the numeric and text families also compares, for example Decimal =
                // Email.
                if(IsNumeric(left) || IsText(left))
                    if(IsNumeric(right) || IsText(right))
                        return Boolean;

                //Check Date, DateTime, Time
                if(UnderlyingTypeKind(left) == DateTime || UnderlyingTypeKind(right) == DateTime)
                {
                    // A date-like kind compares with any text kind, for example Date = Text gives
                    // Boolean.
                    if(IsText(left) || IsText(right))
                        return Boolean;
                    else if (UnderlyingTypeKind(left) == DateTime && UnderlyingTypeKind(right) == DateTime)
                    {
                       // Date against DateTime, or Time against DateTime, gives Boolean; only the
                       // Date and Time pair, either way round, gives None.
                       if((left == Date && right == Time) || 
                          (left == Time && right == Date))
                           return TypeKind.None;
                       else
                           return Boolean;
                    }
                }

                // Pairs no rule matched, such as Date = Integer or Boolean = Integer, give None.
                return TypeKind.None;
            }

            /// <summary>
            /// Both sides must be exactly Boolean; shared by And and Or.
            /// </summary>
            public static TypeKind AndOrTable(TypeKind left, TypeKind right)
            {
                if(left == Boolean && right == Boolean)
                    return Boolean;
                else
                    return TypeKind.None;
            }

            /// <summary>
            /// Any mix of Text, PhoneNumber and Email is accepted, for example Email like Text.
            /// </summary>
            public static TypeKind LikeTable(TypeKind left, TypeKind right)
            {
                if(IsText(left) && IsText(right))
                    return Boolean;
                else
                    return TypeKind.None;
            }

            /// <summary>
            /// Shared by the four ordering operators. Text kinds mix with each other and numeric
            /// kinds mix with each other, but date and reference kinds must match exactly: Date
            /// &lt; DateTime gives None.
            /// </summary>
            public static TypeKind ComparatorTable(TypeKind left, TypeKind right)
            {
                if(IsText(left) && IsText(right))
                    return Boolean;
                if (IsNumeric(left) && IsNumeric(right))
                    return Boolean;
                if (left == DateTime && right == DateTime)
                    return Boolean;
                if (left == Date && right == Date)
                    return Boolean;
                if (left == Time && right == Time)
                    return Boolean;
                if (left == EntityReference && right == EntityReference)
                    return Boolean;
                if (left == LongIntegerReference && right == LongIntegerReference)
                    return Boolean;
                if (left == TextEntityReference && right == TextEntityReference)
                    return Boolean;

                // Boolean and Record pairs, for example, reach this point and are refused.
                return TypeKind.None;
            }

            /// <summary>
            /// Unlike MinusMulTable this keeps the kind as it is, so negating Currency stays
            /// Currency.
            /// </summary>
            public static TypeKind UnaryMinusType(TypeKind type)
            {
                if(type == Integer|| type == Decimal || type == Currency || type == LongInteger)
                    return type;
                return TypeKind.None;
            }

            /// <summary>
            /// Only Boolean can be negated; every other kind gives None.
            /// </summary>
            public static TypeKind UnaryNotType(TypeKind type)
            {
                if(type == Boolean)
                    return Boolean;
                else
                    return TypeKind.None;
            }

            /// <summary>
            /// Routes each operator to its table; a caller looks up the operator and calls the
            /// function with the two operand kinds. The method groups turn into delegates when this
            /// is built, so the order of declarations in the class does not matter here.
            /// </summary>
            public static readonly IDictionary<BinaryOperator, Func<TypeKind, TypeKind, TypeKind>> BinaryOperation = new Dictionary<BinaryOperator, Func<TypeKind, TypeKind, TypeKind>>
            {
                { BinaryOperator.And, AndOrTable },
                { BinaryOperator.Eq,  EqTable },
                { BinaryOperator.GT,  ComparatorTable },
                { BinaryOperator.GE,  ComparatorTable },
                { BinaryOperator.LT,  ComparatorTable },
                { BinaryOperator.Like,  LikeTable },
                { BinaryOperator.LE,  ComparatorTable },
                { BinaryOperator.NEq, EqTable },
                { BinaryOperator.Or, AndOrTable },
                { BinaryOperator.Plus, PlusTable },
                { BinaryOperator.Mul, MinusMulTable },
                { BinaryOperator.Minus, MinusMulTable },
                { BinaryOperator.Div, DivTable }
            };

            /// <summary>
            /// Same lookup for the two unary operators, called with the single operand kind.
            /// </summary>
            public static readonly IDictionary<UnaryOperator, Func<TypeKind, TypeKind>> UnaryOperation = new Dictionary<UnaryOperator, Func<TypeKind, TypeKind>>
            {
                { UnaryOperator.Minus, UnaryMinusType },
                { UnaryOperator.Not, UnaryNotType }
            };
        }
#pragma warning restore format

        /// <summary>
        /// Each field is a separate metadata instance, built once and shared by all callers.
        /// </summary>
        public static class Properties
        {
            /// <summary>
            /// These two are plain string suffixes, kept next to the metadata fields they are used
            /// with.
            /// </summary>
            public const string PreviousValueNameSuffix = ".Name";
            public const string PreviousValueNameUsedInReferenceSuffix = ".NameUsedInReference";

            public static readonly IPropertyMetadata Key = new FrameworkPropertyMetadata("Key", "Key", true, true, false);
            public static readonly IPropertyMetadata GeneralHash = new FrameworkPropertyMetadata("GeneralHash", "GeneralHash", true, true, false);
            public static readonly IPropertyMetadata CompilationHash = new FrameworkPropertyMetadata("CompilationHash", true, false);
            public static readonly IPropertyMetadata CompilationInterfaceHash = new FrameworkPropertyMetadata("CompilationInterfaceHash", true, false);
            public static readonly IPropertyMetadata DebuggerHash = new FrameworkPropertyMetadata("DebuggerHash", true, false);
            public static readonly IPropertyMetadata Placeholders = new FrameworkPropertyMetadata("Placeholders", false, true);
            public static readonly IPropertyMetadata AjaxRefreshedPlaceholders = new FrameworkPropertyMetadata("AjaxRefreshedPlaceholders", false, true);
            public static readonly IPropertyMetadata HasChildren = new FrameworkPropertyMetadata("HasChildren");
            public static readonly IPropertyMetadata Name = new FrameworkPropertyMetadata("Name");
            public static readonly IPropertyMetadata Description = new FrameworkPropertyMetadata("Description");
            public static readonly IPropertyMetadata Public = new FrameworkPropertyMetadata("Public");
            public static readonly IPropertyMetadata OriginalKey = new FrameworkPropertyMetadata("OriginalKey", false, true);
            public static readonly IPropertyMetadata OriginalName = new FrameworkPropertyMetadata("OriginalName");
            public static readonly IPropertyMetadata UniqueId = new FrameworkPropertyMetadata("UniqueId", false, true);
            public static readonly IPropertyMetadata VerifyMessageObjectKey = new FrameworkPropertyMetadata("Key");
            public static readonly IPropertyMetadata VerifyMessageProperty = new FrameworkPropertyMetadata("Property");
            public static readonly IPropertyMetadata VerifyMessageId = new FrameworkPropertyMetadata("MessageId");
            public static readonly IPropertyMetadata VerifyMessageType = new FrameworkPropertyMetadata("MessageType");
            public static readonly IPropertyMetadata VerifyMessageStartPosition = new FrameworkPropertyMetadata("StartPosition");
            public static readonly IPropertyMetadata VerifyMessageLength = new FrameworkPropertyMetadata("Length");
            public static readonly IPropertyMetadata VerifyMessageBelongsToPropertyObject = new FrameworkPropertyMetadata("BelongsToPropertyObject");
            public static readonly IPropertyMetadata VerifyMessageParameter = new FrameworkPropertyMetadata("Param");
            public static readonly IPropertyMetadata VerifyMessageIsHidden = new FrameworkPropertyMetadata("IsHidden");
            public static readonly IPropertyMetadata VerifyMessageIsForTestValue = new FrameworkPropertyMetadata("IsForTestValue");
            public static readonly IPropertyMetadata ChildCache = new FrameworkPropertyMetadata("ChildCache");
            public static readonly IPropertyMetadata ReferenceName = new FrameworkPropertyMetadata("ReferenceName");
            public static readonly IPropertyMetadata Referers = new FrameworkPropertyMetadata("Referers");
            public static readonly IPropertyMetadata VersionsSaveDate = new FrameworkPropertyMetadata("SaveDate");
            public static readonly IPropertyMetadata VersionsModifiedDate = new FrameworkPropertyMetadata("ModifiedDate");
            public static readonly IPropertyMetadata VersionsHash = new FrameworkPropertyMetadata("GeneralHash");
            public static readonly IPropertyMetadata Culture = new FrameworkPropertyMetadata("Culture");
            public static readonly IPropertyMetadata TranslationBehavior = new FrameworkPropertyMetadata("TranslationBehavior");
            public static readonly IPropertyMetadata TranslationKey = new FrameworkPropertyMetadata("TranslationKey");
            public static readonly IPropertyMetadata TranslationValue = new FrameworkPropertyMetadata("Value");
            public static readonly IPropertyMetadata Count = new FrameworkPropertyMetadata("Count");
            public static readonly IPropertyMetadata LastModifiedByCommand = new FrameworkPropertyMetadata("LastModifiedByCommand", true, false);
        }

        /// <summary>
        /// Element and attribute names for clipboard data; stored clipboard content only reads back
        /// while these strings stay unchanged.
        /// </summary>
        public static class Clipboard
        {
            public const string RootTagName = "BridaNiaClipboard";
            public const string ObjectsTagName = "Objects";
            public const string AdditionalObjectDataTagName = "AdditionalObjectData";
            public const string AdditionalReferenceDataTagName = "AdditionalReferenceData";
            public const string ModelFeaturesTagName = "ModelFeatures";
            public const string ModelFeatureTagName = "ModelFeature";

            public const string NumObjectsAttributeName = "NumObjects";
            public const string VersionAttributeName = "Version";
            public const string LastUpgradeVersionAttributeName = "LastUpgradeVersion";
            public const string AdditionalObjectObjectKeyAttributeName = "ObjectKey";
            public const string ActivationCodeAttributeName = "ActivationCode";

            public const string ModelFeatureIdAttributeName = "Id";
            public const string ModelFeatureNameAttributeName = "Name";
            public const string ModelFeaturePredatesContinuousDeliveryAttributeName = "PredatesContinuousDelivery";
            public const string ModelFeatureStatusAttributeName = "Status";
            public const string ModelFeatureIsExcludedFromServerAttributeName = "IsExcludedFromServer";
        }

        /// <summary>
        /// Both parts are const, so the full image path is joined at build time.
        /// </summary>
        public static class Icons
        {
            private const string Namespace = "ServiceStudio.Framework/Images/";

            public const string ThemeEditor = Namespace + "ThemeEditor.png";
        }

        /// <summary>
        /// Tag and attribute names for extra data carried with imported objects; the string values,
        /// not the field names, are what appear in stored data, so they must stay as they are.
        /// </summary>
        public static class ImportAdditionalData
        {
            public const string OriginallyReferedObjectIdentifier = "OriginallyReferedObjectIdentifier";
            public const string ReferenceOriginTagName = "ReferenceOrigin";
            public const string ObjectOriginTagName = "ObjectOrigin";
            public const string PendingHiddenStatusTagName = "PendingHiddenStatus";
            public const string SimpleRecordOriginTagName = "SimpleRecordOrigin";
            public const string EntityIdentifierTypeReferenceTagName = "EntityIdentifierTypeRefernce";
            public const string RecordObjectReferenceTagName = "RecordObjectReference";
            public const string ArgumentObjectReferenceTagName = "ArgumentObjectReference";
            public const string IsRootOfImportTagName = "IsRootOfImport";
            public const string RecordListToExcelAttributeTagName = "RecordListToExcelAttribute";
            public const string OwnerEntityTagName = "OwnerEntity";
            public const string CustomObjectTagName = "CustomObject";
            public const string DataSetTagName = "DataSet";
            public const string ImportedObjectNewKeyTagName = "ImportedObjectNewKey";
            public const string AbstractExecuteActionTagName = "AbstractExecuteAction";
            public const string AbstractModelFolderTagName = "AbstractModelFolder";
            public const string ESpaceTagName = "ESpace";
            public const string EntityTagName = "Entity";
            public const string SourceObjectGlobalCompoundKeyAttributeName = "SourceObjectGlobalCompoundKey";
            public const string SourceESpaceInstanceIdAttributeName = "SourceESpaceInstanceId";
            public const string RecordFieldTagName = "RecordField";
            public const string RecordIdAttributeName = "RecordId";
            public const string RecordFieldCustomNameIsSuffixAttributeName = "CustomNameIsSuffix";
            public const string RecordFieldCustomNameAttributeName = "CustomName";
            public const string PreviousTypeAttributeName = "TypeName";
            public const string TypeIdentifierAttributeName = "TypeId";
            public const string OriginalSimpleRecordGlobalCompoundKeyAttributeName = "OriginalSimpleRecordGlobalCompoundKey";
            public const string OriginalSimpleRecordIdAttributeName = "OriginalSimpleRecordId";
            public const string PendingHiddenStatusAttributeName = "PendingHiddenStatus";
            public const string ObjectCompoundKey = "ObjectCompoundKey";
            public const string RecordListToExcelAttributeNameAttributeName = "RecordListToExcelAttributeName";
            public const string SerializedMergeIdAttributeName = "SerializedMergeId";
            public const string DefaultValueAttributeName = "DefaultValue";
            public const string ParameterNameAttributeName = "ParameterName";
            public const string CustomObjectImplKeyAttributeName = "CustomObjectImplKey";
            public const string IsClientSideAttributeName = "IsClientSide";
            public const string ClientBuiltinActionKeyAttributeName = "ClientBuiltinActionKey";
            public const string ServerBuiltinActionKeyAttributeName = "ServerBuiltinActionKey";
            public const string ESpaceTreeFolder = "ESpaceTreeFolder";
            public const string ESpaceType = "ESpaceType";
            public const string IsStaticEntityAttributeName = "IsStaticEntity";
        }

        /// <summary>
        /// Names used when gathering elements whose signature is invalid or not needed, split into
        /// attribute names and tag names.
        /// </summary>
        public static class Signature
        {
            public const string DummySignatureGeneratorESpaceName = "Dummy_SignatureGen";

            public static class AttributeNames
            {
                public const string CompoundKey = "CompoundKey";
                public const string Types = "Types";
            }

            public static class TagNames
            {
                public const string TopLevelReferenceableElementsWithInvalidSignature = "TopLevelReferenceableElementsWithInvalidSignature";
                public const string TopLevelReferenceableElementWithInvalidSignature = "TopLevelReferenceableElementWithInvalidSignature";
                public const string TopLevelReferenceableElementsThatDontNeedSignature = "TopLevelReferenceableElementsThatDontNeedSignature";
                public const string TopLevelReferenceableElementThatDoesntNeedSignature = "TopLevelReferenceableElementThatDoesntNeedSignature";
                public const string ReferedAnonymousTypesByObject = "ReferedAnonymousTypesByObject";
                public const string ReferedAnonymousTypes = "ReferedAnonymousTypes";
            }
        }

        /// <summary>
        /// Static initializers run in the order written, so these arrays must stay above
        /// ValidImplicitCasts; moved below it, the dictionary would store null in their entries.
        /// </summary>
        private static readonly TypeKind[] ValidCastsToIntegerAndDecimal = { TypeKind.Boolean, TypeKind.Decimal, TypeKind.Integer, TypeKind.LongInteger, TypeKind.Text, TypeKind.LongIntegerReference, TypeKind.EntityReference, TypeKind.TextEntityReference, TypeKind.PhoneNumber, TypeKind.Email };

        /// <summary>
        /// One array instance is shared by three dictionary entries, so changing an element here
        /// changes all three.
        /// </summary>
        private static readonly TypeKind[] ValidCastsToIdentifier = { TypeKind.Text, TypeKind.TextEntityReference, TypeKind.PhoneNumber, TypeKind.Email }; 

        /// <summary>
        /// Shared by the Text and None entries; Date, the number kinds, Boolean and the reference
        /// kinds are all accepted for Text.
        /// </summary>
        private static readonly TypeKind[] ValidCastsToText = { TypeKind.Text, TypeKind.Date, TypeKind.DateTime, TypeKind.Time, TypeKind.Decimal, TypeKind.Integer, TypeKind.LongInteger, TypeKind.Boolean, TypeKind.LongIntegerReference, TypeKind.EntityReference, TypeKind.TextEntityReference, TypeKind.PhoneNumber, TypeKind.Email, TypeKind.Currency };

        /// <summary>
        /// For a key kind, the array lists the kinds accepted for it: the DateTime entry also lists
        /// Date and the LongInteger entry also lists Integer, while the Date and Integer entries
        /// list only themselves. Kinds without a key, such as Object, have no entry.
        /// </summary>
        public static readonly Dictionary<TypeKind, TypeKind[]> ValidImplicitCasts = new Dictionary<TypeKind, TypeKind[]>
        {
            { TypeKind.Boolean, new TypeKind[]{ TypeKind.Boolean } },
            { TypeKind.BinaryData, new TypeKind[]{ TypeKind.BinaryData } },
            { TypeKind.Currency, new TypeKind[]{ TypeKind.Currency } },
            { TypeKind.Date, new TypeKind[]{ TypeKind.Date } },
            { TypeKind.DateTime, new TypeKind[]{ TypeKind.Date, TypeKind.DateTime } },
            { TypeKind.Decimal, new TypeKind[]{ TypeKind.Decimal } },
            { TypeKind.EntityReference, ValidCastsToIdentifier },
            { TypeKind.Email, new TypeKind[]{ TypeKind.Email, TypeKind.Text } },
            { TypeKind.Integer, new TypeKind[]{ TypeKind.Integer } },
            { TypeKind.LongInteger, new TypeKind[]{ TypeKind.Integer, TypeKind.LongInteger  }},
            { TypeKind.LongIntegerReference, ValidCastsToIdentifier },
            { TypeKind.Record, new TypeKind[]{ TypeKind.Record } },
            { TypeKind.RecordList, new TypeKind[]{ TypeKind.RecordList } },
            { TypeKind.PhoneNumber, new TypeKind[]{ TypeKind.PhoneNumber, TypeKind.Text } },
            { TypeKind.Text, ValidCastsToText },
            { TypeKind.TextEntityReference, ValidCastsToIdentifier },
            { TypeKind.Time, new TypeKind[]{ TypeKind.Time } },
            { TypeKind.None, ValidCastsToText }
        };
    }
}
