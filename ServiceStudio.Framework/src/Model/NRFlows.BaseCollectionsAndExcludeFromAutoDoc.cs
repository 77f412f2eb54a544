/*
 * Adds two small members to NRFlows types. DataScreenActionFlow gets a BaseCollections sequence,
 * and the FlowExceptionHandlingFlow kind is flagged to be left out of automatic documentation.
 */
using System.Collections.Generic;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.Scope;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public sealed partial class DataScreenActionFlow : AbstractServerScreenActionFlow, IDataAction, IReferedByName
        {
            /// <summary>
            /// The iterator ends at once, so enumeration always yields zero collections and never
            /// returns null.
            /// </summary>
            public IEnumerable<CollectionMetadata> BaseCollections
            {
                get
                {
                    yield break;
                }
            }
        }

        public sealed partial class FlowExceptionHandlingFlow : AbstractClientExceptionHandlingFlow
        {
            public sealed partial class Kind : AbstractClientExceptionHandlingFlowKind<Kind>
            {
                /// <summary>
                /// Always true, so this kind is excluded from automatic documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }
            }
        }
    }
}
