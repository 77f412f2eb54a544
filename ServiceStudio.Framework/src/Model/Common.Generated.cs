/*
 * Describes the reference IfBranch widget kind to the model: its tag, display name, icon, help
 * ids, style property and one child collection. Both the loader and the merge paths build the
 * branch from an ObjectKey. IsAllowedInKind limits its parent to the ReferenceIf kind. The private
 * scope cache and scope entry narrow their owner to ReferenceIfBranch and add nothing to the base
 * scope entries.
 */
using System.Collections.Generic;
using System.Linq;
using ScopeEntry = ServiceStudio.Scope.ScopeEntry;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        
        public sealed partial class ReferenceIfBranch : AbstractReferenceNRWebWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature, Interfaces.NRWebWidgetInterfaces.IIfBranch, Interfaces.IIfBranchWidget, Interfaces.IWidget, Interfaces.IContentObject, Interfaces.IObject, Undo.ITrackableObject, Serialization.ISSSerializable, WeakReferences.IObjectWithIdentifier, Serialization.IXmlSerializable, Commands.ICommandTarget, Import.IImportTarget, CopyPaste.IPasteTarget, DragDrop.IDropTarget, DragDrop.IDraggableObject, PluginAPI.DragDrop.IDraggableType, PluginAPI.Commands.ICustomCommandTarget, Interfaces.ITopLevelWidgetParent, Interfaces.IExpandableWidget, Interfaces.IHtmlElementWidget, Model.HtmlModel.IHtmlElement, Interfaces.IAbstractNRWebWidget, Interfaces.IAbstractWebWidget
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "To minimize changes to code that invoke ReferenceIfBranchKind")]
            public new sealed partial class Kind : AbstractReferenceNRWebWidgetKind<ReferenceIfBranch.Kind>
            {
                /// <summary>
                /// Set once in the static constructor below, so every use of the Icon getter
                /// returns the same loaded icon.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName => "NRWebWidgets.ReferenceIfBranch";
                public override string DisplayName => "IfBranch";
                public override ServiceStudio.Model.Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }
                public override bool ExcludeFromAutoDoc
                {
                    get
                    {
                        return true;
                    }
                }            
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ReferenceIfBranch(key);
                }
                
                /// <summary>
                /// Same construction as the loader path, so a merged branch starts out exactly like
                /// a loaded one.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ReferenceIfBranch(key);
                }
                /// <summary>
                /// The base check must pass, and the parent must also be the shared ReferenceIf
                /// kind Instance, compared by reference. Any other parent kind is rejected even
                /// when the base check accepts it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind)
                        && (
                            ReferenceEquals(parentKind, AbstractReferenceTopLevelWidgetKind<NRWebWidgets.ReferenceIf.Kind>.Instance)
                        );
                }
        
                public override bool AllowedInReactiveEmails => true;
                protected override bool DisallowImportFromIfRoot => true;
                public override int PropertyHelpId => 4029;
                public override int HelpId => 17088;
        
                /// <summary>
                /// Copying a ReferenceIf also copies its branches, so a pasted If keeps its
                /// branches.
                /// </summary>
                public override bool MustBeIncludedWhenCopyingParent => true;
                public override string DocName => @"IfBranch";
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.AdvancedQuery;
                
                /// <summary>
                /// Yields exactly one pair, the custom style descriptor with its metadata. The
                /// iterator is lazy, so each enumeration yields that pair afresh.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get {
                      yield return BridaNia.RuntimeCommon.Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
                    
                /// <summary>
                /// Returns an empty sequence, not null, so callers can enumerate it without a null
                /// check.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }
                
                /// <summary>
                /// Yields exactly one collection, the branch's child widgets, so that is the only
                /// place content under a branch can go.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get {
                      yield return NRWebWidgets.ReferenceIfBranch.ChildWidgetsCollectionMetadata;
                    }
                }
                public Kind() { }
                
                /// <summary>
                /// Runs before the first use of Kind, so _icon is loaded before any Icon getter
                /// call.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon(@"ServiceStudio.Framework/Images/If.ico");
                }
            }
            

            /// <summary>
            /// Only calls the base AddEntries, so the cache holds exactly the entries the base type
            /// adds.
            /// </summary>
            private class ReferenceIfBranchScopeCache : AbstractReferenceNRWebWidgetScopeCache
            {
                /// <summary>
                /// Casts the base owner field. The constructor only takes a ReferenceIfBranch, so
                /// the cast matches whatever was passed in.
                /// </summary>
                private new ReferenceIfBranch Owner => (ReferenceIfBranch)owner;
                public ReferenceIfBranchScopeCache(ReferenceIfBranch owner)
                    : base(owner)
                { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class ReferenceIfBranchScopeEntry : AbstractReferenceNRWebWidgetScopeEntry
            {
                /// <summary>
                /// Reads OwnerObject from the base entry. The constructor only takes a
                /// ReferenceIfBranch owner, so the cast holds for entries built here.
                /// </summary>
                private new ReferenceIfBranch Owner => (ReferenceIfBranch)OwnerObject;
                public ReferenceIfBranchScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceIfBranch owner)
                    : base(parent, context, owner)
                { }
            }
        }
    }
}
