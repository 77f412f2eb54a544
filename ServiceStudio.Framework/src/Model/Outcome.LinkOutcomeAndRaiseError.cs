/*
 * Adds to the Outcome and RaiseError nodes the parts that tie their stored properties to loading
 * and cleanup. Static PropertyGenerator fields map a node to the metadata of one property. During
 * loading, ParseProperty matches the incoming metadata by reference, builds the typed value from
 * the raw string, and hands any other property to the base class. RaiseError defers its message
 * until the session's post-processing step. Cleanup either removes an Outcome that has no link, or
 * records an unresolved exception key for RaiseError, and in both cases skips the base cleanup.
 */
#region Auto generated

namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Linq;
    using GoldParser;
    using BridaNia.Internal.Db;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Undo;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Properties;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Serialization;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Scope;
    using ServiceStudio.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI.Commands;
    using RuntimeNodes = BridaNia.Model.Logic.Nodes;
    using IObject = ServiceStudio.Model.Interfaces.IObject;

    public static partial class Nodes {
        public sealed partial class Outcome : AbstractTerminalNode, RuntimeNodes.IDecisionOutcomeNode, IObjectWithPropertiesReferedByName,
            IReferer {

            #region LINK OUTCOME

            /// <summary>
            /// The delegate ignores the node it receives and returns the same static metadata every
            /// time, so all Outcome instances share one link descriptor.
            /// </summary>
            public static readonly PropertyGenerator<Nodes.Outcome, AbstractObject, Links.Named> LinkOutcomeDescriptorRef =
                PropertyGenerator.Create(delegate (Nodes.Outcome o) { return LinkOutcomePropertyMetadata; });
            #endregion


            #region PREVIOUS OUTCOME VALUE

            /// <summary>
            /// Works like the link generator: every Outcome maps to the single previous-value
            /// metadata instance.
            /// </summary>
            public static readonly PropertyGenerator<Nodes.Outcome, AbstractObject, PreviousValue> PreviousLinkOutcomeValueDescriptorRef =
                PropertyGenerator.Create(delegate (Nodes.Outcome o) { return PreviousLinkOutcomeValuePropertyMetadata; });
            #endregion

            /// <summary>
            /// This enumerator goes through the previously used names
            /// </summary>
            private IEnumerable<string> PrevNames {
                // Yields at most one name, the one held in PreviousLinkOutcomeValue, and nothing
                // when no previous value was stored.
                get {
                    if (PreviousLinkOutcomeValue != null)
                        yield return PreviousLinkOutcomeValue.PreviousName;
                }
            }

            public override IEnumerable<AbstractObject> DirectChildren {
                get {
                    // Inherited children come first and the link object last, and only when
                    // _linkOutcome is set.
                    foreach (AbstractObject obj in base.DirectChildren) {
                        yield return obj;
                    }
                    if (_linkOutcome != null)
                        yield return _linkOutcome;
                }
            }

            #region RUNTIME TYPE
            public override void ParseProperty(ParserSession session, PropertyMetadata metadata, String value, FileVersions fileVersion, TKeyedCollection<String, AbstractObject> AllTargetObjects) {
                PropertyMetadata p = metadata;
                // Metadata is compared by reference against the static instances. For example, a
                // value for the link property becomes a new Links.Named that wraps the raw string,
                // while an unrecognized property falls through to the base parser.
                if (p == LinkOutcomePropertyMetadata) {
                    LinkOutcome = new Links.Named(value);
                } else if (p == PreviousLinkOutcomeValuePropertyMetadata) {
                    PreviousLinkOutcomeValue = new PreviousValue(value);
                } else 
                    base.ParseProperty(session, metadata, value, fileVersion, AllTargetObjects);
            }
            #endregion

            #region CLEANUP
            public override void Cleanup(ref Dictionary<string, Tuple<PropertyDescriptor, Referer>> refsNotFound, RemoveForcedType removeType = RemoveForcedType.None) {
                // An Outcome with no link is taken out of its parent instead of being cleaned, and
                // the base cleanup is not run. If there is no parent, nothing happens at all.
                if (LinkOutcome == null) {
                    IObject parent = Parent;
                    if (parent != null)
                        parent.Remove((IIntermediateObject)this);
                } else {
                    base.Cleanup(ref refsNotFound, removeType);
                }
            }
            #endregion

            #region METADATA COLLECTIONS
            /// <summary>
            /// Hides the base list with new and yields three collections, in this order: text
            /// resources, terminal-node metadata, then links.
            /// </summary>
            public static new IEnumerable<CollectionMetadata> MetadataCollections {
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return AbstractTerminalNode.MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
            }
            #endregion
        }

        // Moved from RaiseError.cs: members of this generator design (PropertyGenerator refs, Cleanup/ParseProperty overrides).
        public sealed partial class RaiseError {

            #region MESSAGE

            /// <summary>
            /// Every RaiseError maps to the single message metadata, which ParseProperty also
            /// compares against.
            /// </summary>
            public static readonly PropertyGenerator<Nodes.RaiseError, AbstractObject, ServiceStudio.Expressions.AbstractExpression> MessageDescriptorRef =
                PropertyGenerator.Create(delegate(Nodes.RaiseError o){ return MessagePropertyMetadata; });
            #endregion

            #region GET TARGETS

            /// <summary>
            /// Maps every RaiseError to the exception metadata, which is also the kind's default
            /// and navigation property.
            /// </summary>
            public static readonly PropertyGenerator<Nodes.RaiseError, AbstractObject, ServiceStudio.Model.Interfaces.IUserRaisableException> ExceptionDescriptorRef =
                PropertyGenerator.Create(delegate(Nodes.RaiseError o){ return ExceptionPropertyMetadata; });
            #endregion

            #region CLEANUP

            public override void Cleanup(ref Dictionary<string, Tuple<PropertyDescriptor, Referer>> refsNotFound, RemoveForcedType removeType = RemoveForcedType.None) {
                // When a key is stored but no exception object was resolved, the key and its
                // descriptor go into refsNotFound and base cleanup is skipped. An empty key, or a
                // resolved exception, takes the base path.
                if ((!String.IsNullOrEmpty(_exceptionKey.Value)) && (Exception == null)) {
                    AddRefNotFoundEntries(refsNotFound, _exceptionKey.Value, ExceptionPropertyDescriptor);
                } else {
                    base.Cleanup(ref refsNotFound, removeType);
                }
            }
            #endregion

            #region RUNTIME TYPE
            public override void ParseProperty(ParserSession session, PropertyMetadata metadata, String value, FileVersions fileVersion, TKeyedCollection<String, AbstractObject> AllTargetObjects) {
                PropertyMetadata p = metadata;
                if ((p == MessagePropertyMetadata)) {
                    // The expression is parsed right away, but it becomes a message string only
                    // inside the callback that the session runs during post-processing, so
                    // SetMessage is not called during this parse.
                    var loader = new ServiceStudio.Model.ExpressionLoader(ParseExpression(session, value, AllTargetObjects));
                    session.PostProcessing(delegate () {
                        this.SetMessage(loader.GetString(MessagePropertyMetadata));
                    });
                } else if ((p == ExceptionPropertyMetadata)) {
                    // The value is looked up as a key among the objects loaded in this session and
                    // cast to IUserRaisableException. Cleanup later reports the key if Exception
                    // is still null.
                    this.Exception = ((ServiceStudio.Model.Interfaces.IUserRaisableException)(AllTargetObjects.GetIfExists(value)));
                } else
                    base.ParseProperty(session, metadata, value, fileVersion, AllTargetObjects);
            }
            #endregion
        }
    }
}
#endregion
