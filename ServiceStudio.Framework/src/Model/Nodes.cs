/*
 * Defines kind descriptors for flow nodes: aggregates built on query kinds, destination and
 * go-to-destination nodes, execute-action nodes and terminal nodes. The kinds answer placement
 * questions through IsAllowedInKind, which pairs the base check with a test on the parent kind.
 * They also supply editor facts such as help ids, icons, link limits and default properties.
 * Aggregate and execute-action kinds add their own import additional data after the base has added
 * its own. Every non-generic kind has a generic sibling deriving from it, whose static constructor
 * creates the single shared Instance for each concrete kind type.
 */
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using System;
using System.Linq;

namespace ServiceStudio.Model {
    #region DataSet
    public static partial class Nodes {
        /// <summary>
        /// Aggregates repeat the query kind's rule of living only in action flows. Their name, doc
        /// name and help ids are fixed, and they count as software units.
        /// </summary>
        public abstract class AbstractDataSetKind : Nodes.AbstractQueryKind {
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && parentKind is Flows.AbstractActionFlowKind;
            }

            /// <summary>
            /// Sealed, so every aggregate kind shows the same icon at kind level, taken from the
            /// static _icon field.
            /// </summary>
            public sealed override Icon Icon {
                get {
                    return AbstractDataSetKind._icon;
                }
            }

            public override string DefaultName {
                get {
                    return "Aggregate";
                }
            }

            public override int PropertyHelpId {
                get {
                    return 17203;
                }
            }

            public override int HelpId {
                get {
                    return 17202;
                }
            }

            public override bool IsSoftwareUnit {
                get {
                    return true;
                }
            }

            public override string DocName {
                get {
                    return "Aggregate";
                }
            }

            /// <summary>
            /// Aggregates inside client-side code get a separate client icon, loaded anew on every
            /// call; any other object falls back to the base icon. The isForObjectKind argument is
            /// not forwarded: the base is always asked with false.
            /// </summary>
            public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false) {
                if (sourceObject.IsInsideClientSide) {
                    return "ServiceStudio.Framework/Images/ClientDataSet.ico".ToIcon();
                }

                return base.GetIconForObject(sourceObject, false);
            }

            /// <summary>
            /// Order matters for the setter: base additional data is handed over first, then the
            /// aggregate's own. The cast requires self to be an AbstractDataSet; an object of
            /// another type throws InvalidCastException.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                additionalDataSetter(new DataSetAdditionalData((AbstractDataSet) self));
            }

            /// <remarks>
            /// Inherit from <see cref="Nodes.AbstractDataSetKind&lt;ConcreteKindType&gt;"/> instead.
            /// </remarks>
            protected AbstractDataSetKind() : base() {
            }

            #region [ Private Data Members ]

            /// <summary>
            /// A static field initializer, so the icon is loaded once for the type and shared by
            /// all aggregate kinds.
            /// </summary>
            private static Icon _icon = "ServiceStudio.Framework/Images/DataSet.ico".ToIcon();

            #endregion
        }
    }
    #endregion

    #region DataSet
    public static partial class Nodes {
        /// <summary>
        /// Each concrete aggregate kind gets one Instance. Because this class derives from the
        /// non-generic aggregate kind, the query generic layer's Instance is not in its chain.
        /// </summary>
        public abstract class AbstractDataSetKind<ConcreteKindType> : Nodes.AbstractDataSetKind where ConcreteKindType : Nodes.AbstractDataSetKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            static AbstractDataSetKind() {
                AbstractDataSetKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            #region [ Protected Constructors ]

            /// <remarks>
            /// Inherit from <see cref="Nodes.AbstractDataSetKind&lt;ConcreteKindType&gt;"/> instead.
            /// </remarks>
            protected AbstractDataSetKind() : base() {
            }

            #endregion
        }
    }
    #endregion


    public static partial class Nodes {
        /// <summary>
        /// Destination nodes are terminal, so they inherit zero out-links. Their destination check,
        /// unlike the go-to-destination kind's, also receives the enclosing screen flow.
        /// </summary>
        public abstract class AbstractDestinationNodeKind : Nodes.AbstractTerminalNodeKind {
            /// <summary>
            /// Whether the destination may be the target of a node of this kind inside the given screen flow.
            /// </summary>
            public abstract bool IsValidDestination(ServiceStudio.Model.Interfaces.IDestination destination, Flows.AbstractScreenFlow parentScreenFlow);

            #region [ Public Properties ]

            public override int HelpId {
                get {
                    return 7002;
                }
            }

            /// <summary>
            /// Placing one of these nodes by drop opens it at once, as with execute-action and
            /// go-to-destination nodes.
            /// </summary>
            public override bool AutoOpenOnCreateByDrop {
                get {
                    return true;
                }
            }

            #endregion

            #region

            /// <remarks>
            /// Inherit from <see cref="Nodes.AbstractDestinationNodeKind&lt;ConcreteKindType&gt;"/> or one of its subclasses instead. 
            /// </remarks>
            protected AbstractDestinationNodeKind() : base() {
            }

            #endregion
        }
    }

    public static partial class Nodes {
        /// <summary>
        /// Instance is null during ConcreteKindType's own construction, because the assignment
        /// happens only after new ConcreteKindType() returns.
        /// </summary>
        public abstract class AbstractDestinationNodeKind<ConcreteKindType> : Nodes.AbstractDestinationNodeKind where ConcreteKindType : Nodes.AbstractDestinationNodeKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            static AbstractDestinationNodeKind() {
                AbstractDestinationNodeKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            #region [ Protected Constructors ]

            /// <remarks>
            /// Inherit from <see cref="Nodes.AbstractDestinationNodeKind&lt;ConcreteKindType&gt;"/> or one of its subclasses instead. 
            /// </remarks>
            protected AbstractDestinationNodeKind() : base() {
            }

            #endregion
        }
    }


    public static partial class Nodes {
        /// <summary>
        /// Execute-action nodes may only appear in action flows; they are top-level scope entries
        /// and use the default property icon.
        /// </summary>
        public abstract class AbstractExecuteActionKind : AbstractNodeKind {
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && parentKind is Flows.AbstractActionFlowKind;
            }

            #region [ Public Properties ]

            public override bool AutoOpenOnCreateByDrop {
                get {
                    return true;
                }
            }

            public override int PropertyHelpId {
                get {
                    return 7003;
                }
            }


            public override int HelpId {
                get {
                    return 30110;
                }
            }


            public override bool IsTopLevelScopeEntry {
                get {
                    return true;
                }
            }


            public override bool UsesDefaultPropertyIcon {
                get {
                    return true;
                }
            }

            #endregion


            /// <summary>
            /// The action property is both the default property and the navigation target. Both
            /// overrides are sealed so subclasses cannot point them elsewhere.
            /// </summary>
            public sealed override PropertyDescriptor DefaultPropertyForKind {
                get {
                    return AbstractExecuteAction.ActionPropertyDescriptor;
                }
            }


            public sealed override PropertyDescriptor NavigationProperty {
                get {
                    return AbstractExecuteAction.ActionPropertyDescriptor;
                }
            }


            /// <summary>
            /// Accepts every target by default; subclasses override it to narrow which targets are
            /// valid.
            /// </summary>
            public virtual bool IsValidForTarget(Interfaces.IExecuteActionTarget target) {
                return true;
            }

            /// <summary>
            /// Base data comes first, then the execute-action data built from the cast node; a self
            /// of another type makes the cast throw.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                additionalDataSetter(new AbstractExecuteActionAdditionalData((AbstractExecuteAction) self));
            }

            /// <summary>
            /// Three cases: a request for the kind's own icon goes to the base; otherwise a
            /// non-null object supplies its own Icon; a null object also falls back to the base.
            /// For example, an execute-action node object shows whatever its Icon property returns,
            /// not a fixed kind icon.
            /// </summary>
            public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false) {
                if (isForObjectKind) {
                    return base.GetIconForObject(sourceObject, false);
                }

                if (sourceObject != null) {
                    return sourceObject.Icon;
                }

                return base.GetIconForObject(sourceObject, false);
            }

            /// <remarks>
            /// Inherit from <see cref="Nodes.AbstractExecuteActionKind&lt;ConcreteKindType&gt;"/> or one of its subclasses instead. 
            /// </remarks>
            protected AbstractExecuteActionKind() : base() {
            }
        }
    }
}

namespace ServiceStudio.Model {
    public static partial class Nodes {
        /// <summary>
        /// One shared Instance per concrete execute-action kind, created on first use of the closed
        /// generic type.
        /// </summary>
        public abstract class AbstractExecuteActionKind<ConcreteKindType> : Nodes.AbstractExecuteActionKind where ConcreteKindType : Nodes.AbstractExecuteActionKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            static AbstractExecuteActionKind() {
                AbstractExecuteActionKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            #region [ Protected Constructors ]

            /// <remarks>
            /// Inherit from <see cref="Nodes.AbstractExecuteActionKind&lt;ConcreteKindType&gt;"/> instead.
            /// </remarks>
            protected AbstractExecuteActionKind() : base() {
            }

            #endregion
        }
    }

    public static partial class Nodes {
        /// <summary>
        /// Go-to-destination nodes end a path without deriving from the terminal kind. They set
        /// zero out-links themselves, accept in-links with the same -2 value that content nodes
        /// use, and appear in the eSpace diff tree.
        /// </summary>
        public abstract class AbstractGoToDestinationNodeKind : AbstractNodeKind {

            /// <summary>
            /// Unlike the destination node kind's check, this one gets no enclosing screen flow, so
            /// the decision rests on the destination alone.
            /// </summary>
            public abstract bool IsValidDestination(Interfaces.IDestination destination);

            #region [ Public Properties ]

            public override int AllowedNonCommentInLinks {
                get {
                    return -2;
                }
            }

            public override int AllowedOutLinks {
                get {
                    return 0;
                }
            }

            public override bool IsShownInESpaceDiffTree {
                get {
                    return true;
                }
            }

            /// <summary>
            /// Same fixed runtime kind value as query kinds.
            /// </summary>
            public override RuntimeKind RuntimeKind {
                get {
                    return unchecked((RuntimeKind) (-113));
                }
            }

            public override bool AutoOpenOnCreateByDrop {
                get {
                    return true;
                }
            }

            #endregion

            /// <remarks>
            /// Inherit from <see cref="Nodes.AbstractGoToDestinationNodeKind&lt;ConcreteKindType&gt;"/> or one of its subclasses instead. 
            /// </remarks>
            protected AbstractGoToDestinationNodeKind() : base() {
            }
        }
    }

    public static partial class Nodes {
        /// <summary>
        /// Static construction creates the single Instance the first time this closed generic type
        /// is used.
        /// </summary>
        public abstract class AbstractGoToDestinationNodeKind<ConcreteKindType> : Nodes.AbstractGoToDestinationNodeKind where ConcreteKindType : Nodes.AbstractGoToDestinationNodeKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            static AbstractGoToDestinationNodeKind() {
                AbstractGoToDestinationNodeKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            #region [ Protected Constructors ]

            /// <remarks>
            /// Inherit from <see cref="Nodes.AbstractGoToDestinationNodeKind&lt;ConcreteKindType&gt;"/> instead.
            /// </remarks>
            protected AbstractGoToDestinationNodeKind() : base() {
            }

            #endregion
        }
    }

    public static partial class Nodes {
        /// <summary>
        /// Queries are restricted to action flows. They are top-level scope entries whose names may
        /// appear in children's verify messages, and they share these traits with the aggregates
        /// that derive from them.
        /// </summary>
        public abstract class AbstractQueryKind : AbstractNodeKind {
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && parentKind is Flows.AbstractActionFlowKind;
            }

            #region [ Public Properties ]

            public override RuntimeKind RuntimeKind {
                get {
                    return unchecked((RuntimeKind) (-113));
                }
            }

            public override bool NameMayBeUsedInChildVerifyMessages {
                get {
                    return true;
                }
            }

            public override bool IsTopLevelScopeEntry {
                get {
                    return true;
                }
            }

            #endregion

            /// <remarks>
            /// Inherit from <see cref="Nodes.AbstractQueryKind&lt;ConcreteKindType&gt;"/> or one of its subclasses instead. 
            /// </remarks>
            protected AbstractQueryKind() : base() {
            }
        }
    }

    public static partial class Nodes {
        /// <summary>
        /// Gives concrete query kinds their Instance. Aggregate kinds derive from the non-generic
        /// query kind, so they do not pick up this field.
        /// </summary>
        public abstract class AbstractQueryKind<ConcreteKindType> : Nodes.AbstractQueryKind where ConcreteKindType : Nodes.AbstractQueryKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            static AbstractQueryKind() {
                AbstractQueryKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            #region [ Protected Constructors ]

            /// <remarks>
            /// Inherit from <see cref="Nodes.AbstractQueryKind&lt;ConcreteKindType&gt;"/> instead.
            /// </remarks>
            protected AbstractQueryKind() : base() {
            }

            #endregion
        }
    }

    public static partial class Nodes {
        /// <summary>
        /// Terminal nodes allow no out-links; destination nodes inherit this rule.
        /// </summary>
        public abstract class AbstractTerminalNodeKind : AbstractNodeKind {

            public override int AllowedOutLinks {
                get {
                    return 0;
                }
            }

            /// <remarks>
            /// Inherit from <see cref="Nodes.AbstractTerminalNodeKind&lt;ConcreteKindType&gt;"/> or one of its subclasses instead. 
            /// </remarks>
            protected AbstractTerminalNodeKind() : base() {
            }
        }
    }

    public static partial class Nodes {
        /// <summary>
        /// Like every generic layer here, it exposes one Instance per concrete terminal kind,
        /// created by the static constructor.
        /// </summary>
        public abstract class AbstractTerminalNodeKind<ConcreteKindType> : Nodes.AbstractTerminalNodeKind where ConcreteKindType : Nodes.AbstractTerminalNodeKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            static AbstractTerminalNodeKind() {
                AbstractTerminalNodeKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            #region [ Protected Constructors ]

            /// <remarks>
            /// Inherit from <see cref="Nodes.AbstractTerminalNodeKind&lt;ConcreteKindType&gt;"/> instead.
            /// </remarks>
            protected AbstractTerminalNodeKind() : base() {
            }

            #endregion
        }
    }
}
