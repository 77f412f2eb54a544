/*
 * Defines two node types of the NRNodes model as nested partial classes. FeedbackMessage builds
 * static, lazily cached lists of property descriptors, reports when its metadata uses the
 * elements-metadata model feature, and picks its icon from its message type. JavascriptNode
 * exposes its own fields through the IFlowNode, IActionNode and IJavaScriptNode interfaces. Every
 * field change goes through a private setter that normalizes the value, returns early when nothing
 * changed, and otherwise, under the node's write lock, calls Operations.CreateChangeField, assigns
 * the field and raises OnPropertyUpdate. The node also supports visitor dispatch, lookup of its
 * properties by name, validation, and mapping a requested child type to the collections that may
 * hold children of that type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Import;
using ServiceStudio.JavascriptExpressions;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using BridaNia.Communication;
using C5;
using static BridaNia.Model.Enumerations.CultureExtensions;
using FeedbackMessageType = BridaNia.Model.Implementation.Enumerations.FeedbackMessageType;

namespace ServiceStudio.Model
{
	public static partial class NRNodes
	{
		#region FeedbackMessage

		public sealed partial class FeedbackMessage : AbstractNode, global::BridaNia.Model.Logic.Nodes.IMessageNode
		{
			/// <summary>
			/// Static cache, built on first read and then shared by every FeedbackMessage instance.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Static list that PropertyCollection creates empty when it is unset; its contents are
			/// copied ahead of the specific descriptors.
			/// </summary>
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Static cache of the combined, reordered descriptor list; it is built once and then
			/// returned unchanged.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// Built on first read and reused afterwards. The fourth entry wraps the
					// Metadata child collection so it appears as a property.
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor> {
							LabelPropertyDescriptor,
							MessagePropertyDescriptor,
							TypePropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(global::BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")
							};
					}
					return specificProperties;
				}
			}

			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// The lock on the type object makes threads build the combined list one at a
					// time, so only one thread fills the shared static list.
					lock (typeof(FeedbackMessage))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>();
						}

						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							// Inherited descriptors are added first and the specific ones after
							// them; CustomizePropertiesOrder then rearranges the list.
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);

							// Runs only when the list is first built, so the order it sets is the
							// one every later caller sees.
							CustomizePropertiesOrder(propertyCollection);
						}

						return propertyCollection;
					}
				}
			}

			protected override void InnerAddModelFeaturesUsages(Action<global::BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
			{
				// Usages reported by the base class come first; this override only adds to them.
				base.InnerAddModelFeaturesUsages(addUsage);

				// If the message has metadata objects, the elements metadata model feature is used
				if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature is null || c.AbstractObjectKind.ModelFeature !=
					ModelFeatures.ModelFeatures.ElementsMetadata))
				{
					// The usage is passed with a null descriptor, so it is not tied to any one
					// property.
					addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
				}
			}

			public override Icon Icon {
				get {
					// The icon is recomputed from the current Type on every read, so it changes as
					// soon as Type changes.
					return GetIconFromType(Type);
				}
			}

			/// <summary>
			/// Success, Warning and Error each map to their own icon; any other value falls back to
			/// the info icon.
			/// </summary>
			public static Icon GetIconFromType(global::BridaNia.Model.Implementation.Enumerations.FeedbackMessageType type) => type switch
			{
				FeedbackMessageType.Success => "ServiceStudio.Framework/Images/MessageSuccess.ico"
													.ToIcon(),
				FeedbackMessageType.Warning => "ServiceStudio.Framework/Images/MessageWarning.ico"
													.ToIcon(),
				FeedbackMessageType.Error => "ServiceStudio.Framework/Images/MessageError.ico".ToIcon(),
				_ => "ServiceStudio.Framework/Images/MessageInfo.ico".ToIcon()
			};
		}

		#endregion FeedbackMessage

		#region JavascriptNode

		public sealed partial class JavascriptNode : AbstractNode, global::BridaNia.Model.Logic.Nodes.IJavaScriptNode
		{
			/// <summary>
			/// Per-instance cache for the Properties getter, filled on first read.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			#region Interface implementation

			#region global::BridaNia.Model.IFlowNode

			global::BridaNia.Model.ISequence<global::BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
			{
				get
				{
					// A lambda is passed instead of the collection itself, so the sequence reads
					// this.Metadata through it whenever it is used.
					return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
				}
			}

			IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources
			{
				get
				{
					// Yields an empty sequence when TextResources or its Resources is null, so
					// callers never get null.
					return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
				}
			}

			T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
			{
				// Delegates to ModelFactory with this node as the owner and null as the second
				// argument.
				return ModelFactory.Create<T>(this, null, name, managedBy);
			}

			void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture,
				string id, string value)
			{
				// The interface's culture enumeration is converted with ToCultureInfo before the
				// node's own translation method is called.
				this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}

			void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id,
				global::BridaNia.Model.Enumerations.TranslationBehavior behavior)
			{
				this.CreateOrUpdateTranslationBehavior(id, behavior);
			}

			#endregion global::BridaNia.Model.IFlowNode

			#region IActionNode

			IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.Connectors
			{
				// Only links that can be viewed as IActionConnector are returned; other links are
				// left out.
				get { return Links.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); }
			}

			IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.IncomingConnectors
			{
				// Same filter, applied to links that arrive at this node.
				get { return this.InLinks.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); }
			}

			#endregion IActionNode

            #region IJavaScriptNode

            string BridaNia.Model.Logic.Nodes.IJavaScriptNode.CreatedBy
            {
                get { return CreatedBy; }
                set { CreatedBy = value; }
            }

            string BridaNia.Model.Logic.Nodes.IJavaScriptNode.Description
            {
                get { return Description; }
                set { Description = value; }
            }

            bool BridaNia.Model.Logic.Nodes.IJavaScriptNode.IsAsynchronous
            {
                // Read-only through the interface. It reads IsAsyncJS, so it may refresh cached
                // properties first.
                get { return IsAsyncJS; }
            }

            string BridaNia.Model.Logic.Nodes.IJavaScriptNode.LastMergedBy
            {
                get { return LastMergedBy; }
                set { LastMergedBy = value; }
            }

            DateTime BridaNia.Model.Logic.Nodes.IJavaScriptNode.LastMergedDate
            {
                get { return LastMergedDate; }
                set { LastMergedDate = value; }
            }

            string BridaNia.Model.Logic.Nodes.IJavaScriptNode.LastModifiedBy
            {
                get { return LastModifiedBy; }
                set { LastModifiedBy = value; }
            }

            DateTime BridaNia.Model.Logic.Nodes.IJavaScriptNode.LastModifiedDate
            {
                get { return LastModifiedDate; }
                set { LastModifiedDate = value; }
            }

            string BridaNia.Model.Logic.Nodes.IJavaScriptNode.Name
            {
                get { return Name; }
                // Goes through SetName, which uses SetReason.PropertyChanged, so the stored name
                // can differ from the given value after normalization and clash resolution.
                set { SetName(value); }
            }

            BridaNia.Model.Logic.Nodes.IActionNode BridaNia.Model.Logic.Nodes.IJavaScriptNode.Target
            {
                // Reads the target of this node's Sequence link and casts it to IActionNode.
                get { return (BridaNia.Model.Logic.Nodes.IActionNode)this.GetTarget<global::ServiceStudio.Model.Links.Sequence>(); }
                set
                {
                    // The factory lambda builds a new Sequence link from this node to value. It
                    // casts value to AbstractNode, so a value of another type throws
                    // InvalidCastException when the lambda runs.
                    this.SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value));
                }
            }

            IEnumerable<BridaNia.Model.IArgument> BridaNia.Model.Logic.Nodes.IJavaScriptNode.Arguments
            {
                // OfType drops any argument that does not implement IArgument instead of throwing.
                get { return Arguments.OfType<BridaNia.Model.IArgument>(); }
            }

            BridaNia.Model.ISequence<BridaNia.Model.IInputParameter> BridaNia.Model.Logic.Nodes.IJavaScriptNode.InputParameters
            {
                get {
                    // Like Metadata, the lambda rereads JSInputParameters each time the sequence
                    // is used.
                    return new SequenceOfModelObjects<BridaNia.Model.IInputParameter, Variables.JSInputParameter>(() => this.JSInputParameters, c => c);
                }
            }

            BridaNia.Model.ISequence<BridaNia.Model.IOutputParameter> BridaNia.Model.Logic.Nodes.IJavaScriptNode.OutputParameters
            {
                get {
                    return new SequenceOfModelObjects<BridaNia.Model.IOutputParameter, Variables.JSOutputParameter>(() => this.JSOutputParameters, c => c);
                }
            }

            BridaNia.Model.IInputParameter BridaNia.Model.Logic.Nodes.IJavaScriptNode.CreateInputParameter(string name, BridaNia.Model.IKey key)
            {
                // The interface key is converted with ToObjectKey, and the new parameter is
                // created with this node as its owner.
                return new Variables.JSInputParameter(this, ToObjectKey(key), name);
            }

            BridaNia.Model.IOutputParameter BridaNia.Model.Logic.Nodes.IJavaScriptNode.CreateOutputParameter(string name, BridaNia.Model.IKey key)
            {
                return new Variables.JSOutputParameter(this, ToObjectKey(key), name);
            }

            string BridaNia.Model.Logic.Nodes.IJavaScriptNode.JavaScript
            {
                get
                {
                    // Returns null when there is no JavaScript source, instead of an empty string.
                    return JavascriptSource?.GetText();
                }
                set
                {
                    SetJavascriptSource(value);
                }
            }

            #endregion IJavaScriptNode

			#endregion Interface implementation

			public sealed override AbstractNodeKind AbstractNodeKind { get { return AbstractNodeKind<JavascriptNode.Kind>.Instance; } }

			#region Change fields methods by SetReason

			/// <summary>
			/// Shared path for every name change, reached from the public SetName and the interface
			/// Name setter.
			/// </summary>
			private void SetName(string value, SetReason reason)
			{
				// Normalizes first, so the comparison further down uses the cleaned value.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (reason == SetReason.PropertyChanged)
				{
					// Only a direct property change goes through NameClash; other reasons store
					// the normalized value as it is.
					value = NameClash(this, value);
				}

				// When the final value equals the current name, no lock is taken and no callbacks
				// or notifications run.
				if (_name != value)
				{
					EnterWriteLock();
					try
					{
						// The owning eSpace can turn off the before-change callback through
						// SkipOnBeforeNameChange.
						if (!OwnerESpace.SkipOnBeforeNameChange)
						{
							// Receives the old name from Name and the new value, because the field
							// has not been assigned yet.
							CallOnBeforeNameChange(Name, value, reason);
						}

						// Called before the assignment, so the field still holds its old value
						// when this runs.
						Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
						_name = value; OnPropertyUpdate(NamePropertyMetadata);
					}
					finally
					{
						// The finally block releases the write lock even when a callback or
						// notification throws.
						ExitWriteLock();
					}
				}
			}

			private void SetDescription(string value, SetReason reason)
			{
				// Line breaks are normalized rather than removed, so a description can span
				// several lines, unlike the name fields.
				value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
				if (_description != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
						_description = value; OnPropertyUpdate(DescriptionPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetJavascriptSource(global::ServiceStudio.JavascriptExpressions.JavascriptExpression value, SetReason reason)
			{
				// The casts to object make this a reference comparison. A different expression
				// instance always counts as a change, even with equal content, and the same
				// instance is a no-op.
				if ((object)_javascriptSource != (object)value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _javascriptSourceGetter, _javascriptSourceSetter, JavascriptSourcePropertyDescriptor.PropertyCSharpType);
						_javascriptSource = value; OnPropertyUpdate(JavascriptSourcePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Same pattern as SetJavascriptSource, applied to the lightweight expression field.
			/// </summary>
			private void SetJsSource(global::ServiceStudio.LightweightExpressions.AbstractLightweightExpression value, SetReason reason)
			{
				if ((object)_jsSource != (object)value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _jsSourceGetter, _jsSourceSetter, JsSourcePropertyDescriptor.PropertyCSharpType);
						_jsSource = value; OnPropertyUpdate(JsSourcePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetHasSyntaxErrors(bool value, SetReason reason)
			{
				// A plain bool comparison, so setting the current value does nothing.
				if (_hasSyntaxErrors != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _hasSyntaxErrorsGetter, _hasSyntaxErrorsSetter, HasSyntaxErrorsPropertyDescriptor.PropertyCSharpType);
						_hasSyntaxErrors = value; OnPropertyUpdate(HasSyntaxErrorsPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Only the private IsAsyncJS setter reaches this, so outside code cannot set the flag
			/// through the public property.
			/// </summary>
			private void SetIsAsyncJS(bool value, SetReason reason)
			{
				if (_isAsyncJS != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _isAsyncJSGetter, _isAsyncJSSetter, IsAsyncJSPropertyDescriptor.PropertyCSharpType);
						_isAsyncJS = value; OnPropertyUpdate(IsAsyncJSPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetCreatedBy(string value, SetReason reason)
			{
				// Like the name, the author is stored without line breaks. No clash check applies
				// here.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_createdBy != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
						_createdBy = value; OnPropertyUpdate(CreatedByPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetLastModifiedBy(string value, SetReason reason)
			{
				// Same normalization as CreatedBy.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_lastModifiedBy != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
						_lastModifiedBy = value; OnPropertyUpdate(LastModifiedByPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetLastModifiedDate(DateTime value, SetReason reason)
			{
				// DateTime equality compares ticks only, so two values that differ only in Kind
				// count as equal and make no change.
				if (_lastModifiedDate != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
						_lastModifiedDate = value; OnPropertyUpdate(LastModifiedDatePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetLastMergedBy(string value, SetReason reason)
			{
				// Same normalization as the other author fields.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_lastMergedBy != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
						_lastMergedBy = value; OnPropertyUpdate(LastMergedByPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetLastMergedDate(DateTime value, SetReason reason)
			{
				// Same tick-based equality as LastModifiedDate.
				if (_lastMergedDate != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
						_lastMergedDate = value; OnPropertyUpdate(LastMergedDatePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			#endregion Change fields methods by SetReason

			#region Public properties and setters

			/// <summary>
			/// Read-only here; changes go through SetName so that normalization and clash handling
			/// always run.
			/// </summary>
			public sealed override string Name { get { return _name; } }

			/// <summary>
			/// Uses PropertyChanged, so a name that clashes is resolved by NameClash before it is
			/// stored.
			/// </summary>
			public void SetName(string value) { SetName(value, SetReason.PropertyChanged); }

			public string Description
			{
				get { return _description; }
				set { SetDescription(value, SetReason.PropertyChanged); }
			}

			public bool HasSyntaxErrors
			{
				get { return _hasSyntaxErrors; }
				set { SetHasSyntaxErrors(value, SetReason.PropertyChanged); }
			}

			public bool IsAsyncJS
			{
				get
				{
					// The refresh runs only when the eSpace allows it and the Command type's
					// monitor can be taken at once. TryEnter does not wait, so when another thread
					// holds the monitor, the cached value is returned without a refresh.
					if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(Command)))
					{
						try
						{
							RefreshCacheProperties();
						}
						finally
						{
							// Runs only after a successful TryEnter, because the && stops
							// evaluation when the first condition fails.
							Monitor.Exit(typeof(Command));
						}
					}
					return _isAsyncJS;
				}
				// Private, so the flag changes only from inside this class.
				private set { SetIsAsyncJS(value, SetReason.PropertyChanged); }
			}

			public string CreatedBy
			{
				get { return _createdBy; }
				set { SetCreatedBy(value, SetReason.PropertyChanged); }
			}

			public string LastModifiedBy
			{
				get { return _lastModifiedBy; }
				set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
			}

			public DateTime LastModifiedDate
			{
				get { return _lastModifiedDate; }
				set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
			}

			public string LastMergedBy
			{
				get { return _lastMergedBy; }
				set { SetLastMergedBy(value, SetReason.PropertyChanged); }
			}

			public DateTime LastMergedDate
			{
				get { return _lastMergedDate; }
				set { SetLastMergedDate(value, SetReason.PropertyChanged); }
			}

			#endregion Public properties and setters

			#region Structural Interfaces Navigation Methods

			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				// Double dispatch: the visitor's Visit overload for JavascriptNode handles the
				// node.
				visitor.Visit(this);
			}

			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				// The recursive visitor's OnEnter decides, through its result, how the walk
				// continues.
				return visitor.OnEnter(this);
			}

			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					if (properties == null)
					{
						// Base properties come first, followed by this node's eleven descriptors.
						// ToArray makes the result concrete, so later reads return the cached
						// array without concatenating again.
						properties = base.Properties.Concat(new PropertyDescriptor[] {
							NamePropertyDescriptor,
							DescriptionPropertyDescriptor,
							JavascriptSourcePropertyDescriptor,
							JsSourcePropertyDescriptor,
							HasSyntaxErrorsPropertyDescriptor,
							IsAsyncJSPropertyDescriptor,
							CreatedByPropertyDescriptor,
							LastModifiedByPropertyDescriptor,
							LastModifiedDatePropertyDescriptor,
							LastMergedByPropertyDescriptor,
							LastMergedDatePropertyDescriptor}).ToArray();
					}
					return properties;
				}
			}

			public override PropertyDescriptor GetPropertyByName(string name)
			{
				// Names are checked in a fixed order and the first match wins. Any other name,
				// including null, is passed to the base class.
				if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
				if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;
				if (name == JavascriptSourcePropertyDescriptor.Name) return JavascriptSourcePropertyDescriptor;
				if (name == JsSourcePropertyDescriptor.Name) return JsSourcePropertyDescriptor;
				if (name == HasSyntaxErrorsPropertyDescriptor.Name) return HasSyntaxErrorsPropertyDescriptor;
				if (name == IsAsyncJSPropertyDescriptor.Name) return IsAsyncJSPropertyDescriptor;
				if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
				if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
				if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
				if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
				if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
				return base.GetPropertyByName(name);
			}

			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				// Descriptions longer than 2000 characters produce a verification message through
				// addMessage.
				DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                
				// Each source expression has its own descriptor validation, which reports through
				// the same callback.
				JavascriptSourcePropertyDescriptor.Validate(this, addMessage);

				JsSourcePropertyDescriptor.Validate(this, addMessage);
			}

			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// Types are compared for exact equality, not assignability, so a subtype of a
				// listed type matches none of these branches.
				if (typeof(Type) == typeof(AbstractVariable)) 
				{
					yield return JSInputParametersCollectionMetadata;
					yield return JSOutputParametersCollectionMetadata;
					// Each yield break ends the sequence after its branch, so at most one branch
					// contributes.
					yield break;
				}
				if (typeof(Type) == typeof(Argument)) 
				{
					yield return ArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputOrOutputParameter)) 
				{
					yield return JSInputParametersCollectionMetadata;
					yield return JSOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParameter)) 
				{
					yield return JSInputParametersCollectionMetadata;
					yield break;
				}
				// The widest set: arguments, metadata, links and both parameter collections.
				if (typeof(Type) == typeof(IIntermediateObject)) 
				{
					yield return ArgumentsCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return LinksCollectionMetadata;
					yield return JSInputParametersCollectionMetadata;
					yield return JSOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithChangeTracking)) 
				{
					yield return JSInputParametersCollectionMetadata;
					yield return JSOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithDefaultValue)) 
				{
					yield return JSInputParametersCollectionMetadata;
					yield return JSOutputParametersCollectionMetadata;
					yield break;
				}
				// Lists Links, the two parameter collections and Arguments, but not the Metadata
				// collection.
				if (typeof(Type) == typeof(IObjectWithMetadata)) 
				{
					yield return LinksCollectionMetadata;
					yield return JSInputParametersCollectionMetadata;
					yield return JSOutputParametersCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) 
				{
					yield return JSInputParametersCollectionMetadata;
					yield return JSOutputParametersCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithTypeConversions)) 
				{
					yield return ArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithTypeProperty)) 
				{
					yield return JSInputParametersCollectionMetadata;
					yield return JSOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithWritableName)) 
				{
					yield return JSInputParametersCollectionMetadata;
					yield return JSOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IParameter)) 
				{
					yield return JSInputParametersCollectionMetadata;
					yield return JSOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferedByName)) 
				{
					yield return JSInputParametersCollectionMetadata;
					yield return JSOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceableElement)) 
				{
					yield return ArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) 
				{
					yield return JSInputParametersCollectionMetadata;
					yield return JSOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWatchable)) 
				{
					yield return JSInputParametersCollectionMetadata;
					yield return JSOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractInputParameter)) 
				{
					yield return JSInputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) 
				{
					yield return JSOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.JSInputParameter)) 
				{
					yield return JSInputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.JSOutputParameter)) 
				{
					yield return JSOutputParametersCollectionMetadata;
					yield break;
				}
				// Reached only when no branch matched, so nothing is yielded. Because this is an
				// iterator, the check runs when the result is enumerated, not when the method is
				// called.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			#endregion Structural Interfaces Navigation Methods
		}

		#endregion JavascriptNode
	}
}
