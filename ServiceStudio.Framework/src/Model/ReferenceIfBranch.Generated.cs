/*
 * Validates the links of a reference if-branch widget: base checks run first, then the branch
 * itself, its parent and finally its child widgets, with branch and parent violations raised as
 * InvalidTypeForParentException.
 */
namespace ServiceStudio.Model {
    using ServiceStudio.Model.Interfaces;
    using System.Diagnostics.CodeAnalysis;
    using ServiceStudio.Common;
    using ServiceStudio.Properties;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Scope;
    using ServiceStudio.Import;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Commands;
    using C5;
    using ServiceStudio.WeakReferences;
    
    
    public static partial class WebWidgets {
        
        public sealed partial class ReferenceIfBranch: AbstractReferenceServerWebWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IIfBranch {
            
            // Override LinkCheck
            internal override void LinkCheck() {
                // Base validation runs before the branch-specific rules, so its failures surface
                // first.
                base.LinkCheck();
                // Child check
                if (this.FromSystemStructure) {
                    // Unlike the parent failure below, this exception carries an
                    // inconsistent-database message.
                    throw new InvalidTypeForParentException(new InconsistentDatabaseMsg(Resources.ChildWidgetFromSystemUnitError));
                }
                // Parent check
                var parent = this.Parent;
                // A branch with no parent skips the parent-kind rule and goes straight to the
                // child collection check.
                if ((parent != null)) {
                    // The parent's kind decides whether this branch's kind may sit under it,
                    // judged through the ChildWidgets collection metadata.
                    if (!parent.Kind.IsAllowedInExtensibleParentByCollection(base.Kind, WebWidgets.ReferenceIfBranch.ChildWidgetsCollectionMetadata)) {
                        throw new InvalidTypeForParentException();
                    }
                }
                // Child check
                CollectionCheck(this.ChildWidgets);
            }
        }
    }
}
