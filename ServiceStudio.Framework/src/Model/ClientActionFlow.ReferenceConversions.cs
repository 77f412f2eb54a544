/*
 * Holds the import conversions that turn a client action flow into a reference. One targets
 * ReferenceClientAction directly, then finishes the converted object with the
 * client-action-specific step. The other targets the generic Reference kind but reports
 * ReferenceClientAction as the kind it is perceived as.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Presenter;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using BridaNia.Model;
    using BridaNia.ObjectKeys;
    using BridaNia.Model.Implementation;

    // Import with Reference conversions
    public static partial class NRFlows
    {
        public sealed partial class ClientActionFlow : AbstractClientActionFlow
        {
            #region FromClientActionFlowToReferenceClientActionConversion

            public sealed class FromClientActionFlowToReferenceClientActionConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromClientActionFlowToReferenceClientActionConversion>
            {
                public override AbstractObjectKind SourceKind { get { return AbstractClientActionFlowKind<ClientActionFlow.Kind>.Instance; } }

                public override AbstractObjectKind TargetKind { get { return AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance; } }

                /// <summary>
                /// The base conversion must run first. By the time the cast is made, obj has to be
                /// a ReferenceClientAction, otherwise the cast throws InvalidCastException. The
                /// client-action-specific conversion then runs on that object with the same
                /// converter.
                /// </summary>
                public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
                {
                    base.Convert(obj, converter, sourceAdditionalData, warnings);
                    ConvertToAbstractReferenceClientAction((ReferenceClientAction)obj, converter);
                }
            }

            #endregion FromClientActionFlowToReferenceClientActionConversion

            #region FromClientActionFlowToReferenceConversion

            public sealed class FromClientActionFlowToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromClientActionFlowToReferenceConversion>
            {
                public override AbstractObjectKind SourceKind { get { return AbstractClientActionFlowKind<ClientActionFlow.Kind>.Instance; } }

                public override AbstractObjectKind TargetKind { get { return AbstractObjectKind<Reference.Kind>.Instance; } }

                /// <summary>
                /// For this conversion the actual target is the generic Reference kind, while this
                /// property names ReferenceClientAction, so the two kinds differ.
                /// </summary>
                public override AbstractObjectKind PerceivedTargetKind { get { return AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance; } }
            }

            #endregion FromClientActionFlowToReferenceConversion
        }
    }
}
