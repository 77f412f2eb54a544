/*
 * Describes link kinds that may only sit under a switch node. The non-generic base accepts a
 * parent kind when the base placement check passes and the parent is, by reference, the one object
 * held as the switch node kind's Instance. The generic layer gives each concrete link kind its own
 * static Instance.
 */
using System.Linq;

namespace ServiceStudio.Model {

    public static partial class Links {

        #region ABC : AbstractLinkKind and Subclasses
        public abstract class AbstractSwitchLinkKind : AbstractLinkKind {
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // The parent must be the very object in
                // AbstractNodeKind<Nodes.Switch.Kind>.Instance; a separately constructed switch
                // kind object would fail this reference test.
                return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, AbstractNodeKind<Nodes.Switch.Kind>.Instance);
            }

            /// <remarks>
            /// Inherit from <see cref="Links.AbstractSwitchLinkKind&lt;ConcreteKindType&gt;"/> or one of its subclasses instead. 
            /// </remarks>
            protected AbstractSwitchLinkKind() : base() { }
        }
        #endregion

        #region ABC : AbstractLinkKind and Subclasses
        public abstract class AbstractSwitchLinkKind<ConcreteKindType> : Links.AbstractSwitchLinkKind where ConcreteKindType : Links.AbstractSwitchLinkKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            static AbstractSwitchLinkKind() {
                AbstractSwitchLinkKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            #region [ Protected Constructors ]

            /// <remarks>
            /// Inherit from <see cref="Links.AbstractSwitchLinkKind&lt;ConcreteKindType&gt;"/> instead.
            /// </remarks>
            protected AbstractSwitchLinkKind() : base() {
            }

            #endregion
        }
        #endregion
    }
}
