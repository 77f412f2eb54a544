/*
 * Binds one value expression to one input parameter of a consumer node, such as a query, an action
 * call, an event or a web block instance. It keeps that binding consistent through editing, undo,
 * loading, merging and renaming. The parameter and the two concrete types inferred for generic and
 * lambda parameters are references. Each reference is paired with a previous-value name that holds
 * the target's name once the reference is lost, so it can be rebound later. A value change makes
 * RefreshState propagate generic types, recompute concrete types for all siblings, invalidate the
 * scopes of lambda siblings and then refresh the type conversion.
 */
using static global::ServiceStudio.Model.Nodes;
using static global::ServiceStudio.Model.ProcessNodes;
using static global::ServiceStudio.Model.ScriptNodes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common.Observability;

namespace ServiceStudio.Model
{
    public sealed partial class Argument :
        AbstractObject,
        BridaNia.Model.IArgument,
        BridaNia.Model.IArgumentSignature,
        BridaNia.Model.IObjectSignature,
        BridaNia.Model.IObject,
        IInputArgument,
        IArgumentWithoutParameter,
        IObject,
        ITrackableObject,
        ISSSerializable,
        IObjectWithIdentifier,
        IXmlSerializable,
        ICommandTarget,
        IImportTarget,
        IPasteTarget,
        IDropTarget,
        IDraggableObject,
        IDraggableType,
        PluginAPI.Commands.ICustomCommandTarget,
        IObjectThatCanBeUnused,
        IIntermediateObject,
        IReferenceableElement,
        IObjectWithCustomRebind,
        IObjectWithPropertiesReferedByName,
        IReferer, IParent<AbstractMetadata>, IParent<TypeConversion>, IArgument<IInputParameter>, IObjectWithTypeConversions
    {
        /// <summary>
        /// Guards against re-entry during the generic propagation in RefreshState. It is true only
        /// inside that try block, and it is not serialized, saved or merged.
        /// </summary>
        private bool isChangingGenericType;
        /// <summary>
        /// Starts as the shared empty sequence. Adding the first child swaps in an owned sequence
        /// through Collections.Initialize, and loading replaces it in
        /// InitializeCollectionDuringLoad. The constructors reset it, so Metadata starts non-null.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// The single type conversion applied to the value, or null. It is exposed as a collection
        /// of zero or one item through ToSSSequence, and the IParent&lt;TypeConversion&gt; methods
        /// add and remove it.
        /// </summary>
        private TypeConversion _valueTypeConversion;
        /// <summary>
        /// The bound parameter. Null makes the argument unused. SetParameter adds this argument as
        /// a referer of the new parameter and removes it from the old one.
        /// </summary>
        private IInputParameter _parameter;
        /// <summary>
        /// Name of a parameter this argument lost. SetParameter fills it when the reference is
        /// replaced by null. Merge fills it when the foreign parameter has no live local
        /// counterpart. Setting a real parameter clears it.
        /// </summary>
        private PreviousValue _previousParameterValue;
        /// <summary>
        /// The value expression, and the only member of the Value child collection. Null means no
        /// value was given; ValueIsEmpty and ChildCollectionIsEmpty test only for null.
        /// </summary>
        private AbstractExpression _value;
        /// <summary>
        /// Concrete type inferred for a generic parameter. UpdateConcreteParameterType stores null
        /// when the inferred type equals Parameter.Type, so null is also what a non-generic
        /// argument holds.
        /// </summary>
        private AbstractType _concreteParameterType;
        /// <summary>
        /// Remembered name of a lost concrete type. While it is set, its setter keeps it registered
        /// with the owning space, so a later rename or creation can restore the type through
        /// Rebind.
        /// </summary>
        private PreviousValue _previousConcreteParameterTypeValue;
        /// <summary>
        /// Lambda counterpart of the concrete parameter type, compared with
        /// Parameter.LambdaParameterType. The scope cache builds the lambda entries from this
        /// field.
        /// </summary>
        private AbstractType _concreteLambdaParameterType;
        /// <summary>
        /// Remembered name of a lost concrete lambda type. It is registered with the space under
        /// the same rules as the concrete type's previous name.
        /// </summary>
        private PreviousValue _previousConcreteLambdaParameterTypeValue;
        /// <summary>
        /// Per-instance cache of the full property list, built on the first read of Properties and
        /// reused afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Type-wide cache of the specific property descriptors. It is built once and shared by all
        /// arguments through this static field.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Created as an empty list the first time PropertyCollection runs. It is copied into the
        /// combined list ahead of the specific properties.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Combined and ordered property list shared by all arguments. It is built once under the
        /// type lock in PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Used by ConcreteTypeDependsOnOtherArguments to report an argument with a generic
        /// parameter type whose consumer declares no generic parameter.
        /// </summary>
        private static readonly Logger Logger = new Logger("a7db127e-1b6e-5a91-b47e-f5de29aa70d4", Runtime.Instance, null, null);

        /// <summary>
        /// The cast yields null when Parameter is null. It throws InvalidCastException when the
        /// bound parameter does not implement the signature interface.
        /// </summary>
        BridaNia.Model.IInputParameterSignature BridaNia.Model.IArgumentSignature.Parameter => (BridaNia.Model.IInputParameterSignature)Parameter;
        /// <summary>
        /// Exposes only the stored concrete type, which is null when it equals the declared
        /// parameter type.
        /// </summary>
        BridaNia.Model.Types.ITypeSignature BridaNia.Model.IArgument.ConcreteParameterType => ConcreteParameterType;
        BridaNia.Model.IExpression BridaNia.Model.IArgument.Value => Value;
       
        /// <summary>
        /// Forwards to the public SetValue, which parses the text through
        /// AbstractExpression.SetExpression on the Value property.
        /// </summary>
        void BridaNia.Model.IArgument.SetValue(string value)
        {
            SetValue(value);
        }

        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IArgument.Metadata
        {
            get
            {
                // Wraps the sequence for the interface. The getter lambda reads the Metadata
                // property, and c => c passes each AbstractMetadata through as IMetadata.
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }

        T BridaNia.Model.IArgument.CreateMetadata<T>(string name, string managedBy)
        {
            // Creates the metadata with this argument as the parent through ModelFactory. The name
            // and managedBy strings are passed on unchanged.
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }


        /// <summary>
        /// The typed constructors only forward to the IParent&lt;Argument&gt; constructor. Their
        /// parent types correspond one to one with the parent kinds that Kind.IsAllowedInKind
        /// accepts.
        /// </summary>
        public Argument(Timer parent) : this((IParent<Argument>)parent) { }
        public Argument(SMSPattern parent) : this((IParent<Argument>)parent) { }
        public Argument(CustomEventHandler parent) : this((IParent<Argument>)parent) { }
        public Argument(ExtendedEvent parent) : this((IParent<Argument>)parent) { }
        public Argument(AbstractQueueSMSContentNode parent) : this((IParent<Argument>)parent) { }
        public Argument(SimpleQuery parent) : this((IParent<Argument>)parent) { }
        public Argument(AdvancedQuery parent) : this((IParent<Argument>)parent) { }
        public Argument(WebDestination parent) : this((IParent<Argument>)parent) { }
        public Argument(SMSDestination parent) : this((IParent<Argument>)parent) { }
        public Argument(AbstractExecuteAction parent) : this((IParent<Argument>)parent) { }
        public Argument(SendEmail parent) : this((IParent<Argument>)parent) { }
        public Argument(QueueInteractiveSMS parent) : this((IParent<Argument>)parent) { }
        public Argument(RefreshQuery parent) : this((IParent<Argument>)parent) { }
        public Argument(NRNodes.JavascriptNode parent) : this((IParent<Argument>)parent) { }
        public Argument(NRNodes.TriggerEvent parent) : this((IParent<Argument>)parent) { }
        public Argument(NRNodes.SendEmail parent) : this((IParent<Argument>)parent) { }
        public Argument(HumanActivity parent) : this((IParent<Argument>)parent) { }
        public Argument(ExecuteProcess parent) : this((IParent<Argument>)parent) { }
        public Argument(SendEmailActivity parent) : this((IParent<Argument>)parent) { }
        public Argument(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent parent) : this((IParent<Argument>)parent) { }
        public Argument(WebWidgetEvents.AbstractAjaxEvent parent) : this((IParent<Argument>)parent) { }
        public Argument(NREvents.AbstractClientSideEvent parent) : this((IParent<Argument>)parent) { }
        public Argument(WebWidgets.AbstractWebBlockInstance parent) : this((IParent<Argument>)parent) { }
        public Argument(NRWebWidgets.WebBlockInstance parent) : this((IParent<Argument>)parent) { }
        public Argument(ScriptActionCallback parent) : this((IParent<Argument>)parent) { }
        public Argument(ExecuteScriptAction parent) : this((IParent<Argument>)parent) { }
        public Argument(TestNodes.ExecuteQuery parent) : this((IParent<Argument>)parent) { }

        /// <summary>
        /// Passes the parent's abstract object to the base. OnAfterInit runs under the write lock,
        /// and the lock is released in finally, so an exception during initialisation does not
        /// leave it held.
        /// </summary>
        public Argument(IParent<Argument> parent) : base(parent.AsAbstractObject)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used by Kind.CreateInstanceFromLoader and CreateInstanceOnMerge. Unlike the public
        /// constructor, it runs no OnAfterInit and takes no lock. The fields are filled afterwards
        /// by LoadPropertyAttributes or by the merge methods.
        /// </summary>
        private Argument(ObjectKey key) : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Rebuilds an argument from an undo snapshot. The base reader runs first, matching
        /// Serialize, which writes the base fields before this class's fields.
        /// </summary>
        public Argument(IUndoDeserializer reader) : base(reader)
        {
            // The metadata field is given a non-null default before reading, in case the reader
            // does not assign it.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // The read order must match the write order in Serialize for the fields written there.
            reader.Read<IInputParameter>(out _parameter);
            reader.Read(out _previousParameterValue);
            reader.Read<AbstractExpression>(out _value);
            reader.Read<AbstractType>(out _concreteParameterType);
            reader.Read(out _previousConcreteParameterTypeValue);
            reader.Read<AbstractType>(out _concreteLambdaParameterType);
            reader.Read(out _previousConcreteLambdaParameterTypeValue);
            reader.Read<TypeConversion>(out _valueTypeConversion);
            reader.Read<ISSSequence<AbstractMetadata>>(out _metadata);
            // A null read result is normalized, so code elsewhere can rely on Metadata being
            // non-null.
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        #region Argument <-> ReferenceArgument conversions
        /// <summary>
        /// Converts an Argument into a ReferenceArgument. The base conversion runs first, and then
        /// the fields recorded by Kind.SetAdditionalData are copied onto the converted object.
        /// </summary>
        public sealed class FromArgumentToReferenceArgumentConversion : FromReferenceableElementToReferenceElementConversion<FromArgumentToReferenceArgumentConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                get { return AbstractObjectKind<Kind>.Instance; }
            }

            public override AbstractObjectKind TargetKind
            {
                get { return AbstractObjectKind<ReferenceArgument.Kind>.Instance; }
            }

            public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
            {
                base.Convert(obj, converter, sourceAdditionalData, warnings);
                // The object passed in is already the converted target, so it is cast to
                // ReferenceArgument rather than to Argument.
                var target = (ReferenceArgument)obj;

                // Conversion to a reference argument copies the merge id and the parameter name
                // from the additional data recorded by Kind.SetAdditionalData. The default value
                // is set only when one was recorded.
                var sourceObjectReference = (ArgumentObjectReferenceAdditionalData)sourceAdditionalData("ArgumentObjectReference");
                target.SerializedMergeId = sourceObjectReference.SerializedMergeId;

                if (sourceObjectReference.DefaultValue != null)
                {
                    target.SetDefaultValue(sourceObjectReference.DefaultValue);
                }
                target.ParameterName = sourceObjectReference.ParameterName;
            }
        }

        /// <summary>
        /// Reverse conversion, from a reference argument back to an argument. It declares only the
        /// source and target kinds and adds no field copying of its own.
        /// </summary>
        public sealed class FromReferenceArgumentToArgumentConversion : AutoRegistryKindConversion<FromReferenceArgumentToArgumentConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                get { return AbstractObjectKind<ReferenceArgument.Kind>.Instance; }
            }

            public override AbstractObjectKind TargetKind
            {
                get { return AbstractObjectKind<Kind>.Instance; }
            }
        }
        #endregion

        #region IInputArgument members

        PropertyDescriptor IInputArgument.ParameterPropertyDescriptor
        {
            get { return ParameterPropertyDescriptor; }
        }

        /// <summary>
        /// The setter always passes the PropertyChanged reason, so clearing the parameter here
        /// never records a previous name. In this class only ReplaceReferences passes
        /// ReferenceReplaced to SetParameter.
        /// </summary>
        public IInputParameter Parameter
        {
            get
            {
                return _parameter;
            }

            set
            {
                SetParameter(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// The private setter is reached from SetParameter, from the merge, from the property
        /// descriptor and from the IArgument&lt;IInputParameter&gt; setter. Each path goes through
        /// SetPreviousParameterValue for the undo record and the notification.
        /// </summary>
        public PreviousValue PreviousParameterValue
        {
            get
            {
                return _previousParameterValue;
            }
            private set
            {
                SetPreviousParameterValue(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Used by UpdateConcreteParameterType, Rebind, InnerRefreshState and the property
        /// descriptor. Through SetConcreteParameterType it records undo, updates referers and
        /// clears any pending name once a type is set.
        /// </summary>
        public AbstractType ConcreteParameterType
        {
            get
            {
                return _concreteParameterType;
            }

            set
            {
                SetConcreteParameterType(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Assigning a name here also registers it with the owning space, and replacing it
        /// unregisters the old one, through SetPreviousConcreteParameterTypeValue.
        /// </summary>
        public PreviousValue PreviousConcreteParameterTypeValue
        {
            get
            {
                return _previousConcreteParameterTypeValue;
            }
            private set
            {
                SetPreviousConcreteParameterTypeValue(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Same contract as ConcreteParameterType, applied to the lambda parameter type and its own
        /// pending name.
        /// </summary>
        public AbstractType ConcreteLambdaParameterType
        {
            get
            {
                return _concreteLambdaParameterType;
            }

            set
            {
                SetConcreteLambdaParameterType(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Registers and unregisters the pending lambda type name with the space through
        /// SetPreviousConcreteLambdaParameterTypeValue.
        /// </summary>
        public PreviousValue PreviousConcreteLambdaParameterTypeValue
        {
            get
            {
                return _previousConcreteLambdaParameterTypeValue;
            }
            private set
            {
                SetPreviousConcreteLambdaParameterTypeValue(value, SetReason.PropertyChanged);
            }
        }

        PropertyDescriptor IArgument<IInputParameter>.ValuePropertyDescriptor
        {
            get
            {
                return ValuePropertyDescriptor;
            }
        }

        /// <summary>
        /// The interface setter reaches the private setter, so code holding an
        /// IArgument&lt;IInputParameter&gt; can store or clear the remembered parameter name
        /// directly.
        /// </summary>
        PreviousValue IArgument<IInputParameter>.PreviousParameterValue
        {
            get
            {
                return PreviousParameterValue;
            }
            set
            {
                PreviousParameterValue = value;
            }
        }

        IInputParameter IArgument<IInputParameter>.Parameter
        {
            get
            {
                return Parameter;
            }
            set
            {
                Parameter = value;
                // Switching the parameter through the interface also rebinds a parsed value,
                // because names in the expression may resolve differently against the new
                // parameter. Listeners are then told that the value changed.
                var expr = Value as ParsedExpression;
                if (expr != null)
                {
                    expr.Rebind(null);
                    OnPropertyUpdate(ValuePropertyMetadata);
                }
            }
        }

        /// <summary>
        /// Clears only the value expression's own verify cache. The verify caches of sibling
        /// arguments are invalidated by RefreshState instead.
        /// </summary>
        void IArgument<IInputParameter>.InvalidateValueVerifyCache()
        {
            Value.InvalidateSelfVerifyCache();
        }

        /// <summary>
        /// The parent must be an IInputParametersConsumer, because the hard cast throws
        /// InvalidCastException otherwise. The inference, refresh and generic-parameter code below
        /// all go through this property.
        /// </summary>
        public IInputParametersConsumer ParentInputParametersConsumer
        {
            get { return (IInputParametersConsumer)GetParent(); }
        }

        /// <summary>
        /// Arguments always contribute their properties to the parent, whatever value the flag has.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
        {
            return true;
        }

        /// <summary>
        /// An argument whose parameter is null is unused even when it still holds a value.
        /// SkipChildrenValidation then skips its children, and RefreshTypeConversions does nothing
        /// for it.
        /// </summary>
        public bool IsUnused
        {
            get { return Parameter == null; }
        }

        /// <summary>
        /// Only a null expression counts as empty. The text of an existing expression is not
        /// inspected here.
        /// </summary>
        bool IArgument<IInputParameter>.ValueIsEmpty
        {
            get { return Value == null; }
        }

        VerifyMessageId IArgument<IInputParameter>.MessageIdIfUnused
        {
            get { return VerifyMessageId.UnusedArgument; }
        }

        /// <summary>
        /// A sort-by argument is recognised by its fixed key, either directly or through the
        /// original key of a reference generic parameter.
        /// </summary>
        bool IsListSortByArgument
        {
            get
            {
                if (Parameter != null && Parameter.AsAbstractObject.Key.IsOneOf(FixedKeys.ListSort_By, FixedKeys.ClientSide_ListSort_By))
                {
                    return true;
                }

                var referenceParameter = Parameter as Variables.ReferenceGenericInputParameter;
                return referenceParameter != null && referenceParameter.OriginalKey.IsOneOf(FixedKeys.ListSort_By, FixedKeys.ClientSide_ListSort_By);
            }
        }

        bool AllowAnyList
        {
            get
            {
                // String equality is ordinal and case-sensitive, so only the exact spelling
                // SourceDataPointList gets the any-list shortcut.
                return Parameter.Name == "SourceDataPointList"; // KEEP THE STRING!
            }
        }
        
        /// <summary>
        /// The checks run in order, and the first match wins. A list parameter named
        /// SourceDataPointList gets the generic record list type of the owning space, a sort-by
        /// parameter gets the scalar kinds, and anything else gets the base suggestions.
        /// </summary>
        public override RequiredTypes GetRequiredExpressionTypesForSuggestions(IExpressionPropertyDescriptor exprProperty)
        {
            // HACK: AllowAnyList; Shortcut to prevent implicit type conversions change this list
            // type, but only if using the default state of Any
            if (Parameter.Type is ListType && AllowAnyList)
            {
                return new RequiredTypes(BasicTypes.GetRecordListGenericType(OwnerESpace));
            }

            // A sort-by parameter takes only scalar values.
            if (IsListSortByArgument)
            {
                return new RequiredTypes(OwnerESpace, AbstractType.ScalarTypeKinds);
            }

            return base.GetRequiredExpressionTypesForSuggestions(exprProperty);
        }
     
        /// <summary>
        /// Replaces the required types for the Value expression of a bound argument. The
        /// forLambdaParameter flag selects Parameter.LambdaParameterType instead of Parameter.Type,
        /// both for the declared type and for the inference from siblings.
        /// </summary>
        void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result, bool forLambdaParameter)
        {
            // This applies only to the Value property of a bound argument. Otherwise `result` is
            // left as the caller passed it.
            if (exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor && !IsUnused)
            {
                AbstractType type = forLambdaParameter ? Parameter.LambdaParameterType : Parameter.Type;
                if (ConcreteTypeDependsOnOtherArguments(forLambdaParameter))
                {
                    var concreteType = GetConcreteTypeDependingOnOtherArguments(forLambdaParameter);
                    // A weakly typed inferred result gives no useful constraint, so it falls back
                    // to the declared parameter type below.
                    if (!concreteType.Type.AbstractTypeKind.IsWeaklyTyped)
                    {
                        // The inferred concrete type replaces the declared one, so suggestions and
                        // checks use, for example, the record list a sibling already fixed instead
                        // of the open generic type.
                        result = new RequiredTypes(concreteType, false);
                        return;
                    }
                }

                // The declared type, possibly an open generic one, becomes the single required
                // type. This branch also covers non-generic parameters and the first generic
                // argument, which anchors the inference and does not depend on siblings.
                result = new RequiredTypes(new[] { type });
            }
        }

        /// <summary>
        /// The result serves as the required type and is also checked by RefreshTypeConversions,
        /// which skips the refresh while the result is still an open generic type. Every consumer
        /// argument is cast to Argument, so the cast throws if a sibling is of another class.
        /// </summary>
        ExpressionTypeReference GetConcreteTypeDependingOnOtherArguments(bool forLambdaParameter)
        {

            AbstractType type = forLambdaParameter ? Parameter.LambdaParameterType : Parameter.Type;

            // Only siblings with a value, a value type, a parameter and a parameter type take
            // part. Each one contributes a pair of the value's actual type and the parameter's
            // declared type. This argument is excluded so that it does not infer from its own
            // value.
            return GenericTypeUtils.GetRequiredConcreteTypeBasedOnConcretizations(
                from arg in ParentInputParametersConsumer.Arguments.Cast<Argument>()
                where
                    arg != this && arg.Value != null && arg.Value.Type != null && arg.Parameter != null &&
                    arg.Parameter.Type != null
                select Pair.Create(arg.Value.Type, new ExpressionTypeReference(arg.Parameter.Type)),
                new ExpressionTypeReference(type));
        }

        /// <summary>
        /// Returns false for a non-generic parameter type. For a generic one, it returns true
        /// unless this argument's parameter is the consumer's first generic parameter. Parameter is
        /// read without a null check; in this class, callers first test IsUnused or Parameter !=
        /// null.
        /// </summary>
        bool ConcreteTypeDependsOnOtherArguments(bool forLambdaParameter)
        {
            //whether the concrete type of this argument depends not only on the given parameter, but 
            //also on the inference from other arguments
            bool parameterPositionUsesInference = false;

            AbstractType type = forLambdaParameter ? Parameter.LambdaParameterType : Parameter.Type;
            if (type is AbstractGenericType)
            {
                parameterPositionUsesInference = true;
                // Under this feature flag, a consumer with no generic parameter yet is logged and
                // treated as not inferring. The other branch calls First(), which throws in that
                // case.
                if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.HardenTypeConversionCrashPaths)
                {
                    // Operator (and others?) are using this function when their Parameter.Type isn't set yet
                    var firstGenericParameter = ParentInputParametersConsumer.GetParameters<IInputParameter>().FirstOrDefault(param => param.Type is AbstractGenericType);
                    if (firstGenericParameter == null)
                    {
                        Logger.Log(LogLevel.Error, "Generic argument parameter without generic parameters in consumer", () => new Telemetry.Data.TelemetryParameters() {{"object", this}}); 
                        return false;
                    }
                    
                    // The first generic parameter declared by the consumer anchors the inference,
                    // so only arguments bound to a later generic parameter get their concrete type
                    // from siblings. For parameters A and B, both generic, A returns false and B
                    // returns true.
                    return Parameter != firstGenericParameter;
                }
                else
                {
                    return Parameter != ParentInputParametersConsumer.GetParameters<IInputParameter>().First(param => param.Type is AbstractGenericType);
                }
            }

            // Reached only for a non-generic type, where the flag is still false.
            return parameterPositionUsesInference;
        }

        /// <summary>
        /// Recomputes both stored concrete types from the current inference. Take a second generic
        /// parameter of type T whose sibling binds T to a record list: SingleType gives that list,
        /// which differs from T, so the list is stored. If SingleType equals the declared type,
        /// null is stored instead. The setters record undo and notify only when the stored value
        /// actually changes.
        /// </summary>
        internal void UpdateConcreteParameterType()
        {
            RequiredTypes result = RequiredTypes.Any;
            // `result` is reset to Any before each call because the override leaves it untouched
            // for unused arguments. A stale value from the first pass must not leak into the
            // lambda pass.
            GetRequiredExpressionTypesOverride(ValuePropertyDescriptor, ref result, false);
            // When SingleType is null, the stored concrete type becomes null as well, through the
            // short-circuit in the next statement.
            var concreteParameterType = result.SingleType;
            // A concrete type is stored only when it differs from the declared parameter type.
            // Null therefore means "same as Parameter.Type", which keeps saved models free of
            // redundant references.
            ConcreteParameterType = concreteParameterType == null || concreteParameterType.Type == Parameter.Type ? null : concreteParameterType.Type;

            result = RequiredTypes.Any;
            GetRequiredExpressionTypesOverride(ValuePropertyDescriptor, ref result, true);
            concreteParameterType = result.SingleType;
            // The same rule applies to the lambda parameter type. It is compared with
            // Parameter.LambdaParameterType, not with Parameter.Type.
            ConcreteLambdaParameterType = concreteParameterType == null || concreteParameterType.Type == Parameter.LambdaParameterType ? null : concreteParameterType.Type;
        }

        /// <summary>
        /// Runs UpdateConcreteParameterType on every argument in the parent's collection, this one
        /// included, because this argument's value can change what the others infer.
        /// </summary>
        internal void UpdateThisAndSiblingsConcreteParameterType()
        {
            ((IParent<Argument>) Parent).GetChildCollection(this).Apply(delegate(Argument arg) { arg.UpdateConcreteParameterType(); });
        }

        /// <summary>
        /// This method invalidates the cache of the expressions for all the sibling arguments that are lambda expressions
        /// </summary>
        internal void InvalidateLambdaExpressionsScopeCache()
        {
            // Lambda siblings build their scope from ConcreteLambdaParameterType, so their scope
            // caches and expressions must be invalidated once this argument's value has changed
            // the inference.
            foreach (var arg in Parent.GetChildCollection(this).Where(arg => arg != this && arg.IsLambdaExpression))
            {
                arg.InvalidateTopLevelScopeEntriesCaches();
                InvalidateExpressions(arg);
            }
        }

        /// <summary>
        /// Only the Value property is handled here; other expression properties go to the base
        /// check. The message carries the parameter's name as its argument.
        /// </summary>
        public override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
        {
            if (exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
            {
                var parent = GetParent() as ScriptActionCallback;
                // The first input of the script action behind a callback is not required here.
                // PropertyIsReadOnly makes the same value read-only.
                var isScriptEvent = parent != null && parent.ScriptAction != null && parent.ScriptAction.InputParameters.First() == Parameter;
                if (Parameter.IsMandatory && !isScriptEvent)
                {
                    addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.ArgumentRequiredExpression, Parameter.AsAbstractObject.Name));
                }
            }
            else
            {
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }
        }

        /// <summary>
        /// A property that is read-only in the base stays read-only. This override can only add the
        /// locked Value case on top.
        /// </summary>
        internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
        {
            if (base.PropertyIsReadOnly(prop))
                return true;

            if (prop == ValuePropertyDescriptor)
            {
                var parent = GetParent() as ScriptActionCallback;
                // This checks for an empty parameter list before calling First(). Only the first
                // script action input is locked.
                if (parent != null && parent.ScriptAction != null && !parent.ScriptAction.InputParameters.IsEmpty() && parent.ScriptAction.InputParameters.First() == Parameter)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the checks in a fixed order. First comes the unused check, then the base checks.
        /// Then, for an argument with both a value and a parameter, come the GET constant check and
        /// the injection checks, which are chosen by the node that declares the parameter. Separate
        /// groups can each add a message for the same value.
        /// </summary>
        internal override void  InnerVerify(Action<VerifyMessage> addMessage)
        {
            // An unused argument reports only the unused message, and no further checks run.
            if (ArgumentUtils.VerifyUnusedArgument(this, addMessage, () => Value?.GetText()))
            {
                return;
            }

            base.InnerVerify(addMessage);

            // Everything below needs both a value and a parameter. An argument with a parameter
            // but no value gets no constant or injection message.
            if (Value != null && Parameter != null)
            {
                var showConstantClientSide = (GetParent() as WebWidgetEvents.AbstractSubmitWidgetOnClickEvent);
                if (showConstantClientSide != null)
                {
                    // In Link/EmailLink/Button, Parameter can only be declared constant if it is a database type. Otherwise the plugin should reject.
                    if (showConstantClientSide.GetMethod() == BridaNia.Model.Implementation.Enumerations.Method.GET)
                    {
                        // A parameter with no type is skipped. Otherwise its type must be a
                        // constant database type, or a message is added.
                        if (Parameter.Type != null && !Parameter.Type.IsConstantDbType())
                        {
                            // The message follows the event class: LinkOnClick gives the link
                            // message, EmailLinkOnClick the email link message, and any other
                            // submit event the button message. Each takes the underlying type name
                            // as its argument.
                            addMessage(new VerifyMessage(this, ValuePropertyDescriptor, (showConstantClientSide is WebWidgetEvents.LinkOnClick) ?
                                                                                              VerifyMessageId.InvalidParameter_InLink :
                                                                                              ((showConstantClientSide is WebWidgetEvents.EmailLinkOnClick) ?
                                                                                                   VerifyMessageId.InvalidParameter_InEmailLink :
                                                                                                   VerifyMessageId.InvalidParameter_InButton), Parameter.Type.UnderlyingType.ToString()));
                        }
                    }
                }

                //  Something like 'Select Emp.EmpId As EmpId, * From Emp Order by @SortBy' or @SortBy being inside a comment
                var advancedParameter = Parameter as Variables.AdvancedQueryParameter;
                // Injection checks apply only to parameters that are expanded inline into the SQL
                // text.
                if (advancedParameter != null && advancedParameter.ExpandInline)
                {
                    var rootExpressionElement = Value.RootExpressionElement;
                    // An expression with no root element, or whose root has no type, is not
                    // checked for SQL injection.
                    if (rootExpressionElement != null && rootExpressionElement.Type != null)
                    {
                        // Both visitors walk the same root element and each sets its FoundMatch.
                        // Their results are then tested in priority order below.
                        var encodeSqlVisitor = new Framework.Expressions.Visitors.ExpressionStartingWithEncodeSqlVisitor();
                        var replaceVisitor = new Framework.Expressions.Visitors.ExpressionContainingReplaceVisitor();
                        Value.RootExpressionElement.Accept(encodeSqlVisitor);
                        Value.RootExpressionElement.Accept(replaceVisitor);

                        // The encode and replace checks take priority, so a value gets at most one
                        // SQL injection message.
                        if (encodeSqlVisitor.FoundMatch)
                        {
                            addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.SQLInjectionInvalidEncodeSQL));
                        }
                        else if (replaceVisitor.FoundMatch)
                        {
                            addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.SQLInjectionInvalidReplace));
                        }
                        else if (rootExpressionElement.IsDangerousFor(ExpressionElement.InlineLanguage.SQL))
                        {
                            var showOrderByInjectionErrorMessage = true;
                            // Outside web spaces, a parameter placed right after ORDER BY or GROUP
                            // BY gets a propagation message instead of the injection one. For SQL
                            // "SELECT * FROM Emp ORDER BY @SortBy" and parameter SortBy the
                            // pattern matches, ignoring case.
                            if (!OwnerESpace.IsWebEspace)
                            {
                                // The SQL text comes from the advanced query that declares the
                                // parameter, not from this argument's own parent.
                                var advancedQuery = Parameter.GetParent() as AdvancedQuery;
                                if (advancedQuery != null && advancedQuery.SQL != null)
                                {
                                    // A parameter used right after ORDER BY or GROUP BY is replaced *only* by a column name, so it should not trigger the SQL-Injection safety warning.
                                    var orderByGroupByParameterRegex = $@"(ORDER BY|GROUP BY) @{advancedParameter.DisplayName}";
                                    if (Regex.IsMatch(advancedQuery.SQL.GetText(), orderByGroupByParameterRegex, RegexOptions.IgnoreCase))
                                    {
                                        showOrderByInjectionErrorMessage = false;
                                        addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.SQL_InputParameterPropagation));
                                    }
                                }
                            }

                            if (showOrderByInjectionErrorMessage)
                            {
                                addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.SQLInjection));
                            }
                        }
                    }
                }

                // Something like SendMail.Body = '<script>function(){...}();</script>'
                var action = Parameter.GetParent() as AbstractReferenceAction;
                // The declaring action is recognised first by its extension's
                // ParentReference.ReferenceKey and then by its OriginalKey. Each such pair fixes
                // which inline language the value is tested against.
                if (action != null)
                {
                    if (action.ParentReference.ReferenceKey == FixedKeys.HttpRequestHandlerExtension) // Deprecated Http Request Handling Action
                    {
                        if (action.OriginalKey == FixedKeys.HttpRequestHandlerRunJavasript)
                        {
                            if (Value.RootExpressionElement != null && Value.RootExpressionElement.IsDangerousFor(ExpressionElement.InlineLanguage.JavaScript))
                            {
                                addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.JavascriptInjection));
                            }
                        }
                    }
                    else if (action.ParentReference.ReferenceKey == FixedKeys.SilkUIFrameworkEspace) // Silk UI Framework
                    {
                        if (action.OriginalKey.IsOneOf(FixedKeys.SilkUIFrameworkReadyAction, FixedKeys.SilkUIFrameworkScriptAction))
                        {
                            if (Value.RootExpressionElement != null && Value.RootExpressionElement.IsDangerousFor(ExpressionElement.InlineLanguage.JavaScript))
                            {
                                addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.JavascriptInjection));
                            }
                        }
                    }
                    else if (action.ParentReference.ReferenceKey == BridaNia.RuntimeCommon.Constants.AuthenticationExtensionKey) // Authentication(with LDAP) Extension
                    {
                        // Each LDAP action has one filter parameter. The check fires only when
                        // this argument's generic parameter is that filter.
                        var originalKey = action.OriginalKey;
                        // The action's OriginalKey picks its filter parameter key. For example, an
                        // action with LdapLoginActionKey maps to LdapLoginFilterParameterKey. Any
                        // other action of the extension maps to null and is not checked.
                        ObjectKey expectedParameterKey =
                            originalKey == FixedKeys.LdapSearchActionKey ? FixedKeys.LdapSearchFilterParameterKey :
                            originalKey == FixedKeys.LdapSearchWithAuthenticationTypeActionKey ? FixedKeys.LdapSearchWithAuthenticationTypeFilterParameterKey :
                            originalKey == FixedKeys.LdapLoginActionKey ? FixedKeys.LdapLoginFilterParameterKey :
                            null;
                        if (expectedParameterKey != null)
                        {
                            var genericParameter = Parameter as Variables.ReferenceGenericInputParameter;
                            if (genericParameter?.OriginalKey == expectedParameterKey && Value.RootExpressionElement != null && Value.RootExpressionElement.IsDangerousFor(ExpressionElement.InlineLanguage.LDAP))
                            {
                                addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.LdapFilterInjection, action.OriginalName));
                            }
                        }
                    }
                }

                // Something like WebBlock.Html = "<script>function(){...}();</script>'
                var webBlock = Parameter.GetParent() as ReferenceWebBlock;
                // Only blocks of the framework space are checked. The HTML block is checked for
                // HTML, and the jQuery and JavaScript blocks for script.
                if (webBlock != null && webBlock.Parent.Parent.ReferenceKey == FixedKeys.SilkUIFrameworkEspace)
                {
                    if (webBlock.OriginalKey == FixedKeys.SilkUIFrameworkHtmlWebBlock) // Silk UI Framework
                    {
                        if (Value.RootExpressionElement != null && Value.RootExpressionElement.IsDangerousFor(ExpressionElement.InlineLanguage.HTML))
                        {
                            addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.HTMLInjection));
                        }
                    }
                    else if (webBlock.OriginalKey.IsOneOf(FixedKeys.SilkUIFrameworkjQueryWebBlock, FixedKeys.SilkUIFrameworkJsWebBlock)) // jQuery and Javascript WebBlock
                    {
                        if (Value.RootExpressionElement != null && Value.RootExpressionElement.IsDangerousFor(ExpressionElement.InlineLanguage.JavaScript))
                        {
                            addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.JavascriptInjection));
                        }
                    }
                }

                // i.e. 'WebExternalSite.URL = ${REQ[TestOpenRedirect]}' is not secure
                var aux = Parameter.GetParent();
                // The parameter name is compared after conversion with ToUpperInvariant, so "url"
                // and "Url" both match. Each external site node kind has its own message id.
                if (Value.RootExpressionElement != null && Value.RootExpressionElement.IsDangerousFor(ExpressionElement.InlineLanguage.URL) && Parameter.Name.ToUpperInvariant() == "URL")
                {
                    if (aux is Nodes.WebExternalSite)
                    {
                        addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.OpenRedirect));
                    }
                    else if (aux is NRNodes.WebExternalSite)
                    {
                        addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.OpenRedirectNR));

                    }
                }
            }
        }
        #endregion

        #region Argument specific properties and methods

        /// <summary>
        /// Read-only to callers. Text is set through SetValue(string), which goes through
        /// AbstractExpression.SetExpression. The private SetValue(AbstractExpression, SetReason) is
        /// reached from AddExpression and RemoveExpression.
        /// </summary>
        public AbstractExpression Value
        {
            get
            {
                return _value;
            }
        }

        public void SetValue(string value)
        {
            AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);
        }

        public TypeConversion ValueTypeConversion
        {
            get
            {
                return _valueTypeConversion;
            }

            // Records the undo change and writes the field, but sends no property notification.
            // The IParent<TypeConversion> AddChild and RemoveChild methods raise the collection
            // update instead.
            private set
            {
                if (_valueTypeConversion != value)
                {
                    Operations.CreateChangeField(this, _valueTypeConversionGetter, _valueTypeConversionSetter);
                    _valueTypeConversion = value;
                }
            }
        }

        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return _metadata;
            }

            // Same pattern as ValueTypeConversion: an undo record and a field write, with the
            // collection notifications left to the IParent<AbstractMetadata> methods.
            private set
            {
                if (_metadata != value)
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // f is the foreign argument that was matched with this one during the merge.
            var f = (Argument) Match.ForeignObject;
            // Metadata order is merged only when the collection is not skipped and exists.
            // Listeners are told only when the order actually changed.
            if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(f.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }
    
        /// <summary>
        /// Reacts to property changes after an edit, import or merge. Unless the early return
        /// applies, a new value propagates generic types and recomputes the concrete types of all
        /// siblings, and a new concrete type updates the value's expression type. Then the
        /// parameter handling and the type conversion refresh run.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            // The parameter belongs to a different provider than the consumer's current one.
            // Refreshing now would infer against the wrong parameter list.
            if (Parameter != null && Parameter.Parent != ParentInputParametersConsumer.ParametersProvider)
            {
                //the argument UI will be refreshed later by the preloads afterwards
                return;
            }

            if (wasSet(ValuePropertyMetadata))
            {
                if (!IsUnused && Parameter.Type != null)
                {
                    // The guard stops re-entry. Notifying generic outputs and invalidating sibling
                    // verify caches can lead back into RefreshState on this argument while the
                    // same generic change is still being propagated.
                    if (Parameter.Type is AbstractGenericType && !isChangingGenericType)
                    {
                        isChangingGenericType = true;
                        try
                        {
                            // Outputs that share the generic index of this parameter change their
                            // type along with the value passed here.
                            var index = ((AbstractGenericType)Parameter.Type).GenericIndex;
                            ((IInputParametersConsumerSupportingGenericTypes)ParentInputParametersConsumer).GetGenericOutputParametersOfIndex(index).Apply(output => output.OnGenericTypeChange());
                            // ToArray takes a snapshot of the siblings before any invalidation
                            // runs.
                            ParentInputParametersConsumer.Arguments.Where(arg => arg != this && !arg.IsUnused).ToArray().Apply(arg => arg.AsAbstractObject.InvalidateSelfVerifyCache());
                        }
                        finally
                        {
                            // The flag is cleared in finally, so an exception during propagation
                            // does not block later generic updates on this argument.
                            isChangingGenericType = false;
                        }
                    }
                }

                // The concrete types are recomputed only after the generic outputs have been
                // notified, so that the inference sees the updated state.
                UpdateThisAndSiblingsConcreteParameterType();
                InvalidateLambdaExpressionsScopeCache();
            }

            if (wasSet(ConcreteParameterTypePropertyMetadata))
            {
                // A changed concrete type changes the type the value expression is checked
                // against, so the expression type is updated without a full re-verify.
                Value?.UpdateExpressionType(false);
            }

            // Parameter changes are handled here before the type conversions are refreshed, so the
            // conversions see the final parameter.
            ArgumentUtils.ArgumentRefreshState(this, reason, wasSet(ParameterPropertyMetadata), wasSet(PreviousParameterValuePropertyMetadata));
            RefreshTypeConversions(false);
        }

        /// <summary>
        /// The base cleanup runs first, and then ArgumentUtils handles the argument-specific part
        /// of the deletion.
        /// </summary>
        protected override void OnStartingToDelete()
        {
            base.OnStartingToDelete();
            ArgumentUtils.OnArgumentStartingToDelete(this);
        }

        protected override MergeId InnerGetMergeId()
        {
            return ArgumentUtils.GetArgumentMergeId(this);
        }

        /// <summary>
        /// This method returns the name of the parameter connected to this argument. If the parameter
        /// is not set, it will return the previous name instead (for refactoring purposes)
        /// </summary>
        public string ParameterName
        {
            get
            {
                // While unbound, the name falls back to the remembered previous name so that
                // refactoring can still show and match it.
                return Parameter != null ? Parameter.AsAbstractObject.NameForScope : PreviousParameterValue.PreviousName;
            }
        }

        internal string ParameterDefaultValue
        {
            get
            {
                // The parameter's default expression text is used first. Otherwise the type's
                // default value is used, and null when the parameter has neither.
                string defaultValue = null;
                var objectWithDefaultValue = Parameter as IObjectWithDefaultValue;
                if (objectWithDefaultValue != null)
                {
                    var expression = objectWithDefaultValue.DefaultValue;
                    if (expression != null)
                    {
                        defaultValue = expression.GetText();
                    }
                    else if (objectWithDefaultValue.Type != null)
                    {
                        var type = objectWithDefaultValue.Type.GetDefaultValue();
                        if (type != null)
                        {
                            defaultValue = type.ToString();
                        }
                    }
                }
                return defaultValue;
            }
        }

        /// <summary>
        /// This method returns the DefaultValue of the parameter. If the parameter does not have a
        /// defined DefaultValue, null will be returned instead. 
        /// </summary>
        public AbstractExpression DefaultValue
        {
            get
            {
                var objectWithDefaultValue = Parameter as IObjectWithDefaultValue;
                if (objectWithDefaultValue != null)
                {
                    return objectWithDefaultValue.DefaultValue;
                }

                return null;
            }
        }

        /// <summary>
        /// This method returns the type of the parameter. If an argument has no
        /// parameter associated, return null instead.
        /// </summary>
        public AbstractType Type
        {
            get
            {
                // This is the declared type. An inferred concrete type for a generic parameter is
                // held in ConcreteParameterType instead.
                if (Parameter != null)
                {
                    return Parameter.Type;
                }
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Does nothing when there is no conversion, so it never creates a conversion from scratch.
        /// Whether a conversion is needed at all is decided by RefreshTypeConversions.
        /// </summary>
        internal void RecreateTypeConversions()
        {
            if (ValueTypeConversion != null)
            {
                // The old conversion is deleted first and then a refresh is forced, because a
                // non-forced refresh may keep the existing conversion.
                ValueTypeConversion.Delete();
                RefreshTypeConversions(true);
            }
        }

        public void RefreshTypeConversions(bool force)
        {
            //If the parameter.Type is not loaded yet (meaning that it is zombie) we don't need to recalculate the type. The Parameter.Type will change from a zombie to a valid object and the
            //RefreshTypeConversions will be called again by the preload inside the AdvancedQuery
            if (Parameter != null && !Parameter.AsAbstractObject.IsZombie)
            {
                // While the inferred type is still an open generic type, no conversion target
                // exists yet, so the conversion is left as it is until a sibling fixes the type.
                if (ConcreteTypeDependsOnOtherArguments(false) && (GetConcreteTypeDependingOnOtherArguments(false).Type is AbstractGenericType))
                {
                    return;
                }

                // The force flag is passed through: RecreateTypeConversions passes true after
                // deleting the old conversion, and RefreshState passes false.
                TypeConversion.Refresh(this, ValuePropertyDescriptor, force);
            }
        }

        /// <summary>
        /// The value is the property used when this argument takes part in a mapping.
        /// </summary>
        public IExpressionPropertyDescriptor PropertyForMapping
        {
            get { return ValuePropertyDescriptor; }
        }

        public bool IsLambdaExpression
        {
            // An argument is a lambda argument when its parameter declares a lambda parameter
            // type. Its scope cache then adds lambda entries, and value changes in its siblings
            // invalidate that cache.
            get { return Parameter != null && Parameter.LambdaParameterType != null; }
        }

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                // This property and the IIntermediateObject kind below both return the same Kind
                // singleton.
                return AbstractObjectKind<Kind>.Instance;
            }
        }

        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind
        {
            get
            {
                return AbstractObjectKind<Kind>.Instance;
            }
        }

        /// <summary>
        /// Describes the Argument kind to the model. It covers the tag and display names, instance
        /// creation for load and merge, the allowed parent kinds, the property and child metadata,
        /// and the additional data that the reference conversion reads back.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Argument.Kind>, IIntermediateObjectKind
        {
            string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
            {
                // Arguments have no property group, and no group becomes part of their name.
                return null;
            }

            bool IIntermediateObjectKind.GroupIsPartOfName
            {
                get
                {
                    return false;
                }
            }

            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);

                // This additional data supplies the merge id, default value and parameter name
                // that the reference conversion reads back.
                additionalDataSetter(new ArgumentObjectReferenceAdditionalData((Argument)self));
            }

            /// <summary>
            /// The tag, display and doc names are all Argument, and the kind is left out of the
            /// automatic documentation.
            /// </summary>
            public override string TagName { get { return "Argument"; } }

            public override string DisplayName { get { return "Argument"; } }

            public override bool ExcludeFromAutoDoc { get { return true; } }

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                // Loading and merging both create instances through the private key constructor,
                // which skips OnAfterInit.
                return new Argument(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Argument(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // BaseIsAllowedInKind must also hold. Exact kinds are compared with their
                // singleton instances, while abstract families, such as execute actions or web
                // block instances, match any kind deriving from them through is.
                return BaseIsAllowedInKind(parentKind) &&
                    (
                    parentKind == AbstractObjectKind<Timer.Kind>.Instance ||
                    parentKind == AbstractObjectKind<SMSPattern.Kind>.Instance ||
                    parentKind == AbstractObjectKind<CustomEventHandler.Kind>.Instance ||
                    parentKind == AbstractObjectKind<ExtendedEvent.Kind>.Instance ||
                    parentKind is AbstractQueueSMSContentNodeKind ||
                    parentKind == AbstractQueryKind<SimpleQuery.Kind>.Instance ||
                    parentKind == AbstractQueryKind<AdvancedQuery.Kind>.Instance ||
                    parentKind == AbstractDestinationNodeKind<WebDestination.Kind>.Instance ||
                    parentKind == AbstractDestinationNodeKind<SMSDestination.Kind>.Instance ||
                    parentKind is AbstractExecuteActionKind ||
                    parentKind == AbstractNodeKind<SendEmail.Kind>.Instance ||
                    parentKind == AbstractNodeKind<QueueInteractiveSMS.Kind>.Instance ||
                    parentKind == AbstractNodeKind<RefreshQuery.Kind>.Instance ||
                    parentKind == AbstractNodeKind<NRNodes.JavascriptNode.Kind>.Instance ||
                    parentKind == AbstractNodeKind<NRNodes.TriggerEvent.Kind>.Instance ||
                    parentKind == AbstractNodeKind<NRNodes.SendEmail.Kind>.Instance ||
                    parentKind == AbstractNamedProcessActivityKind<HumanActivity.Kind>.Instance ||
                    parentKind == AbstractNamedProcessActivityKind<ExecuteProcess.Kind>.Instance ||
                    parentKind == AbstractNamedProcessActivityKind<SendEmailActivity.Kind>.Instance ||
                    parentKind is WebWidgetEvents.AbstractSubmitWidgetOnClickEventKind ||
                    parentKind is WebWidgetEvents.AbstractAjaxEventKind ||
                    parentKind is NREvents.AbstractClientSideEventKind ||
                    parentKind is WebWidgets.AbstractWebBlockInstanceKind ||
                    parentKind == NRWebWidgets.AbstractTopLevelWidgetKind<NRWebWidgets.WebBlockInstance.Kind>.Instance ||
                    parentKind == AbstractObjectKind<ScriptActionCallback.Kind>.Instance ||
                    parentKind == AbstractNodeKind<ExecuteScriptAction.Kind>.Instance ||
                    parentKind == AbstractNodeKind<TestNodes.ExecuteQuery.Kind>.Instance
                    );
            }

            public override string DocName { get { return "Argument"; } }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return SoftwareUnitClass.API;
                }
            }

            /// <summary>
            /// Lists the four user-facing properties with their metadata. The previous-value
            /// properties are absent here, unlike in the instance Properties list.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ParameterPropertyDescriptor, ParameterPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ValuePropertyDescriptor, ValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ConcreteParameterTypePropertyDescriptor, ConcreteParameterTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ConcreteLambdaParameterTypePropertyDescriptor, ConcreteLambdaParameterTypePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // Arguments declare no runtime properties.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Lists the two child collections. The value is not among them, although
            /// ChildCollections includes both it and the text resources.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ValueTypeConversionCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
        }

        #region IObjectWithPropertiesReferedByName Members

        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            var succeeded = true;
            // Two names are compared, ignoring case: the renamed object's Name with PreviousName,
            // and the name used from this argument with PreviousNameUsedInReference. A rename that
            // matches neither pending name leaves succeeded true.
            var nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            var name = renamedObj.AsAbstractObject.Name;

            // The rename matches a pending concrete type by name, ignoring case. The type is
            // rebound only if the name used in the reference also matches and the descriptor
            // accepts the object.
            if (PreviousConcreteParameterTypeValue != null && StringUtils.EqualsIgnoreCase(name, PreviousConcreteParameterTypeValue.PreviousName))
            {
                var typedObj = renamedObj as AbstractType;
                // A renamed object with the pending name that is not a type cannot satisfy this
                // reference, so the rebind is reported as failed.
                if (typedObj == null)
                {
                    succeeded = false;
                }
                else
                {
                    if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousConcreteParameterTypeValue.PreviousNameUsedInReference) && ConcreteParameterTypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(ConcreteParameterTypePropertyDescriptor, renamedObj))
                    {
                        ConcreteParameterType = typedObj;
                        // The pending name is cleared only after the reference has been restored.
                        PreviousConcreteParameterTypeValue = null;
                    }
                    else
                    {
                        succeeded = false;
                    }
                }
            }
            // The lambda type is checked independently. A single rename can resolve both pending
            // names, and a failure in either makes the result false.
            if (PreviousConcreteLambdaParameterTypeValue != null && StringUtils.EqualsIgnoreCase(name, PreviousConcreteLambdaParameterTypeValue.PreviousName))
            {
                var typedObj = renamedObj as AbstractType;
                if (typedObj == null)
                {
                    succeeded = false;
                }
                else
                {
                    if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousConcreteLambdaParameterTypeValue.PreviousNameUsedInReference) && ConcreteLambdaParameterTypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(ConcreteLambdaParameterTypePropertyDescriptor, renamedObj))
                    {
                        ConcreteLambdaParameterType = typedObj;
                        PreviousConcreteLambdaParameterTypeValue = null;
                    }
                    else
                    {
                        succeeded = false;
                    }
                }
            }

            // False if either pending name matched a rename that could not be bound. In that case
            // the pending name stays set.
            return succeeded;
        }

        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                // Only pending names are reported. A bound type needs no rebind by name.
                if (PreviousConcreteParameterTypeValue != null)
                {
                    yield return PreviousConcreteParameterTypeValue.PreviousName;
                }
                if (PreviousConcreteLambdaParameterTypeValue != null)
                {
                    yield return PreviousConcreteLambdaParameterTypeValue.PreviousName;
                }
            }
        }
        #endregion


        /// <summary>
        /// Only the parameter affects the display name, in line with DisplayName, which reads the
        /// parameter or else its remembered name.
        /// </summary>
        public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
        {
            get
            {
                yield return ParameterPropertyDescriptor;
            }
        }

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // The property list is built once and cached, then reused on later calls.
                return properties ?? (properties = base.Properties.Concat(new PropertyDescriptor[] { ParameterPropertyDescriptor, PreviousParameterValuePropertyDescriptor, ValuePropertyDescriptor, ConcreteParameterTypePropertyDescriptor, PreviousConcreteParameterTypeValuePropertyDescriptor, ConcreteLambdaParameterTypePropertyDescriptor, PreviousConcreteLambdaParameterTypeValuePropertyDescriptor }).ToArray());
            }
        }

        /// <summary>
        /// Names are compared with ordinal equality against each descriptor in turn, the
        /// previous-value descriptors included. An unknown name falls through to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == ParameterPropertyDescriptor.Name) { return ParameterPropertyDescriptor; }
            if (name == PreviousParameterValuePropertyDescriptor.Name) { return PreviousParameterValuePropertyDescriptor; }
            if (name == ValuePropertyDescriptor.Name) { return ValuePropertyDescriptor; }
            if (name == ConcreteParameterTypePropertyDescriptor.Name) { return ConcreteParameterTypePropertyDescriptor; }
            if (name == PreviousConcreteParameterTypeValuePropertyDescriptor.Name) { return PreviousConcreteParameterTypeValuePropertyDescriptor; }
            if (name == ConcreteLambdaParameterTypePropertyDescriptor.Name) { return ConcreteLambdaParameterTypePropertyDescriptor; }
            if (name == PreviousConcreteLambdaParameterTypeValuePropertyDescriptor.Name) { return PreviousConcreteLambdaParameterTypeValuePropertyDescriptor; }

            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            // The parameter is checked only for being set, while the value gets the descriptor's
            // full validation.
            ParameterPropertyDescriptor.ValidateMandatory(this, addMessage);
            ValuePropertyDescriptor.Validate(this, addMessage);

            // A pending name on a visible concrete type is reported as an unresolved reference,
            // together with the name it had.
            if (PreviousConcreteParameterTypeValue != null && PropertyIsUserVisible(ConcreteParameterTypePropertyDescriptor))
            {
                // MustNotBeSet asserts the invariant that a pending name and a live type are not
                // held together.
                ConcreteParameterType.MustNotBeSet();
                addMessage(new VerifyMessage(this, ConcreteParameterTypePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, ConcreteParameterTypePropertyDescriptor.GetDisplayName(this), PreviousConcreteParameterTypeValue.PreviousNameUsedInReference));
            }

            if (PreviousConcreteLambdaParameterTypeValue != null && PropertyIsUserVisible(ConcreteLambdaParameterTypePropertyDescriptor))
            {
                ConcreteLambdaParameterType.MustNotBeSet();
                addMessage(new VerifyMessage(this, ConcreteLambdaParameterTypePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, ConcreteLambdaParameterTypePropertyDescriptor.GetDisplayName(this), PreviousConcreteLambdaParameterTypeValue.PreviousNameUsedInReference));
            }
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Answers which child collections may hold objects of the requested interface.
            // Intermediate objects get both collections; objects with metadata, or referred by
            // name, get only the type conversion. Any other type goes to
            // CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing.
            if (typeof (Type) == typeof (IIntermediateObject))
            {
                yield return ValueTypeConversionCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof (Type) == typeof (IObjectWithMetadata))
            {
                yield return ValueTypeConversionCollectionMetadata;
                yield break;
            }
            if (typeof (Type) == typeof (IObjectWithPropertiesReferedByName))
            {
                yield return ValueTypeConversionCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Gives the same answers as GetCollectionsThatMayHaveChildrenOfType, restricted to
            // direct children.
            if (typeof (Type) == typeof (IIntermediateObject))
            {
                yield return ValueTypeConversionCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }

            if (typeof (Type) == typeof (IObjectWithMetadata))
            {
                yield return ValueTypeConversionCollectionMetadata;
                yield break;
            }

            if (typeof (Type) == typeof (IObjectWithPropertiesReferedByName))
            {
                yield return ValueTypeConversionCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // Text resources, the type conversion, metadata and the value, in this order.
                yield return TextResourcesCollectionMetadata;
                yield return ValueTypeConversionCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return ValueCollectionMetadata;
            }
        }

        public sealed override void Execute(ParentDependentAction action)
        {
            // Double dispatch: the action is given both the parent and this argument.
            action.Execute(Parent, this);
        }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch to the visitor's Argument overload. The two methods below do the
            // same for recursive visitors on entry and exit.
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
        
        public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // Each collection accepts only its own kind family, and the child kind must also
            // accept this argument as its parent.
            switch (collectionIndex)
            {
                case BridaNia.Model.Implementation.CollectionIndex.ValueTypeConversion:
                    {
                        return childKind == AbstractObjectKind<TypeConversion.Kind>.Instance && childKind.IsAllowedIn(this);
                        
                    }

                case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                    {
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                        
                    }


                default:
                    // Value lives in its own collection index, so it is matched separately from
                    // the two fixed child collections.
                    return collectionIndex == ValuePropertyDescriptor.CollectionIndex ? (childKind is AbstractExpressionKind && childKind.IsAllowedIn(this)) : base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            // Single-valued children are returned as sequences of zero or one item through
            // ToSSSequence. skipUnloadedObjects is passed on only to the base.
            switch (collectionIndex)
            {
                case BridaNia.Model.Implementation.CollectionIndex.ValueTypeConversion:
                    {
                        return _valueTypeConversion.ToSSSequence();
                        
                    }

                case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                    {
                        return _metadata;
                        
                    }


                default:
                    return collectionIndex == ValuePropertyDescriptor.CollectionIndex ? Value.ToSSSequence() : base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
            {
                // Depending on this flag, the pre-load sequence must be read-only, or at least be
                // a collection that may hold system objects.
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _metadata.IsReadOnly.MustBeTrue();
                }
                else
                {
                    (_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
                }

                // With no system items, a fresh sequence of the loader's capacity replaces the
                // empty one.
                if (Collections.IsEmpty<AbstractMetadata>(_metadata))
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    return;
                }

                // Before loading, the metadata sequence may hold only system metadata. Those items
                // are carried into a new writable sequence sized for both. For example, capacity 3
                // plus 2 system items gives room for 5.
                _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                var systemMetadata = _metadata;
                _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemMetadata.Count);
                _metadata.AddAll(systemMetadata);
                return;
            }

            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
        {
            // Emptiness follows how each child is stored: a null conversion, an empty metadata
            // sequence, or a null value.
            switch (collectionIndex)
            {
                case BridaNia.Model.Implementation.CollectionIndex.ValueTypeConversion:
                    return ValueTypeConversion == null;

                case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                    return Collections.IsEmpty<AbstractMetadata>(Metadata);

                default:
                    return collectionIndex == ValuePropertyDescriptor.CollectionIndex ? Value == null : base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

	#region Children TypeConversion
        /// <summary>
        /// To be used by Repository while loading only
        /// </summary>
        void IParent<TypeConversion>.AddChild(TypeConversion child, bool isLazyLoading)
        {
            // The change goes through the space because it affects the scope caches. The
            // lazy-loading flag is passed on.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {

                                                                             // The value can hold at most one type conversion, so
                                                                             // adding a second one is not expected.
                                                                             ValueTypeConversion.MustNotBeSet();
                                                                             ValueTypeConversion = child;
                                                                         });
            // The child-added hook runs before the collection update.
            OnAfterChildAdded(child);
            OnCollectionUpdate(ValueTypeConversionCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<TypeConversion>.RemoveChild(TypeConversion child)
        {
            // The conversion is held in a single field rather than a list, so -1 is passed as its
            // former index.
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                                                                      ValueTypeConversion.MustBeSet();
                                                                      ValueTypeConversion = null;
                                                                  });
            // Removal notifies in the opposite order to AddChild: the collection update comes
            // first, then the child-removed hook.
            OnCollectionUpdate(ValueTypeConversionCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<TypeConversion>.OnChildUpdate(TypeConversion child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // The original change metadata and its owner are passed up, so listeners can see which
            // change started the update.
            OnCollectionUpdate(ValueTypeConversionCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<TypeConversion>.GetChildCollectionMetadata(TypeConversion child)
        {
            return ValueTypeConversionCollectionMetadata;
        }

        ISSCollection<TypeConversion> IParent<TypeConversion>.GetChildCollection(TypeConversion child)
        {
            // Returns a sequence of zero or one item. The child argument is not consulted.
            return ValueTypeConversion.ToSSSequence();
        }
	#endregion
	
	#region Children AbstractMetadata
        /// <summary>
        /// To be used by Repository while loading only
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                                                            delegate {
                                                                // The shared empty sequence is replaced by an owned
                                                                // one before the first add.
                                                                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                                                                // AndCheckResult asserts that the add succeeded.
                                                                Metadata.Add(child).AndCheckResult();
                                                            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is taken before removal so that listeners receive the position the child
            // had.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            // The removal runs inside the scope-cache change block, and listeners are notified
            // after that block ends.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate { Metadata.RemoveAt(indexInParent); });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }
	#endregion

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Maps a child kind to its collection. The type conversion kind is compared by
            // singleton, and metadata by its kind family.
            if (kind == AbstractObjectKind<TypeConversion.Kind>.Instance)
            {
                return ValueTypeConversionCollectionMetadata;
            }
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }
	
        public sealed override IEnumerable<CollectionMetadata> Expressions
        {
            get
            {
                // Value is the only expression this class adds to the base ones.
                yield return ValueCollectionMetadata;
            }
        }

        public sealed override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
        {
            return expressionIndex == ValuePropertyDescriptor.CollectionIndex ? Value : base.GetExpression(expressionIndex);
        }

        protected sealed override void AddExpression(AbstractExpression child)
        {
            // Only the Value expression is handled here. The slot must be empty first. The add
            // goes through the undo-recording SetValue, and the child-added hook runs afterwards.
            if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
            {
                Value.MustNotBeSet();
                SetValue(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            }
            else
            {
                base.AddExpression(child);
            }
        }

        protected sealed override void RemoveExpression(AbstractExpression child)
        {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
            {
                // The slot must hold a value. Clearing it uses the same undo-recording setter.
                Value.MustBeSet();
                SetValue(null, SetReason.PropertyChanged);
            }
            else
            {
                base.RemoveExpression(child);
            }
        }

        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
        {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
            {
                return ValueCollectionMetadata;
            }
            return base.GetExpressionCollectionId(child);
        }

        void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result)
        {
            // Uses the non-lambda parameter type.
            GetRequiredExpressionTypesOverride(exprProperty, ref result, false);
        }

        /// <summary>
        /// For Value the starting point is Any rather than the base result, so an unused argument's
        /// value accepts any type. Other properties start from the base result, which the override
        /// leaves unchanged because it acts only on Value.
        /// </summary>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
        {
            RequiredTypes soFar;
            if (exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
            {
                soFar = RequiredTypes.Any;
            }
            else
            {
                soFar = base.GetRequiredExpressionTypes(exprProperty);
            }

            GetRequiredExpressionTypesOverride(exprProperty, ref soFar);

            return soFar;
        }

	#region Parameter
        /// <summary>
        /// Static accessors handed to Operations.CreateChangeField, so undo can read and restore
        /// the field directly without running SetParameter's referer and previous-value logic.
        /// </summary>
        public static readonly Func<Argument, IInputParameter> _parameterGetter = obj => obj._parameter;
        public static readonly Action<Argument, IInputParameter> _parameterSetter = (obj, val) => obj._parameter = val;
        /// <summary>
        /// Example: ReplaceReferences(old, null) arrives here with the ReferenceReplaced reason.
        /// The field becomes null, the old parameter loses this referer, and its name is stored as
        /// the previous value, so Rebind can restore it later.
        /// </summary>
        private void SetParameter(IInputParameter value, SetReason reason)
        {
            if (_parameter != value)
            {
                // The lock covers the field write, the referer bookkeeping and the previous value,
                // so readers never see them out of step.
                EnterWriteLock();
                try
                {
                    var prevValue = _parameter;
                    // The change record is created before the field is written, so undo restores
                    // the old value.
                    Operations.CreateChangeField(this, _parameterGetter, _parameterSetter, ParameterPropertyDescriptor.PropertyCSharpType);
                    _parameter = value;
                    if (_parameter != null)
                    {
                        // The new target gets this argument as a referer before the old one drops
                        // it. Both are updated so that reference tracking matches the field.
                        _parameter.AsAbstractObject.AddReferer(this);
                    }
                    if (prevValue != null)
                    {
                        prevValue.AsAbstractObject.RemoveReferer(this);
                    }

                    if (value == null)
                    {
                        // A name to rebind to later is kept only when the reference was replaced
                        // by a deletion or rename, and only while this argument is alive. A plain
                        // user clear or a merge records nothing.
                        if ((reason == SetReason.ReferenceReplaced) && (!IsZombie))
                        {
                            IReferedByName prevReferenceValue = prevValue;
                            // Assigning the property goes through SetPreviousParameterValue, which
                            // records its own undo change and sends its own notification.
                            PreviousParameterValue = new PreviousValue(this, prevReferenceValue);
                        }
                    }
                    else
                    {
                        // A real reference makes any remembered name obsolete. Keeping both would
                        // leave a stale name that could be rebound later.
                        PreviousParameterValue = null;
                    }
                    // The notification is sent after the previous value is updated, so listeners
                    // see both fields in their final state.
                    OnPropertyUpdate(ParameterPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
	#endregion
	
	#region PreviousParameterValue
        /// <summary>
        /// Accessors used by the undo record for the remembered parameter name.
        /// </summary>
        public static readonly Func<Argument, PreviousValue> _previousParameterValueGetter = obj => obj._previousParameterValue;
        public static readonly Action<Argument, PreviousValue> _previousParameterValueSetter = (obj, val) => obj._previousParameterValue = val;
        /// <summary>
        /// Unlike the concrete type versions, this setter does not register the name with the
        /// owning space.
        /// </summary>
        private void SetPreviousParameterValue(PreviousValue value, SetReason reason)
        {
            if (_previousParameterValue != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _previousParameterValueGetter, _previousParameterValueSetter, PreviousParameterValuePropertyDescriptor.PropertyCSharpType);
                    _previousParameterValue = value;
                    OnPropertyUpdate(PreviousParameterValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
	#endregion
	#region Value
        /// <summary>
        /// Accessors used by the undo record for the value field.
        /// </summary>
        public static readonly Func<Argument, AbstractExpression> _valueGetter = obj => obj._value;
        public static readonly Action<Argument, AbstractExpression> _valueSetter = (obj, val) => obj._value = val;

        /// <summary>
        /// Collection id of the value expression. ValuePropertyDescriptor takes its index from
        /// here, and the default branches of the child collection switches compare against that
        /// index.
        /// </summary>
        public static readonly CollectionMetadata ValueCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Value, "Value", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

        private void SetValue(AbstractExpression value, SetReason reason)
        {
            if (_value != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    // The write is recorded for undo even when the property-update notification is
                    // skipped.
                    if (!SkipPropertyUpdate(value))
                    {
                        OnPropertyUpdate(ValuePropertyMetadata);
                    }
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
	#endregion
	#region ConcreteParameterType
        /// <summary>
        /// Undo accessors for the concrete parameter type. Restoring through them bypasses the
        /// referer updates in SetConcreteParameterType.
        /// </summary>
        public static readonly Func<Argument, AbstractType> _concreteParameterTypeGetter = obj => obj._concreteParameterType;
        public static readonly Action<Argument, AbstractType> _concreteParameterTypeSetter = (obj, val) => obj._concreteParameterType = val;
        /// <summary>
        /// Follows the same steps as SetParameter. With ReferenceReplaced, the old type's name goes
        /// into PreviousConcreteParameterTypeValue, whose setter also registers it with the space
        /// so that a rename can rebind it.
        /// </summary>
        private void SetConcreteParameterType(AbstractType value, SetReason reason)
        {
            if (_concreteParameterType != value)
            {
                EnterWriteLock();
                try
                {
                    var prevValue = _concreteParameterType;
                    Operations.CreateChangeField(this, _concreteParameterTypeGetter, _concreteParameterTypeSetter, ConcreteParameterTypePropertyDescriptor.PropertyCSharpType);
                    _concreteParameterType = value;
                    if (_concreteParameterType != null)
                    {
                        _concreteParameterType.AddReferer(this);
                    }
                    if (prevValue != null)
                    {
                        prevValue.RemoveReferer(this);
                    }

                    if (value == null)
                    {
                        if ((reason == SetReason.ReferenceReplaced) && (!IsZombie))
                        {
                            IReferedByName prevReferenceValue = prevValue;
                            PreviousConcreteParameterTypeValue = new PreviousValue(this, prevReferenceValue);
                        }
                    }
                    else
                    {
                        PreviousConcreteParameterTypeValue = null;
                    }
                    OnPropertyUpdate(ConcreteParameterTypePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
	#endregion
	#region PreviousConcreteParameterTypeValue
        /// <summary>
        /// Undo accessors for the pending concrete type name.
        /// </summary>
        public static readonly Func<Argument, PreviousValue> _previousConcreteParameterTypeValueGetter = obj => obj._previousConcreteParameterTypeValue;
        public static readonly Action<Argument, PreviousValue> _previousConcreteParameterTypeValueSetter = (obj, val) => obj._previousConcreteParameterTypeValue = val;
        private void SetPreviousConcreteParameterTypeValue(PreviousValue value, SetReason reason)
        {
            if (_previousConcreteParameterTypeValue != value)
            {
                EnterWriteLock();
                try
                {
                    // The old name is unregistered before the change and the new one registered
                    // after it, so the space holds at most one registration for this argument's
                    // pending concrete type.
                    if (_previousConcreteParameterTypeValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousConcreteParameterTypeValue);
                    }
                    Operations.CreateChangeField(this, _previousConcreteParameterTypeValueGetter, _previousConcreteParameterTypeValueSetter, PreviousConcreteParameterTypeValuePropertyDescriptor.PropertyCSharpType);
                    _previousConcreteParameterTypeValue = value;
                    if (_previousConcreteParameterTypeValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousConcreteParameterTypeValue);
                    }
                    OnPropertyUpdate(PreviousConcreteParameterTypeValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
	#endregion
	#region ConcreteLambdaParameterType
        /// <summary>
        /// Undo accessors for the concrete lambda parameter type.
        /// </summary>
        public static readonly Func<Argument, AbstractType> _concreteLambdaParameterTypeGetter = obj => obj._concreteLambdaParameterType;
        public static readonly Action<Argument, AbstractType> _concreteLambdaParameterTypeSetter = (obj, val) => obj._concreteLambdaParameterType = val;
        /// <summary>
        /// Mirrors SetConcreteParameterType for the lambda type, and fills
        /// PreviousConcreteLambdaParameterTypeValue when a reference is replaced.
        /// </summary>
        private void SetConcreteLambdaParameterType(AbstractType value, SetReason reason)
        {
            if (_concreteLambdaParameterType != value)
            {
                EnterWriteLock();
                try
                {
                    var prevValue = _concreteLambdaParameterType;
                    Operations.CreateChangeField(this, _concreteLambdaParameterTypeGetter, _concreteLambdaParameterTypeSetter, ConcreteLambdaParameterTypePropertyDescriptor.PropertyCSharpType);
                    _concreteLambdaParameterType = value;
                    if (_concreteLambdaParameterType != null)
                    {
                        _concreteLambdaParameterType.AddReferer(this);
                    }
                    if (prevValue != null)
                    {
                        prevValue.RemoveReferer(this);
                    }

                    if (value == null)
                    {
                        if ((reason == SetReason.ReferenceReplaced) && (!IsZombie))
                        {
                            IReferedByName prevReferenceValue = prevValue;
                            PreviousConcreteLambdaParameterTypeValue = new PreviousValue(this, prevReferenceValue);
                        }
                    }
                    else
                    {
                        PreviousConcreteLambdaParameterTypeValue = null;
                    }
                    OnPropertyUpdate(ConcreteLambdaParameterTypePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
	#endregion
	#region PreviousConcreteLambdaParameterTypeValue
        /// <summary>
        /// Undo accessors for the pending lambda type name.
        /// </summary>
        public static readonly Func<Argument, PreviousValue> _previousConcreteLambdaParameterTypeValueGetter = obj => obj._previousConcreteLambdaParameterTypeValue;
        public static readonly Action<Argument, PreviousValue> _previousConcreteLambdaParameterTypeValueSetter = (obj, val) => obj._previousConcreteLambdaParameterTypeValue = val;
        private void SetPreviousConcreteLambdaParameterTypeValue(PreviousValue value, SetReason reason)
        {
            if (_previousConcreteLambdaParameterTypeValue != value)
            {
                EnterWriteLock();
                try
                {
                    // The same register/unregister pairing as for the concrete parameter type. The
                    // lambda and non-lambda pending names are tracked separately.
                    if (_previousConcreteLambdaParameterTypeValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousConcreteLambdaParameterTypeValue);
                    }
                    Operations.CreateChangeField(this, _previousConcreteLambdaParameterTypeValueGetter, _previousConcreteLambdaParameterTypeValueSetter, PreviousConcreteLambdaParameterTypeValuePropertyDescriptor.PropertyCSharpType);
                    _previousConcreteLambdaParameterTypeValue = value;
                    if (_previousConcreteLambdaParameterTypeValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousConcreteLambdaParameterTypeValue);
                    }
                    OnPropertyUpdate(PreviousConcreteLambdaParameterTypeValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion
	
        #region PropertyDescriptors
        
        /// <summary>
        /// Each metadata pairs the persisted name with a display name. ConcreteParameterType is
        /// shown as RequiredType and the lambda type as RequiredLambdaParameterType, while the
        /// three previous-value entries have an empty display name.
        /// </summary>
        public static readonly PropertyMetadata ParameterPropertyMetadata = new PropertyMetadata("Parameter", "Parameter", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, /*MayContainSystemObjects*/ true, null);
        public static readonly PropertyMetadata PreviousParameterValuePropertyMetadata = new PropertyMetadata("PreviousParameterValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, /*MayContainSystemObjects*/ true, null);
        public static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata("Value", "Value", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, /*MayContainSystemObjects*/ false, null);
        public static readonly PropertyMetadata ConcreteParameterTypePropertyMetadata = new PropertyMetadata("ConcreteParameterType", "RequiredType", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, /*MayContainSystemObjects*/ true, null);
        public static readonly PropertyMetadata PreviousConcreteParameterTypeValuePropertyMetadata = new PropertyMetadata("PreviousConcreteParameterTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, /*MayContainSystemObjects*/ true, null);
        public static readonly PropertyMetadata ConcreteLambdaParameterTypePropertyMetadata = new PropertyMetadata("ConcreteLambdaParameterType", "RequiredLambdaParameterType", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, /*MayContainSystemObjects*/ true, null);
        public static readonly PropertyMetadata PreviousConcreteLambdaParameterTypeValuePropertyMetadata = new PropertyMetadata("PreviousConcreteLambdaParameterTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, /*MayContainSystemObjects*/ true, null);

        /// <summary>
        /// Static initializers in this file run in text order. So each previous-value descriptor is
        /// declared after the reference descriptor it links back to, and ValueCollectionMetadata is
        /// declared before ValuePropertyDescriptor reads its index. Each reference descriptor
        /// receives both its reference accessors and its previous-value accessors.
        /// </summary>
        public static readonly ReferedByNamePropertyDescriptor<Argument, IInputParameter> ParameterPropertyDescriptor = new ReferedByNamePropertyDescriptor<Argument, IInputParameter>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, "Parameter", "Parameter", null, null, false, false, false, false, false, false, false, obj => null, null), o => ParameterPropertyMetadata, obj => obj.Parameter, (obj, val) => obj.Parameter = val, obj => obj.PreviousParameterValue, (obj, val) => obj.PreviousParameterValue = val);
        public static readonly PreviousValuePropertyDescriptor<Argument> PreviousParameterValuePropertyDescriptor = new PreviousValuePropertyDescriptor<Argument>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousReferenceValue, "PreviousParameterValue", "PreviousParameterValue", null, null, true, false, false, false, false, false, false, obj => null, null), o => PreviousParameterValuePropertyMetadata, obj => obj.PreviousParameterValue, ParameterPropertyDescriptor);
        public static readonly ExpressionPropertyDescriptor<Argument> ValuePropertyDescriptor = new ExpressionPropertyDescriptor<Argument>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Value", "Value", null, null, false, false, false, true, true, true, false, obj => null, null), o => ValuePropertyMetadata, o => o.Value, null, o => o.ValueTypeConversion, ValueCollectionMetadata.Index, ValuePropertyMetadata, false);
        public static readonly ReferedByNamePropertyDescriptor<Argument, AbstractType> ConcreteParameterTypePropertyDescriptor = new ReferedByNamePropertyDescriptor<Argument, AbstractType>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, "ConcreteParameterType", "ConcreteParameterType", null, null, false, false, false, false, false, true, false, obj => null, null), o => ConcreteParameterTypePropertyMetadata, obj => obj.ConcreteParameterType, (obj, val) => obj.ConcreteParameterType = val, obj => obj.PreviousConcreteParameterTypeValue, (obj, val) => obj.PreviousConcreteParameterTypeValue = val);
        public static readonly PreviousValuePropertyDescriptor<Argument> PreviousConcreteParameterTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<Argument>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousReferenceValue, "PreviousConcreteParameterTypeValue", "PreviousConcreteParameterTypeValue", null, null, true, false, false, false, false, false, false, obj => null, null), o => PreviousConcreteParameterTypeValuePropertyMetadata, obj => obj.PreviousConcreteParameterTypeValue, ConcreteParameterTypePropertyDescriptor);
        public static readonly ReferedByNamePropertyDescriptor<Argument, AbstractType> ConcreteLambdaParameterTypePropertyDescriptor = new ReferedByNamePropertyDescriptor<Argument, AbstractType>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, "ConcreteLambdaParameterType", "ConcreteLambdaParameterType", null, null, false, false, false, false, false, true, false, obj => null, null), o => ConcreteLambdaParameterTypePropertyMetadata, obj => obj.ConcreteLambdaParameterType, (obj, val) => obj.ConcreteLambdaParameterType = val, obj => obj.PreviousConcreteLambdaParameterTypeValue, (obj, val) => obj.PreviousConcreteLambdaParameterTypeValue = val);
        public static readonly PreviousValuePropertyDescriptor<Argument> PreviousConcreteLambdaParameterTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<Argument>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousReferenceValue, "PreviousConcreteLambdaParameterTypeValue", "PreviousConcreteLambdaParameterTypeValue", null, null, true, false, false, false, false, false, false, obj => null, null), o => PreviousConcreteLambdaParameterTypeValuePropertyMetadata, obj => obj.PreviousConcreteLambdaParameterTypeValue, ConcreteLambdaParameterTypePropertyDescriptor);
        #endregion
                
	#region Children
        #region ValueTypeConversion
        /// <summary>
        /// Undo accessors for the single type conversion, used by the ValueTypeConversion setter.
        /// </summary>
        public static readonly Func<Argument, TypeConversion> _valueTypeConversionGetter = obj => obj._valueTypeConversion;
        public static readonly Action<Argument, TypeConversion> _valueTypeConversionSetter = (obj, val) => obj._valueTypeConversion = val;

        /// <summary>
        /// Collection id of the value's type conversion. Its child kind is TypeConversion.Kind.
        /// </summary>
        public static readonly CollectionMetadata ValueTypeConversionCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ValueTypeConversion, null, false, false, true, true, false, false, false, null, "All", false, typeof(TypeConversion.Kind), false, false, false, false, true, false, false, false, false, false);
        #endregion Children ValueTypeConversion
        
        #region Metadata
        /// <summary>
        /// Undo accessors for the metadata sequence, used when Metadata is swapped for a new
        /// sequence.
        /// </summary>
        public static readonly Func<Argument, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        public static readonly Action<Argument, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        /// <summary>
        /// Collection id of the metadata children. Its child kind family is AbstractMetadataKind.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
        #endregion Children Metadata
	#endregion

        BridaNia.Model.IExpression BridaNia.Model.IArgumentSignature.Value
        {
            get { return Value; }
        }

        void BridaNia.Model.IArgumentSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // The culture enumeration is converted to a CultureInfo before the translation is
            // stored.
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }
        
        void BridaNia.Model.IArgumentSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IArgumentSignature.TextResources
        {
            get
            {
                // A null text resource holder gives an empty sequence rather than null.
                return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }

        IEnumerable<string> BridaNia.Model.IArgumentSignature.TextResourcesIds
        {
            get
            {
                return GetTextResourcesIds();
            }
        }

        public override bool SkipChildrenValidation
        {
            get
            {
                // Children of an unbound argument are not validated, since without a parameter
                // there is no type to check them against.
                return base.SkipChildrenValidation || Parameter == null;
            }
        }

        public override bool IsUserVisible
        {
            get
            {
                // Always false, so arguments are not listed as user-visible objects on their own.
                return false;
            }
        }

        public sealed override string DisplayName
        {
            get
            {
                // The order is: the parameter's name as seen from this argument, then the
                // remembered name, then the base name for an argument that has neither.
                if (Parameter != null)
                {
                    return Parameter.AsAbstractObject.GetDisplayNameUsedInReference(this);
                }
                if (PreviousParameterValue != null)
                {
                    return PreviousParameterValue.PreviousNameUsedInReference;
                }
                return base.DisplayName;
            }
        }
        public IParent<Argument> Parent
        {
            // Hard cast, so the parent must implement IParent<Argument>.
            get { return (IParent<Argument>) GetParent(); }
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Each field is written only if the writer asks for it, in a fixed order that the undo
            // constructor reads back.
            if (writer.ShouldSerialize(ParameterPropertyMetadata))
            {
                writer.Write((ISSSerializable)_parameter);
            }
            if (writer.ShouldSerialize(PreviousParameterValuePropertyMetadata))
            {
                writer.Write(_previousParameterValue);
            }
            if (writer.ShouldSerialize(ValuePropertyMetadata))
            {
                writer.Write((ISSSerializable)_value);
            }
            if (writer.ShouldSerialize(ConcreteParameterTypePropertyMetadata))
            {
                writer.Write((ISSSerializable)_concreteParameterType);
            }
            if (writer.ShouldSerialize(PreviousConcreteParameterTypeValuePropertyMetadata))
            {
                writer.Write(_previousConcreteParameterTypeValue);
            }
            if (writer.ShouldSerialize(ConcreteLambdaParameterTypePropertyMetadata))
            {
                writer.Write((ISSSerializable)_concreteLambdaParameterType);
            }
            if (writer.ShouldSerialize(PreviousConcreteLambdaParameterTypeValuePropertyMetadata))
            {
                writer.Write(_previousConcreteLambdaParameterTypeValue);
            }
            if (writer.ShouldSerialize(ValueTypeConversionCollectionMetadata))
            {
                // The conversion is written through ISSSerializable even when it is null.
                writer.Write((ISSSerializable)ValueTypeConversion);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write<AbstractMetadata>(Metadata);
            }
        }

        private void ExtraLoadPropertyAttributes(IObjectAttributeReader loader)
        {
            var parameterName = loader.GetString(ReferenceArgument.ParameterNamePropertyMetadata);
            if (!StringUtils.IsEmpty(parameterName))
            {
                // A ParameterName attribute, as written for a reference argument, becomes the
                // previous parameter name. It is used as both the name and the name in reference.
                // Because this runs after line 1850, a non-empty attribute overrides the previous
                // value loaded there.
                _previousParameterValue = new PreviousValue(parameterName, parameterName);
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            // Fields are assigned directly, bypassing the setters, so the setters' undo records
            // and notifications do not happen here.
            base.LoadPropertyAttributes(loader);
            _parameter = loader.LoadReference<IInputParameter>(this, ParameterPropertyMetadata);
            _previousParameterValue = loader.GetPreviousValue(PreviousParameterValuePropertyMetadata);
            _concreteParameterType = loader.LoadReference<AbstractType>(this, ConcreteParameterTypePropertyMetadata);
            _previousConcreteParameterTypeValue = loader.GetPreviousValue(PreviousConcreteParameterTypeValuePropertyMetadata);
            _concreteLambdaParameterType = loader.LoadReference<AbstractType>(this, ConcreteLambdaParameterTypePropertyMetadata);
            _previousConcreteLambdaParameterTypeValue = loader.GetPreviousValue(PreviousConcreteLambdaParameterTypeValuePropertyMetadata);
            if (!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
            {
                // When the value was saved as an attribute and not as an element, it is parsed
                // from its text. This is deferred until load or import has finished, so references
                // it names can resolve.
                ExecuteDuringLoadOrImport(() => SetValue(loader.GetString(ValuePropertyMetadata)));
            }
            ExtraLoadPropertyAttributes(loader);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, ParameterPropertyMetadata))
            {
                // SaveReference also receives the previous-value metadata for this reference.
                saver.SaveReference(this, ParameterPropertyMetadata, PreviousParameterValuePropertyMetadata, _parameter == null ? null : _parameter.AsAbstractObject);
            }
            // A previous name is saved only while the reference is unset, so a file never holds
            // both a live reference and a stale name.
            if (saver.ShouldSave(this, PreviousParameterValuePropertyMetadata) && _previousParameterValue != null && _parameter == null)
            {
                saver.AddAttribute(PreviousParameterValuePropertyMetadata, _previousParameterValue);
            }
            if (saver.ShouldSave(this, ConcreteParameterTypePropertyMetadata))
            {
                saver.SaveReference(this, ConcreteParameterTypePropertyMetadata, PreviousConcreteParameterTypeValuePropertyMetadata, _concreteParameterType);
            }
            if (saver.ShouldSave(this, PreviousConcreteParameterTypeValuePropertyMetadata) && _previousConcreteParameterTypeValue != null && _concreteParameterType == null)
            {
                saver.AddAttribute(PreviousConcreteParameterTypeValuePropertyMetadata, _previousConcreteParameterTypeValue);
            }
            if (saver.ShouldSave(this, ConcreteLambdaParameterTypePropertyMetadata))
            {
                saver.SaveReference(this, ConcreteLambdaParameterTypePropertyMetadata, PreviousConcreteLambdaParameterTypeValuePropertyMetadata, _concreteLambdaParameterType);
            }
            if (saver.ShouldSave(this, PreviousConcreteLambdaParameterTypeValuePropertyMetadata) && _previousConcreteLambdaParameterTypeValue != null && _concreteLambdaParameterType == null)
            {
                saver.AddAttribute(PreviousConcreteLambdaParameterTypeValuePropertyMetadata, _previousConcreteLambdaParameterTypeValue);
            }
            // The value is written either as a child element or as an attribute, never both.
            if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata))
            {
                saver.AddAttribute(ValuePropertyMetadata, _value);
            }
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // Mirrors SaveChildren. The value element is read only when the format stores the
            // value as an element; then the conversion and the metadata follow.
            if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
            {
                loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex);
            }
            if (loader.ShouldLoad(ValueTypeConversionCollectionMetadata))
            {
                loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ValueTypeConversion);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // This branch mirrors the element case of SavePropertyAttributes, so the value is
            // saved exactly once.
            if (saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
            {
                if (saver.ShouldSave(this, ValuePropertyMetadata))
                {
                    saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value);
                }
            }
            if (saver.ShouldSave(this, ValueTypeConversionCollectionMetadata))
            {
                saver.SaveChild(this, ValueTypeConversionCollectionMetadata, ValueTypeConversion);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }
        
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            // Each reference that points to the replaced object is replaced with the
            // ReferenceReplaced reason. A null or incompatible replacement therefore leaves a
            // previous name to rebind.
            if ((_parameter != null) && (previousObject == _parameter.AsAbstractObject))
            {
                // A replacement of the wrong kind becomes null through `as`, which then records
                // the old name.
                var o = newObject as IInputParameter;
                SetParameter(o, SetReason.ReferenceReplaced);
            }
            if ((_concreteParameterType != null) && (previousObject == _concreteParameterType))
            {
                var o = newObject as AbstractType;
                SetConcreteParameterType(o, SetReason.ReferenceReplaced);
            }
            if ((_concreteLambdaParameterType != null) && (previousObject == _concreteLambdaParameterType))
            {
                var o = newObject as AbstractType;
                SetConcreteLambdaParameterType(o, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            // Unlike ReplaceReferences, no previous name is recorded and no referer is removed
            // here.
            base.CleanupReferences(previousObject);
            // The fields are cleared directly without undo records, which is only valid while
            // change tracking is off.
            OwnerESpace.TrackChanges.MustBeFalse();
            if ((_parameter != null) && (previousObject == _parameter.AsAbstractObject))
            {
                _parameter = null;
            }
            if ((_concreteParameterType != null) && (previousObject == _concreteParameterType))
            {
                _concreteParameterType = null;
            }
            if ((_concreteLambdaParameterType != null) && (previousObject == _concreteLambdaParameterType))
            {
                _concreteLambdaParameterType = null;
            }
        }

        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                // Lists the base references first, then the three references that
                // ReplaceReferences and CleanupReferences handle. Remembered names are not objects
                // and are not listed.
                foreach (var referedObject in base.ReferedObjects)
                {
                    yield return referedObject;
                }
                if (_parameter != null)
                {
                    yield return _parameter.AsAbstractObject;
                }
                if (_concreteParameterType != null)
                {
                    yield return _concreteParameterType;
                }
                if (_concreteLambdaParameterType != null)
                {
                    yield return _concreteLambdaParameterType;
                }
            }
        }

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // Sends one property update for each merged property, in the order in which the fields
            // are declared.
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(ParameterPropertyMetadata))
            {
                OnPropertyUpdate(ParameterPropertyMetadata);
            }
            if (wasSet(PreviousParameterValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousParameterValuePropertyMetadata);
            }
            if (wasSet(ValuePropertyMetadata))
            {
                OnPropertyUpdate(ValuePropertyMetadata);
            }
            if (wasSet(ConcreteParameterTypePropertyMetadata))
            {
                OnPropertyUpdate(ConcreteParameterTypePropertyMetadata);
            }
            if (wasSet(PreviousConcreteParameterTypeValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousConcreteParameterTypeValuePropertyMetadata);
            }
            if (wasSet(ConcreteLambdaParameterTypePropertyMetadata))
            {
                OnPropertyUpdate(ConcreteLambdaParameterTypePropertyMetadata);
            }
            if (wasSet(PreviousConcreteLambdaParameterTypeValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousConcreteLambdaParameterTypeValuePropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var f = (Argument) Match.ForeignObject;
            // A skipped property is added to skippedProperties, so the caller knows it was not
            // merged.
            if (Match.SkipProperty(PreviousParameterValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousParameterValuePropertyMetadata);
            }
            else
            {
                // Previous values are merged before the references. A non-null reference set later
                // clears the previous value, so a merged previous value survives only when the
                // reference ends up null.
                SetPreviousParameterValue(f.PreviousParameterValue, SetReason.Merge);
            }
            if (Match.SkipProperty(PreviousConcreteParameterTypeValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousConcreteParameterTypeValuePropertyMetadata);
            }
            else
            {
                SetPreviousConcreteParameterTypeValue(f.PreviousConcreteParameterTypeValue, SetReason.Merge);
            }
            if (Match.SkipProperty(PreviousConcreteLambdaParameterTypeValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousConcreteLambdaParameterTypeValuePropertyMetadata);
            }
            else
            {
                SetPreviousConcreteLambdaParameterTypeValue(f.PreviousConcreteLambdaParameterTypeValue, SetReason.Merge);
            }
            if (Match.SkipProperty(ParameterPropertyMetadata))
            {
                skippedProperties.Add(ParameterPropertyMetadata);
            }
            else
            {
                var fValue = f.Parameter;
                // The foreign parameter is mapped into the local model. A zombie counterpart
                // counts as missing.
                var value = (fValue == null) ? null : (IInputParameter)MatchTree.ForeignToLocal(fValue.AsAbstractObject);
                if ((value != null) && (value.AsAbstractObject.IsZombie))
                {
                    value = null;
                }
                // When the foreign side points to a parameter with no live local counterpart, its
                // name is kept as a previous value so the reference can be rebound later. This
                // must happen before SetParameter(null, Merge), which records nothing for the
                // Merge reason.
                if ((value == null) && (fValue != null))
                {
                    IReferedByName fReferenceValue = fValue;
                    PreviousParameterValue = new PreviousValue(this, fReferenceValue);
                }
                SetParameter(value, SetReason.Merge);
            }
            if (Match.SkipProperty(ConcreteParameterTypePropertyMetadata))
            {
                skippedProperties.Add(ConcreteParameterTypePropertyMetadata);
            }
            else
            {
                var fValue = f.ConcreteParameterType;
                // Same mapping as for the parameter. A missing or zombie local type falls back to
                // a remembered name.
                var value = (fValue == null) ? null : (AbstractType)MatchTree.ForeignToLocal(fValue);
                if ((value != null) && (value.IsZombie))
                {
                    value = null;
                }
                if ((value == null) && (fValue != null))
                {
                    IReferedByName fReferenceValue = fValue;
                    PreviousConcreteParameterTypeValue = new PreviousValue(this, fReferenceValue);
                }
                SetConcreteParameterType(value, SetReason.Merge);
            }
            if (Match.SkipProperty(ConcreteLambdaParameterTypePropertyMetadata))
            {
                skippedProperties.Add(ConcreteLambdaParameterTypePropertyMetadata);
            }
            else
            {
                var fValue = f.ConcreteLambdaParameterType;
                var value = (fValue == null) ? null : (AbstractType)MatchTree.ForeignToLocal(fValue);
                if ((value != null) && (value.IsZombie))
                {
                    value = null;
                }
                if ((value == null) && (fValue != null))
                {
                    IReferedByName fReferenceValue = fValue;
                    PreviousConcreteLambdaParameterTypeValue = new PreviousValue(this, fReferenceValue);
                }
                SetConcreteLambdaParameterType(value, SetReason.Merge);
            }
        }

        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            var f = (Argument) Match.ForeignObject;
            // SkipProperty is given the foreign expression as well as the metadata for this
            // decision.
            if (Match.SkipProperty(ValuePropertyMetadata, f?.Value))
            {
                skippedProperties.Add(ValuePropertyMetadata);
            }
            else
            {
                // Expression references are translated from the foreign model to the local one
                // while the expression is copied.
                AbstractExpression.SetExpression(this, ValuePropertyDescriptor, f.Value, MatchTree.ForeignToLocal);
                if (f.Value != null)
                {
                    // The merge match is moved onto the new local expression, so later merge
                    // phases find the local copy instead of the foreign one.
                    Value.Match = f.Value.Match;
                    Value.Match.LocalObject = Value;
                }
            }
        }

        internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
        {
            base.ApplyToTextResources(action);
            if (Value != null)
            {
                // The value's text resources are visited only when the kind reports translation
                // resources for this argument's Value property.
                if (AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Value", Value))
                {
                    Value.ApplyToTextResources(action);
                }
            }
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Scope entries for an argument use ArgumentScopeEntry, which adds nothing to
            // AbstractObjectScopeEntry beyond typed access to its owner.
            return new ArgumentScopeEntry(parent, context, this);
        }

        private class ArgumentScopeEntry : AbstractObjectScopeEntry
        {
            private Argument Owner => (Argument)OwnerObject;

            public ArgumentScopeEntry(ScopeEntry parent, AbstractObject context, Argument owner)
                : base(parent, context, owner)
            { }
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // Each argument gets its own scope cache, so a lambda argument can add its own
            // entries.
            return new ArgumentScopeCache(this);
        }

        private class ArgumentScopeCache : AbstractObjectScopeCache
        {
            private Argument Owner => (Argument)owner;

            public ArgumentScopeCache(Argument owner) : base(owner)
            {}

            protected override void AddEntries()
            {
                base.AddEntries();
            }

            protected override void AddExtraEntries()
            {
                base.AddExtraEntries();
                // Only lambda arguments get extra entries. They are built from the stored
                // ConcreteLambdaParameterType, so this cache has to be rebuilt whenever that field
                // changes.
                if (Owner.IsLambdaExpression)
                {
                    AddLambdaExpressionScopeEntries(Owner.ConcreteLambdaParameterType, false);
                }
            }
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            var isImportedOrMerged = reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject;
            // Previous-value repair runs only after import or merge, the two paths that can bring
            // in references by name only.
            if (!isImportedOrMerged)
            {
                return;
            }

            if (PreviousConcreteParameterTypeValue != null && !IsZombie)
            {
                // A still-valid concrete type means the remembered name is obsolete.
                if (ConcreteParameterType != null && ConcreteParameterTypePropertyDescriptor.IsValid(this, ConcreteParameterType))
                {
                    PreviousConcreteParameterTypeValue = null;
                }
                else
                {
                    // The concrete type is looked up again by its remembered name. If nothing is
                    // found, the name stays registered so a later rename or creation can rebind
                    // it.
                    ConcreteParameterType = ConcreteParameterTypePropertyDescriptor.GetValueByPreviousValue(this, PreviousConcreteParameterTypeValue);
                    if (ConcreteParameterType == null)
                    {
                        OwnerESpace.RegisterNamedReference(this, PreviousConcreteParameterTypeValue);
                    }
                    else
                    {
                        PreviousConcreteParameterTypeValue = null;
                    }
                }
            }

            if (PreviousConcreteLambdaParameterTypeValue != null && !IsZombie)
            {
                if (ConcreteLambdaParameterType != null && ConcreteLambdaParameterTypePropertyDescriptor.IsValid(this, ConcreteLambdaParameterType))
                {
                    PreviousConcreteLambdaParameterTypeValue = null;
                }
                else
                {
                    ConcreteLambdaParameterType = ConcreteLambdaParameterTypePropertyDescriptor.GetValueByPreviousValue(this, PreviousConcreteLambdaParameterTypeValue);
                    if (ConcreteLambdaParameterType == null)
                    {
                        OwnerESpace.RegisterNamedReference(this, PreviousConcreteLambdaParameterTypeValue);
                    }
                    else
                    {
                        PreviousConcreteLambdaParameterTypeValue = null;
                    }
                }
            }

            // The references are checked against what their descriptors allow. Where a value is
            // not allowed, the name is kept as a previous value rather than lost.
            ParameterPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            // The three coercions run after the previous-value repair, so a type restored by name
            // above is itself checked against its descriptor.
            ConcreteParameterTypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            ConcreteLambdaParameterTypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built once and shared by all arguments. The type conversion and metadata
                // collections appear as wrapper descriptors after the four properties.
                return specificProperties ?? (specificProperties = new List<IPropertyDescriptor>
                {
                    ParameterPropertyDescriptor,
                    ValuePropertyDescriptor,
                    ConcreteParameterTypePropertyDescriptor,
                    ConcreteLambdaParameterTypePropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ValueTypeConversion, "ValueTypeConversion"),
                    new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")
                });
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The first build happens under a lock, so concurrent first reads do not both
                // build the list.
                lock (typeof(Argument))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // CustomizePropertiesOrder reorders the combined list once, before it is
                        // cached and returned.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            // Metadata whose kind has no model feature, or a different one, counts as usage of the
            // elements-metadata feature.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
    }
}
