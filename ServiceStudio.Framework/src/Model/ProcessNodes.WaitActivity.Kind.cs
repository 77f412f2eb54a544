/*
 * Lists, in a fixed order, the property descriptor and metadata pairs that the Kind of a wait
 * activity in a process model exposes. The single override walks the type hierarchy from general
 * to specific. It starts with the node's position and disabled flag, then the process activity's
 * creation, modification and merge fields. Next come the named activity's description and label,
 * and last the wait activity's own settings. No state is kept between calls.
 */
using BridaNia.Model.Processes.Nodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class WaitActivity : AbstractNamedProcessActivity, IWaitNode, IWaitNodeSignature
        {
            #region ProcessNodes
            public sealed partial class Kind :
                AbstractNamedProcessActivityKind<WaitActivity.Kind>
            {
                /// <summary>
                /// An iterator: each enumeration starts over and yields the same 16 pairs in the
                /// same order, building nothing until it is read.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> OrderedProperties
                {
                    get
                    {
                        // Holds only the X descriptor, and the next line uses it once.
                        var baseProps = AbstractNode.XPropertyDescriptor;

                        // The cast fixes the descriptor side of each pair to PropertyDescriptor,
                        // the element type this property declares.
                        yield return Pair.Create((PropertyDescriptor)baseProps, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        // Creation, modification and merge tracking properties, inherited from the
                        // process activity level.
                        yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.CreatedByPropertyDescriptor, AbstractProcessActivity.CreatedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastModifiedByPropertyDescriptor, AbstractProcessActivity.LastModifiedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastModifiedDatePropertyDescriptor, AbstractProcessActivity.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastMergedByPropertyDescriptor, AbstractProcessActivity.LastMergedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastMergedDatePropertyDescriptor, AbstractProcessActivity.LastMergedDatePropertyMetadata);
                        // Description and label belong to the named activity level and come before
                        // the wait activity's own properties.
                        yield return Pair.Create((PropertyDescriptor)AbstractNamedProcessActivity.DescriptionPropertyDescriptor, AbstractNamedProcessActivity.DescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractNamedProcessActivity.LabelPropertyDescriptor, AbstractNamedProcessActivity.LabelPropertyMetadata);
                        // The wait activity's own properties close the list, in the order name,
                        // public, event trigger, event provider, timeout, skippable.
                        yield return Pair.Create((PropertyDescriptor)WaitActivity.NamePropertyDescriptor, WaitActivity.NamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)WaitActivity.PublicPropertyDescriptor, WaitActivity.PublicPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)WaitActivity.EventTriggerPropertyDescriptor, WaitActivity.EventTriggerPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)WaitActivity.EventProviderPropertyDescriptor, WaitActivity.EventProviderPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)WaitActivity.TimeoutPropertyDescriptor, WaitActivity.TimeoutPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)WaitActivity.SkippablePropertyDescriptor, WaitActivity.SkippablePropertyMetadata);
                    }
                }
            }

            #endregion ProcessNodes

            private partial class WaitActivityScopeEntry : AbstractNamedProcessActivityScopeEntry
            {
            }
        }
    }
}
