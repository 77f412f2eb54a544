/*
 * Adapts IfBranch to the branch and expandable-widget interfaces. Parent is exposed as the owning
 * If widget and also as the expanding owner, while IsExpanded is fixed at false, so a branch never
 * reports itself as expanded.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using OSE = BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class SMSWidgets
    {
    
        public sealed partial class IfBranch : AbstractSMSWidget, IIfBranchWidget, IExpandableWidget
        {

#             region Parent Stuff

            /// <summary>
            /// Narrows the same Parent object to IIfWidget, so interface callers reach the owning
            /// If without a cast.
            /// </summary>
            IIfWidget IIfBranchWidget.Parent => Parent;

#             endregion

            /// <summary>
            /// The branch is empty when it holds no child widgets.
            /// </summary>
            bool IIfBranchWidget.IsEmpty => ChildWidgets.IsEmpty();
            /// <summary>
            /// Constant false: expansion state is not tracked per branch.
            /// </summary>
            bool IExpandableWidget.IsExpanded => false;
            /// <summary>
            /// The Parent answers for expansion on the branch's behalf.
            /// </summary>
            IWidgetWithDesignMode IExpandableWidget.ExpandingOwner => Parent;
        }
    }
}
