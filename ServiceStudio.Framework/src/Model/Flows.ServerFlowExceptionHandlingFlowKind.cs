/*
 * Describes the server-side On Exception Action element type through its nested Kind, which
 * reports its tag and display names, builds element instances during load and merge, limits where
 * the element may be placed, and resolves and enriches references during import. Kind adds no
 * state, and each member returns a fixed value or delegates to the base kind or to the element.
 */
#region Auto generated code
#pragma warning disable 1591

using System;
using ServiceStudio.Model;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using BridaNia.Model.Types;
using BridaNia.Model.UI;
using BridaNia.Model;
using static ServiceStudio.Model.Nodes;

#region abstract flows

#pragma warning restore 1591

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnStart : AbstractActivityCallback, BridaNia.Model.Logic.ICallback
        {
        }
        
        /// <summary>
        /// This is the element that corresponds to a server-side ExceptionHandlingFlow.
        /// </summary>
        public sealed partial class ServerFlowExceptionHandlingFlow : AbstractServerExceptionHandlingFlow, BridaNia.Model.UI.IOnExceptionAction
        {
            public sealed partial class Kind : AbstractServerExceptionHandlingFlowKind<Kind>
            {
                public override string TagName {
                    get {
                        return "Flows.ServerFlowExceptionHandlingFlow";
                    }
                }
                
                public override string DisplayName {
                    get {
                        return "On Exception Action";
                    }
                }
                
                /// <summary>
                /// Returning true marks this kind as excluded wherever the auto-documentation flag
                /// is read.
                /// </summary>
                public override bool ExcludeFromAutoDoc {
                    get {
                        return true;
                    }
                }
                
                /// <summary>
                /// Loading and merging both build the same element class from the supplied key, so
                /// the two paths cannot produce different types.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new ServerFlowExceptionHandlingFlow(key);
                }
                
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new ServerFlowExceptionHandlingFlow(key);
                }
                
                /// <summary>
                /// Both checks must hold, and the parent is compared by reference against the
                /// single WebFlow kind instance, so any other parent kind, even one sharing the
                /// same base, returns false.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return (base.BaseIsAllowedInKind(parentKind) && ((object)(parentKind) == (object)(ServiceStudio.Model.Flows.AbstractServerScreenFlowKind<ServiceStudio.Model.Flows.WebFlow.Kind>.Instance)));
                }
                
                /// <summary>
                /// The base lookup wins whenever it returns an object, and only a null result falls
                /// back to the referer's top-level lookup by the original identifier and importer.
                /// </summary>
                public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args) {
                    return (base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer));
                }
                
                /// <summary>
                /// The base data is written first, then the element adds its own; the cast throws
                /// if self does not implement ITopLevelReferenceableElement.
                /// </summary>
                protected override void SetAdditionalData(AbstractObject self, System.Action<ServiceStudio.Import.IImportAdditionalData> additionalDataSetter, bool forReference) {
                    base.SetAdditionalData(self, additionalDataSetter, forReference);
                    ((ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement)(self)).SetAdditionalData(additionalDataSetter, forReference);
                }
                
                /// <summary>
                /// The integer is cast directly to the enum, so this kind always reports the same
                /// unit class.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return ((BridaNia.Model.Implementation.SoftwareUnitClass)(231));
                    }
                }
            }
        }
    }
}

#pragma warning disable 1591

#endregion
#pragma warning restore 1591
#endregion
