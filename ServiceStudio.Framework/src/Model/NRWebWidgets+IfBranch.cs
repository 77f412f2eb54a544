/*
 * Supplies the editor-side description of an if-branch widget, nested inside the partial IfBranch
 * class. The Kind class reports fixed names, an icon, help ids and flags. It builds IfBranch
 * objects from an ObjectKey when loading and when merging, and only accepts an If kind as the
 * parent. Two conversion classes pair IfBranch with ReferenceIfBranch, one for each direction. The
 * scope cache and scope entry classes wrap the base widget scope types, retyping their owner as
 * IfBranch without adding any entries or lookups.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using static ServiceStudio.Model.ModelExtensions;
using ServiceStudio.Model;

namespace ServiceStudio.Model {

  public static partial class NRWebWidgets {

    public sealed partial class IfBranch
    : AbstractNRWebWidget
    , ServiceStudio.PluginAPI.Model.UI.IIfBranch
    , ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget
    , ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IIfBranch
    {

      public sealed partial class Kind : AbstractNRWebWidgetKind<ServiceStudio.Model.NRWebWidgets.IfBranch.Kind>, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind {

        /// <summary>
        /// Read once when the Kind type initializes, so every call to the Icon getter returns this
        /// same object.
        /// </summary>
        private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/If.ico");
        
        public override string TagName {
          get { return "NRWebWidgets.IfBranch"; }
        }
        
        public override string DisplayName {
          get { return "IfBranch"; }
        }
        
        public override Icon Icon {
          get { return _icon; }
        }
        
        public override bool ExcludeFromAutoDoc {
          get { return true; }
        }        
        
        
        /// <summary>
        /// The loader path and the merge path below build an identical IfBranch from the given key;
        /// only their callers differ.
        /// </summary>
        protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
          return new ServiceStudio.Model.NRWebWidgets.IfBranch(key);
        }


        protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
          return new ServiceStudio.Model.NRWebWidgets.IfBranch(key);
        }
        /// <summary>
        /// Both checks must pass. Even when the base rules accept a parent, any parent kind other
        /// than If.Kind.Instance (compared with ==) rejects the branch.
        /// </summary>
        public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
          return BaseIsAllowedInKind(parentKind) &&
            parentKind == ServiceStudio.Model.NRWebWidgets.If.Kind.Instance;
        }

        public override bool AllowedInReactiveEmails {
          get { return true; }
        }

        protected override bool DisallowImportFromIfRoot{
          get { return true; }
        }

        public override int PropertyHelpId {
          get { return 4029; }
        }

        public override int HelpId {
          get { return 17088; }
        }

        public override bool MustBeIncludedWhenCopyingParent {
          get { return true; }
        }

        #region WidgetKind metadata

        public override string DocName {
          get { return "IfBranch"; }
        }

        public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
          get { return BridaNia.Model.Implementation.SoftwareUnitClass.ForIfBranch; }
        }

        /// <summary>
        /// Yields exactly one property: the custom style descriptor with its metadata. The cast to
        /// PropertyDescriptor makes Pair.Create infer the pair type this sequence declares.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
          get{
            yield return Pair.Create((PropertyDescriptor) AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
          }
        }

        /// <summary>
        /// Returns an empty sequence rather than null, so callers can enumerate it without a null
        /// check.
        /// </summary>
        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
          get { 
            return Enumerable.Empty<Triplet<string, bool, string>>();
          }
        }

        /// <summary>
        /// Exactly two child collections, in this order: the shared metadata collection from
        /// AbstractNonReferenceWidget, then this widget's own child widgets collection.
        /// </summary>
        public override IEnumerable<CollectionMetadata> Children {
          get { 
            yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
            yield return ServiceStudio.Model.NRWebWidgets.IfBranch.ChildWidgetsCollectionMetadata;
          }
        }

        #endregion

      }


      #region Conversion IfBranch -> ReferenceIfBranch

      /// <summary>
      /// Maps the IfBranch kind to the ReferenceIfBranch kind, reusing the base conversion for
      /// turning a referenceable element into a reference element.
      /// </summary>
      public sealed class FromIfBranchToReferenceIfBranchConversion : FromReferenceableElementToReferenceElementConversion<FromIfBranchToReferenceIfBranchConversion> {
        public override global::ServiceStudio.Model.AbstractObjectKind SourceKind { get { return ServiceStudio.Model.NRWebWidgets.IfBranch.Kind.Instance; } }
        public override global::ServiceStudio.Model.AbstractObjectKind TargetKind { get { return ServiceStudio.Model.NRWebWidgets.ReferenceIfBranch.Kind.Instance; } }
      }

      /// <summary>
      /// The reverse mapping, from ReferenceIfBranch back to IfBranch, built on the plain
      /// auto-registered conversion base rather than the referenceable one.
      /// </summary>
      public sealed class FromReferenceIfBranchToIfBranchConversion : AutoRegistryKindConversion<FromReferenceIfBranchToIfBranchConversion> {
        public override global::ServiceStudio.Model.AbstractObjectKind SourceKind { get { return ServiceStudio.Model.NRWebWidgets.ReferenceIfBranch.Kind.Instance; } }
        public override global::ServiceStudio.Model.AbstractObjectKind TargetKind { get { return ServiceStudio.Model.NRWebWidgets.IfBranch.Kind.Instance; } }
      }

      #endregion

      #region Scope

      private class IfBranchScopeCache : AbstractNRWebWidgetScopeCache {

        /// <summary>
        /// Hides the base Owner by casting the stored owner field. The cast holds because the only
        /// constructor accepts an IfBranch.
        /// </summary>
        private new ServiceStudio.Model.NRWebWidgets.IfBranch Owner {
          get { return (ServiceStudio.Model.NRWebWidgets.IfBranch) owner; }
        }

        public IfBranchScopeCache(ServiceStudio.Model.NRWebWidgets.IfBranch owner) : base(owner) { }

        /// <summary>
        /// Contributes only the base entries. IfBranch-specific entries would go after the base
        /// call so they are added after the inherited ones.
        /// </summary>
        protected override void AddEntries() {
          base.AddEntries();
        }
      }

      private class IfBranchScopeEntry : AbstractNRWebWidgetScopeEntry {

        /// <summary>
        /// Same retyping as in the cache, but reading OwnerObject. The constructor below passes an
        /// IfBranch as the owner to the base.
        /// </summary>
        private new ServiceStudio.Model.NRWebWidgets.IfBranch Owner {
          get { return (ServiceStudio.Model.NRWebWidgets.IfBranch) OwnerObject; }
        }

        /// <summary>
        /// The parent entry and the context object go to the base unchanged; this class stores no
        /// state of its own.
        /// </summary>
        public IfBranchScopeEntry(ServiceStudio.Scope.ScopeEntry parent, ServiceStudio.Model.AbstractObject context, ServiceStudio.Model.NRWebWidgets.IfBranch owner) : base(parent, context, owner) { }

        #region Lookups
        #endregion
      }

      #endregion
    }
  }
}
