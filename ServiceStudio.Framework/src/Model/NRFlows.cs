/*
 * Defines the kind descriptors for client actions, client exception handlers, client and server
 * screen actions, and built-in client actions. Each comes as a pair: a non-generic abstract class
 * that overrides fixed metadata (icon, default name, runtime kind, help ids, documentation flags)
 * and placement or import rules, and a generic subclass whose self-referencing constraint ties it
 * to one concrete kind and whose static constructor creates that kind's single Instance. A
 * concrete kind such as ClientScreenActionFlow.Kind derives from
 * AbstractClientScreenActionFlowKind<Kind>, so its Instance is the object other code compares
 * against by reference, as DisallowImportOf and AbstractSystemClientActionKind.IsAllowedInKind do
 * here. The placement rules start from the base class verdict and then add checks that narrow it
 * or, for client actions, widen it.
 */
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model.Interfaces;
using System;

namespace ServiceStudio.Model {
    public static partial class NRFlows {
        #region ABC
        /// <summary>
        /// Standalone client action. It is shown under the Logic tab, referrers are counted, and it
        /// is a software unit.
        /// </summary>
        public abstract class AbstractClientActionFlowKind : Flows.AbstractStandaloneActionFlowKind {

            #region [ Public Properties ]

            /// <summary>
            /// Sealed, so no concrete client action kind can supply its own icon; every one returns
            /// the single static icon held by this class.
            /// </summary>
            public sealed override Icon Icon {
                get {
                    return AbstractClientActionFlowKind._icon;
                }
            }

            /// <summary>
            /// The name of the Elements Space tab whose tree will show objects of this kind
            /// </summary>
            public override string ESpaceTreeTab {
                // Not sealed, so a subclass can move its objects to another tab.
                get {
                    return "Logic";
                }
            }

            /// <summary>
            /// The runtime kind is a fixed numeric value cast to RuntimeKind; it is the same for
            /// every kind derived from this class unless a subclass overrides it.
            /// </summary>
            public override RuntimeKind RuntimeKind {
                get {
                    return (RuntimeKind) 58;
                }
            }

            public override string DefaultName {
                get {
                    return "Action";
                }
            }

            public override int PropertyHelpId {
                get {
                    return 30098;
                }
            }

            public override int HelpId {
                get {
                    return 30099;
                }
            }


            /// <summary>
            /// Marks standalone client actions as software units; the client exception handler and
            /// client screen action kinds below return true as well.
            /// </summary>
            public override bool IsSoftwareUnit {
                get {
                    return true;
                }
            }

            /// <summary>
            /// The client screen action kind below returns the same documentation name, so both
            /// kinds of action share it.
            /// </summary>
            public override string DocName {
                get {
                    return "ClientAction";
                }
            }

            /// <summary>
            /// With this true, references to the action are counted; client and server screen
            /// action kinds below return true too.
            /// </summary>
            public override bool CountReferers {
                get {
                    return true;
                }
            }

            public override bool DocSummary {
                get {
                    return true;
                }
            }

            #endregion

            #region [ Public Methods ]

            /// <summary>
            /// Widens the base rule so the action is also allowed in the Service Center eSpace.
            /// parent and its OwnerESpace must be non-null.
            /// </summary>
            public override bool IsAllowedInRuntimeKind(AbstractObject parent) {
                // The || short-circuits, so OwnerESpace is read only when the base rule refuses; a
                // Service Center eSpace then allows the action whatever the base reason was.
                return base.IsAllowedInRuntimeKind(parent) || parent.OwnerESpace.IsServiceCenter;
            }

            #endregion

            #region [ Protected Constructors ]
            /// <remarks>
            /// Inherit from <see cref="NRFlows.AbstractClientActionFlowKind&lt;ConcreteKindType&gt;"/> or one of its subclasses instead. 
            /// </remarks>
            protected AbstractClientActionFlowKind() : base() {
            }
            #endregion

            #region [ Private Data Members ]
            /// <summary>
            /// Static and set once when the class is initialized, so the icon is loaded once and
            /// shared by every instance of every derived kind.
            /// </summary>
            private static global::ServiceStudio.Model.Icon _icon = "ServiceStudio.Framework/Images/ClientAction.ico".ToIcon();
            #endregion
        }
        #endregion

        #region ABC
        /// <summary>
        /// The constraint requires the concrete kind to derive from this same generic class and to
        /// have a public parameterless constructor, which the static constructor needs to build
        /// Instance.
        /// </summary>
        public abstract class AbstractClientActionFlowKind<ConcreteKindType> : Model.NRFlows.AbstractClientActionFlowKind where ConcreteKindType : Model.NRFlows.AbstractClientActionFlowKind<ConcreteKindType>, new() {

            /// <summary>
            /// There is one Instance per closed generic type:
            /// AbstractClientActionFlowKind&lt;ClientActionFlow.Kind&gt;.Instance holds a
            /// ClientActionFlow.Kind and is separate from any other concrete kind's Instance.
            /// </summary>
            public static readonly ConcreteKindType Instance;

            /// <summary>
            /// Runs once per closed type before Instance is first read, so reference comparisons
            /// against Instance always see the same object.
            /// </summary>
            static AbstractClientActionFlowKind() {
                AbstractClientActionFlowKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            #region [ Protected Constructors ]
            /// <remarks>
            /// Inherit from <see cref="NRFlows.AbstractClientActionFlowKind&lt;ConcreteKindType&gt;"/> instead.
            /// </remarks>
            protected AbstractClientActionFlowKind() : base() {
            }
            #endregion
        }
        #endregion

        #region ABC
        /// <summary>
        /// Client-side exception handler flow with the default name "OnException".
        /// </summary>
        public abstract class AbstractClientExceptionHandlingFlowKind : Flows.AbstractExceptionHandlingFlowKind {

            #region [ Public Properties ]

            /// <summary>
            /// Sealed like the client action icon, so every client exception handler kind shares
            /// this class's static icon.
            /// </summary>
            public sealed override Icon Icon {
                get {
                    return AbstractClientExceptionHandlingFlowKind._icon;
                }
            }

            /// <summary>
            /// A fixed numeric runtime kind, distinct from the standalone client action's value,
            /// and still overridable by subclasses.
            /// </summary>
            public override RuntimeKind RuntimeKind {
                get {
                    return (RuntimeKind) 10;
                }
            }

            public override string DefaultName {
                get {
                    return "OnException";
                }
            }
            public override int PropertyHelpId {
                get {
                    return 12002;
                }
            }
            public override int HelpId {
                get {
                    return 17126;
                }
            }

            public override bool IsSoftwareUnit {
                get {
                    return true;
                }
            }

            #endregion

            /// <summary>
            /// Refuses import of URL-serializable input parameters only. It compares against that
            /// kind's singleton by reference.
            /// </summary>
            protected override bool DisallowImportOf(AbstractObjectKind childKind) {
                // Only that exact singleton is refused; any other kind returns false here, and
                // base.DisallowImportOf is not called, so this override replaces the base rule
                // rather than adding to it.
                return ReferenceEquals(childKind, Variables.AbstractURLSerializableInputParameterKind<Variables.URLSerializableInputParameter.Kind>.Instance);
            }

            #region [ Protected Constructors ]
            /// <remarks>
            /// Inherit from <see cref="NRFlows.AbstractClientExceptionHandlingFlowKind&lt;ConcreteKindType&gt;"/> or one of its subclasses instead. 
            /// </remarks>
            protected AbstractClientExceptionHandlingFlowKind() : base() {
            }
            #endregion

            #region [ Private Data Members ]
            /// <summary>
            /// A separate static field from the one in AbstractSystemClientActionKind, even though
            /// both load the same image path.
            /// </summary>
            private static global::ServiceStudio.Model.Icon _icon = "ServiceStudio.Framework/Images/ClientEvent.ico".ToIcon();
            #endregion
        }
        #endregion

        #region ABC
        public abstract class AbstractClientExceptionHandlingFlowKind<ConcreteKindType> : Model.NRFlows.AbstractClientExceptionHandlingFlowKind where ConcreteKindType : Model.NRFlows.AbstractClientExceptionHandlingFlowKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            /// <summary>
            /// Same pattern as the client action kind: the new() constraint lets this create the
            /// one Instance for each concrete exception handler kind.
            /// </summary>
            static AbstractClientExceptionHandlingFlowKind() {
                AbstractClientExceptionHandlingFlowKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            #region [ Protected Constructors ]

            /// <remarks>
            /// Inherit from <see cref="NRFlows.AbstractClientExceptionHandlingFlowKind&lt;ConcreteKindType&gt;"/> instead.
            /// </remarks>
            protected AbstractClientExceptionHandlingFlowKind() : base() {
            }

            #endregion
        }
        #endregion

        #region ABC
        /// <summary>
        /// Overrides no icon, runtime kind or default name, so those come from
        /// Flows.AbstractScreenActionFlowKind; only the documentation and referrer flags are set
        /// here.
        /// </summary>
        public abstract class AbstractClientScreenActionFlowKind : Flows.AbstractScreenActionFlowKind {

            #region [ Public Properties ]

            public override bool IsSoftwareUnit {
                get {
                    return true;
                }
            }

            public override string DocName {
                get {
                    return "ClientAction";
                }
            }

            public override bool CountReferers {
                get {
                    return true;
                }
            }

            public override bool DocSummary {
                get {
                    return true;
                }
            }

            #endregion

            #region [ Protected Constructors ]
            /// <remarks>
            /// Inherit from <see cref="NRFlows.AbstractClientScreenActionFlowKind&lt;ConcreteKindType&gt;"/> or one of its subclasses instead. 
            /// </remarks>
            protected AbstractClientScreenActionFlowKind() : base() {
            }
            #endregion
        }
        #endregion

        #region ABC
        public abstract class AbstractClientScreenActionFlowKind<ConcreteKindType> : Model.NRFlows.AbstractClientScreenActionFlowKind where ConcreteKindType : Model.NRFlows.AbstractClientScreenActionFlowKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            /// <summary>
            /// Creates the Instance that ClientScreenActionFlow.Kind exposes through its base
            /// AbstractClientScreenActionFlowKind&lt;Kind&gt;.
            /// </summary>
            static AbstractClientScreenActionFlowKind() {
                AbstractClientScreenActionFlowKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            #region [ Protected Constructors ]
            /// <remarks>
            /// Inherit from <see cref="NRFlows.AbstractClientScreenActionFlowKind&lt;ConcreteKindType&gt;"/> instead.
            /// </remarks>
            protected AbstractClientScreenActionFlowKind() : base() { }
            #endregion
        }
        #endregion

        #region ABC
        /// <summary>
        /// Server screen actions cannot be nested in another server screen action or in a client
        /// exception handler. This is checked on top of the base rule.
        /// </summary>
        public abstract class AbstractServerScreenActionFlowKind : Flows.AbstractScreenActionFlowKind {
            /// <summary>
            /// All three conditions must hold, and the is checks match subclasses: a parent of
            /// DataScreenActionFlow.Kind, which derives from
            /// AbstractServerScreenActionFlowKind&lt;DataScreenActionFlow.Kind&gt;, fails the
            /// second check, so the result is false even when the base allows it.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return base.IsAllowedInKind(parentKind) && !(parentKind is Model.NRFlows.AbstractServerScreenActionFlowKind) && !(parentKind is Model.NRFlows.AbstractClientExceptionHandlingFlowKind);
            }

            /// <summary>
            /// Unlike the client screen action kind, this sets only the referrer count and leaves
            /// IsSoftwareUnit and the documentation flags to the base kind.
            /// </summary>
            public override bool CountReferers {
                get {
                    return true;
                }
            }

            #region [ Protected Constructors ]
            /// <remarks>
            /// Inherit from <see cref="NRFlows.AbstractServerScreenActionFlowKind&lt;ConcreteKindType&gt;"/> or one of its subclasses instead. 
            /// </remarks>
            protected AbstractServerScreenActionFlowKind() : base() { }
            #endregion
        }
        #endregion

        #region ABC
        public abstract class AbstractServerScreenActionFlowKind<ConcreteKindType> : Model.NRFlows.AbstractServerScreenActionFlowKind where ConcreteKindType : Model.NRFlows.AbstractServerScreenActionFlowKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            /// <summary>
            /// Builds the single Instance that DataScreenActionFlow returns from its
            /// AbstractServerScreenActionFlowKind property.
            /// </summary>
            static AbstractServerScreenActionFlowKind() {
                AbstractServerScreenActionFlowKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            #region [ Protected Constructors ]
            /// <remarks>
            /// Inherit from <see cref="NRFlows.AbstractServerScreenActionFlowKind&lt;ConcreteKindType&gt;"/> instead.
            /// </remarks>
            protected AbstractServerScreenActionFlowKind() : base() {
            }
            #endregion
        }
        #endregion

        #region ABC
        /// <summary>
        /// Built-in client actions are allowed only directly under the eSpace kind's singleton and
        /// are grouped in the "Client Actions" folder.
        /// </summary>
        public abstract class AbstractSystemClientActionKind : Flows.AbstractSystemActionKind {

            /// <summary>
            /// Reference equality means only that exact eSpace kind singleton is accepted, and it
            /// is checked together with BaseIsAllowedInKind, so both must agree before a built-in
            /// client action can be placed.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, AbstractObjectKind<ESpace.Kind>.Instance);
            }

            /// <summary>
            /// Sealed, so every built-in client action kind shows the same icon.
            /// </summary>
            public sealed override Icon Icon {
                get {
                    return AbstractSystemClientActionKind._icon;
                }
            }

            /// <summary>
            /// Groups built-in client actions in their own folder in the eSpace tree.
            /// </summary>
            protected override string ESpaceTreeFolder => "Client Actions";

            #region [ Protected Constructors ]

            /// <remarks>
            /// Inherit from <see cref="NRFlows.AbstractSystemClientActionKind&lt;ConcreteKindType&gt;"/> or one of its subclasses instead. 
            /// </remarks>
            protected AbstractSystemClientActionKind() : base() {
            }
            #endregion


            #region [ Private Data Members ]
            private static global::ServiceStudio.Model.Icon _icon = "ServiceStudio.Framework/Images/ClientEvent.ico".ToIcon();
            #endregion
        }
        #endregion

        #region ABC
        public abstract class AbstractSystemClientActionKind<ConcreteKindType> : Model.NRFlows.AbstractSystemClientActionKind where ConcreteKindType : Model.NRFlows.AbstractSystemClientActionKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            /// <summary>
            /// Creates each built-in client action kind's singleton on first use, which is the
            /// object the rest of the kind checks compare against by reference.
            /// </summary>
            static AbstractSystemClientActionKind() {
                AbstractSystemClientActionKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            #region [ Protected Constructors ]

            /// <remarks>
            /// Inherit from <see cref="NRFlows.AbstractSystemClientActionKind&lt;ConcreteKindType&gt;"/> instead.
            /// </remarks>
            protected AbstractSystemClientActionKind() : base() {
            }
            #endregion
        }
        #endregion
    }
}
