/*
 * Supplies the static metadata that the model uses to work with two web widget kinds. For
 * CustomWidget, static iterators map a requested type to the child collections that hold objects
 * of that type. Other iterators give the design modes a widget supports and the collections used
 * for customization and implicit visibility. For If, this code pairs its kind with the ReferenceIf
 * kind through two conversions and adds scope cache and entry subclasses. Its nested Kind reports
 * tag name, icon, help ids, default property, edited properties and child collections.
 */
namespace ServiceStudio.Model
{
  using global::BridaNia.Model;
  using global::BridaNia.Model.Implementation;
  using global::BridaNia.Communication;
  using global::BridaNia.Communication.Rest;
  using global::BridaNia.Communication.Identity;
  using C5;
  using global::BridaNia.RuntimeCommon;
  using global::BridaNia.FrameworkExtensions;
  using global::BridaNia.Model.UI;
  using global::BridaNia.Model.UI.Mobile.Widgets;
  using global::ServiceStudio.Model.Interfaces;
  using global::System.IO;
  using global::System.Xml;
  using global::System.Xml.Linq;
  using global::System.Collections;
  using global::System.Collections.Generic;
  using global::System.Collections.Specialized;
  using global::System.Linq;
  using global::System.Text;
  using global::GoldParser;
  using global::System.Drawing;
  using global::System.Drawing.Drawing2D;
  using global::System.Net;
  using global::System.Net.Http;
  using global::System.Security.Cryptography;
  using global::ServiceStudio.UserSettings;
  using global::System.Threading;
  using global::ServiceStudio.Import;
  using global::ServiceStudio.Expressions;
  using global::ServiceStudio.WeakReferences;
  using global::ServiceStudio.Serialization;
  using global::System.Collections.Generic;
  using global::ServiceStudio.Commands;
  using global::ServiceStudio.Undo;
  using global::ServiceStudio.CopyPaste;
  using global::ServiceStudio.Properties;
  using global::ServiceStudio.CrashAPI;
  using global::ServiceStudio.DragDrop;
  using BridaNia.RuntimeCommon;
  using global::ServiceStudio.PluginAPI.Commands;

  /// <summary>
  /// Module containing the web widgets.
  /// </summary>
  public static partial class NRWebWidgets
  {
    /// <summary>
    /// Class representing a pieece of content represented by a widget implemented by an BridaNia Component.
    /// </summary>
    public partial class CustomWidget : AbstractTopLevelWidget, global::ServiceStudio.Model.Interfaces.IWidget, IReferenceableCustomObject, IWidgetThatCanHandleDrop, global::ServiceStudio.Model.CustomWidgetCommonBehaviors.ICustomWidgetCommon, IWidgetWithFormatting {
      /// <summary>
      /// Picks collections by exact type equality, not assignability, so a subtype of a listed
      /// interface falls through to the final branch. For example, IWidget yields only
      /// ChildPlaceholders, while IIntermediateObject yields five collections. Because this is an
      /// iterator, neither the comparisons nor the final check run until the caller enumerates the
      /// result.
      /// </summary>
      public static System.Collections.Generic.IEnumerable<CollectionMetadata> GetAllChildrenCollectionMetadata<Type>() {
        if (typeof(Type) == typeof(AbstractWidget)) {
          yield return ChildPlaceholdersCollectionMetadata;
        }
        else if (typeof(Type) == typeof(CustomProperty)) {
          yield return CustomPropertiesCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ExtendedEvent)) {
          yield return ExtendedEventsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ExtendedProperty)) {
          yield return ExtendedPropertiesCollectionMetadata;
        }
        else if (typeof(Type) == typeof(IInputParametersConsumer)) {
          // Consumers of input parameters get both event handlers and extended events, while
          // providers at the next branch get event handlers alone.
          yield return EventHandlersCollectionMetadata;
          yield return ExtendedEventsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(IInputParametersProvider)) {
          yield return EventHandlersCollectionMetadata;
        }
        else if (typeof(Type) == typeof(IIntermediateObject)) {
          // Within this method, only the IIntermediateObject branch includes the widget's Metadata
          // collection.
          yield return MetadataCollectionMetadata;
          yield return CustomPropertiesCollectionMetadata;
          yield return EventHandlersCollectionMetadata;
          yield return ExtendedEventsCollectionMetadata;
          yield return ExtendedPropertiesCollectionMetadata;
        }
        else if (typeof(Type) == typeof(IIntermediateObjectWithCommands)) {
          yield return EventHandlersCollectionMetadata;
        }
        else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript)) {
          yield return ExtendedPropertiesCollectionMetadata;
        }
        else if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
          yield return EventHandlersCollectionMetadata;
          yield return ExtendedEventsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(IObjectWithMetadata)) {
          // IObjectWithMetadata covers every collection except Metadata itself: custom properties,
          // placeholders, event handlers, extended events and extended properties.
          yield return CustomPropertiesCollectionMetadata;
          yield return ChildPlaceholdersCollectionMetadata;
          yield return EventHandlersCollectionMetadata;
          yield return ExtendedEventsCollectionMetadata;
          yield return ExtendedPropertiesCollectionMetadata;
        }
        else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
          yield return CustomPropertiesCollectionMetadata;
          yield return EventHandlersCollectionMetadata;
          yield return ExtendedEventsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(IReferedByName)) {
          yield return ChildPlaceholdersCollectionMetadata;
          yield return EventHandlersCollectionMetadata;
        }
        else if (typeof(Type) == typeof(IReferenceableElement)) {
          yield return CustomPropertiesCollectionMetadata;
          yield return ChildPlaceholdersCollectionMetadata;
          yield return ExtendedPropertiesCollectionMetadata;
        }
        else if (typeof(Type) == typeof(IWatchable)) {
          yield return ChildPlaceholdersCollectionMetadata;
        }
        else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget)) {
          yield return ChildPlaceholdersCollectionMetadata;
        }
        else if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent)) {
          yield return EventHandlersCollectionMetadata;
        }
        else {
          // Unmatched types yield an empty sequence; the type is still passed to the shared check
          // so it is validated against the selector's known types.
          ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
      }
      /// <summary>
      /// Always yields Free first, and adds Design only when the widget's descriptor defines a
      /// design-mode property. A null obj throws only once enumeration reaches the descriptor
      /// access, not at the call.
      /// </summary>
      public static System.Collections.Generic.IEnumerable<BridaNia.Model.Implementation.Enumerations.DesignMode> GetSupportedDesignModes(CustomWidget obj) {
        if (obj.CustomWidgetDescriptor.DesignModeProperty == null) {
          yield return BridaNia.Model.Implementation.Enumerations.DesignMode.Free;
        }
        else {
          yield return BridaNia.Model.Implementation.Enumerations.DesignMode.Free;
          yield return BridaNia.Model.Implementation.Enumerations.DesignMode.Design;
        }
      }
      /// <summary>
      /// Yields eight collections in a fixed order. The text resources and metadata collections are
      /// qualified with their declaring classes, and the rest are resolved by simple name from this
      /// widget's scope.
      /// </summary>
      public static System.Collections.Generic.IEnumerable<CollectionMetadata> GetCustomizationCollectionMetadata() {
        yield return ServiceStudio.Model.AbstractObject.TextResourcesCollectionMetadata;
        yield return CustomPropertiesCollectionMetadata;
        yield return ChildPlaceholdersCollectionMetadata;
        yield return EventHandlersCollectionMetadata;
        yield return ExtendedEventsCollectionMetadata;
        yield return ExtendedPropertiesCollectionMetadata;
        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
        yield return VisibleCollectionMetadata;
      }
      /// <summary>
      /// Implicit visibility depends only on the Visible collection, so the sequence holds exactly
      /// one entry.
      /// </summary>
      public static System.Collections.Generic.IEnumerable<CollectionMetadata> GetImplicitVisibilityCollectionMetadata() {
        yield return VisibleCollectionMetadata;
      }
    }
    /// <summary>
    /// Class representing a widget that shows one of its branches depending on a condition.
    /// </summary>
    
    public sealed partial class If : AbstractTopLevelWidget, global::ServiceStudio.Model.Interfaces.IIfWidget {
      /// <summary>
      /// Maps the If kind as source to the ReferenceIf kind as target, through the base class for
      /// turning referenceable elements into references.
      /// </summary>
      public sealed class FromIfToReferenceIfConversion : global::ServiceStudio.Import.FromReferenceableElementToReferenceElementConversion<If.FromIfToReferenceIfConversion> {
        public override AbstractObjectKind SourceKind { get { return AbstractTopLevelWidgetKind<Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractReferenceTopLevelWidgetKind<ReferenceIf.Kind>.Instance; } }
      }
      /// <summary>
      /// The reverse mapping, from ReferenceIf back to If, uses the auto-registering conversion
      /// base instead; its source and target are the mirror of the conversion above.
      /// </summary>
      public sealed class FromReferenceIfToIfConversion : global::ServiceStudio.Import.AutoRegistryKindConversion<If.FromReferenceIfToIfConversion> {
        public override AbstractObjectKind SourceKind { get { return AbstractReferenceTopLevelWidgetKind<ReferenceIf.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractTopLevelWidgetKind<Kind>.Instance; } }
      }
      /// <summary>
      /// Keeps the base scope behaviour unchanged; the Owner property only casts the stored owner
      /// back to If.
      /// </summary>
      private class IfScopeCache : AbstractTopLevelWidgetScopeCache {
        private If Owner { get { return (If)this.owner;  } }
      
        public IfScopeCache(If owner) : base(owner) { }

        protected override void AddEntries() {
          // Keeps the inherited entries; without this base call, the override would register none
          // of them.
          base.AddEntries();
        }
      }
      private class IfScopeEntry : AbstractTopLevelWidgetScopeEntry {
        /// <summary>
        /// The cast assumes the entry was built with an If owner, which the constructor's parameter
        /// type enforces.
        /// </summary>
        private If Owner { get { return (If)this.OwnerObject;  } }

        public IfScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, If owner) : base(parent, context, owner) { }
      }
      public sealed partial class Kind : AbstractTopLevelWidgetKind<If.Kind> {
        /// <summary>
        /// Filled once by the static constructor below and shared by every request for the kind's
        /// icon.
        /// </summary>
        private static readonly global::ServiceStudio.Model.Icon _icon;

        /// <summary>
        /// The tag name is qualified with the module name, unlike the short DisplayName below.
        /// </summary>
        public override string TagName {
          get { return "NRWebWidgets.If"; }
        }
        public override string DisplayName {
          get { return "If"; }
        }
        public override global::ServiceStudio.Model.Icon Icon {
          get { return _icon; }
        }
        /// <summary>
        /// Loading and merging both construct the widget from an existing object key, so either
        /// path yields the same kind of instance.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(global::BridaNia.ObjectKeys.ObjectKey key) {
          return new If(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(global::BridaNia.ObjectKeys.ObjectKey key) {
          return new If(key);
        }

        /// <summary>
        /// Creates a new If directly under the given parent; the second constructor argument is
        /// passed as null.
        /// </summary>
        public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent) {
          return new If(parent, null);
        }

        /// <summary>
        /// Marks If as usable in reactive emails.
        /// </summary>
        public override bool AllowedInReactiveEmails {
          get {
            return true;
          }
        }

        /// <summary>
        /// Runs before the first use of Kind, so Icon never returns an unset value once the class
        /// is initialized.
        /// </summary>
        static Kind() {
          _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/If.ico");
        }

        public override int PropertyHelpId {
          get { return 4029;}
        }

        public override int HelpId {
          get { return 17088;}
        }

        public override string DocName {
          get { return "IfWidget"; }
        }

        /// <summary>
        /// Condition is the property the kind treats as its default. The member is sealed, so
        /// derived kinds cannot change that choice.
        /// </summary>
        public sealed override PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind { get { return ConditionPropertyDescriptor; } }

        public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.WebWidget; } }

        /// <summary>
        /// Yields five descriptor and metadata pairs in a fixed order: custom style, name,
        /// condition, animate and design mode. The custom style entry comes from AbstractWidget and
        /// is cast to the base descriptor type so that all pairs share one element type.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
          get {
            yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
            yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) NamePropertyDescriptor, NamePropertyMetadata);
            yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) ConditionPropertyDescriptor, ConditionPropertyMetadata);
            yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) AnimatePropertyDescriptor, AnimatePropertyMetadata);
            yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) DesignModePropertyDescriptor, DesignModePropertyMetadata);
          }
        }

        /// <summary>
        /// If declares no runtime properties, so this returns an empty sequence rather than null.
        /// </summary>
        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
          get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
        }

        /// <summary>
        /// Child collections are yielded as Metadata first, then the Branches collection that holds
        /// the conditional content.
        /// </summary>
        public override IEnumerable<CollectionMetadata> Children {
          get { 
           yield return MetadataCollectionMetadata; 
           yield return BranchesCollectionMetadata;
          }
        }
      }
    }
  }
}
