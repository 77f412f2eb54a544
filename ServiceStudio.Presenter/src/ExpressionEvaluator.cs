/*
 * Evaluates expression trees against variable scopes by walking them as a visitor and keeping
 * intermediate results on a value stack: literals, operators, identifiers and calls each leave one
 * TypedValue, and EvaluateExpression pops the final one. Names resolve first through temporary
 * bindings, which are set while the tail of a dotted identifier or call chain is visited, and then
 * through the call-scope stack passed in by the caller, searched from the most recent scope down.
 * Calls whose reference is by name go to a fixed table of built-in functions, which unwrap their
 * arguments and delegate to ScriptableBuiltInFunction. Other calls build an argument map and go to
 * the action delegate supplied at construction. The nested types are the value wrapper, the
 * variable maps and the copyable scope stack that the evaluator shares with its callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;

/// <summary>
/// Every handler is written so that an element contributes exactly one value to _values: OnExit
/// handlers pop what their children pushed, and composite OnEnter handlers visit their own children
/// and return Handled. EvaluateExpression's depth check relies on that balance.
/// </summary>
internal class ExpressionEvaluator : ExpressionElementVisitor
{
    
    #region Delegates

    /// <summary>
    /// Arguments arrive in the order of the function's declared parameters, already converted to
    /// each parameter's type, unless the parameter delays evaluation; in that case the slot holds
    /// an untyped producer instead.
    /// </summary>
    public delegate TypedValue BuiltInFunction(TypedValue[] arguments);

    #endregion

    /// <summary>
    /// Receives the called action and its input values keyed by each parameter's scope name, and
    /// returns the value the call expression yields.
    /// </summary>
    internal delegate TypedValue ActionDelegate(IAction action, VariableMap arguments);

    #region Nested Classes

    /// <summary>
    /// A TypedValue whose raw value implements this interface can serve as the scope for the next
    /// segment of a dotted identifier or call chain; AsScope reads it that way.
    /// </summary>
    internal interface IVariableLookup
    {
        TypedValue this[string var] { get; set; }
    }

    /// <summary>
    /// ConvertToTypeReference uses StructureValue.GetSingletonValue and the name indexer to move
    /// between a named record and its singleton anonymous structure.
    /// </summary>
    internal interface IStructureValue : IVariableLookup
    {
        IStructureValue CloneStructure();

        IStructureValue StructureValue { get; }

        TypedValue GetSingletonValue();
    }

    /// <summary>
    /// Reached through AsStructure. Identifier and call indexers read an element with GetItemAt
    /// after evaluating the index expression to an integer.
    /// </summary>
    internal interface IIndexedValue
    {
        int Length { get; }

        int Position { get; set; }

        TypedValue GetItemAt(int index);

        IIndexedValue FilterItems(Func<TypedValue, bool> predicate);

        TypedValue Materialize();
    }

    /// <summary>
    /// Read-only adapter from a VariableMap. Reads go to the dictionary indexer, so a missing name
    /// throws KeyNotFoundException, and any assignment throws InvalidOperationException.
    /// </summary>
    internal sealed class VariableLookup : IVariableLookup
    {
        /// <summary>
        /// The map is shared, not copied, so changes made to it elsewhere show through this lookup.
        /// </summary>
        public readonly VariableMap Variables;

        public VariableLookup(VariableMap variables)
        {
            Variables = variables;
        }

        public TypedValue this[string var]
        {
            get { return Variables[var]; }
            set { throw new InvalidOperationException(); }
        }
    }

    /// <summary>
    /// A stack of call scopes. CopyStack walks the stack from bottom to top and pushes each copy,
    /// so the copy keeps the same order.
    /// </summary>
    internal sealed class EnvironmentStack : Stack<NodeScope>
    {
        public EnvironmentStack()
        {
        }

        /// <summary>
        /// Stack enumeration runs from the top down, which is why Reverse is needed here.
        /// CopyWithLabel gives each scope its own new VariableMap, so rebinding a name in the copy
        /// leaves the original maps unchanged. The TypedValue objects inside are the same instances
        /// in both stacks.
        /// </summary>
        public EnvironmentStack CopyStack()
        {
            var result = new EnvironmentStack();
            foreach (var scope in this.Reverse())
                result.Push(scope.CopyWithLabel());

            return result;
        }
    }

    /// <summary>
    /// One call frame. First is the node being executed, Second holds that frame's variables by
    /// name, and Label is the text that ToString shows for the frame.
    /// </summary>
    internal sealed class NodeScope : Pair<AbstractNode, VariableMap>
    {
        public readonly string Label;

        public NodeScope(AbstractNode first, VariableMap second, string label) : base(first, second)
        {
            Label = label;
        }

        public override string ToString()
        {
            return Label;
        }

        public NodeScope CopyWithLabel()
        {
            // Keeps the same node and label and builds a new variable dictionary that holds the
            // same TypedValue instances.
            return new NodeScope(First, Second.CopyVariables(), Label);
        }

        /// <summary>
        /// Two frames are equal when their nodes are equal, their variable maps pass
        /// HasSameElements, and their labels match under ordinal, case-sensitive string equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is NodeScope entry))
                return false;

            if (!First.Equals(entry.First) || !Second.HasSameElements(entry.Second))
                return false;

            return Label.Equals(entry.Label);
        }

        /// <summary>
        /// Combines the three parts with a seed-and-multiply scheme. It starts at 17, then for each
        /// part multiplies by 23 and adds that part's hash, or 7, 13 or 97 when the part is null.
        /// Example with all three null: 23*17+7 = 398, then 23*398+13 = 9167, then 23*9167+97 =
        /// 210938.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = 17;

            hash = 23 * hash + (First == null ? 7 : First.GetHashCode());
            hash = 23 * hash + (Second == null ? 13 : Second.GetHashCode());
            hash = 23 * hash + (Label == null ? 97 : Label.GetHashCode());
            return hash;
        }
    }

    /// <summary>
    /// Pairs a raw CLR value with the model type it is meant to have. The accessors below work in
    /// one of two ways. Some cast the raw value, which throws InvalidCastException unless it
    /// already has exactly that boxed type. Others go through System.Convert, which converts
    /// between numeric kinds.
    /// </summary>
    internal class TypedValue
    {
        /// <summary>
        /// Wrapped in a new ExpressionTypeReference on every construction, also when the model type
        /// passed in is null.
        /// </summary>
        public readonly ExpressionTypeReference Type;
        private readonly object _value;

        /// <summary>
        /// A null type is accepted only for untyped helpers: a VariableLookup, a producer
        /// Func&lt;TypedValue&gt; or a predicate Func&lt;TypedValue, bool&gt;. Delayed arguments in
        /// OnEnter(CallFunction) are such producers. Any other value paired with a null type fails
        /// the assertion.
        /// </summary>
        public TypedValue(AbstractType type, object value)
        {
            if (type == null && value is VariableLookup == false && value is Func<TypedValue> == false)
                DebugExtensions.MustBeTrue(value is Func<TypedValue, bool>);
            Type = new ExpressionTypeReference(type);
            _value = value;
        }

        /// <summary>
        /// Returns this same instance. CopyVariables uses it, so copied maps share their TypedValue
        /// objects with the source map.
        /// </summary>
        public TypedValue Self()
        {
            return this;
        }

        public object GetRawValue()
        {
            return _value;
        }

        /// <summary>
        /// True when this value's type equals the identifier type of the entity found under the key
        /// in the owning eSpace's MetaEntities. The cast requires that entry to be a MetaEntity.
        /// </summary>
        public bool IsEntityType(ObjectKey key)
        {
            return Type.Type == ((MetaEntity) Type.Type.OwnerESpace.MetaEntities[key]).IdentifierType;
        }

        /// <summary>
        /// True when this value's type is the entity itself or that entity's singleton anonymous
        /// structure; any other type gives false.
        /// </summary>
        public bool IsAnonymousOf(ObjectKey key)
        {
            var entity = Type.Type.OwnerESpace.MetaEntities[key];
            if (Type.Type != entity)
                return Type.Type == entity.SingletonAnonymousStructure;

            return true;
        }

        /// <summary>
        /// The identifier accessors cast directly. The raw value must be a boxed int for
        /// AsIdentifier, a boxed long for AsLongIdentifier and a string for AsTextIdentifier, so an
        /// int stored under a long type fails AsLongIdentifier.
        /// </summary>
        public int AsIdentifier()
        {
            return (int) _value;
        }

        public long AsLongIdentifier()
        {
            return (long) _value;
        }

        public string AsTextIdentifier()
        {
            return (string) _value;
        }

        /// <summary>
        /// Checks whether this value is an identifier of the fixed Kind entity; GetObjectKind then
        /// reads the same raw value as a text identifier.
        /// </summary>
        public bool IsKindEntity()
        {
            return IsEntityType(BridaNia.Model.Implementation.FixedKeys.Kind);
        }

        public AbstractObjectKind GetObjectKind()
        {
            return AbstractObjectKind.WithKindMetaEntityStaticRecordId(AsTextIdentifier());
        }

        /// <summary>
        /// Uses the raw value's own ToString, so numbers and dates get their default formatting for
        /// the current culture. A null raw value yields null rather than an empty string.
        /// </summary>
        public string AsText()
        {
            return _value?.ToString();
        }

        /// <summary>
        /// Convert.ToInt32 accepts any boxed numeric type or numeric string. It rounds a decimal to
        /// the nearest integer with ties to even, so 2.5 gives 2 and 3.5 gives 4. It throws
        /// OverflowException outside the int range and returns 0 for a null raw value.
        /// </summary>
        public int AsInteger()
        {
            return Convert.ToInt32(_value);
        }

        /// <summary>
        /// Same Convert rules as AsInteger, widened to the long range.
        /// </summary>
        public long AsLongInteger()
        {
            return Convert.ToInt64(_value);
        }

        public decimal AsDecimal()
        {
            return Convert.ToDecimal(_value);
        }

        /// <summary>
        /// Currency shares the decimal representation, so this is the same conversion as AsDecimal.
        /// </summary>
        public decimal AsCurrency()
        {
            return Convert.ToDecimal(_value);
        }

        /// <summary>
        /// Boolean and the three date-time accessors cast directly. Date, DateTime and Time values
        /// all store a DateTime and differ only in Type, so any of them can be read with any of the
        /// three date accessors.
        /// </summary>
        public bool AsBoolean()
        {
            return (bool) _value;
        }

        public DateTime AsDateTime()
        {
            return (DateTime) _value;
        }

        public DateTime AsDate()
        {
            return (DateTime) _value;
        }

        public DateTime AsTime()
        {
            return (DateTime) _value;
        }

        public Func<TypedValue, bool> AsPredicate()
        {
            return (Func<TypedValue, bool>) _value;
        }

        /// <summary>
        /// Producers are the delayed arguments built in OnEnter(CallFunction). Invoking one
        /// evaluates the argument at that moment and converts it to the parameter type.
        /// </summary>
        public Func<TypedValue> AsProducer()
        {
            return (Func<TypedValue>) _value;
        }

        public VariableLookup AsLinkedVariables()
        {
            return (VariableLookup) _value;
        }

        /// <summary>
        /// Accepts any IVariableLookup, structure values included, whereas AsLinkedVariables
        /// requires the concrete VariableLookup class.
        /// </summary>
        public IVariableLookup AsScope()
        {
            return (IVariableLookup) _value;
        }

        /// <summary>
        /// Compares raw values only and ignores Type, using object.Equals. Boxed numbers of
        /// different CLR types are therefore unequal: an Integer 1 against a LongInteger 1 gives
        /// false, while two null raw values give true. The Eq and NEq operators rely on this.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is TypedValue value))
                return false;
            return Equals(_value, value._value);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes the raw value only, consistent with Equals ignoring Type.
            return ObjectUtils.SafeGetHashCode(_value);
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return $@"{_value?.ToString()} ({Type?.ToString()})";
        }

        /// <summary>
        /// Wraps the target type and defers to ConvertToTypeReference, so the result may be this
        /// same instance with its original type.
        /// </summary>
        public TypedValue ConvertTo(AbstractType type)
        {
            return ConvertToTypeReference(new ExpressionTypeReference(type));
        }

        /// <summary>
        /// Converts only the pairs listed below. Every other combination returns this instance
        /// unchanged, with its original Type, so callers cannot assume the result carries the
        /// target type. That includes same-kind targets and Integer to Decimal. Example: a Decimal
        /// 2.7 converted to Integer goes through DecimalToInteger, while an Integer 3 converted to
        /// Decimal stays an Integer 3.
        /// </summary>
        public TypedValue ConvertToTypeReference(ExpressionTypeReference type)
        {
            switch (type.UnderlyingType)
            {
                // The source casts here are exact: the LongInteger case needs a boxed long, and
                // the Currency and Decimal cases need a boxed decimal.
                case TypeKind.Integer:
                    switch (Type.UnderlyingType)
                    {
                        case TypeKind.LongInteger:
                            return new TypedValue(type.Type, ScriptableBuiltInFunction.LongIntegerToInteger((long) _value));
                        case TypeKind.Currency:
                        case TypeKind.Decimal:
                            return new TypedValue(type.Type, ScriptableBuiltInFunction.DecimalToInteger((decimal) _value));
                        case TypeKind.Boolean:
                            return new TypedValue(type.Type, ScriptableBuiltInFunction.BooleanToInteger((bool) _value));
                    }

                    break;
                // A Boolean source goes through BooleanToInteger, and that result is stored under
                // the LongInteger target type.
                case TypeKind.LongInteger:
                    switch (Type.UnderlyingType)
                    {
                        case TypeKind.Currency:
                        case TypeKind.Decimal:
                            return new TypedValue(type.Type, ScriptableBuiltInFunction.DecimalToLongInteger((decimal) _value));
                        case TypeKind.Boolean:
                            return new TypedValue(type.Type, ScriptableBuiltInFunction.BooleanToInteger((bool) _value));
                    }

                    break;
                // Unlike the cases above, the source is read with AsDecimal, so any boxed numeric
                // type works; DecimalToBoolean gives the result.
                case TypeKind.Boolean:
                    switch (Type.UnderlyingType)
                    {
                        case TypeKind.Integer:
                        case TypeKind.LongInteger:
                        case TypeKind.Currency:
                        case TypeKind.Decimal:
                            return new TypedValue(type.Type, ScriptableBuiltInFunction.DecimalToBoolean(AsDecimal()));
                    }

                    break;
                // Records of the same type pass through unchanged. If this value is a named record
                // whose singleton anonymous structure is the target, it is unwrapped to its single
                // value. If the target is a named record whose singleton anonymous structure is
                // this value's type, the value is read from the structure under that record's
                // name. Other record pairs return this.
                case TypeKind.Record:
                    if (Type.UnderlyingType == TypeKind.Record && !Equals(type.Type, Type.Type))
                    {
                        var namedRecord = Type.Type as AbstractNamedRecord;
                        if (namedRecord != null && namedRecord.SingletonAnonymousStructure == type.Type)
                            return ((IStructureValue) _value).StructureValue.GetSingletonValue();

                        var namedRecordForm = type.Type as AbstractNamedRecord;
                        if (namedRecordForm != null && namedRecordForm.SingletonAnonymousStructure == Type.Type)
                            return ((IStructureValue) _value)[namedRecordForm.Name];
                    }

                    break;
            }

            return this;
        }

        /// <summary>
        /// Casts the raw value to IIndexedValue; the indexers in EvaluateIdentifierPart and
        /// OnEnter(CompoundCall) read elements through it.
        /// </summary>
        public IIndexedValue AsStructure()
        {
            return (IIndexedValue) _value;
        }
    }

    /// <summary>
    /// Variables of one scope keyed by name with the default string comparer, so lookups are
    /// ordinal and case-sensitive.
    /// </summary>
    internal sealed class VariableMap : Dictionary<string, TypedValue>
    {
        public VariableMap()
        {
        }

        public VariableMap(int capacity) : base(capacity)
        {
        }

        /// <summary>
        /// Builds a new dictionary with the same keys and the same TypedValue instances; later
        /// assignments to either map do not affect the other.
        /// </summary>
        public VariableMap CopyVariables()
        {
            var result = new VariableMap(Count);
            foreach (var entry in this)
                result.Add(entry.Key, entry.Value.Self());

            return result;
        }
    }

    #endregion

    #region Variables

    /// <summary>
    /// Operand stack shared by all handlers. Children push their results and parents pop them in
    /// reverse order, so a right operand comes off before the left one.
    /// </summary>
    private readonly Stack<TypedValue> _values = new Stack<TypedValue>();
    /// <summary>
    /// The eSpace whose basic types tag the values created by the factory methods at the end of the
    /// class.
    /// </summary>
    public readonly ESpace Space;
    /// <summary>
    /// Temporary bindings from the tail of a dotted identifier or call to the scope of the segment
    /// before it. Each is added just before the tail is visited and removed in a finally block, so
    /// a failure inside leaves no stale entry. GetFlattenedParameter checks these bindings before
    /// the call stack.
    /// </summary>
    private readonly Dictionary<IdentifierPart, IVariableLookup> _flattenedParameters = new Dictionary<IdentifierPart, IVariableLookup>();
    /// <summary>
    /// Invoked only for calls that are not built-ins; it is checked for null only when such a call
    /// is reached.
    /// </summary>
    private readonly ActionDelegate _actionCallEvaluator;
    /// <summary>
    /// Held by reference, not copied. AssignVariable therefore changes the caller's frames, and
    /// frames the caller pushes or pops affect later lookups.
    /// </summary>
    private readonly EnvironmentStack _functionCallStack;

    #endregion

    public ExpressionEvaluator(ESpace space, ActionDelegate actionCallEvaluator, EnvironmentStack functionCallStack)
    {
        Space = space;
        _actionCallEvaluator = actionCallEvaluator;
        _functionCallStack = functionCallStack;
    }

    #region Built-in Functions

    /// <summary>
    /// Compares the name against resource strings one at a time, in order, with ordinary
    /// case-sensitive string equality, and the first match wins. Each hit returns the matching
    /// method bound to this evaluator. The lookup runs on every call, up to 103 comparisons. An
    /// unknown name throws InvalidOperationException whose message is a resource text followed by
    /// the name.
    /// </summary>
    private BuiltInFunction GetBuiltInFunction(string name)
    {
        if (name == StringResources.LookupString(1153)) return If;
        if (name == StringResources.LookupString(1058)) return NewLine;
        if (name == StringResources.LookupString(1475)) return Index;
        if (name == StringResources.LookupString(1517)) return Length;
        if (name == StringResources.LookupString(1026)) return Replace;
        if (name == StringResources.LookupString(1050)) return ToLower;
        if (name == StringResources.LookupString(1042)) return ToUpper;
        if (name == StringResources.LookupString(1090)) return Trim;
        if (name == StringResources.LookupString(1129)) return TrimStart;
        if (name == StringResources.LookupString(1066)) return TrimEnd;
        if (name == StringResources.LookupString(1158)) return Abs;
        if (name == StringResources.LookupString(1477)) return Round;
        if (name == StringResources.LookupString(1093)) return Sqrt;
        if (name == StringResources.LookupString(1503)) return Trunc;
        if (name == StringResources.LookupString(1489)) return Power;
        if (name == StringResources.LookupString(1178)) return Mod;
        if (name == StringResources.LookupString(1182)) return Max;
        if (name == StringResources.LookupString(1170)) return Min;
        if (name == StringResources.LookupString(1112)) return Sign;
        if (name == StringResources.LookupString(1174)) return Chr;
        if (name == StringResources.LookupString(1510)) return Concat;
        if (name == StringResources.LookupString(1535)) return Substr;
        if (name == StringResources.LookupString(1082)) return AddDays;
        if (name == StringResources.LookupString(1198)) return AddHours;
        if (name == StringResources.LookupString(1263)) return AddMinutes;
        if (name == StringResources.LookupString(1127)) return AddMonths;
        if (name == StringResources.LookupString(1252)) return AddSeconds;
        if (name == StringResources.LookupString(1189)) return AddYears;
        if (name == StringResources.LookupString(1881)) return BuildDateTime;
        if (name == StringResources.LookupString(1212)) return CurrDate;
        if (name == StringResources.LookupString(1993)) return CurrDateTime;
        if (name == StringResources.LookupString(1227)) return CurrTime;
        if (name == StringResources.LookupString(1194)) return Day;
        if (name == StringResources.LookupString(1149)) return DayOfWeek;
        if (name == StringResources.LookupString(1218)) return DiffDays;
        if (name == StringResources.LookupString(1163)) return DiffHours;
        if (name == StringResources.LookupString(1988)) return DiffMinutes;
        if (name == StringResources.LookupString(2000)) return DiffSeconds;
        if (name == StringResources.LookupString(1107)) return Hour;
        if (name == StringResources.LookupString(1520)) return Minute;
        if (name == StringResources.LookupString(1515)) return Month;
        if (name == StringResources.LookupString(1074)) return NewDate;
        if (name == StringResources.LookupString(2028)) return NewDateTime;
        if (name == StringResources.LookupString(1098)) return NewTime;
        if (name == StringResources.LookupString(1033)) return Second;
        if (name == StringResources.LookupString(1110)) return Year;
        if (name == StringResources.LookupString(2040)) return BooleanToInteger;
        if (name == StringResources.LookupString(1899)) return BooleanToText;
        if (name == StringResources.LookupString(1633)) return DateTimeToDate;
        if (name == StringResources.LookupString(1650)) return DateTimeToText;
        if (name == StringResources.LookupString(1667)) return DateTimeToTime;
        if (name == StringResources.LookupString(1692)) return DateToDateTime;
        if (name == StringResources.LookupString(1265)) return DateToText;
        if (name == StringResources.LookupString(1551)) return DecimalToBoolean;
        if (name == StringResources.LookupString(1566)) return DecimalToInteger;
        if (name == StringResources.LookupString(1786)) return DecimalToIntegerValidate;
        if (name == StringResources.LookupString(257)) return DecimalToLongInteger;
        if (name == StringResources.LookupString(319)) return DecimalToLongIntegerValidate;
        if (name == StringResources.LookupString(276)) return LongIntegerToInteger;
        if (name == StringResources.LookupString(346)) return LongIntegerToIntegerValidate;
        if (name == StringResources.LookupString(485)) return LongIntegerToText;
        if (name == StringResources.LookupString(1893)) return DecimalToText;
        if (name == StringResources.LookupString(357)) return IdentifierToInteger;
        if (name == StringResources.LookupString(437)) return IdentifierToLongInteger;
        if (name == StringResources.LookupString(1581)) return IdentifierToText;
        if (name == StringResources.LookupString(1596)) return IntegerToBoolean;
        if (name == StringResources.LookupString(1603)) return IntegerToDecimal;
        if (name == StringResources.LookupString(393)) return IntegerToIdentifier;
        if (name == StringResources.LookupString(477)) return LongIntegerToIdentifier;
        if (name == StringResources.LookupString(1911)) return IntegerToText;
        if (name == StringResources.LookupString(1241)) return NullDate;
        if (name == StringResources.LookupString(1743)) return NullIdentifier;
        if (name == StringResources.LookupString(1808)) return NullObject;
        if (name == StringResources.LookupString(1837)) return NullBinary;
        if (name == StringResources.LookupString(47)) return NullTextIdentifier;
        if (name == StringResources.LookupString(1850)) return TextToDate;
        if (name == StringResources.LookupString(1709)) return TextToDateTime;
        if (name == StringResources.LookupString(136)) return TextToDateTimeValidate;
        if (name == StringResources.LookupString(60)) return TextToDateValidate;
        if (name == StringResources.LookupString(1921)) return TextToDecimal;
        if (name == StringResources.LookupString(145)) return TextToDecimalValidate;
        if (name == StringResources.LookupString(1618)) return TextToIdentifier;
        if (name == StringResources.LookupString(1965)) return TextToInteger;
        if (name == StringResources.LookupString(11)) return TextToLongInteger;
        if (name == StringResources.LookupString(205)) return TextToLongIntegerValidate;
        if (name == StringResources.LookupString(187)) return TextToIntegerValidate;
        if (name == StringResources.LookupString(1847)) return TextToTime;
        if (name == StringResources.LookupString(65)) return TextToTimeValidate;
        if (name == StringResources.LookupString(1806)) return TimeToText;
        if (name == StringResources.LookupString(1232)) return ToObject;
        if (name == StringResources.LookupString(1752)) return FormatCurrency;
        if (name == StringResources.LookupString(1939)) return FormatDecimal;
        if (name == StringResources.LookupString(1769)) return FormatFullDate;
        if (name == StringResources.LookupString(86)) return FormatFullDateTime;
        if (name == StringResources.LookupString(123)) return FormatMonthDayDate;
        if (name == StringResources.LookupString(1983)) return FormatPercent;
        if (name == StringResources.LookupString(25)) return FormatPhoneNumber;
        if (name == StringResources.LookupString(235)) return FormatShortDate;
        if (name == StringResources.LookupString(413)) return FormatShortDateTime;
        if (name == StringResources.LookupString(1819)) return FormatText;
        if (name == StringResources.LookupString(1868)) return FormatTime;
        if (name == StringResources.LookupString(417)) return FormatYearMonthDate;
        if (name == StringResources.LookupString(1726)) return FormatDateTime;

        throw new InvalidOperationException(StringResources.LookupString(251) + name);
    }

    /// <summary>
    /// Only the chosen branch runs. Arguments 1 and 2 must arrive as producers, which
    /// OnEnter(CallFunction) builds for parameters marked DelayEvaluation. Argument 0 must already
    /// be an evaluated Boolean, because it is cast directly.
    /// </summary>
    private TypedValue If(TypedValue[] arguments)
    {
        if (arguments[0].AsBoolean())
            return arguments[1].AsProducer()();

        return arguments[2].AsProducer()();
    }

    /// <summary>
    /// Ignores its arguments and returns the platform line separator, so the text differs between
    /// Windows and Unix hosts.
    /// </summary>
    private TypedValue NewLine(TypedValue[] arguments)
    {
        return TextValue(Environment.NewLine);
    }

    /// <summary>
    /// Reads five arguments in order: the text, the search text, the start position, whether to
    /// search from the end and whether to ignore case. ScriptableBuiltInFunction.Index does the
    /// search.
    /// </summary>
    private TypedValue Index(TypedValue[] arguments)
    {
        var text = arguments[0].AsText();
        var search = arguments[1].AsText();
        var startIndex = arguments[2].AsInteger();
        var searchFromEnd = arguments[3].AsBoolean();
        var ignoreCase = arguments[4].AsBoolean();
        return IntegerValue(ScriptableBuiltInFunction.Index(text, search, startIndex, searchFromEnd, ignoreCase));
    }

    /// <summary>
    /// Counts UTF-16 code units, so a character outside the Basic Multilingual Plane counts as 2.
    /// </summary>
    private TypedValue Length(TypedValue[] arguments)
    {
        return IntegerValue(arguments[0].AsText().Length);
    }

    /// <summary>
    /// string.Replace is ordinal and case-sensitive and replaces every occurrence. An empty search
    /// text makes it throw ArgumentException.
    /// </summary>
    private TypedValue Replace(TypedValue[] arguments)
    {
        var text = arguments[0].AsText();
        var search = arguments[1].AsText();
        var replacement = arguments[2].AsText();
        return TextValue(text.Replace(search, replacement));
    }

    /// <summary>
    /// String.ToLower and ToUpper use the current culture, so results can vary with the host's
    /// culture setting.
    /// </summary>
    private TypedValue ToLower(TypedValue[] arguments)
    {
        return TextValue(arguments[0].AsText().ToLower());
    }

    private TypedValue ToUpper(TypedValue[] arguments)
    {
        return TextValue(arguments[0].AsText().ToUpper());
    }

    /// <summary>
    /// Trims only the space character. Tabs and line breaks stay, so a tab, an a and a space
    /// becomes the tab and the a.
    /// </summary>
    private TypedValue Trim(TypedValue[] arguments)
    {
        return TextValue(arguments[0].AsText().Trim(' '));
    }

    /// <summary>
    /// Same space-only rule as Trim, applied to the start; TrimEnd applies it to the end.
    /// </summary>
    private TypedValue TrimStart(TypedValue[] arguments)
    {
        return TextValue(arguments[0].AsText().TrimStart(' '));
    }

    private TypedValue TrimEnd(TypedValue[] arguments)
    {
        return TextValue(arguments[0].AsText().TrimEnd(' '));
    }

    /// <summary>
    /// The numeric built-ins read every argument with AsDecimal and return a Decimal, so Abs of an
    /// Integer -3 yields a Decimal 3.
    /// </summary>
    private TypedValue Abs(TypedValue[] arguments)
    {
        return DecimalValue(ScriptableBuiltInFunction.Abs(arguments[0].AsDecimal()));
    }

    /// <summary>
    /// The second argument is read with AsInteger as the number of digits and passed straight to
    /// ScriptableBuiltInFunction.Round.
    /// </summary>
    private TypedValue Round(TypedValue[] arguments)
    {
        return DecimalValue(ScriptableBuiltInFunction.Round(arguments[0].AsDecimal(), arguments[1].AsInteger()));
    }

    private TypedValue Sqrt(TypedValue[] arguments)
    {
        return DecimalValue(ScriptableBuiltInFunction.Sqrt(arguments[0].AsDecimal()));
    }

    private TypedValue Trunc(TypedValue[] arguments)
    {
        return DecimalValue(ScriptableBuiltInFunction.Trunc(arguments[0].AsDecimal()));
    }

    private TypedValue Power(TypedValue[] arguments)
    {
        return DecimalValue(ScriptableBuiltInFunction.Power(arguments[0].AsDecimal(), arguments[1].AsDecimal()));
    }

    private TypedValue Mod(TypedValue[] arguments)
    {
        return DecimalValue(ScriptableBuiltInFunction.Mod(arguments[0].AsDecimal(), arguments[1].AsDecimal()));
    }

    /// <summary>
    /// Max and Min also return Decimal: Max of Integers 2 and 3 yields a Decimal 3. Comparing that
    /// result with an Integer needs an explicit conversion, because relational operators require
    /// both sides to be of the same kind.
    /// </summary>
    private TypedValue Max(TypedValue[] arguments)
    {
        return DecimalValue(ScriptableBuiltInFunction.Max(arguments[0].AsDecimal(), arguments[1].AsDecimal()));
    }

    private TypedValue Min(TypedValue[] arguments)
    {
        return DecimalValue(ScriptableBuiltInFunction.Min(arguments[0].AsDecimal(), arguments[1].AsDecimal()));
    }

    private TypedValue Sign(TypedValue[] arguments)
    {
        return DecimalValue(ScriptableBuiltInFunction.Sign(arguments[0].AsDecimal()));
    }

    /// <summary>
    /// The code argument is read with AsInteger, so a Decimal argument is rounded to the nearest
    /// integer first.
    /// </summary>
    private TypedValue Chr(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.Chr(arguments[0].AsInteger()));
    }

    /// <summary>
    /// Takes exactly two texts. Unlike the + operator, no type check chooses between text and
    /// numeric addition.
    /// </summary>
    private TypedValue Concat(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.Concat(arguments[0].AsText(), arguments[1].AsText()));
    }

    /// <summary>
    /// Arguments are the text, a start position and a length, all handed to
    /// ScriptableBuiltInFunction.Substr.
    /// </summary>
    private TypedValue Substr(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.Substr(arguments[0].AsText(), arguments[1].AsInteger(), arguments[2].AsInteger()));
    }

    /// <summary>
    /// The Add functions read the date with AsDateTime, which accepts Date, Time and DateTime
    /// values alike, and tag every result as DateTime.
    /// </summary>
    private TypedValue AddDays(TypedValue[] arguments)
    {
        return DateTimeValue(ScriptableBuiltInFunction.AddDays(arguments[0].AsDateTime(), arguments[1].AsInteger()));
    }

    private TypedValue AddHours(TypedValue[] arguments)
    {
        return DateTimeValue(ScriptableBuiltInFunction.AddHours(arguments[0].AsDateTime(), arguments[1].AsInteger()));
    }

    private TypedValue AddMinutes(TypedValue[] arguments)
    {
        return DateTimeValue(ScriptableBuiltInFunction.AddMinutes(arguments[0].AsDateTime(), arguments[1].AsInteger()));
    }

    private TypedValue AddMonths(TypedValue[] arguments)
    {
        return DateTimeValue(ScriptableBuiltInFunction.AddMonths(arguments[0].AsDateTime(), arguments[1].AsInteger()));
    }

    private TypedValue AddSeconds(TypedValue[] arguments)
    {
        return DateTimeValue(ScriptableBuiltInFunction.AddSeconds(arguments[0].AsDateTime(), arguments[1].AsInteger()));
    }

    private TypedValue AddYears(TypedValue[] arguments)
    {
        return DateTimeValue(ScriptableBuiltInFunction.AddYears(arguments[0].AsDateTime(), arguments[1].AsInteger()));
    }

    /// <summary>
    /// Passes argument 0 as a Date and argument 1 as a Time to
    /// ScriptableBuiltInFunction.BuildDateTime, and tags the combined result as DateTime.
    /// </summary>
    private TypedValue BuildDateTime(TypedValue[] arguments)
    {
        return DateTimeValue(ScriptableBuiltInFunction.BuildDateTime(arguments[0].AsDate(), arguments[1].AsTime()));
    }

    /// <summary>
    /// CurrDate, CurrDateTime and CurrTime ignore their arguments and read the current moment each
    /// time they are evaluated, so two evaluations can differ.
    /// </summary>
    private TypedValue CurrDate(TypedValue[] arguments)
    {
        return DateValue(ScriptableBuiltInFunction.CurrDate());
    }

    private TypedValue CurrDateTime(TypedValue[] arguments)
    {
        return DateTimeValue(ScriptableBuiltInFunction.CurrDateTime());
    }

    private TypedValue CurrTime(TypedValue[] arguments)
    {
        return TimeValue(ScriptableBuiltInFunction.CurrTime());
    }

    /// <summary>
    /// The part extractors read any stored DateTime and return an Integer.
    /// </summary>
    private TypedValue Day(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.Day(arguments[0].AsDateTime()));
    }

    private TypedValue DayOfWeek(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.DayOfWeek(arguments[0].AsDateTime()));
    }

    /// <summary>
    /// Passes both dates in argument order; each Diff function returns an Integer.
    /// </summary>
    private TypedValue DiffDays(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.DiffDays(arguments[0].AsDateTime(), arguments[1].AsDateTime()));
    }

    private TypedValue DiffHours(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.DiffHours(arguments[0].AsDateTime(), arguments[1].AsDateTime()));
    }

    private TypedValue DiffMinutes(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.DiffMinutes(arguments[0].AsDateTime(), arguments[1].AsDateTime()));
    }

    private TypedValue DiffSeconds(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.DiffSeconds(arguments[0].AsDateTime(), arguments[1].AsDateTime()));
    }

    private TypedValue Hour(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.Hour(arguments[0].AsDateTime()));
    }

    private TypedValue Minute(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.Minute(arguments[0].AsDateTime()));
    }

    private TypedValue Month(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.Month(arguments[0].AsDateTime()));
    }

    /// <summary>
    /// The three integers are passed in argument order; validating them is left to
    /// ScriptableBuiltInFunction.NewDate.
    /// </summary>
    private TypedValue NewDate(TypedValue[] arguments)
    {
        return DateValue(ScriptableBuiltInFunction.NewDate(arguments[0].AsInteger(), arguments[1].AsInteger(), arguments[2].AsInteger()));
    }

    /// <summary>
    /// Six integers, passed in argument order.
    /// </summary>
    private TypedValue NewDateTime(TypedValue[] arguments)
    {
        return DateTimeValue(ScriptableBuiltInFunction.NewDateTime(arguments[0].AsInteger(), arguments[1].AsInteger(), arguments[2].AsInteger(),
            arguments[3].AsInteger(), arguments[4].AsInteger(), arguments[5].AsInteger()));
    }

    private TypedValue NewTime(TypedValue[] arguments)
    {
        return TimeValue(ScriptableBuiltInFunction.NewTime(arguments[0].AsInteger(), arguments[1].AsInteger(), arguments[2].AsInteger()));
    }

    private TypedValue Second(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.Second(arguments[0].AsDateTime()));
    }

    private TypedValue Year(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.Year(arguments[0].AsDateTime()));
    }

    private TypedValue BooleanToInteger(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.BooleanToInteger(arguments[0].AsBoolean()));
    }

    private TypedValue BooleanToText(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.BooleanToText(arguments[0].AsBoolean()));
    }

    /// <summary>
    /// The result is tagged Date. The stored DateTime is whatever
    /// ScriptableBuiltInFunction.DateTimeToDate returns.
    /// </summary>
    private TypedValue DateTimeToDate(TypedValue[] arguments)
    {
        return DateValue(ScriptableBuiltInFunction.DateTimeToDate(arguments[0].AsDateTime()));
    }

    private TypedValue DateTimeToText(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.DateTimeToText(arguments[0].AsDateTime()));
    }

    private TypedValue DateTimeToTime(TypedValue[] arguments)
    {
        return TimeValue(ScriptableBuiltInFunction.DateTimeToTime(arguments[0].AsDateTime()));
    }

    private TypedValue DateToDateTime(TypedValue[] arguments)
    {
        return DateTimeValue(ScriptableBuiltInFunction.DateToDateTime(arguments[0].AsDate()));
    }

    private TypedValue DateToText(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.DateToText(arguments[0].AsDate()));
    }

    private TypedValue DecimalToBoolean(TypedValue[] arguments)
    {
        return BooleanValue(ScriptableBuiltInFunction.DecimalToBoolean(arguments[0].AsDecimal()));
    }

    private TypedValue DecimalToInteger(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.DecimalToInteger(arguments[0].AsDecimal()));
    }

    private TypedValue DecimalToIntegerValidate(TypedValue[] arguments)
    {
        // The Validate variants return a Boolean computed by the ScriptableBuiltInFunction method
        // of the same name.
        return BooleanValue(ScriptableBuiltInFunction.DecimalToIntegerValidate(arguments[0].AsDecimal()));
    }

    private TypedValue DecimalToLongInteger(TypedValue[] arguments)
    {
        return LongIntegerValue(ScriptableBuiltInFunction.DecimalToLongInteger(arguments[0].AsDecimal()));
    }

    private TypedValue DecimalToLongIntegerValidate(TypedValue[] arguments)
    {
        return BooleanValue(ScriptableBuiltInFunction.DecimalToLongIntegerValidate(arguments[0].AsDecimal()));
    }

    private TypedValue LongIntegerToInteger(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.LongIntegerToInteger(arguments[0].AsLongInteger()));
    }

    private TypedValue LongIntegerToIntegerValidate(TypedValue[] arguments)
    {
        return BooleanValue(ScriptableBuiltInFunction.LongIntegerToIntegerValidate(arguments[0].AsLongInteger()));
    }

    /// <summary>
    /// The result is tagged with the TextIdentifier basic type rather than Text, unlike
    /// IntegerToText and DecimalToText.
    /// </summary>
    private TypedValue LongIntegerToText(TypedValue[] arguments)
    {
        return TextIdentifierValue(ScriptableBuiltInFunction.LongIntegerToText(arguments[0].AsLongInteger()));
    }

    private TypedValue DecimalToText(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.DecimalToText(arguments[0].AsDecimal()));
    }

    /// <summary>
    /// The identifier readers cast exactly. The argument must hold a boxed int here, a boxed long
    /// for IdentifierToLongInteger and a string for IdentifierToText.
    /// </summary>
    private TypedValue IdentifierToInteger(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.IdentifierToInteger(arguments[0].AsIdentifier()));
    }

    private TypedValue IdentifierToLongInteger(TypedValue[] arguments)
    {
        return LongIntegerValue(ScriptableBuiltInFunction.IdentifierToLongInteger(arguments[0].AsLongIdentifier()));
    }

    private TypedValue IdentifierToText(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.IdentifierToText(arguments[0].AsTextIdentifier()));
    }

    private TypedValue IntegerToBoolean(TypedValue[] arguments)
    {
        return BooleanValue(ScriptableBuiltInFunction.IntegerToBoolean(arguments[0].AsInteger()));
    }

    private TypedValue IntegerToDecimal(TypedValue[] arguments)
    {
        return DecimalValue(ScriptableBuiltInFunction.IntegerToDecimal(arguments[0].AsInteger()));
    }

    /// <summary>
    /// Produces a basic IntegerIdentifier value that is tied to no entity; IntegerEntityValue is
    /// the entity-specific form.
    /// </summary>
    private TypedValue IntegerToIdentifier(TypedValue[] arguments)
    {
        return IdentifierValue(ScriptableBuiltInFunction.IntegerToIdentifier(arguments[0].AsInteger()));
    }

    private TypedValue LongIntegerToIdentifier(TypedValue[] arguments)
    {
        return LongIdentifierValue(ScriptableBuiltInFunction.LongIntegerToIdentifier(arguments[0].AsLongInteger()));
    }

    private TypedValue IntegerToText(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.IntegerToText(arguments[0].AsInteger()));
    }

    /// <summary>
    /// The Null functions ignore their arguments and wrap the value supplied by
    /// ScriptableBuiltInFunction in the matching basic type.
    /// </summary>
    private TypedValue NullDate(TypedValue[] arguments)
    {
        return DateValue(ScriptableBuiltInFunction.NullDate());
    }

    private TypedValue NullIdentifier(TypedValue[] arguments)
    {
        return IdentifierValue(ScriptableBuiltInFunction.NullIdentifier());
    }

    private TypedValue NullObject(TypedValue[] arguments)
    {
        return ObjectValue(ScriptableBuiltInFunction.NullObject());
    }

    private TypedValue NullBinary(TypedValue[] arguments)
    {
        return BinaryValue(ScriptableBuiltInFunction.NullBinary());
    }

    private TypedValue NullTextIdentifier(TypedValue[] arguments)
    {
        return TextIdentifierValue(ScriptableBuiltInFunction.NullTextIdentifier());
    }

    /// <summary>
    /// Text parsing is delegated entirely to ScriptableBuiltInFunction; each Validate companion
    /// returns a Boolean rather than a converted value.
    /// </summary>
    private TypedValue TextToDate(TypedValue[] arguments)
    {
        return DateValue(ScriptableBuiltInFunction.TextToDate(arguments[0].AsText()));
    }

    private TypedValue TextToDateTime(TypedValue[] arguments)
    {
        return DateTimeValue(ScriptableBuiltInFunction.TextToDateTime(arguments[0].AsText()));
    }

    private TypedValue TextToDateTimeValidate(TypedValue[] arguments)
    {
        return BooleanValue(ScriptableBuiltInFunction.TextToDateTimeValidate(arguments[0].AsText()));
    }

    private TypedValue TextToDateValidate(TypedValue[] arguments)
    {
        return BooleanValue(ScriptableBuiltInFunction.TextToDateValidate(arguments[0].AsText()));
    }

    private TypedValue TextToDecimal(TypedValue[] arguments)
    {
        return DecimalValue(ScriptableBuiltInFunction.TextToDecimal(arguments[0].AsText()));
    }

    private TypedValue TextToDecimalValidate(TypedValue[] arguments)
    {
        return BooleanValue(ScriptableBuiltInFunction.TextToDecimalValidate(arguments[0].AsText()));
    }

    /// <summary>
    /// The result is tagged TextIdentifier.
    /// </summary>
    private TypedValue TextToIdentifier(TypedValue[] arguments)
    {
        return TextIdentifierValue(ScriptableBuiltInFunction.TextToIdentifier(arguments[0].AsText()));
    }

    private TypedValue TextToInteger(TypedValue[] arguments)
    {
        return IntegerValue(ScriptableBuiltInFunction.TextToInteger(arguments[0].AsText()));
    }

    private TypedValue TextToLongInteger(TypedValue[] arguments)
    {
        return LongIntegerValue(ScriptableBuiltInFunction.TextToLongInteger(arguments[0].AsText()));
    }

    private TypedValue TextToLongIntegerValidate(TypedValue[] arguments)
    {
        return BooleanValue(ScriptableBuiltInFunction.TextToLongIntegerValidate(arguments[0].AsText()));
    }

    private TypedValue TextToIntegerValidate(TypedValue[] arguments)
    {
        return BooleanValue(ScriptableBuiltInFunction.TextToIntegerValidate(arguments[0].AsText()));
    }

    private TypedValue TextToTime(TypedValue[] arguments)
    {
        return TimeValue(ScriptableBuiltInFunction.TextToTime(arguments[0].AsText()));
    }

    private TypedValue TextToTimeValidate(TypedValue[] arguments)
    {
        return BooleanValue(ScriptableBuiltInFunction.TextToTimeValidate(arguments[0].AsText()));
    }

    private TypedValue TimeToText(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.TimeToText(arguments[0].AsTime()));
    }

    /// <summary>
    /// Hands over the whole TypedValue, type included, rather than just its raw value, and tags the
    /// result as Object.
    /// </summary>
    private TypedValue ToObject(TypedValue[] arguments)
    {
        return ObjectValue(ScriptableBuiltInFunction.ToObject(arguments[0]));
    }

    /// <summary>
    /// The format functions pass their arguments by position. Numeric inputs go through AsCurrency,
    /// AsDecimal or AsInteger, so an Integer amount is accepted where a Decimal is expected.
    /// </summary>
    private TypedValue FormatCurrency(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.FormatCurrency(arguments[0].AsCurrency(), arguments[1].AsText(), arguments[2].AsInteger(),
            arguments[3].AsText(), arguments[4].AsText()));
    }

    private TypedValue FormatDecimal(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.FormatDecimal(arguments[0].AsDecimal(), arguments[1].AsInteger(), arguments[2].AsText(),
            arguments[3].AsText()));
    }

    private TypedValue FormatFullDate(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.FormatFullDate(arguments[0].AsDate(), arguments[1].AsText()));
    }

    private TypedValue FormatFullDateTime(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.FormatFullDateTime(arguments[0].AsDateTime(), arguments[1].AsText(), arguments[2].AsText()));
    }

    private TypedValue FormatMonthDayDate(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.FormatMonthDayDate(arguments[0].AsDate(), arguments[1].AsText()));
    }

    private TypedValue FormatPercent(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.FormatPercent(arguments[0].AsDecimal(), arguments[1].AsInteger(), arguments[2].AsText()));
    }

    /// <summary>
    /// Seven arguments in order: the number text, three integers and three texts.
    /// </summary>
    private TypedValue FormatPhoneNumber(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.FormatPhoneNumber(arguments[0].AsText(), arguments[1].AsInteger(), arguments[2].AsInteger(),
            arguments[3].AsInteger(), arguments[4].AsText(), arguments[5].AsText(), arguments[6].AsText()));
    }

    private TypedValue FormatShortDate(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.FormatShortDate(arguments[0].AsDate(), arguments[1].AsText()));
    }

    private TypedValue FormatShortDateTime(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.FormatShortDateTime(arguments[0].AsDateTime(), arguments[1].AsText(), arguments[2].AsText()));
    }

    /// <summary>
    /// Arguments are a text, two integers, a Boolean and a text. The Boolean is cast, so it must
    /// already hold a bool.
    /// </summary>
    private TypedValue FormatText(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.FormatText(arguments[0].AsText(), arguments[1].AsInteger(), arguments[2].AsInteger(),
            arguments[3].AsBoolean(), arguments[4].AsText()));
    }

    private TypedValue FormatTime(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.FormatTime(arguments[0].AsTime(), arguments[1].AsText()));
    }

    private TypedValue FormatYearMonthDate(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.FormatYearMonthDate(arguments[0].AsDate(), arguments[1].AsText()));
    }

    private TypedValue FormatDateTime(TypedValue[] arguments)
    {
        return TextValue(ScriptableBuiltInFunction.FormatDateTime(arguments[0].AsDateTime(), arguments[1].AsText()));
    }

    #endregion

    /// <summary>
    /// Resolves the name first. If the part has an indexer, the index expression is evaluated on
    /// the same value stack and popped with AsInteger, which rounds a Decimal index. Example: for
    /// items[2], the list value is found, 2 is pushed and popped, and GetItemAt(2) becomes the
    /// result.
    /// </summary>
    private TypedValue EvaluateIdentifierPart(IdentifierPart part)
    {
        var value = GetFlattenedParameter(part);
        if (part.Indexer != null)
        {
            var indexed = value.AsStructure();
            part.Indexer.IndexerExpressionElement.Accept(this);
            var index = _values.Pop().AsInteger();
            value = indexed.GetItemAt(index);
        }

        return value;
    }

    /// <summary>
    /// A binding in _flattenedParameters, placed there while the tail of a dotted name is visited,
    /// wins over the call stack. Otherwise frames are searched from the most recently pushed down,
    /// so an inner frame's variable hides an outer one with the same name. No match throws
    /// InvalidOperationException.
    /// </summary>
    private TypedValue GetFlattenedParameter(IdentifierPart part)
    {
        var parameter = part.Reference.DisplayValue;
        var parameters = CollectionsExtensions.GetValueOrDefault(_flattenedParameters, part);
        if (parameters != null) return parameters[parameter];

        foreach (NodeScope scope in _functionCallStack)
        {
            if(scope.Second.TryGetValue(parameter, out TypedValue result))
                return result;
        }

        throw new InvalidOperationException();
    }

    /// <summary>
    /// Rebinds a parameter that was already evaluated.
    /// </summary>
    public void AssignVariable(AbstractExpression expression, TypedValue value)
    {
        // Uses the expression's text as the variable name and replaces the value in the innermost
        // frame that already has that name. It never creates a new entry, and it throws
        // InvalidOperationException when no frame holds the name.
        var name = expression.GetText();
        foreach (NodeScope entry in _functionCallStack)
        {
            if(entry.Second.ContainsKey(name))
            {
                entry.Second[name] = value;
                return;
            }
        }

        throw new InvalidOperationException();
    }

    /// <summary>
    /// Records the stack depth, evaluates the root element, pops its single result and asserts the
    /// depth is back where it started. The stack is shared and may already hold values when this
    /// runs, which is why depth, not emptiness, is checked.
    /// </summary>
    public TypedValue EvaluateExpression(AbstractExpression expression)
    {
        var initialDepth = _values.Count;
        expression.RootExpressionElement.Accept(this);
        var result = _values.Pop();
        DebugExtensions.MustBeEqualTo(_values.Count, initialDepth);
        return result;
    }

    #region OnExit

    #region Identifier

    /// <summary>
    /// Turns a reference expression into a literal value according to its type. Missing Boolean or
    /// numeric literals fall back to false or 0 through GetValueOrDefault, and a LongInteger
    /// reference is read as an int literal and widened. Returns null when the reference has no
    /// type, has another kind, or matches no static record, and callers get that null as is.
    /// </summary>
    public TypedValue EvaluateReference(ReferenceExpression reference)
    {
        if (reference.Type != null)
        {
            switch (reference.Type.UnderlyingType)
            {
                case TypeKind.Boolean:
                    return BooleanValue(reference.AsBooleanLiteral().GetValueOrDefault());
                case TypeKind.Decimal:
                case TypeKind.Currency:
                    return DecimalValue(reference.AsDecimalLiteral().GetValueOrDefault());
                case TypeKind.Integer:
                    return IntegerValue(reference.AsIntegerLiteral().GetValueOrDefault());
                case TypeKind.LongInteger:
                    return LongIntegerValue(reference.AsIntegerLiteral().GetValueOrDefault());
                case TypeKind.Text:
                case TypeKind.Email:
                case TypeKind.PhoneNumber:
                    return TextValue(reference.AsTextLiteral());
                // Searches the static records of the referenced object's parent entity for one
                // whose display name equals the reference text, and returns the text of its
                // identifier attribute tagged as Text. Single requires exactly one referred
                // object, and SingleOrDefault throws if two records share the display name.
                case TypeKind.TextIdentifier:
                    var entity = reference.ReferedObjects.Single().GetParent() as AbstractEntity;
                    if (entity != null && entity.IsUserVisible)
                    {
                        var staticRecord = entity.GetStaticRecords()
                            .SingleOrDefault(record => record.GetDisplayNameUsedInReference(null) == reference.Text.ToString());
                        if (staticRecord != null)
                            return TextValue(staticRecord.GetValueForAttribute(entity.GetIdentifier()).AsTextLiteral());
                    }

                    break;
            }
        }

        return null;
    }

    /// <summary>
    /// Pops the operand pushed by the child and pushes the result. Not accepts only Boolean, and
    /// Negate accepts only Integer, LongInteger and Decimal. Negating a Currency value throws
    /// InvalidOperationException, as does any other operator.
    /// </summary>
    public override void OnExit(UnaryOperation element)
    {
        var oldValue = _values.Pop();
        TypedValue newValue;
        switch (element.Operator)
        {
            case UnaryOperator.Not:
                if (oldValue.Type.UnderlyingType == TypeKind.Boolean)
                    newValue = BooleanValue(!oldValue.AsBoolean());
                else
                    throw new InvalidOperationException();
                break;
            case UnaryOperator.Negate:
                if (oldValue.Type.UnderlyingType == TypeKind.Integer)
                    newValue = IntegerValue(-oldValue.AsInteger());
                else if (oldValue.Type.UnderlyingType == TypeKind.LongInteger)
                    newValue = LongIntegerValue(-oldValue.AsLongInteger());
                else if (oldValue.Type.UnderlyingType == TypeKind.Decimal)
                    newValue = DecimalValue(-oldValue.AsDecimal());
                else
                    throw new InvalidOperationException();
                break;
            default:
                throw new InvalidOperationException();
        }

        _values.Push(newValue);
    }

    /// <summary>
    /// Short-circuits And and Or: the left side is evaluated and popped, and the right side is
    /// visited only when it can change the result. Each of these paths leaves exactly one value and
    /// returns Handled. Other operators fall through to the base OnEnter, and OnExit combines their
    /// two values.
    /// </summary>
    public override VisitorResult OnEnter(BinaryOperation element)
    {
        switch (element.Operator)
        {
            case BinaryOperator.And:
            {
                var result = element.LeftSide.Accept(this);
                // When the left side is true, the result of And equals the right side's value, so
                // the Boolean the right side pushes is left as the result. Example: true And false
                // leaves false.
                if (!_values.Pop().AsBoolean())
                    _values.Push(BooleanValue(false));
                else
                    element.RightSide.Accept(this);

                return VisitorResult.Handled;
            }
            case BinaryOperator.Or:
                element.LeftSide.Accept(this);
                // Mirror of And: a true left side already decides Or, so the right side is
                // skipped; false Or x leaves the value of x.
                if (_values.Pop().AsBoolean())
                {
                    _values.Push(BooleanValue(true));
                }
                else
                {
                    element.RightSide.Accept(this);
                }
                return VisitorResult.Handled;
        }

        return base.OnEnter(element);
    }

    /// <summary>
    /// The right operand was pushed last, so it is popped first. Arithmetic operators choose the
    /// kind of their result by the first of Text (Plus only), Decimal, Integer and LongInteger that
    /// either side has. Relational operators need both sides to be of the same kind, Decimal,
    /// Integer or LongInteger, and throw otherwise.
    /// </summary>
    public override void OnExit(BinaryOperation element)
    {
        var right = _values.Pop();
        var left = _values.Pop();
        TypedValue newValue;
        switch (element.Operator)
        {
            case BinaryOperator.And:
                newValue = BooleanValue(left.AsBoolean() && right.AsBoolean());
                break;
            case BinaryOperator.Or:
                newValue = BooleanValue(left.AsBoolean() || right.AsBoolean());
                break;
            // Compares raw values through TypedValue.Equals. An Integer 3 against an Integer 3
            // gives true, but an Integer 3 against a Decimal 3 gives false, because a boxed int
            // never equals a boxed decimal.
            case BinaryOperator.Eq:
                newValue = BooleanValue(object.Equals(left, right));
                break;
            case BinaryOperator.NEq:
                newValue = BooleanValue(!object.Equals(left, right));
                break;
            case BinaryOperator.GT:
                if (left.Type.UnderlyingType == TypeKind.Decimal && right.Type.UnderlyingType == TypeKind.Decimal)
                    newValue = BooleanValue(left.AsDecimal() > right.AsDecimal());
                else if (left.Type.UnderlyingType == TypeKind.Integer && right.Type.UnderlyingType == TypeKind.Integer)
                    newValue = BooleanValue(left.AsInteger() > right.AsInteger());
                else if (left.Type.UnderlyingType == TypeKind.LongInteger && right.Type.UnderlyingType == TypeKind.LongInteger)
                    newValue = BooleanValue(left.AsLongInteger() > right.AsLongInteger());
                else
                    throw new InvalidOperationException();
                break;
            case BinaryOperator.GE:
                if (left.Type.UnderlyingType == TypeKind.Decimal && right.Type.UnderlyingType == TypeKind.Decimal)
                    newValue = BooleanValue(left.AsDecimal() >= right.AsDecimal());
                else if (left.Type.UnderlyingType == TypeKind.Integer && right.Type.UnderlyingType == TypeKind.Integer)
                    newValue = BooleanValue(left.AsInteger() >= right.AsInteger());
                else if (left.Type.UnderlyingType == TypeKind.LongInteger && right.Type.UnderlyingType == TypeKind.LongInteger)
                    newValue = BooleanValue(left.AsLongInteger() >= right.AsLongInteger());
                else
                    throw new InvalidOperationException();
                break;
            case BinaryOperator.LT:
                if (left.Type.UnderlyingType == TypeKind.Decimal && right.Type.UnderlyingType == TypeKind.Decimal)
                    newValue = BooleanValue(left.AsDecimal() < right.AsDecimal());
                else if (left.Type.UnderlyingType == TypeKind.Integer && right.Type.UnderlyingType == TypeKind.Integer)
                    newValue = BooleanValue(left.AsInteger() < right.AsInteger());
                else if (left.Type.UnderlyingType == TypeKind.LongInteger && right.Type.UnderlyingType == TypeKind.LongInteger)
                    newValue = BooleanValue(left.AsLongInteger() < right.AsLongInteger());
                else
                    throw new InvalidOperationException();
                break;
            case BinaryOperator.LE:
                if (left.Type.UnderlyingType == TypeKind.Decimal && right.Type.UnderlyingType == TypeKind.Decimal)
                    newValue = BooleanValue(left.AsDecimal() <= right.AsDecimal());
                else if (left.Type.UnderlyingType == TypeKind.Integer && right.Type.UnderlyingType == TypeKind.Integer)
                    newValue = BooleanValue(left.AsInteger() <= right.AsInteger());
                else if (left.Type.UnderlyingType == TypeKind.LongInteger && right.Type.UnderlyingType == TypeKind.LongInteger)
                    newValue = BooleanValue(left.AsLongInteger() <= right.AsLongInteger());
                else
                    throw new InvalidOperationException();
                break;
            // Example: Integer 5 minus Decimal 1.5 takes the Decimal branch and gives 3.5. Integer
            // minus LongInteger takes the Integer branch, reading the long with Convert.ToInt32,
            // which throws OverflowException if the value does not fit.
            case BinaryOperator.Minus:
                if (left.Type.UnderlyingType == TypeKind.Decimal || right.Type.UnderlyingType == TypeKind.Decimal)
                    newValue = DecimalValue(left.AsDecimal() - right.AsDecimal());
                else if (left.Type.UnderlyingType == TypeKind.Integer || right.Type.UnderlyingType == TypeKind.Integer)
                    newValue = IntegerValue(left.AsInteger() - right.AsInteger());
                else if (left.Type.UnderlyingType == TypeKind.LongInteger || right.Type.UnderlyingType == TypeKind.LongInteger)
                    newValue = LongIntegerValue(left.AsLongInteger() - right.AsLongInteger());
                else
                {
                    throw new InvalidOperationException();
                }

                break;
            // Text comes first: Text a plus Integer 1 gives the text a1, with the number rendered
            // by its ToString.
            case BinaryOperator.Plus:
                if (left.Type.UnderlyingType == TypeKind.Text || right.Type.UnderlyingType == TypeKind.Text)
                    newValue = TextValue(left.AsText() + right.AsText());
                else if (left.Type.UnderlyingType == TypeKind.Decimal || right.Type.UnderlyingType == TypeKind.Decimal)
                    newValue = DecimalValue(left.AsDecimal() + right.AsDecimal());
                else if (left.Type.UnderlyingType == TypeKind.Integer || right.Type.UnderlyingType == TypeKind.Integer)
                    newValue = IntegerValue(left.AsInteger() + right.AsInteger());
                else if (left.Type.UnderlyingType == TypeKind.LongInteger || right.Type.UnderlyingType == TypeKind.LongInteger)
                    newValue = LongIntegerValue(left.AsLongInteger() + right.AsLongInteger());
                else
                {
                    throw new InvalidOperationException();
                }

                break;
            // Uses the same kind promotion as Minus, so an Integer times a Decimal yields a
            // Decimal.
            case BinaryOperator.Mul:
                if (left.Type.UnderlyingType == TypeKind.Decimal || right.Type.UnderlyingType == TypeKind.Decimal)
                    newValue = DecimalValue(left.AsDecimal() * right.AsDecimal());
                else if (left.Type.UnderlyingType == TypeKind.Integer || right.Type.UnderlyingType == TypeKind.Integer)
                    newValue = IntegerValue(left.AsInteger() * right.AsInteger());
                else if (left.Type.UnderlyingType == TypeKind.LongInteger || right.Type.UnderlyingType == TypeKind.LongInteger)
                    newValue = LongIntegerValue(left.AsLongInteger() * right.AsLongInteger());
                else
                {
                    throw new InvalidOperationException();
                }

                break;
            // A zero divisor gives zero instead of an exception, so 7 / 0 yields 0 in every
            // branch. Integer division truncates toward zero: 7 / 2 gives 3 and -7 / 2 gives -3,
            // while a Decimal on either side gives 3.5.
            case BinaryOperator.Div:
                if (left.Type.UnderlyingType == TypeKind.Decimal || right.Type.UnderlyingType == TypeKind.Decimal)
                    newValue = right.AsDecimal() == decimal.Zero ? DecimalValue(decimal.Zero) : DecimalValue(left.AsDecimal() / right.AsDecimal());
                else if (left.Type.UnderlyingType == TypeKind.Integer || right.Type.UnderlyingType == TypeKind.Integer)
                    newValue = right.AsInteger() == 0 ? IntegerValue(0) : IntegerValue(left.AsInteger() / right.AsInteger());
                else if (left.Type.UnderlyingType == TypeKind.LongInteger || right.Type.UnderlyingType == TypeKind.LongInteger)
                    newValue = right.AsLongInteger() != 0 ? LongIntegerValue(left.AsLongInteger() / right.AsLongInteger()) : LongIntegerValue(0);
                else
                {
                    throw new InvalidOperationException();
                }

                break;
            default:
                throw new InvalidOperationException();
        }

        _values.Push(newValue);
    }

    /// <summary>
    /// Simple names and the last segment of a dotted name both arrive here; the segment resolves
    /// through any binding the enclosing compound element set up.
    /// </summary>
    public override VisitorResult OnEnter(Identifier element)
    {
        _values.Push(EvaluateIdentifierPart(element));

        return VisitorResult.Handled;
    }

    /// <summary>
    /// Handles a dotted name of the form head.Rest. When the reference is an attribute and no
    /// enclosing binding exists, the name is read as a static-record reference. Otherwise the head
    /// is evaluated to a scope and bound for Rest, and Rest is visited so that its lookup reads
    /// from that scope. Example: for a.b, a is found on the call stack, its lookup is bound to b,
    /// and the value of b from that lookup is pushed.
    /// </summary>
    public override VisitorResult OnEnter(CompoundIdentifier element)
    {
        if (element.Reference.Type == ExpressionElementReferenceType.Attribute)
        {
            var values = CollectionsExtensions.GetValueOrDefault(_flattenedParameters, element);
            if (values == null)
            {
                // The expected shape is Entity.Record.Attribute: the part two steps down refers to
                // the static record, and the record's parent is the entity.
                var staticRecord = (AbstractStaticRecord) ((CompoundIdentifier) element.Rest).Rest.ReferedObject;
                var parent = (AbstractEntity) staticRecord.GetParent();
                var attribute = parent.GetIdentifier();

                // When the entity has an identifier attribute with a value in this record, the
                // record is represented by that identifier, converted to text, long or int to
                // match the entity's identifier type.
                if (attribute != null)
                {
                    var value = staticRecord.GetValueForAttribute(attribute);
                    if (value != null)
                    {
                        object val;
                        // A value given as an expression is evaluated on the stack and its result
                        // converted; otherwise the literal is read directly.
                        if (value.RootExpressionElement != null)
                        {
                            value.RootExpressionElement.Accept(this);

                            if (((AbstractType) parent.IdentifierType).UnderlyingType == TypeKind.TextIdentifier)
                                val = _values.Pop().AsText();
                            else if (((AbstractType) parent.IdentifierType).UnderlyingType == TypeKind.LongIntegerIdentifier)
                                val = _values.Pop().AsLongInteger();
                            else
                                val = _values.Pop().AsInteger();
                        }
                        else
                        {
                            if (((AbstractType) parent.IdentifierType).UnderlyingType == TypeKind.TextIdentifier)
                                val = value.AsTextLiteral();
                            else if (((AbstractType) parent.IdentifierType).UnderlyingType == TypeKind.LongIntegerIdentifier)
                                val = value.AsLongLiteral();
                            else
                                val = value.AsIntegerLiteral();
                        }

                        _values.Push(new TypedValue(parent.IdentifierType, val));
                        return VisitorResult.Handled;
                    }
                }

                // With no identifier attribute, or no value for it, the static record object
                // itself is pushed, typed as the entity's singleton anonymous structure.
                _values.Push(new TypedValue(parent.SingletonAnonymousStructure, staticRecord));
                return VisitorResult.Handled;
            }
        }

        // Evaluates the head and asserts that its value is a non-null lookup. Add throws
        // ArgumentException if Rest is already bound.
        var scope = DebugExtensions.AndCheckNotNull(EvaluateIdentifierPart(element).AsScope());
        _flattenedParameters.Add(element.Rest, scope);
        try
        {
            element.Rest.Accept(this);
        }
        finally
        {
            _flattenedParameters.Remove(element.Rest);
        }

        return VisitorResult.Handled;
    }

    /// <summary>
    /// Evaluates the call and applies an optional indexer to its result. When a tail follows, the
    /// result is popped as the scope for the tail, using the same bind, visit, unbind pattern as
    /// CompoundIdentifier; without a tail, the call's value stays on the stack as the result.
    /// Example: f()[0].x calls f, takes item 0 and reads x from it.
    /// </summary>
    public override VisitorResult OnEnter(CompoundCall element)
    {
        element.Call.Accept(this);

        if (element.Indexer != null)
        {
            var indexed = _values.Pop().AsStructure();
            element.Indexer.IndexerExpressionElement.Accept(this);
            var index = _values.Pop().AsInteger();
            _values.Push(indexed.GetItemAt(index));
        }

        if (element.Rest != null)
        {
            // AsScope casts the popped raw value to IVariableLookup, so a result that is not a
            // lookup throws InvalidCastException.
            var scope = _values.Pop().AsScope();
            _flattenedParameters.Add(element.Rest, scope);
            try
            {
                element.Rest.Accept(this);
            }
            finally
            {
                _flattenedParameters.Remove(element.Rest);
            }
        }

        return VisitorResult.Handled;
    }

    /// <summary>
    /// Calls by name are built-ins: their arguments are matched to the declared parameters by name
    /// and placed in declaration order. Other calls go to an action, with arguments matched by the
    /// parameter object they refer to. An unknown built-in name throws before any argument is
    /// evaluated.
    /// </summary>
    public override VisitorResult OnEnter(CallFunction element)
    {
        var function = element.Reference as ExpressionElementReferenceByName;
        if (function != null)
        {
            BuiltInFunction func = GetBuiltInFunction(function.DisplayValue);
            // The function's scope entry supplies the parameter list, and the assertion requires
            // the referenced scope to have one.
            IFunctionScopeEntry scope = DebugExtensions.AndCheckNotNull(element.GetReferedScope(element.OwnerExpression.Scope).FunctionScopeEntry);

            TypedValue[] parameters = new TypedValue[scope.Parameters.Count()];
            int i = 0;

            foreach (IParameterScopeEntry parameter in scope.Parameters)
            {
                // SingleOrDefault throws InvalidOperationException if two arguments name the same
                // parameter; a parameter without an argument gets its type's default.
                var arg = element.Arguments.SingleOrDefault(argument => argument.Reference.DisplayValue == parameter.AsScopeEntry.Name);
                if (arg is ArgumentWithValueExpression)
                {
                    // Each closure captures the arg and parameter of its own iteration. Running it
                    // pushes and then pops on the shared stack, leaving the depth unchanged, so a
                    // producer can safely run later inside the built-in.
                    Func<TypedValue> evaluateArgument = delegate
                    {
                        arg.ArgumentExpressionElement.Accept(this);
                        return _values.Pop().ConvertTo(parameter.Type);
                    };
                    // Delayed parameters get an untyped producer, which runs only if the built-in
                    // invokes it, as If does for its branches. All other parameters are evaluated
                    // now, in parameter order.
                    parameters[i++] = parameter.DelayEvaluation ? new TypedValue(null, evaluateArgument) : evaluateArgument();
                }
                else
                    parameters[i++] = DefaultValueOf(parameter.Type);
            }

            _values.Push(func(parameters));
            
            return VisitorResult.Handled;
        }

        // The cast throws InvalidCastException when the referenced object is not an action.
        var action = (IAction) element.ReferedObject;

        VariableMap arguments = new VariableMap(action.InputParameters.Count());
        // Arguments are evaluated eagerly, in the action's input-parameter order, converted to
        // each parameter's type and keyed by NameForScope. A missing argument gets the parameter's
        // declared default through DefaultVariableValue.
        foreach (AbstractInputParameter variable in action.InputParameters)
        {
            var arg = element.Arguments.SingleOrDefault(argument => argument.ReferedObject == variable);
            
            TypedValue argValue;
            if(arg is ArgumentWithValueExpression)
            {
                arg.ArgumentExpressionElement.Accept(this);
                argValue = _values.Pop().ConvertTo(variable.VariableType);
            }
            else
                argValue = DefaultInputValue(variable);

            // Add throws ArgumentException if two input parameters share the same NameForScope.
            arguments.Add(variable.NameForScope, argValue);
        }

        // The delegate is required only here, so expressions without action calls evaluate with a
        // null delegate.
        DebugExtensions.MustBeSet(_actionCallEvaluator, "Action Call Evaluator");
        _values.Push(_actionCallEvaluator(action, arguments));

        return VisitorResult.Handled;
    }

    /// <summary>
    /// Ignores any declared default expression and uses the type default, unlike DefaultInputValue.
    /// </summary>
    public TypedValue DefaultParameterValue(IParameterScopeEntry parameter)
    {
        return DefaultValueOf(parameter.Type);
    }

    public TypedValue DefaultInputValue(AbstractInputParameter parameter)
    {
        return DefaultVariableValue(parameter);
    }

    /// <summary>
    /// Tries the declared default expression first and converts it to the variable's type. A
    /// default with no root element that is a reference expression goes to EvaluateReference
    /// instead; that result may be null and is not converted. Otherwise the value falls back to the
    /// type default.
    /// </summary>
    public TypedValue DefaultVariableValue(AbstractVariable variable)
    {
        if (variable is IObjectWithDefaultValue value && value.DefaultValue != null)
        {
            //First try to evaluate the expression normally.
            if (value.DefaultValue.RootExpressionElement != null)
            {
                value.DefaultValue.RootExpressionElement.Accept(this);
                return _values.Pop().ConvertTo(variable.VariableType);
            }
            //Then check if it's a Static Entity Reference  
            if (value.DefaultValue is ReferenceExpression reference)
            {
                return EvaluateReference(reference);
            }
        }

        return DefaultValueOf(variable.VariableType);
    }

    /// <summary>
    /// For an entity's identifier attribute, rewraps the default under the entity's identifier
    /// type: as text for text identifiers and as long for long identifiers. Integer identifiers and
    /// ordinary attributes keep the value typed by the attribute.
    /// </summary>
    public TypedValue ResolveAttributeValue(AbstractAttribute attribute)
    {
        var value = AttributeDefaultValue(attribute);
        var entity = attribute.GetParent() as AbstractEntity;
        if (entity != null && entity.GetIdentifier() == attribute)
        {
            if (((AbstractType) entity.IdentifierType).UnderlyingType == TypeKind.TextIdentifier)
                value = new TypedValue(entity.IdentifierType, value.AsText());
            else if (((AbstractType) entity.IdentifierType).UnderlyingType == TypeKind.LongIntegerIdentifier)
                value = new TypedValue(entity.IdentifierType, value.AsLongInteger());
        }

        return value;
    }

    /// <summary>
    /// Evaluates the attribute's default expression through its root element and converts it to the
    /// attribute type; without a default expression, the type default is used.
    /// </summary>
    private TypedValue AttributeDefaultValue(AbstractAttribute attribute)
    {
        if (attribute.DefaultValue != null)
        {
            attribute.DefaultValue.RootExpressionElement.Accept(this);
            return _values.Pop().ConvertTo(attribute.AttributeType);
        }

        return DefaultValueOf(attribute.AttributeType);
    }

    /// <summary>
    /// Every type-default path in this class runs through here, so overriding GetTypeDefaultValue
    /// changes all of them.
    /// </summary>
    public TypedValue DefaultValueOf(AbstractType type)
    {
        return new TypedValue(type, GetTypeDefaultValue(type));
    }

    /// <summary>
    /// Extension point for subclasses; the base implementation asks the type for its own default.
    /// </summary>
    protected virtual object GetTypeDefaultValue(AbstractType type)
    {
        return type.GetDefaultValue();
    }

    #endregion

    #region Literals

    public override void OnExit(TextLiteral element)
    {
        _values.Push(TextValue(element.Value));
    }

    /// <summary>
    /// Lower-cases the literal and compares it with true, so TRUE and True both give true, and any
    /// other text gives false.
    /// </summary>
    public override void OnExit(BooleanLiteral element)
    {
        _values.Push(BooleanValue(element.Value.ToLower() == "true"));
    }

    /// <summary>
    /// Parsed with the integer format provider from Constants, not the current culture. Text
    /// outside the int range throws OverflowException, and malformed text throws FormatException.
    /// </summary>
    public override void OnExit(IntegerLiteral element)
    {
        _values.Push(IntegerValue(Int32.Parse(element.Value, Constants.IntegerFormatProvider)));
    }

    /// <summary>
    /// Parsed with the decimal format provider from Constants, with the same exceptions for
    /// malformed or out-of-range text.
    /// </summary>
    public override void OnExit(DecimalLiteral element)
    {
        _values.Push(DecimalValue(decimal.Parse(element.Value, Constants.DoubleFormatProvider)));
    }

    /// <summary>
    /// Date, DateTime and Time literals all parse to a DateTime and differ only in the basic type
    /// attached. DateTime.Parse fills a missing date part with the current date, so a Time literal
    /// carries today's date.
    /// </summary>
    public override void OnExit(DateLiteral element)
    {
        _values.Push(DateValue(DateTime.Parse(element.Value, Constants.DateTimeFormatProvider)));
    }

    public override void OnExit(DateTimeLiteral element)
    {
        _values.Push(DateTimeValue(DateTime.Parse(element.Value, Constants.DateTimeFormatProvider)));
    }

    public override void OnExit(TimeLiteral element)
    {
        _values.Push(TimeValue(DateTime.Parse(element.Value, Constants.DateTimeFormatProvider)));
    }

    /// <summary>
    /// Looks the entity up in Space by key, asserts the kind of its identifier type and tags the
    /// value with that identifier type. The long variant asserts LongInteger, and the int variant
    /// asserts IntegerIdentifier.
    /// </summary>
    public TypedValue TextEntityValue(ObjectKey identifierKey, string value)
    {
        AbstractEntity identifierEntity = Space.MetaEntities[identifierKey];
        DebugExtensions.MustBeEqualTo(((AbstractType)identifierEntity.IdentifierType).UnderlyingType, TypeKind.TextIdentifier);
        return new TypedValue(identifierEntity.IdentifierType, value);
    }

    public TypedValue LongIntegerEntityValue(ObjectKey identifierKey, long value)
    {
        AbstractEntity identifierEntity = Space.MetaEntities[identifierKey];
        DebugExtensions.MustBeEqualTo(((AbstractType)identifierEntity.IdentifierType).UnderlyingType, TypeKind.LongInteger);
        return new TypedValue(identifierEntity.IdentifierType, value);
    }

    public TypedValue IntegerEntityValue(ObjectKey identifierKey, int value)
    {
        AbstractEntity identifierEntity = Space.MetaEntities[identifierKey];
        DebugExtensions.MustBeEqualTo(((AbstractType)identifierEntity.IdentifierType).UnderlyingType, TypeKind.IntegerIdentifier);
        return new TypedValue(identifierEntity.IdentifierType, value);
    }

    /// <summary>
    /// The basic identifier factories tag values with the eSpace's generic identifier types, tied
    /// to no entity.
    /// </summary>
    public TypedValue IdentifierValue(int value)
    {
        return new TypedValue(Space.GetBasicTypeForUnderlyingType(TypeKind.IntegerIdentifier), value);
    }

    public TypedValue LongIdentifierValue(long value)
    {
        return new TypedValue(Space.GetBasicTypeForUnderlyingType(TypeKind.LongIntegerIdentifier), value);
    }

    public TypedValue TextIdentifierValue(string value)
    {
        return new TypedValue(Space.GetBasicTypeForUnderlyingType(TypeKind.TextIdentifier), value);
    }

    public TypedValue ObjectValue(object value)
    {
        return new TypedValue(BasicTypes.GetObjectType(Space), value);
    }

    public TypedValue BinaryValue(byte[] value)
    {
        return new TypedValue(BasicTypes.GetBinaryDataType(Space), value);
    }

    /// <summary>
    /// Replaces null with an empty string, so text values built here never hold null.
    /// </summary>
    public TypedValue TextValue(string value)
    {
        return new TypedValue(BasicTypes.GetTextType(Space), value ?? string.Empty);
    }

    public TypedValue BooleanValue(bool value)
    {
        return new TypedValue(BasicTypes.GetBooleanType(Space), value);
    }

    public TypedValue IntegerValue(int value)
    {
        return new TypedValue(BasicTypes.GetIntegerType(Space), value);
    }

    public TypedValue LongIntegerValue(long value)
    {
        return new TypedValue(BasicTypes.GetLongIntegerType(Space), value);
    }

    public TypedValue DecimalValue(decimal value)
    {
        return new TypedValue(BasicTypes.GetDecimalType(Space), value);
    }

    /// <summary>
    /// DateTimeValue, DateValue and TimeValue store the DateTime unchanged and differ only in the
    /// attached type, so a Date value can still carry a time of day.
    /// </summary>
    public TypedValue DateTimeValue(DateTime value)
    {
        return new TypedValue(BasicTypes.GetDateTimeType(Space), value);
    }

    public TypedValue DateValue(DateTime value)
    {
        return new TypedValue(BasicTypes.GetDateType(Space), value);
    }

    public TypedValue TimeValue(DateTime value)
    {
        return new TypedValue(BasicTypes.GetTimeType(Space), value);
    }

    #endregion

    #endregion
}
