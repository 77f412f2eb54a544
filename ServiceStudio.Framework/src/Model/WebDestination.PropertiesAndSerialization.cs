/*
 * Represents a flow node that points at a web destination, with a Transition setting and a
 * collection of Arguments that mirror the destination's input parameters. The static constructor
 * builds the field accessors, metadata and property descriptors that every instance shares. Binary
 * undo serialization and XML load/save handle the same four pieces of state. While the Destination
 * reference is unbound, PreviousDestinationValue keeps a name-based record of the target. Rebind,
 * merge and refresh use that record to re-resolve the target, then clear it or register it with
 * the eSpace as a pending named reference.
 */
using BridaNia.Model.Logic.Nodes;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using System.Collections.Generic;
using System;
using System.Linq;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using ServiceStudio.Verify;
using Enumerations = BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;


namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WebDestination : AbstractDestinationNode, IObjectWithPropertiesReferedByName, IReferer, IInputParametersConsumer
        {
            /// <summary>
            /// Descriptor lists built lazily on first use and shared by every WebDestination
            /// instance.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Accessor delegates that read and write the backing fields directly, without going
            /// through the public properties or their setters.
            /// </summary>
            private static readonly Func<WebDestination, IWebDestination> _destinationGetter;
            private static readonly Func<WebDestination, PreviousValue> _previousDestinationValueGetter;
            private static readonly Func<WebDestination, Enumerations.TransitionTypeWithInheritance> _transitionGetter;
            private static readonly Func<WebDestination, ISSCollection<Argument>> _argumentsGetter;
            private static readonly Action<WebDestination, IWebDestination> _destinationSetter;
            private static readonly Action<WebDestination, PreviousValue> _previousDestinationValueSetter;
            private static readonly Action<WebDestination, Enumerations.TransitionTypeWithInheritance> _transitionSetter;
            private static readonly Action<WebDestination, ISSCollection<Argument>> _argumentsSetter;
            /// <summary>
            /// Metadata objects act as keys in several places: the serializer checks
            /// (ShouldSerialize, ShouldSave), merge skip checks and the wasSet callbacks during
            /// refresh.
            /// </summary>
            public static readonly PropertyMetadata DestinationPropertyMetadata;
            public static readonly PropertyMetadata PreviousDestinationValuePropertyMetadata;
            public static readonly PropertyMetadata TransitionPropertyMetadata;
            public static readonly CollectionMetadata ArgumentsCollectionMetadata;
            public static readonly DestinationPropertyDescriptor<WebDestination, IWebDestination> DestinationPropertyDescriptor;
            public static readonly PreviousValuePropertyDescriptor<WebDestination> PreviousDestinationValuePropertyDescriptor;
            public static readonly TransitionPropertyDescriptor<WebDestination> TransitionPropertyDescriptor; 
        
            /// <summary>
            /// The order here matters: the previous-value descriptor takes the Destination
            /// descriptor as a constructor argument, so the Destination descriptor must be built
            /// first. Metadata lambdas such as o =&gt; DestinationPropertyMetadata are only
            /// evaluated later.
            /// </summary>
            static WebDestination()
            {
                _destinationGetter = (obj) => obj._destination;
                _destinationSetter = (obj, val) => obj._destination = val;
                _previousDestinationValueGetter = (obj) => obj._previousDestinationValue;
                _previousDestinationValueSetter = (obj, val) => obj._previousDestinationValue = val;
                _transitionGetter = (obj) => obj._transition;
                _transitionSetter = (obj, val) => obj._transition = val;

                _argumentsGetter = (obj) => obj._arguments;
                _argumentsSetter = (obj, val) => obj._arguments = val;

                DestinationPropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata(@"Destination", @"Destination", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                PreviousDestinationValuePropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata(@"PreviousDestinationValue", @"", false, string.Empty, true, false, true, true, false, false, false, false, false, false, true, false, false, false, null);
                TransitionPropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata(@"Transition", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                ArgumentsCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(collectionIndex: CollectionIndex.Arguments, @"Arguments", false, false, false, false, false, false, false, null, "All", false, typeof(Argument.Kind), false, false, false, false, false, false, false, true, false, false);

                // Wires the public Destination property to PreviousDestinationValue through the
                // previous-value getter and setter. This lets the descriptor fall back to, and
                // clear, the name-based record when the reference cannot be resolved.
                DestinationPropertyDescriptor = new DestinationPropertyDescriptor<WebDestination, IWebDestination>(
                     info: new PropertyDescriptorInfo(
                 BridaNia.MetaModel.Enumerations.PropertyType.WebDestination,
                 name: @"Destination",
                 displayName: @"Destination",
                 icon: "ServiceStudio.Framework/Images/WebLink.ico",
                 null,
                 false,
                 false,
                 false,
                 true,
                 true,
                 false,
                 false,
                 defaultValue: (_) => null,
                 null),
                     o => DestinationPropertyMetadata,
                     (obj) => obj.Destination,
                     (obj, val) => obj.Destination = val,
                     previousValueGetter: (obj) => obj.PreviousDestinationValue,
                     previousValueSetter: (obj, val) => obj.PreviousDestinationValue = val);

                // Links to the already-built DestinationPropertyDescriptor, so this descriptor is
                // tied to the Destination property it records values for.
                PreviousDestinationValuePropertyDescriptor = new PreviousValuePropertyDescriptor<WebDestination>(
                 info: new PropertyDescriptorInfo(
                 BridaNia.MetaModel.Enumerations.PropertyType.AbstractObject,
                 name: @"PreviousDestinationValue",
                 displayName: @"PreviousDestinationValue",
                 icon: null,
                 null,
                 true,
                 false,
                 false,
                 false,
                 false,
                 false,
                 false,
                 defaultValue: (_) => null,
                 null),
                 o => PreviousDestinationValuePropertyMetadata,
                 (obj) => obj.PreviousDestinationValue,
                 DestinationPropertyDescriptor);

                // The default value is computed per instance by casting the object to
                // WebDestination and reading TransitionDefaultValue, not taken from a fixed
                // constant.
                TransitionPropertyDescriptor = new TransitionPropertyDescriptor<WebDestination>(
                        info: new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.TransitionTypeWithInheritance,
                        name: @"Transition",
                        displayName: @"Transition",
                        icon: null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        true,
                        false,
                        false,
                        defaultValue: (obj) => ((WebDestination)obj).TransitionDefaultValue,
                        null),
                        o => TransitionPropertyMetadata,
                        (obj) => obj.Transition,
                        (obj, val) => obj.Transition = val);
            }
            /// <summary>
            /// Replaces Transition only when it is Unknown, so a value already assigned during
            /// construction is kept.
            /// </summary>
            void InitializeDefaultValues()
            {
                if (Transition == BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance.Unknown)
                {
                    Transition = TransitionDefaultValue;
                }
            }

            #region Constructors

            /// <summary>
            /// The typed-parent overloads cast to IParent&lt;AbstractNode&gt; and delegate to the
            /// general constructor, so they all share one initialization path.
            /// </summary>
            public WebDestination(AbstractEntity parent)
            : this((IParent<AbstractNode>)parent)
            {
            }     
            public WebDestination(global::ServiceStudio.Model.AbstractFlow parent)
            : this((IParent<AbstractNode>)parent)
            {
            }     
            public WebDestination(Nodes.AbstractWebInteractiveContentNode parent)
            : this((IParent<AbstractNode>)parent)
            {
            }     

			public WebDestination(IParent<AbstractNode> parent)
			: base(parent)
			{
            // Arguments is set to an empty collection before anything else runs, so later code
            // never sees a null collection.
            _arguments = Collections.EmptyCollection<Argument>();
				// Default initialization and OnAfterInit run under the write lock; the finally
				// block releases the lock even if either call throws.
				EnterWriteLock();
				try
				{
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}
			/// <summary>
			/// The key-only constructor sets up only the empty Arguments collection; it applies no
			/// defaults and does not call OnAfterInit.
			/// </summary>
			private WebDestination(ObjectKey key)
			: base(key)
			{
				_arguments = Collections.EmptyCollection<Argument>();
			}

			/// <summary>
			/// Same steps as the parent-only constructor, but uses an explicit object key supplied
			/// by the caller.
			/// </summary>
			[ModelAPIConstructor]
			internal WebDestination(IParent<AbstractNode> parent, ObjectKey key)
			: base(parent, key)
			{
				_arguments = Collections.EmptyCollection<Argument>();
				EnterWriteLock();
				try
				{
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			#endregion
			#region Deserialization

			/// <summary>
			/// Constructor used for deserialization
			/// </summary> 
			/// <param name="reader"></param>
			public WebDestination(ServiceStudio.Undo.IUndoDeserializer reader)
			: base(reader)
			{
            // Reads fields in the same order Serialize writes them: destination, previous value,
            // transition, then arguments.
            _arguments = Collections.EmptyCollection<Argument>();
				reader.Read(out _destination);
				reader.Read(out _previousDestinationValue);
				reader.Read(out _transition);

				reader.Read(out _arguments);

				// If the stream yields no collection, an empty one is put back in its place,
				// keeping Arguments non-null.
				if (_arguments == null)
				{
					_arguments = Collections.EmptyCollection<Argument>();
				}
			}
			#endregion
			#region Serialization

			/// <summary>
			/// Save the object properties
			/// </summary>            
			/// <param name="writer"></param>
			public override void Serialize(IBinarySerializer writer)
			{
				// Base fields are written first, so the reading constructor can consume them
				// through base(reader) before this class's own fields.
				base.Serialize(writer);
				if (writer.ShouldSerialize(DestinationPropertyMetadata))
				{
					writer.Write(_destination);
				}
				if (writer.ShouldSerialize(PreviousDestinationValuePropertyMetadata))
				{
					writer.Write(_previousDestinationValue);
				}
				if (writer.ShouldSerialize(TransitionPropertyMetadata))
				{
					writer.Write(_transition);
				}
				if (writer.ShouldSerialize(ArgumentsCollectionMetadata))
				{
					// Writes through the Arguments property rather than the _arguments field.
					writer.Write<Argument>(Arguments);
				}
			}
			#endregion

			/// <summary>
			/// Load the values of the properties from the serile format
			/// </summary>
			/// <param name="loader"></param>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				// The reference, its previous-value record and the transition enum are each read
				// by their own metadata key.
				_destination = loader.LoadReference<IWebDestination>(this, DestinationPropertyMetadata);
				_previousDestinationValue = loader.GetPreviousValue(PreviousDestinationValuePropertyMetadata);
				_transition = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance>(TransitionPropertyMetadata);
			}
			/// <summary>
			/// Save the properties in the Serilization line yeah... For the XML
			/// </summary>
			/// <param name="saver"></param>
			public override void SavePropertyAttributes(Serialization.IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, DestinationPropertyMetadata))
				{
					// Passes both the Destination and PreviousDestinationValue metadata, along
					// with the referenced object, or null when nothing is bound.
					saver.SaveReference(this, DestinationPropertyMetadata, PreviousDestinationValuePropertyMetadata, _destination == null ? null : _destination.AsAbstractObject);
				}
				// The previous-value attribute is written only when Destination is null, that is,
				// when the reference is unbound. A bound reference is saved through SaveReference
				// instead.
				if (saver.ShouldSave(this, PreviousDestinationValuePropertyMetadata) && _previousDestinationValue != null && _destination == null)
				{
					saver.AddAttribute(PreviousDestinationValuePropertyMetadata, _previousDestinationValue);
				}
				if (saver.ShouldSave(this, TransitionPropertyMetadata))
				{
					saver.AddAttribute(TransitionPropertyMetadata, _transition);
				}
			}
			/// <summary>
			/// Load the children elements.. the Lists of objects
			/// </summary>
			/// <param name="loader"></param>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(ArgumentsCollectionMetadata))
				{
					// Argument children are loaded into the Arguments collection slot by its
					// CollectionIndex.
					loader.LoadChildren(this, CollectionIndex.Arguments);
				}
			}
			/// <summary>
			/// Save the Children Collections to the model file.
			/// </summary>
			/// <param name="saver"></param>
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, ArgumentsCollectionMetadata))
				{
					// Arguments are saved sorted by Key, so the saved order does not depend on the
					// order of the collection in memory.
					saver.SaveChildren<Argument>(
						this,
						ArgumentsCollectionMetadata,
						Arguments.OrderBy(o => o.Key),
						Arguments.Count);
				}
			}

			#region Other

			#region References Management

			/// <summary>
			/// Swaps the destination through SetDestination with ReferenceReplaced as the reason.
			/// If newObject is not an IWebDestination, the "as" cast yields null and Destination is
			/// cleared.
			/// </summary>
			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
			{
				base.ReplaceReferences(previousObject, newObject);
				if ((_destination != null) && (_destination.AsAbstractObject == previousObject))
				{
					this.SetDestination(newObject as IWebDestination, SetReason.ReferenceReplaced);
				}
			}

			/// <summary>
			/// Clears the field directly, bypassing the property setter. The assertion requires
			/// change tracking to be off while this runs.
			/// </summary>
			public override void CleanupReferences(AbstractObject previousObject)
			{
				base.CleanupReferences(previousObject);
				DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
				if ((_destination != null) && (_destination.AsAbstractObject == previousObject))
				{
					_destination = null;
				}
			}

			/// <summary>
			/// Yields the base references first, then the destination object when one is set.
			/// </summary>
			public override IEnumerable<AbstractObject> ReferedObjects
			{
				get
				{
					foreach (var obj in base.ReferedObjects)
						yield return obj;
					if (_destination != null) yield return _destination.AsAbstractObject;
				}
			}

			#endregion

			#region ParametersProvider / Argument Parameter Helpers for IUIEvent<IInputParameter>
			/// <summary>
			/// No state is captured before argument synchronization; the matching after-hook
			/// ignores the null it receives back.
			/// </summary>
			object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments()
			{
				return null;
			}

			void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization)
			{
			}

			IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments
			{
				get { return this.Arguments.Cast<IArgument<IInputParameter>>(); }
			}

			/// <summary>
			/// The parameter provider is the destination itself, so it is null while the
			/// destination is unbound.
			/// </summary>
			IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider
			{
				get { return Destination; }
			}

			PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor
			{
				get { return DestinationPropertyDescriptor; }
			}

			PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue
			{
				get { return PreviousDestinationValue; }
			}

			/// <summary>
			/// New arguments are created with this node as their parent.
			/// </summary>
			IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument()
			{
				return new Argument(this);
			}

			IInputParametersProvider IInputParametersConsumer.ParametersProvider
			{
				get { return Destination; }
			}

			#endregion
			#region IObjectWithPropertiesReferedByName Members

			/// <summary>
			/// Rebind logic. 
			/// - renamdedObject cannot be null
			/// - it is assumed that all renamdedObject (and any other object with the same name) have already 
			/// been 'unbound' (Cleared) and the corresponding PreviousOcurrence set.
			/// - if this object does not reference renamedObject (by the name it knows), then *ignore* it.
			/// - if it does reference (by the name it knows) and the type is compatible
			/// then rebind to it.
			/// - if it does reference (by name it knows) and type is NOT compatible, then 'Fails' rebind and censures itself
			/// </summary>
			/// <param name="renamedObj"></param>
			/// <returns></returns>
			bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
			{
				// Starts as true: a renamed object whose current name does not match the recorded
				// previous name is ignored and counts as success. Example: previous name "Home",
				// renamed object now named "home". The case-insensitive match proceeds. A
				// non-IWebDestination gives false. Otherwise the object is bound and the record
				// cleared only when the name used in the reference matches and both validity
				// checks pass; any other outcome gives false.
				bool result = true;
                
				var nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
				var renamedObjectCurrentName = renamedObj.AsAbstractObject.Name;
				if(PreviousDestinationValue != null && renamedObjectCurrentName.EqualsIgnoreCase(PreviousDestinationValue.PreviousName))
				{
                    var newValueDestinationType = renamedObj as IWebDestination;
                    if (newValueDestinationType == null)
                        result = false;
                    else if (
                        nameUsedInReference.EqualsIgnoreCase(PreviousDestinationValue.PreviousNameUsedInReference) &&
                        DestinationPropertyDescriptor.IsValid(this, renamedObj) &&
                        this.IsValidValueForPropertyRebind(DestinationPropertyDescriptor, renamedObj)
                    )
                    {
                        Destination = newValueDestinationType;
                        PreviousDestinationValue = null;
                    }
                    else
					    result = false;
				}            
				return result;
			}

			/// <summary>
			/// Return all names that should not be hidden (because they have bindings pending).
			/// </summary>
			IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
			{
				get
				{
					// Yields the pending name only while a previous-value record exists, that is,
					// while the destination is unbound.
					if(PreviousDestinationValue != null) yield return PreviousDestinationValue.PreviousName;
				}
			}
            #endregion
            #region Merge-Refresh

            /// <summary>
            /// Raises a property update for each of the three properties the merge actually set,
            /// after the base class raises its own.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(DestinationPropertyMetadata))
                {
                    OnPropertyUpdate(DestinationPropertyMetadata);
                }
                if (wasSet(PreviousDestinationValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousDestinationValuePropertyMetadata);
                }
                if (wasSet(TransitionPropertyMetadata))
                {
                    OnPropertyUpdate(TransitionPropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var foreignObject = (WebDestination)Match.ForeignObject;
                if (Match.SkipProperty(PreviousDestinationValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousDestinationValuePropertyMetadata);
                }
                else
                {
                    // The previous value is merged before Destination because the Destination
                    // branch may overwrite PreviousDestinationValue when the foreign target has no
                    // local counterpart.
                    this.SetPreviousDestinationValue(foreignObject.PreviousDestinationValue, SetReason.Merge);
                }
                if (Match.SkipProperty(DestinationPropertyMetadata))
                {
                    skippedProperties.Add(DestinationPropertyMetadata);
                }
                else
                {
                    var foreignValue = foreignObject.Destination;
                    // Maps the foreign target to its local match. A local match that is a zombie
                    // is treated as missing.
                    var localValue = foreignValue == null ? null : (IWebDestination)(MatchTree.ForeignToLocal(foreignValue.AsAbstractObject));
                    if ((localValue != null) && localValue.AsAbstractObject.IsZombie) localValue = null;
                    // When the foreign node had a target but no live local match exists, a
                    // previous-value record is built from the foreign target. The node can then
                    // rebind later by name while Destination is set to null.
                    if ((localValue == null) && (foreignValue != null))
                    {
                        var foreignValueReferedByName = foreignValue as IReferedByName;
                        this.PreviousDestinationValue = new PreviousValue(this, foreignValueReferedByName);
                    }
                    this.SetDestination(localValue, SetReason.Merge);
                }
                if (Match.SkipProperty(TransitionPropertyMetadata))
                {
                    skippedProperties.Add(TransitionPropertyMetadata);
                }
                else
                {
                    this.SetTransition(foreignObject.Transition, SetReason.Merge);
                }
            }
            #endregion

            #region Scopes

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new WebDestinationScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new WebDestinationScopeCache(this);
            }

            /// <see cref="AbstractObject.RefreshState"/>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // When Destination changed, the Arguments are synchronized with the parameters of
                // the new destination.
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if(wasSet(DestinationPropertyMetadata))
                {
                    ArgumentUtils.SynchronizeArguments(this);
                }
                // Only after import or merge, and only for a live node that still has a
                // previous-value record. A valid current destination simply drops the record.
                // Otherwise the target is re-resolved from the record: a hit clears the record,
                // and a miss registers a named reference with the eSpace so a later rename or
                // addition can rebind it.
                if ((reason == RefreshReason.ImportedObject) ||
                    (reason == RefreshReason.MergedObject))
                {
                    if ((this.PreviousDestinationValue != null) && !IsZombie)
                    {
                        if (this.Destination != null)
                        {
                            if (DestinationPropertyDescriptor.IsValid(this, this.Destination))
                            {
                                this.PreviousDestinationValue = null;
                            }
                            else
                            {
                                this.Destination = DestinationPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousDestinationValue);
                                if (this.Destination == null)
                                {
                                    this.OwnerESpace.RegisterNamedReference(this, this.PreviousDestinationValue);
                                }
                                else
                                {
                                    this.PreviousDestinationValue = null;
                                }
                            }
                        }
                        else
                        {
                            // With no destination at all, the same resolve-or-register step runs
                            // directly from the record.
                            this.Destination = DestinationPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousDestinationValue);
                            if (this.Destination == null)
                            {
                                this.OwnerESpace.RegisterNamedReference(this, this.PreviousDestinationValue);
                            }
                            else
                            {
                                this.PreviousDestinationValue = null;
                            }
                        }
                    }
                }
                if ((reason == RefreshReason.ImportedObject) ||
                    (reason == RefreshReason.MergedObject))
                {
                    // After import or merge, the Destination value is coerced through its
                    // descriptor while the previous-value record is preserved.
                    DestinationPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }
            #endregion

            #region Properties

            /// <summary>
            /// Override this in Raw Properties Collection.
            /// Should return a collection with all specific properties defined in this class.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                // Built lazily without a lock. Arguments appear as a children-wrapper descriptor
                // between Destination and Transition.
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>()
                  {
                      DestinationPropertyDescriptor,
                      new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments"),
                      TransitionPropertyDescriptor,
                  };
                    }
                    return specificProperties;
                }
            }            
        
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the type so concurrent first calls build the shared list only once.
                    // inheritedProperties is always empty here, so the combined list holds the
                    // specific descriptors reordered by CustomizePropertiesOrder.
                    lock (typeof(WebDestination))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }                     
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(this.SpecificPropertyCollection);
                            this.CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            #endregion


            /// <see cref="IDestinationNode.GetDestination"/>
            public override IDestination GetDestination()
            {
                // Exposes Destination through the IDestination-typed accessor used by the base
                // node.
                return Destination;
            }

            internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
            {
                // Transition is shown to the user only when the owning eSpace uses the new
                // runtime; other properties defer to the base class.
                if (prop == TransitionPropertyDescriptor)
                {
                    return OwnerESpace.IsNewRuntime;
                }
                return base.PropertyIsUserVisible(prop);
            }

			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.RefreshState(reason, wasSet, additionalDataGetter);
				// A destination change invalidates the navigation-link status of the nearest
				// enclosing screen-flow node; nodes with no such ancestor skip this step.
				if(wasSet(DestinationPropertyMetadata))
				{
					IScreenFlowNodeWithNavigationLinks owner = this.FindParent<IScreenFlowNodeWithNavigationLinks>();
					if(owner != null)
					{
						owner.InvalidateNavigationLinksStatus();
					}
				}
			}

			protected override void OnStartingToDelete()
			{                
				// Deleting the node triggers the same invalidation, so the owner's links no longer
				// count this node.
				IScreenFlowNodeWithNavigationLinks owner = this.FindParent<IScreenFlowNodeWithNavigationLinks>();
                if (owner != null)
                {
					owner.InvalidateNavigationLinksStatus();
                }
			}

			protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
			{
				base.InnerVerifyNode(addMessage);
                // A Replace transition is flagged when a destination is set and it is anything
                // other than the eSpace's PreviousScreen. The message names the transition, the
                // destination and PreviousScreen.
                if (Transition == Enumerations.TransitionTypeWithInheritance.Replace && Destination != null && Destination != OwnerESpace.PreviousScreen)
                {
					addMessage(new VerifyMessage(this, TransitionPropertyDescriptor, VerifyMessageId.InvalidTransition_Property, BridaNia.Model.Implementation.Enumerations.DisplayNames.DisplayName(BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance.Replace), this.Destination.DisplayNameWithKind(), this.OwnerESpace.PreviousScreen.DisplayName));
                }
            }

            /// <see cref="IDestinationNode.DestinationProperty"/>
            public override IDestinationPropertyDescriptor DestinationProperty
            {
                get { return DestinationPropertyDescriptor; }
            }

            /// <see cref="AbstractObject.IsValidPredefinedValueForProperty"/>
            public override bool IsValidPredefinedValueForProperty(PropertyDescriptor descriptor, AbstractObject value)
            {
                // Outside the new runtime, PreviousScreen is rejected as a predefined value even
                // if the base check accepts it.
                if (!OwnerESpace.IsNewRuntime)
                {
                    return base.IsValidPredefinedValueForProperty(descriptor, value) && !(value is global::ServiceStudio.Model.PreviousScreen);
                }
                return base.IsValidPredefinedValueForProperty(descriptor, value);
            }

            #endregion
        }
    }
}
