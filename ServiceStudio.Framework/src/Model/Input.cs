using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Expressions;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.WeakReferences;
using InputType = BridaNia.Model.Implementation.Enumerations.InputType;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets 
    {
        public sealed partial class Input : AbstractInput, global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInput, IAbstractInput, IAbstractTopLevelWidgetWithParentEditRecordAndValidation, IGenericInput
		{
		    #region Collections
		    /// <summary>
		    /// Required override of parent property. 
		    /// Used to dispatch collections who's kind is directly dependent on this instances type
		    /// </summary>
		    [System.Diagnostics.DebuggerNonUserCode]
		    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		    {
		        // Each branch ends with yield break, so a type matches at most one branch, and the
		        // order of the checks only matters if the types overlap. Types not listed fall
		        // through to the element-selector check.
		        if (typeof (Type) == typeof(ExtendedProperty))
		        {
		            yield return ExtendedPropertiesCollectionMetadata;
		            yield break;
		        }

		        if (typeof (Type) == typeof(IInputParametersConsumer))
		        {
		            yield return OnChangeCollectionMetadata;
		            yield break;
		        }

		        // IIntermediateObject is the only type that also reaches the Metadata collection.
		        if (typeof (Type) == typeof(IIntermediateObject))
		        {
		            yield return MetadataCollectionMetadata;
		            yield return ExtendedPropertiesCollectionMetadata;
		            yield return OnChangeCollectionMetadata;
		            yield break;
		        }

		        if (typeof (Type) == typeof(IIntermediateObjectWithCommands))
		        {
		            yield return OnChangeCollectionMetadata;
		            yield break;
		        }

		        if (typeof (Type) == typeof(IObjectThatMayContainJavaScript))
		        {
		            yield return ExtendedPropertiesCollectionMetadata;
		            yield break;
		        }

		        if (typeof (Type) == typeof(IObjectWithDestinationProperty))
		        {
		            yield return OnChangeCollectionMetadata;
		            yield break;
		        }

		        if (typeof (Type) == typeof(IObjectWithMetadata))
		        {
		            yield return ExtendedPropertiesCollectionMetadata;
		            yield return OnChangeCollectionMetadata;
		            yield break;
		        }

		        if (typeof (Type) == typeof(IObjectWithPropertiesReferedByName))
		        {
		            yield return OnChangeCollectionMetadata;
		            yield break;
		        }

		        if (typeof (Type) == typeof(IReferenceableElement))
		        {
		            yield return ExtendedPropertiesCollectionMetadata;
		            yield break;
		        }

		        // This runs only when no branch above matched. In that case the enumeration yields
		        // nothing of its own.
		        CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
            }

			/// <summary>
			/// Required override of parent property. 
			/// Used to as a placeholder for all possible children.
			/// </summary>
		    public sealed override IEnumerable<CollectionMetadata> ChildCollections
		    {
		        get
		        {
		            // This list and Expressions must stay in step for NullValue and Prompt. A
		            // collection left out here is not visited as a child.
		            yield return TextResourcesCollectionMetadata;
		            yield return OnChangeCollectionMetadata;
		            yield return ExtendedPropertiesCollectionMetadata;
		            yield return MetadataCollectionMetadata;
		            yield return NullValueCollectionMetadata;
		            yield return PromptCollectionMetadata;
		            yield return VariableCollectionMetadata;
		            yield return MandatoryCollectionMetadata;
		            yield return VisibleCollectionMetadata;
		            yield return EnabledCollectionMetadata;
		        }
		    }

            /// <summary>
            /// Method that checks if it accepts the given kind in a given collection.
            /// Children might exist, but you can't add it if the method returns false
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // NullValue and Prompt each hold at most one expression child. Any expression kind
                // that is allowed in this widget is accepted, and all other indexes go to the base
                // rules.
                if (collectionIndex == NullValuePropertyDescriptor.CollectionIndex)
                {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                else if (collectionIndex == PromptPropertyDescriptor.CollectionIndex)
                {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Method that returns the child collection for the given collection index.
            /// </summary>
            /// <param name="collectionIndex">CollectionId For The Child Collection We Are Checking</param>
            /// <param name="skipUnloadedObjects">If true, return null for the collection that has not been loaded yet.</param>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                // The single nullable child is wrapped as a sequence so that callers can treat it
                // like any other collection.
                if (collectionIndex == NullValuePropertyDescriptor.CollectionIndex)
                {
                    return Collections.ToSSSequence<AbstractExpression>(NullValue);
                }
                else if (collectionIndex == PromptPropertyDescriptor.CollectionIndex)
                {
                    return Collections.ToSSSequence<AbstractExpression>(Prompt);
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Method that checks if a given collection has children or not, the result may be predictable
            /// based on the number of children in the collection 
            /// </summary>
            /// <param name="collectionIndex">CollectionId For The Child Collection We Are Checking</param>
            /// <returns>Boolean indicating if the collection has children, and must be a cheap operation to calculate</returns>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                // Both collections hold at most one element, so emptiness is just a null check.
                // That keeps this call cheap, as the contract requires.
                if (collectionIndex == NullValuePropertyDescriptor.CollectionIndex)
                {
                    return NullValue == null;
                }
                else if (collectionIndex == PromptPropertyDescriptor.CollectionIndex)
                {
                    return Prompt == null;
                }
                
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

			// Backing field for the NullValue property
			[SerializationClassMember("NullValue", MayBeSimple= true)]
		    [DoNotCheckNullifiedMembersAtDisposal]
			private AbstractExpression _nullValue;

			/// <summary>
			/// Child property.
			/// </summary>
			public AbstractExpression NullValue => _nullValue;

			/// <summary>
			/// Method that sets the NullValue expression.
			/// </summary>
			/// <param name="value">Textual Expression value</param>
            public void SetNullValue(string value)
            {
			    // The textual value is parsed into an expression child through the shared helper,
			    // which uses NullValuePropertyDescriptor to find the slot.
			    AbstractExpression.SetExpression(this, NullValuePropertyDescriptor, value);
		    }

			// Backing field for the Prompt property
			[SerializationClassMember("Prompt", MayBeSimple= true)]
		    [DoNotCheckNullifiedMembersAtDisposal]
			private AbstractExpression _prompt;

			/// <summary>
			/// Child property.
			/// </summary>
			public AbstractExpression Prompt => _prompt;

			/// <summary>
			/// Method that sets the Prompt expression.
			/// </summary>
			/// <param name="value">Textual Expression value</param>
            public void SetPrompt(string value)
            {
			    AbstractExpression.SetExpression(this, PromptPropertyDescriptor, value);
		    }

            /// <summary>
		    /// Method that provides a list of known child expressions
		    /// </summary>
		    public sealed override IEnumerable<CollectionMetadata> Expressions
		    {
		        get
		        {
		            // Only expression collections appear here. TextResources, OnChange,
		            // ExtendedProperties and Metadata are child collections but not expressions.
		            yield return NullValueCollectionMetadata;
		            yield return PromptCollectionMetadata;
		            yield return VariableCollectionMetadata;
		            yield return MandatoryCollectionMetadata;
		            yield return VisibleCollectionMetadata;
		            yield return EnabledCollectionMetadata;
		        }
		    }

            /// <summary>
            /// This method returns the expression property given the index.
            /// This is useful for iterating over all the properties.
				/// </summary>
		    public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
		    {
                // Any index other than NullValue or Prompt is resolved by the base class, which
                // owns Variable, Mandatory, Visible and Enabled.
                if (expressionIndex == NullValuePropertyDescriptor.CollectionIndex)
                {
                    return NullValue;
                }
                else if (expressionIndex == PromptPropertyDescriptor.CollectionIndex)
                {
                    return Prompt;
                }
                return base.GetExpression(expressionIndex);
            }
		    #endregion

		    #region Append/Remove

		    /// <summary>
		    /// Method that overrides the generic Set method..
		    /// AddChild is a generic method meant to abstract on some setter operations.
		    /// </summary>
		    protected sealed override void AddExpression(AbstractExpression child)
		    {
		        // The child is routed by the property descriptor it was created for, not by its
		        // runtime kind.
		        var property = child.AssociatedProperty.AsPropertyDescriptor;

                if (property == NullValuePropertyDescriptor)
                {
		            // A slot must be empty before a child is added. Adding a second expression to
		            // NullValue or Prompt breaks the one-child rule.
		            DebugExtensions.MustNotBeSet(NullValue);
		            SetNullValue(child, SetReason.PropertyChanged);
		            // The after-added hook runs only after the field has been set, so handlers see
		            // the new child in place.
		            OnAfterChildAdded(child);
		            return;
                }
                else if (property == PromptPropertyDescriptor)
                {
		            DebugExtensions.MustNotBeSet(Prompt);
		            SetPrompt(child, SetReason.PropertyChanged);
		            OnAfterChildAdded(child);
		            return;
                }
                
                base.AddExpression(child);
		    }
		    /// <summary>
		    /// Method that overrides the generic Remove method.
		    /// This method is used to unset an attribute from the instance
		    /// </summary>
		    protected sealed override void RemoveExpression(AbstractExpression child)
		    {
		        var property = child.AssociatedProperty.AsPropertyDescriptor;

		        if (property == NullValuePropertyDescriptor)
		        {
		            // Removing requires that the slot is currently set. Removal clears the field
		            // to null without any after-removed hook here.
		            DebugExtensions.MustBeSet(NullValue);
		            SetNullValue(null, SetReason.PropertyChanged);
		            return;
		        }else if (property == PromptPropertyDescriptor)
		        {
		            DebugExtensions.MustBeSet(Prompt);
		            SetPrompt(null, SetReason.PropertyChanged);
		            return;
                }

                base.RemoveExpression(child);
            }

		    /// <summary>
		    /// This method returns the left form side child collection id given a child expression.
		    /// </summary>
		    protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
		    {
		        // The collection metadata returned must match the CollectionIndex used by the
		        // matching descriptor: 226 for NullValue and 268 for Prompt.
		        var property = child.AssociatedProperty.AsPropertyDescriptor;

		        if(property == NullValuePropertyDescriptor)
		        {
		            return NullValueCollectionMetadata;
		        }
		        else if (property == PromptPropertyDescriptor)
		        {
		            return PromptCollectionMetadata;
		        }
                
                return base.GetExpressionCollectionId(child);
		    }
		    #endregion

		    #region Expressions
		    /// <summary>
		    /// This method restricts the range of expression types of a given expressionProperty (I.E For a given expression, what expected types do you accept)
		    /// </summary>
		    public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
		    {
                var property = exprProperty.AsPropertyDescriptor;

                RequiredTypes result;
                if (property == NullValuePropertyDescriptor)
                {
                    // Any is only the starting point. GetRequiredExpressionTypesOverride narrows
                    // it to the variable's type when a valid variable is bound.
                    result = RequiredTypes.Any;
                }else if (property == PromptPropertyDescriptor)
                {
                    // The prompt is placeholder text, so only Text-typed expressions are accepted.
                    result = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else
                {
		              result = base.GetRequiredExpressionTypes(exprProperty);
                }

                // The override runs after every branch, so NullValue and Variable can be narrowed
                // or widened even after their base rule has been chosen.
                GetRequiredExpressionTypesOverride(exprProperty, ref result);

                return result;
		    }

		    /// <summary>
		    /// Adjusts the required types of the NullValue and Variable expressions.
		    /// </summary>
		    private void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result)
			{
				// The NullValue expression must produce the same type as the bound Variable. That
				// way the empty-input fallback can be assigned to the variable. This applies only
				// when Variable parses to a valid variable; otherwise the Any set from
				// GetRequiredExpressionTypes is left unchanged.
				if (((exprProperty) == (NullValuePropertyDescriptor)))
				{
					if (((Variable) != (null) && Variable.IsValid && Variable.IsAVariable))
					{
						result = new RequiredTypes(Variable.Type, false);
					}
				}
				else
				{
					// For the Variable expression, an entity identifier attribute that is not
					// auto-numbered also accepts the owning entity's identifier type. That type is
					// added to the existing required types, not put in their place.
					if (((exprProperty) == (VariablePropertyDescriptor)
						&& ((Variable) != (null) && Variable.IsAVariable)))
					{
						// AssociatedObject is cast with "as", so a variable that is not an entity
						// attribute gives null. The base result is then kept.
						var variable = ((ParsedExpression)(Variable)).AssociatedObject as AbstractEntityAttribute;
						if(((variable) != (null) && variable.IsIdentifierAttribute && !variable.GetIsAutoNumber()))
						{
							// The appended type is the identifier type of the attribute's parent
							// entity, and the resulting set is built with false, as in the
							// NullValue branch.
							result = new RequiredTypes(result.GetRequiredTypes().Concat(new []{new ExpressionTypeReference(variable.GetParent().IdentifierType)}), false);
						}
					}
				}
			}
		    #endregion

		    #region Properties

		    /// <summary>
		    /// MaxLength initial value.
		    /// </summary>
		    public int? MaxLengthDefaultValue => 50;
		    /// <summary>
		    /// Static accessors read and write the backing fields directly, skipping the property
		    /// setters.
		    /// </summary>
		    private static Func<Input, int?> _maxLengthGetter = (Input obj) => obj._maxLength;
            private static Action<Input, int?> _maxLengthSetter = (Input obj, int? val) => obj._maxLength = val;
		    /// <summary>
		    ///MaxLength
		    /// </summary>
		    public static readonly PropertyMetadata MaxLengthPropertyMetadata = new PropertyMetadata("MaxLength",
		        "MaxLength", false, "50", true, false, false, false, false, false, true, false, false, false, false, false, false, false);

		    /// <summary>
		    /// MaxLength Property Descriptor instance giving access to MaxLength metadata and validation.
		    /// </summary>
		    public static readonly NullableIntegerPropertyDescriptor<Input> MaxLengthPropertyDescriptor = new NullableIntegerPropertyDescriptor<Input>(new PropertyDescriptorInfo(PropertyType.Integer, "MaxLength", "Max. Length", null, null, false, false, false, true, true, true, false, (Interfaces.IObject obj) => ((Input)obj).MaxLengthDefaultValue), (Input o) => MaxLengthPropertyMetadata, (Input obj) => obj.MaxLength, (Input obj, int? val) => obj.MaxLength = val);


            /// <summary>
            /// The null value is meaningful here. After load, a missing MaxLength attribute stays
            /// null, while new widgets start at 50 through InitializeDefaultValues.
            /// </summary>
            [SerializationClassMember("MaxLength", MayBeSimple= true)]
            [DoNotCheckNullifiedMembersAtDisposal]
            private int? _maxLength;

		    /// <summary>
		    /// Height initial value.
		    /// </summary>
		    public int? HeightDefaultValue => 1;
		    private static Func<Input, int?> _heightGetter = (Input obj) => obj._height;
            private static Action<Input, int?> _heightSetter = (Input obj, int? val) => obj._height = val;
		    /// <summary>
		    ///Height
		    /// </summary>
		    public static readonly PropertyMetadata HeightPropertyMetadata = new PropertyMetadata("Height",
		        "Height", false, "1", true, false, false, false, false, false, false, false, false, false, false, false, false, false);

		    /// <summary>
		    /// Height Property Descriptor instance giving access to Height metadata and validation.
		    /// </summary>
		    public static readonly NullableIntegerPropertyDescriptor<Input> HeightPropertyDescriptor = new NullableIntegerPropertyDescriptor<Input>(new PropertyDescriptorInfo(PropertyType.Integer, "Height", "Text Lines", null, null, false, false, false, true, true, true, false, (Interfaces.IObject obj) => ((Input)obj).HeightDefaultValue), (Input o) => HeightPropertyMetadata, (Input obj) => obj.Height, (Input obj, int? val) => obj.Height = val);


            /// <summary>
            /// As with MaxLength, a loaded widget may keep Height null. Only constructed widgets
            /// are given the default of one text line.
            /// </summary>
            [SerializationClassMember("Height", MayBeSimple= true)]
            [DoNotCheckNullifiedMembersAtDisposal]
            private int? _height;

		    /// <summary>
		    /// Type initial value.
		    /// </summary>
		    public global::BridaNia.Model.Implementation.Enumerations.InputType TypeDefaultValue => InputType.Text;
		    private static Func<Input, global::BridaNia.Model.Implementation.Enumerations.InputType> _typeGetter = (Input obj) => obj._type;
            private static Action<Input, global::BridaNia.Model.Implementation.Enumerations.InputType> _typeSetter = (Input obj, InputType val) => obj._type = val;
		    /// <summary>
		    /// <para>Type</para>
		    /// </summary>
		    public static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", "Type", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, false);

		    /// <summary>
		    /// Type Property Descriptor instance giving access to Type metadata and validation.
		    /// </summary>
		    public static readonly EnumPropertyDescriptor<Input, global::BridaNia.Model.Implementation.Enumerations.InputType> TypePropertyDescriptor = new EnumPropertyDescriptor<Input, InputType>(new PropertyDescriptorInfo(PropertyType.Enum, "Type", "Type", null, null, false, false, false, true, true, false, false, (Interfaces.IObject obj) => ((Input)obj).TypeDefaultValue), (Input o) => TypePropertyMetadata, (Input obj) => obj.Type, (Input obj, InputType val) => obj.Type = val);


		    /// <summary>
		    /// Type
		    /// </summary>
		    [SerializationClassMember("Type")]
		    private global::BridaNia.Model.Implementation.Enumerations.InputType _type;

		    /// <summary>
		    /// <para>If the value of the Input is empty, use this expression to set what will be considered as the value for that Input.</para>
		    /// </summary>
		    private static Func<Input, AbstractExpression> _nullValueGetter = (Input obj) => obj._nullValue;
            private static Action<Input, AbstractExpression> _nullValueSetter = (Input obj, AbstractExpression val) => obj._nullValue = val;
		    /// <summary>
		    ///NullValue
		    /// </summary>
		    public static readonly PropertyMetadata NullValuePropertyMetadata = new PropertyMetadata("NullValue",
		        "NullValue", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false);
            /// <summary>
            /// NullValue CollectionMetadata which contains collection specific metadata for the NullValue collection
            /// </summary>
            public static readonly CollectionMetadata NullValueCollectionMetadata = new CollectionMetadata(CollectionIndex.NullValue, "NullValue", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);
            /// <summary>
            /// NullValue Property Descriptor instance giving access to NullValue metadata and validation.
            /// </summary>
            public static readonly WidgetNullValuePropertyDescriptor<Input> NullValuePropertyDescriptor = new WidgetNullValuePropertyDescriptor<Input>(new PropertyDescriptorInfo(PropertyType.WidgetNullValue, "NullValue", "Null Value", null, null, false, false, false, true, true, true, false, (Interfaces.IObject obj) => null), (Input o) => NullValuePropertyMetadata, (Input obj) => obj.NullValue, null, null, CollectionIndex.NullValue, NullValuePropertyMetadata);

		    private static Func<Input, AbstractExpression> _promptGetter = (Input obj) => obj._prompt;
            private static Action<Input, AbstractExpression> _promptSetter = (Input obj, AbstractExpression val) => obj._prompt = val;
		    /// <summary>
		    ///Prompt
		    /// </summary>
		    public static readonly PropertyMetadata PromptPropertyMetadata = new PropertyMetadata("Prompt",
		        "Prompt", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
            /// <summary>
            /// Prompt CollectionMetadata which contains collection specific metadata for the Prompt collection
            /// </summary>
            public static readonly CollectionMetadata PromptCollectionMetadata = new CollectionMetadata(CollectionIndex.Prompt, "Prompt", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
            /// <summary>
            /// Prompt Property Descriptor instance giving access to Prompt metadata and validation.
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<Input> PromptPropertyDescriptor = new ExpressionPropertyDescriptor<Input>(new PropertyDescriptorInfo(PropertyType.ShortText, "Prompt", "Prompt", null, null, false, false, false, true, true, true, false, (Interfaces.IObject obj) => null), (Input o) => PromptPropertyMetadata, (Input obj) => obj.Prompt, null, null, CollectionIndex.Prompt, PromptPropertyMetadata, true);

	        /// <summary>
	        /// Default values setter method.
	        /// </summary>
	        private void InitializeDefaultValues()
	        {
		        // Defaults are applied only to unset values, so anything the base constructor has
		        // already set is kept.
		        if(!MaxLength.HasValue)
		        {
                    MaxLength = MaxLengthDefaultValue;
                }
		        if(!Height.HasValue)
		        {
                    Height = HeightDefaultValue;
                }
		        if(Type == InputType.Text)
		        {
                    Type = TypeDefaultValue;
                }
                
	        }
	        /// <summary> Developer-oriented constructor.
	        /// Invoke this constructor to automatically create an object in a given parent 
            /// and initialize every required attribute and child collection to default values</summary>
	        /// <param name="parent">Parent where this object will be created</param>
            /// <param name="name">Name of this object</param>
            public Input(Nodes.AbstractWebContentNode parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
			}

	        /// <summary> Developer-oriented constructor.
	        /// Invoke this constructor to automatically create an object in a given parent 
            /// and initialize every required attribute and child collection to default values</summary>
	        /// <param name="parent">Parent where this object will be created</param>
            /// <param name="name">Name of this object</param>
            public Input(CustomPlaceholderWidget parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
			}

	        /// <summary> Developer-oriented constructor.
	        /// Invoke this constructor to automatically create an object in a given parent 
            /// and initialize every required attribute and child collection to default values</summary>
	        /// <param name="parent">Parent where this object will be created</param>
            /// <param name="name">Name of this object</param>
            public Input(AbstractCell parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
			}

	        /// <summary> Developer-oriented constructor.
	        /// Invoke this constructor to automatically create an object in a given parent 
            /// and initialize every required attribute and child collection to default values</summary>
	        /// <param name="parent">Parent where this object will be created</param>
            /// <param name="name">Name of this object</param>
            public Input(AbstractContainer parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
			}

	        /// <summary> Developer-oriented constructor.
	        /// Invoke this constructor to automatically create an object in a given parent 
            /// and initialize every required attribute and child collection to default values</summary>
	        /// <param name="parent">Parent where this object will be created</param>
            /// <param name="name">Name of this object</param>
            public Input(IfBranch parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
			}

	        /// <summary> Developer-oriented constructor.
	        /// Invoke this constructor to automatically create an object in a given parent 
            /// and initialize every required attribute and child collection to default values</summary>
	        /// <param name="parent">Parent where this object will be created</param>
            /// <param name="name">Name of this object</param>
            public Input(ListRecords parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
			}

	        /// <summary> Developer-oriented constructor.
	        /// Invoke this constructor to automatically create an object in a given parent 
            /// and initialize every required attribute and child collection to default values</summary>
	        /// <param name="parent">Parent where this object will be created</param>
            /// <param name="name">Name of this object</param>
            public Input(Link parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
			}

	        /// <summary> Developer-oriented constructor.
	        /// Invoke this constructor to automatically create an object in a given parent 
            /// and initialize every required attribute and child collection to default values</summary>
	        /// <param name="parent">Parent where this object will be created</param>
            /// <param name="name">Name of this object</param>
            public Input(EmailLink parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
			}

	        /// <summary> Developer-oriented constructor.
	        /// Invoke this constructor to automatically create an object in a given parent 
            /// and initialize every required attribute and child collection to default values</summary>
	        /// <param name="parent">Parent where this object will be created</param>
            /// <param name="name">Name of this object</param>
            public Input(Placeholder parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
			}

	        /// <summary> Developer-oriented constructor.
	        /// Invoke this constructor to automatically create an object in a given parent 
            /// and initialize every required attribute and child collection to default values</summary>
	        /// <param name="parent">Parent where this object will be created</param>
            /// <param name="name">Name of this object</param>
            public Input(PlaceholderArgument parent, string name) : this((IParent<AbstractTopLevelWidget>) parent, name)
            {
			}
            /// <summary> Developer-oriented constructor.
            /// Invoke this constructor to automatically create an object in a given parent 
            /// and initialize every required attribute and child collection to default values</summary>
            /// <param name="parent">Parent where this object will be created</param>
            /// <param name="name">Name of this object</param>
            public Input(IParent<AbstractTopLevelWidget> parent, string name) : base(parent, name)
            {
                // Defaults and OnAfterInit run under the write lock. The finally block releases
                // the lock even if initialization throws, so the object is never left locked.
                EnterWriteLock();

                try
                {
                    // Global Initializations
                    InitializeDefaultValues();

                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
			}

            /// <summary>
            /// Get an unitialized (i.e. no collections, no parent, no attribute values) instance of an object by its key
			/// Internal. Do not use.
            /// </summary>
            /// <param name="key">Its key</param>
            private Input(ObjectKey key) : base(key)
            {
		    }

            /// <summary>
			/// Parent and ObjectKey forcing constructor. Used when cloning an IAbstractWebWidget, for instance.
            /// </summary>
			/// <param name="parent">Type parent</param>
			/// <param name="key">ObjectKey for this Type</param>
            /// <param name="name">Type name</param>
		    [ModelAPIConstructor]
		    internal Input(IParent<AbstractTopLevelWidget> parent, ObjectKey key, string name) : base(parent, key, name)
            {
                // Same guarded initialization as the public constructor, but the ObjectKey is
                // supplied by the caller, for example when cloning.
                EnterWriteLock();

                try
                {
                    // Global Initializations
                    InitializeDefaultValues();

                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
		    }
            
            /// <summary>
	        ///  Used when performing a binary deserialization. Forces the client to expose a deserializer.
	        /// <para>
			/// (Internal) Do not use.
			/// </para>
	        /// </summary>
	        /// <param name="reader"></param>
			public Input(IUndoDeserializer reader) : base(reader)
		    {
	            // Fields are read in the same order Serialize writes them: NullValue, MaxLength,
	            // Height, Type, Prompt. Reordering either side without the other shifts every
	            // later value into the wrong field when an undo state is restored.
	            reader.Read(out _nullValue); 
	            reader.Read(out _maxLength); 
	            reader.Read(out _height); 
	            reader.Read(out _type); 
	            reader.Read(out _prompt); 
			}


			/// <summary>
			/// Serialization method. Used by the undo module.
			/// </summary>
            /// <param name="writer">The writer.</param>
            public override void Serialize(IBinarySerializer writer)
            {
	            // The base state is written first because the deserializing constructor runs
	            // base(reader) before reading these fields. The two sides must keep the same
	            // layout.
	            base.Serialize(writer);
                // Each field is written only when the writer asks for its metadata. The order of
                // these checks must stay the same as the read order in the IUndoDeserializer
                // constructor.
                if (writer.ShouldSerialize(NullValuePropertyMetadata))
                {
                    writer.Write(_nullValue);
                }

                if (writer.ShouldSerialize(MaxLengthPropertyMetadata))
                {
                    writer.Write(_maxLength);
                }

                if (writer.ShouldSerialize(HeightPropertyMetadata))
                {
                    writer.Write(_height);
                }

                if (writer.ShouldSerialize(TypePropertyMetadata))
                {
                    writer.Write(_type);
                }

                if (writer.ShouldSerialize(PromptPropertyMetadata))
                {
                    writer.Write(_prompt);
                }
            }

            /// <summary>
            /// Load Properties.
            /// Used by the model serializer
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
                {
					// Base attributes load first, so the plain values below overwrite nothing that
					// the base sets.
					base.LoadPropertyAttributes(loader);

                    // MaxLength
                    _maxLength = loader.GetNullableInteger(MaxLengthPropertyMetadata);

                    // Height
                    _height = loader.GetNullableInteger(HeightPropertyMetadata);

                    // Type
                    _type = loader.GetEnum<InputType>(TypePropertyMetadata);


                    // An expression is first tried as a nested element. Only if that fails is it
                    // taken as a simple string attribute, as allowed by MayBeSimple on the backing
                    // field. The string is then parsed through SetNullValue.
                    if (!loader.LoadExpressionOrSQLExpressionAsElement(NullValuePropertyMetadata))
                    {
                        // The setter is deferred through ExecuteDuringLoadOrImport instead of
                        // being called inline. Building an expression child may depend on state
                        // that is not ready while attributes are still being read.
                        ExecuteDuringLoadOrImport(() => SetNullValue(loader.GetString(NullValuePropertyMetadata)));
                    }
                    // Prompt follows the same element-or-string fallback as NullValue.
                    if (!loader.LoadExpressionOrSQLExpressionAsElement(PromptPropertyMetadata))
                    {
                        ExecuteDuringLoadOrImport(() => SetPrompt(loader.GetString(PromptPropertyMetadata)));
                    }
		    }
            #endregion
    } // End Of Class

	}
	// End Of Namespace
} // End Of File
