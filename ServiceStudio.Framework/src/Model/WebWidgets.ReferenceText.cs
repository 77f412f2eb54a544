/*
 * Represents a top-level text widget with a Value text, a Style string and an ordered sequence of
 * ReferenceExtendedProperty children. Value and Style change only through their setters, which
 * normalize the input, skip equal values, and under the write lock record an undo change before
 * storing and notifying. Extended properties are added and removed through the IParent members
 * inside the eSpace's scope-cache guard, and the collection hooks tell the loader, the merge and
 * the scope search that this collection accepts these children. The same text, style and extended
 * properties are also offered to callers through the widget signature interfaces.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.RuntimeCommon;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.Commands;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Verify;
using BridaNia.Model.UI.Web.Widgets;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio.Model
{
	partial class WebWidgets
	{
		[DebuggerNonUserCode]
		public sealed partial class ReferenceText : WebWidgets.AbstractReferenceTopLevelWidget, IText, ITextWidgetSignature, IParent<ReferenceExtendedProperty>
		{
			/// <summary>
			/// Backing fields for Value and Style; only SetValue and SetStyle assign them after
			/// construction.
			/// </summary>
			private string _value;
			private string _style;
			/// <summary>
			/// Starts as a shared empty sequence; AddChild or InitializeCollectionDuringLoad swap
			/// in a real one owned by this widget.
			/// </summary>
			private ISSSequence<ReferenceExtendedProperty> _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
			/// <summary>
			/// The property list is cached per instance on first read.
			/// </summary>
			private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			/// <summary>
			/// Returns an empty sequence when TextResources is null, so callers can always
			/// enumerate.
			/// </summary>
			IEnumerable<ITextResource> IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

			void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
			{
				// Converts the signature's Culture to a CultureInfo before passing it on.
				CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}
			
			void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
			{
				CreateOrUpdateTranslationBehavior(id, behavior);
			}

			string ITextWidgetSignature.StyleClasses => Style;
			
			string ITextWidgetSignature.Text => Value;
			
			IEnumerable<IExtendedPropertySignature> ITextWidgetSignature.ExtendedProperties => this.ExtendedProperties.OfType<IExtendedPropertySignature>();
			
			private void SetValue(string value, SetReason reason)
			{
				// Value keeps line breaks but has them normalized; Style, by contrast, has them
				// removed.
				value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
				// Comparison happens after normalization, so input that normalizes to the current
				// text records no undo step and raises no update.
				if (_value != value)
				{
					EnterWriteLock();
					try
					{
						// The undo change is created before the assignment so it captures the old
						// value that undo will restore.
						Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
						_value = value;
						OnPropertyUpdate(ValuePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetStyle(string value, SetReason reason)
			{
				// Style classes sit on one line, so line breaks are removed before the comparison.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_style != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
						_style = value;
						OnPropertyUpdate(StylePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			string ServiceStudio.Model.Interfaces.ITextWidget.Text { get { return Value; } set { Value = value; } }

			public string Value { get { return _value; } set { SetValue(value, SetReason.PropertyChanged); } }
			public string Style { get { return _style; } set { SetStyle(value, SetReason.PropertyChanged); } }

			[DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
			{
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

			public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
			{
				get
				{
					// Base descriptors are followed by Value and then Style; the array is built
					// once and reused by this instance.
					return this.properties ??= base.Properties.Concat(
						[
							ValuePropertyDescriptor,
							StylePropertyDescriptor
						])
						.ToArray();
				}
			}

			public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
			{
				// Value and Style are matched by exact name before falling back to the base
				// lookup.
				if (name == ValuePropertyDescriptor.Name)
				{
					return ValuePropertyDescriptor;
				}
				else if (name == StylePropertyDescriptor.Name)
				{
					return StylePropertyDescriptor;
				}

				return base.GetPropertyByName(name);
			}

			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				// Only Style has its own validation step here; Value is checked only by whatever
				// the base performs.
				StylePropertyDescriptor.Validate(this, addMessage);
			}

			public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
			{
				return Enumerable.Empty<string>();
			}

			IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties
			{
				get { return ExtendedProperties.Cast<AbstractExtendedProperty>(); }
			}

		    CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata
		    {
		        [DebuggerNonUserCode]
		        get { return ExtendedPropertiesCollectionMetadata; }
		    }

			[DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Both interfaces map only to the extended properties collection; for any other
                // type the checker is called and nothing is yielded. Because this is an iterator,
                // none of it runs until the result is enumerated.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                
            }

			[DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Same answer as the method above, so for these two types the extended properties
                // are treated as direct children.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));                          
            }

			public ISSSequence<ReferenceExtendedProperty> ExtendedProperties
			{
				get { return _extendedProperties; }
				private set
				{
					// An undo change is recorded only when a different sequence object is
					// assigned, not when the existing one is modified.
					if(!ReferenceEquals(_extendedProperties, value))
					{
						Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
						_extendedProperties = value;
					}
				}
			}

			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				
				ReferenceText mergeMatch = (ReferenceText) Match.ForeignObject;
				// The order is merged only when the collection is not skipped and not null, and
				// ChildMoved is raised only when MergeOrderWith reports a change.
				if(!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties) && (ExtendedProperties != null && ExtendedProperties.MergeOrderWith(mergeMatch.ExtendedProperties)))
				{
					OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildMoved);
				}
			}

			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					// Text resources come before extended properties in the reported child
					// collections.
					yield return TextResourcesCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
				}
			}

		    public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
		    {
		    	if(collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties)
				{
			    	// The collection accepts only the ReferenceExtendedProperty kind, and only if
			    	// that kind also allows this widget as its parent.
			    	return ReferenceEquals(childKind, AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance) && childKind.IsAllowedIn(this);
				}
				return base.AcceptsKindInCollection(collectionIndex, childKind);				
		    }

		    protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
		    {
				if(collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties)
				{
					return _extendedProperties;
				}
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		    }

			internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
			{
				if(collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties)
				{
					// Before load the collection must still be the read-only placeholder, unless
					// the feature flag lets a collection that may hold system objects be writable.
					if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						_extendedProperties.IsReadOnly.MustBeTrue();
					}
					else
					{
						(_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
					}
					
					// With no preloaded items, a new sequence of the requested capacity replaces
					// the placeholder.
					if(_extendedProperties.IsEmpty())
					{
						_extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
					}
					else
					{
						// Items already present must all come from the system structure; they are
						// moved into a new sequence and stay ahead of loaded ones. With capacity 3
						// and 2 system items, the new sequence is sized 5 and starts with those 2.
						_extendedProperties.All(x => x.FromSystemStructure).MustBeTrue();
		
						ISSSequence<ReferenceExtendedProperty> systemToAdd = _extendedProperties;
						_extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + systemToAdd.Count);
						_extendedProperties.AddAll(systemToAdd);
					}
					
				}
				else
				{
					base.InitializeCollectionDuringLoad(collectionIndex, capacity);
				}
			}

			public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
			{
				if(collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties)
				{
					// Reads the public property, so a widget still holding the empty placeholder
					// reports empty.
					return this.ExtendedProperties.IsEmpty();
				}
				return base.ChildCollectionIsEmpty(collectionIndex);
			}

			[DebuggerNonUserCode]
			void IParent<ReferenceExtendedProperty>.AddChild(ReferenceExtendedProperty child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(
					isLazyLoading,
					delegate
					{
						// Creates an owned sequence on first add, going through the
						// ExtendedProperties setter so the swap is recorded for undo.
						this.ExtendedProperties = Collections.Initialize(this.ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
						this.ExtendedProperties.Add(child).AndCheckResult();
					});
				
				OnAfterChildAdded(child);
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildCreated);
			}

			[DebuggerNonUserCode]
			void IParent<ReferenceExtendedProperty>.RemoveChild(ReferenceExtendedProperty child)
			{
				// The position is captured before removal so OnAfterChildRemoved can be given the
				// property's former index.
				int indexInParent = this.ExtendedProperties.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(
					isLazyLoading: false,
					delegate
					{
						this.ExtendedProperties.RemoveAt(indexInParent);
					});
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}

			[DebuggerNonUserCode]
			void IParent<ReferenceExtendedProperty>.OnChildUpdate(
				ReferenceExtendedProperty child,
				Metadata originalChangeMetadata,
				AbstractObject originalChangeMetadataOwner,
				bool ignoreChangeTracking)
			{
				// A change inside an extended property is reported as an update of this widget's
				// collection, with the original change metadata passed along.
				OnCollectionUpdate(
					ExtendedPropertiesCollectionMetadata,
					global::ServiceStudio.Model.UpdateReason.ChildUpdated,
					originalChangeMetadata,
					originalChangeMetadataOwner,
					ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			[DebuggerNonUserCode]
			CollectionMetadata IParent<ReferenceExtendedProperty>.GetChildCollectionMetadata(ReferenceExtendedProperty child)
			{
				return ExtendedPropertiesCollectionMetadata;
			}
			
			[DebuggerNonUserCode]
			ISSCollection<ReferenceExtendedProperty> IParent<ReferenceExtendedProperty>.GetChildCollection(ReferenceExtendedProperty child)
			{
				return this.ExtendedProperties;
			}

			[DebuggerNonUserCode]
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				// Only the ReferenceExtendedProperty kind is resolved here; any other kind goes to
				// the base class.
				if (kind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance)
				{
					return ExtendedPropertiesCollectionMetadata;
				}

				return base.GetChildCollectionMetadataForKind(kind);
			}
			
			[DebuggerNonUserCode]
            public sealed override WebWidgets.AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind
            {
                get
                {
                    // Reports the shared kind instance for reference text widgets.
                    return WebWidgets.AbstractReferenceTopLevelWidgetKind<WebWidgets.ReferenceText.Kind>.Instance;
                }
            }
		}
	}
}
