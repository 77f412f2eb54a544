/*
 * Lists the runtime properties of a web block in two matching forms: the kind as a name, a flag
 * and a type name, and the scope entry as RuntimeProperty entries bound to its context. Both list
 * only RuntimeId as text with the flag set, so a new property must be added to both.
 */
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using BridaNia;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using ServiceStudio.Properties;
using BridaNia.Model;


namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WebBlock : AbstractWebInteractiveContentNode, ServiceStudio.Model.Interfaces.IWebBlock
        {
            public sealed partial class Kind : AbstractWebInteractiveContentNodeKind<Nodes.WebBlock.Kind>, IWebBlockKind
            {

                /// <summary>
                /// Each triplet holds the property name, a boolean and the type written as a
                /// string.
                /// </summary>
                public IEnumerable<Triplet<string, bool, string>> GetRuntimeProperties()
                {
                    yield return Triplet.Create("RuntimeId", true, "Text");
                }
            }

            private partial class WebBlockScopeEntry : AbstractWebInteractiveContentNodeScopeEntry, IWatchableScopeEntry
            {
                /// <summary>
                /// Uses the same name, flag and type as the kind's triplet, with the type given as
                /// TypeKind.Text.
                /// </summary>
                private IEnumerable<ScopeEntry> GetRuntimePropertyEntries()
                {
                    yield return new RuntimeProperty(this, context, "RuntimeId", true, TypeKind.Text);
                }
            }
        }
    }
}
