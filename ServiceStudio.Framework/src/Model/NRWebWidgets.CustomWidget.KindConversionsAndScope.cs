/*
 * Describes the CustomWidget kind, which registers itself at construction and builds instances.
 * When a name is missing, it takes the name from a custom object descriptor, and it hands creation
 * to the descriptor's own kind when that kind is a different one. Import, default-name and
 * display-name checks read the descriptor attached to the object and fall back to the base kind
 * when the descriptor gives nothing. The kind also lists property, runtime-property and
 * child-collection metadata, and defines the kind conversions between CustomWidget and
 * ReferenceCustomWidget. Scope entries add an "Id" text runtime property to the widget's scope,
 * and CustomPlaceholderWidget lists its child collections.
 */
#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.Logic;
using BridaNia.Model;
using BridaNia.Model.Expressions;
using BridaNia.RuntimeCommon;
using BridaNia.Communication;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using ServiceStudio.Import;
using ServiceStudio.Expressions;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.UIProviders;
using RuntimeCommon = BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class NRWebWidgets {
		public partial class CustomWidget : AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, ServiceStudio.Model.Interfaces.IReferenceableCustomObject, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObjectWithExtendedEvents, ServiceStudio.Model.Interfaces.IWebCustomWidget, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractNRWebWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.UI.IWidgetWithPlaceholders, ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers, ServiceStudio.Model.Interfaces.IWidgetThatCanHandleDrop, CustomWidgetCommonBehaviors.ICustomWidgetCommon, ServiceStudio.Model.Interfaces.IWidgetWithFormatting {
			public partial class Kind : AbstractTopLevelWidgetKind<NRWebWidgets.CustomWidget.Kind>, ICustomObjectKind, ServiceStudio.PluginAPI.IDiscoverable {

				/// <summary>
				/// Each new kind instance registers itself twice: once with the custom-object
				/// registry and once with the widget factory. Derived kinds that reach this
				/// constructor are registered the same way.
				/// </summary>
				public Kind() {
					// Register kind
					CustomObjectExtensions.RegisterKind(this);

					// Register the WidgetFactory
					ServiceStudio.UIProviders.WidgetFactory.Instance.RegisterKind(this);
				}

				/// <summary>
				/// Returns null on this kind, so MostGeneralCustomObjectKind falls back to this
				/// kind unless a derived kind overrides this property.
				/// </summary>
				public virtual ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor
				{
					get {
						return null; 
					}
				}

				/// <summary>
				/// Sealed, so derived kinds change the tag name only by overriding
				/// ConcreteClassTagName, which is appended to the fixed "NRWebWidgets.CustomWidget"
				/// prefix.
				/// </summary>
				public sealed override string TagName => TagNameExtensions.FormatTagName("NRWebWidgets.CustomWidget", ConcreteClassTagName);

				/// <summary>
				/// Returns null here; derived kinds may override it.
				/// </summary>
				public virtual Type ConcreteInterfaceType
				{
					get {
						return null;
					}
				}

				/// <summary>
				/// Returns null here; a derived kind overrides it to make its TagName differ from
				/// this kind's.
				/// </summary>
				protected virtual string ConcreteClassTagName
				{
					get {
						return null;
					}
				}

				/// <summary>
				/// False because this is the non-reference kind; ReferenceObjectKind points to the
				/// matching reference kind.
				/// </summary>
				public bool IsReferenceObjectKind => false;

				/// <summary>
				/// Turns the descriptor's object type back into a kind. It picks the reference or
				/// the plain conversion according to IsReferenceObjectKind.
				/// </summary>
				public ICustomObjectKind MostGeneralCustomObjectKind
				{
					get
					{
						// The cast cannot fail because this class implements ICustomObjectKind, so
						// the null check below only matters for the descriptor.
						var customObjectKind = (ICustomObjectKind)this;
						// With no descriptor, as on this base kind, the result is this kind
						// itself.
						if (customObjectKind != null && customObjectKind.Descriptor != null) {
							return (ICustomObjectKind)(customObjectKind.IsReferenceObjectKind ? customObjectKind.Descriptor.GetObjectType().ToReferenceObjectKind() : customObjectKind.Descriptor.GetObjectType().ToObjectKind());
						}
						return this;
					}
				}

				/// <summary>
				/// Virtual so that derived kinds can pair themselves with their own reference kind;
				/// ConcreteConversions uses this value as the other end of both conversions.
				/// </summary>
				public virtual AbstractObjectKind ReferenceObjectKind
				{
					get { return ReferenceCustomWidget.Kind.Instance; }
				}
				
                public override string DisplayName => "CustomWidget";

                public override bool ExcludeFromAutoDoc => true;
  
                /// <summary>
                /// Both the loader path and the merge path build the widget from its key alone,
                /// with no descriptor passed here.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new CustomWidget(key, null);
				}
                
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new CustomWidget(key, null);
				}


				/// <summary>
				/// On this kind, this creation path throws InvalidOperationException, so only a
				/// derived kind that overrides it can be created this way.
				/// </summary>
				public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent) {
					throw new InvalidOperationException("This method must be overridden");
				}

				/// <summary>
				/// Runs the base setter first, then lets the object add its own custom-object data
				/// under the same forReference flag.
				/// </summary>
				protected override void SetAdditionalData(AbstractObject self, Action<ServiceStudio.Import.IImportAdditionalData> additionalDataSetter, bool forReference) {
					base.SetAdditionalData(self, additionalDataSetter, forReference);
					((ICustomObject)self).SetAdditionalData(additionalDataSetter, forReference);
				}

				/// <summary>
				/// Chooses the name first and then decides whether to construct here or to delegate
				/// to the descriptor's kind.
				/// </summary>
				public virtual AbstractObject CreateInstanceInParent(AbstractObject parent, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) {
					
					// Only a missing or empty name is replaced. For example, a descriptor default
					// of "Map" gives "Map1". If the descriptor also gives an empty default, the
					// name stays empty and no suffix is added.
					if(StringUtils.IsEmpty(name)){
						name = customObjectDescriptor.GetDefaultName();
						if(!StringUtils.IsEmpty(name)){
							name += "1";
						}
					}
					// The descriptor decides the kind. If it maps to this kind's singleton, the
					// widget is built directly; otherwise the call is forwarded to that kind's own
					// CreateInstanceInParent.
					var kind = (ICustomObjectKind)customObjectDescriptor.ToObjectKind();
					if (kind == CustomWidget.Kind.Instance) {
						return new CustomWidget(parent, null, name, customObjectDescriptor);
					}
					return kind.CreateInstanceInParent(parent, name, customObjectDescriptor);
				}

				/// <summary>
				/// The object's descriptor acts as a gate. With no descriptor, or one that
				/// disallows copy-paste, the object cannot be an import root, whatever the base
				/// kind says.
				/// </summary>
				public override bool CanBeRootOfImport(AbstractObject self) {
					var customObjectDescriptor = ((ICustomObject)self).GetCustomObjectDescriptor();
					if (customObjectDescriptor == null || !customObjectDescriptor.AllowsCopyPaste()) { 
						return false; 
					}
					return base.CanBeRootOfImport(self);
				}

				/// <summary>
				/// The base check must pass first. The child's custom-object data is read under the
				/// key "CustomObject".
				/// </summary>
				public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter) {
					if (! base.AllowImportOf(self, childKind, childAdditionalDataGetter)) {
						return false;
					}	
					// With no additional data, the child is allowed once the base check has
					// passed.
					CustomObjectAdditionalData additionalData = (CustomObjectAdditionalData)childAdditionalDataGetter("CustomObject");
					if (additionalData != null) {
						ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor = additionalData.CustomObjectDescriptor;
						// When data is present, it must carry a descriptor whose parent is this
						// object's own descriptor. Otherwise the child is refused, which also
						// covers a descriptor-less parent receiving a descriptor-bound child only
						// when that child's parent is null too.
						if (customObjectDescriptor == null || customObjectDescriptor.GetParent() != ((ICustomObject)self).GetCustomObjectDescriptor()) {
							return false;
						}
					}
					return true;
				}


				AbstractObjectKind ICustomObjectKind.AsAbstractObjectKind => this;
				
				/// <summary>
				/// Uses the descriptor's default name when there is one and it is not empty;
				/// otherwise falls back to the base kind's default.
				/// </summary>
				public override string GetDefaultName(AbstractObject obj) {
					string defaultName = null;
					ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor = ((ICustomObject)obj).GetCustomObjectDescriptor();
					if (customObjectDescriptor != null) {
						defaultName = customObjectDescriptor.GetDefaultName();
					}
					if (StringUtils.IsEmpty(defaultName)) {
						defaultName = base.GetDefaultName(obj);
					}
					return defaultName;
				}

				/// <summary>
				/// Same fallback as GetDefaultName: the descriptor formats the name for this
				/// object, and a missing descriptor or an empty result defers to the base display
				/// name.
				/// </summary>
				public override string GetDisplayName(AbstractObject obj) {
					string displayName = null;
					var self = (ICustomObject)obj;
					ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor = ((ICustomObject)obj).GetCustomObjectDescriptor();
					if (customObjectDescriptor != null) {
						displayName = customObjectDescriptor.GetDisplayName(self);
					}
					if (StringUtils.IsEmpty(displayName)) {
						displayName = base.GetDisplayName(obj);
					}
					return displayName;
				}
				
                public override bool AllowedInReactiveEmails => true;

                public override string DocName => "CustomWidget";

                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.NRWebWidget;

                /// <summary>
                /// Yields descriptor and metadata pairs in a fixed order, from style and name
                /// through the size and margin properties to the effective width and left margin.
                /// </summary>
                public override IEnumerable<RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {

                        yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);

                        yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);

                        yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(VisiblePropertyDescriptor, VisiblePropertyMetadata);

                        yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomObjectImplKeyPropertyDescriptor, CustomObjectImplKeyPropertyMetadata);

                        yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);

                        yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);

                        yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);

                        yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    }
                }


                /// <summary>
                /// Declares a single runtime property, "Id" with the flag set and type "Text". It
                /// matches the RuntimeProperty that CustomWidgetScopeEntry adds to the scope, so
                /// the two lists must be changed together.
                /// </summary>
                public override IEnumerable<RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return RuntimeCommon.Triplet.Create<string, bool, string>("Id", true, "Text");
                    }
                }

                /// <summary>
                /// The metadata collection is listed before the five own collections (custom
                /// properties, placeholders, event handlers, extended events and extended
                /// properties).
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {

						// directV1Children
						yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;


						// collections
						yield return CustomPropertiesCollectionMetadata;
						yield return ChildPlaceholdersCollectionMetadata;
						yield return EventHandlersCollectionMetadata;
						yield return ExtendedEventsCollectionMetadata;
						yield return ExtendedPropertiesCollectionMetadata;
                    }
                }



                /// <summary>
                /// Creates fresh conversion objects bound to this kind and its ReferenceObjectKind,
                /// one for each direction. A derived kind therefore gets conversions between its
                /// own pair, not the fixed kinds that the public conversion classes return.
                /// </summary>
                public IEnumerable<IKindConversion> ConcreteConversions { get {
					yield return new Concrete_FromCustomWidgetToReferenceCustomWidgetConversion(this, ReferenceObjectKind);
					yield return new Concrete_FromReferenceCustomWidgetToCustomWidgetConversion(ReferenceObjectKind, this);
				} }

				public override bool KindIsShownInTools {
					get {
						return false;
					}
				}

				public override Icon Icon {
					get {
						return "ServiceStudio.Framework/Images/Container.ico".ToIcon();
					}
				}

				public override bool NotAllowedInEmail => true;

				/// <summary>
				/// Only a CustomProperty owner gets a scoped local-variable kind for an empty
				/// property; every other owner uses the base kind's choice.
				/// </summary>
				public override AbstractObjectKind GetKindToCreateForEmptyProperty(AbstractObject owner, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop) {
					if (owner is CustomProperty) {
						return Variables.AbstractScopedVariableWithDefaultValueKind<Variables.LocalVariable.Kind>.Instance;
					}
					return base.GetKindToCreateForEmptyProperty(owner, prop);	
				}
				
            }

	        // Per-kind instance of the CustomWidget-to-reference conversion. It is not a singleton
	        // and reports the source and target kinds it was given.
	        private class Concrete_FromCustomWidgetToReferenceCustomWidgetConversion : FromCustomWidgetToReferenceCustomWidgetConversion
	        {
		        private readonly AbstractObjectKind sourceKind;
		        private readonly AbstractObjectKind targetKind;
		        public Concrete_FromCustomWidgetToReferenceCustomWidgetConversion(AbstractObjectKind sourceKind, AbstractObjectKind targetKind) {
			        this.sourceKind = sourceKind;
			        this.targetKind = targetKind;
		        }

		        /// <summary>
		        /// Marked non-singleton because ConcreteConversions builds a new one for each kind
		        /// pair.
		        /// </summary>
		        internal override bool IsSingleton => false;

		        public override AbstractObjectKind SourceKind { get { return sourceKind; } }

				public override AbstractObjectKind TargetKind { get { return targetKind; } }
	        }

	        // Default conversion from the plain kind to the reference kind, using the singleton
	        // kinds of both classes.
	        public class FromCustomWidgetToReferenceCustomWidgetConversion : FromReferenceableElementToReferenceElementConversion<CustomWidget.FromCustomWidgetToReferenceCustomWidgetConversion>
	        {
		        public override AbstractObjectKind SourceKind => CustomWidget.Kind.Instance;

		        public override AbstractObjectKind TargetKind => ReferenceCustomWidget.Kind.Instance;
	        }

	        // Per-kind instance of the reference-to-CustomWidget conversion, built the same way as
	        // the opposite direction.
	        private class Concrete_FromReferenceCustomWidgetToCustomWidgetConversion : FromReferenceCustomWidgetToCustomWidgetConversion
	        {
		        private readonly AbstractObjectKind sourceKind;
		        private readonly AbstractObjectKind targetKind;
		        public Concrete_FromReferenceCustomWidgetToCustomWidgetConversion(AbstractObjectKind sourceKind, AbstractObjectKind targetKind) {
			        this.sourceKind = sourceKind;
			        this.targetKind = targetKind;
		        }

		        internal override bool IsSingleton => false;

		        public override AbstractObjectKind SourceKind { get { return sourceKind; } }

				public override AbstractObjectKind TargetKind { get { return targetKind; } }
	        }

	        // Turns a ReferenceCustomWidget back into a CustomWidget. It counts as a reference
	        // conversion and needs custom-object data to be allowed.
	        public class FromReferenceCustomWidgetToCustomWidgetConversion : AutoRegistryKindConversion<CustomWidget.FromReferenceCustomWidgetToCustomWidgetConversion>
	        {
		        public override AbstractObjectKind SourceKind => ReferenceCustomWidget.Kind.Instance;

		        public override AbstractObjectKind TargetKind => CustomWidget.Kind.Instance;
		        
				/// <summary>
				/// The actual conversion work is done by the base Convert with the same arguments.
				/// </summary>
				public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings) {
					CustomObjectAdditionalData additionalData = CustomObjectAdditionalData.GetAdditionalData(sourceAdditionalData);
					base.Convert(obj, converter, sourceAdditionalData, warnings);
				}

				/// <summary>
				/// Refused when the source kind is not allowed in the target's runtime kind.
				/// Otherwise it is allowed only when the import carries custom-object data with a
				/// descriptor, so data-less sources are refused.
				/// </summary>
				public override bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData) {
					if (!SourceKind.IsAllowedInRuntimeKind(target.Object)) {
						return false;
					}
					CustomObjectAdditionalData additionalData = CustomObjectAdditionalData.GetAdditionalData(sourceAdditionalData);
					return additionalData != null && additionalData.CustomObjectDescriptor != null;
				}

				public override bool IsReferenceConversion {
					get {
						return true;
					}
				}
	        }

			// Scope cache for a CustomWidget; Owner casts the base owner field back to
			// CustomWidget.
			private class CustomWidgetScopeCache : AbstractTopLevelWidgetScopeCache {
				private CustomWidget Owner { get { return (CustomWidget)owner; } }

				
				public CustomWidgetScopeCache(CustomWidget owner) : base(owner) { }



				
				/// <summary>
				/// Adds no entries beyond the base cache's.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
				}


			}

			private partial class CustomWidgetScopeEntry : AbstractTopLevelWidgetScopeEntry {
				/// <summary>
				/// Casts OwnerObject, so this entry is only built with a CustomWidget owner, as the
				/// constructor requires.
				/// </summary>
				private CustomWidget Owner { get { return (CustomWidget)OwnerObject; } }

				
				public CustomWidgetScopeEntry(ScopeEntry parent, AbstractObject context, CustomWidget owner) : base(parent, context, owner) { }



				/// <summary>
				/// Appends the runtime properties after the base children, so base entries keep
				/// their order and "Id" comes last.
				/// </summary>
				protected override IEnumerable<ScopeEntry> GetChildren() {
                    return base.GetChildren().Concat(GetRuntimeProperties());
				}
          
                

                /// <summary>
                /// Adds the "Id" runtime property as Text, matching the Kind's RuntimeProperties
                /// list.
                /// </summary>
                private IEnumerable<ScopeEntry> GetRuntimeProperties()
				{
                    yield return new RuntimeProperty(this, context, "Id", true, RuntimeCommon.TypeKind.Text);


				}
                
                

                /// <summary>
                /// Extra children are the base ones followed by the custom runtime properties.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetExtraChildren() {
					return base.GetExtraChildren().Concat(GetCustomRuntimeProperties());
				}

				/// <summary>
				/// Yields nothing here, so GetExtraChildren returns exactly the base entries.
				/// </summary>
				private IEnumerable<ScopeEntry> GetCustomRuntimeProperties() {
					yield break;
				}					
			}
		}

		public sealed partial class CustomPlaceholderWidget : AbstractNRWebWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Mobile.IContent, BridaNia.Model.UI.Mobile.IContentSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomPlaceholderWidget, ServiceStudio.Model.Interfaces.IAbstractNRWebWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.Model.Interfaces.IWidgetThatCanHandleDrop, ServiceStudio.Model.Interfaces.IWebCustomPlaceholderWidget {
			// Lists the placeholder's child collections in order: text resources, child widgets,
			// then metadata.
			internal sealed class CollectionEnumerator :
				IEnumerable<CollectionMetadata>
			{
				/// <summary>
				/// The iterator runs lazily, so each enumeration yields the three metadata objects
				/// again.
				/// </summary>
				IEnumerator<CollectionMetadata> IEnumerable<CollectionMetadata>.GetEnumerator()
				{
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return CustomPlaceholderWidget.ChildWidgetsCollectionMetadata;
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
				}
    
				/// <summary>
				/// The non-generic enumerator delegates to the generic one, so both give the same
				/// sequence.
				/// </summary>
				IEnumerator IEnumerable.GetEnumerator()
				{
					return ((IEnumerable<CollectionMetadata>)this).GetEnumerator();
				}
			}
		}
	}
}
