/*
 * Defines the kind descriptors shared by client-side events and lifecycle events. Every such kind
 * reports the event destination as its default property and files its objects under the "Events"
 * property group without adding the group to the name. It also turns off scripting metadata and
 * decides which kind to create when the destination is empty. Each generic layer derives from the
 * matching non-generic class and keeps one static Instance per concrete kind, built by its static
 * constructor.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {
    public static partial class NREvents {
        #region ABC
        public abstract class AbstractClientSideEventKind : AbstractObjectKind, IIntermediateObjectKind {
            public sealed override PropertyDescriptor DefaultPropertyForKind {
                get {
                    return AbstractClientSideEvent.DestinationPropertyDescriptor;
                }
            }

            /// <summary>
            /// Ignores the object, so every client-side event lands in the same group.
            /// </summary>
            string global::ServiceStudio.Model.IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj) {
                return "Events";
            }

            bool global::ServiceStudio.Model.IIntermediateObjectKind.GroupIsPartOfName {
                get {
                    return false;
                }
            }

            /// <summary>
            /// Only an empty destination property is special: for an owner that is, or sits inside,
            /// an email screen, the web screen kind is proposed, and otherwise the client screen
            /// action flow kind. Any other property falls through to the base rule. For example, an
            /// event under an email screen with no destination gets a web screen.
            /// </summary>
            public override AbstractObjectKind GetKindToCreateForEmptyProperty(AbstractObject owner, PropertyDescriptor prop) {
                if (AbstractClientSideEvent.DestinationPropertyDescriptor.AsPropertyDescriptor == prop) {
                    if (owner.IsOrIsInside<NRNodes.EmailScreen>())
                        return NRNodes.AbstractWebInteractiveContentNodeKind<NRNodes.WebScreen.Kind>.Instance;
                    return NRFlows.AbstractClientScreenActionFlowKind<NRFlows.ClientScreenActionFlow.Kind>.Instance;
                }

                return base.GetKindToCreateForEmptyProperty(owner, prop);
            }

            public override bool GenerateScriptingMetadata => false;

            #region [ Protected Constructors ]

            protected AbstractClientSideEventKind() : base() {
            }

            #endregion
        }
        #endregion

        #region ABC
        public abstract class AbstractClientSideEventKind<ConcreteKindType> : Model.NREvents.AbstractClientSideEventKind where ConcreteKindType : Model.NREvents.AbstractClientSideEventKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            /// <summary>
            /// Instance is still null while ConcreteKindType's constructors run here, so they must
            /// not read it.
            /// </summary>
            static AbstractClientSideEventKind() {
                AbstractClientSideEventKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            #region [ Protected Constructors ]

            /// <remarks>
            /// Inherit from <see cref="NREvents.AbstractClientSideEventKind&lt;ConcreteKindType&gt;"/> instead.
            /// </remarks>
            protected AbstractClientSideEventKind() : base() {
            }

            #endregion
        }
        #endregion

        #region ABC
        /// <summary>
        /// Adds no behaviour of its own, so lifecycle events share every rule of client-side
        /// events.
        /// </summary>
        public abstract class AbstractLifecycleEventKind : NREvents.AbstractClientSideEventKind {
            #region [ Protected Constructors ]
            protected AbstractLifecycleEventKind() : base() {
            }
            #endregion
        }
        #endregion

        #region ABC
        public abstract class AbstractLifecycleEventKind<ConcreteKindType> : NREvents.AbstractLifecycleEventKind where ConcreteKindType : NREvents.AbstractLifecycleEventKind<ConcreteKindType>, new() {
            public static readonly ConcreteKindType Instance;

            static AbstractLifecycleEventKind() {
                AbstractLifecycleEventKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }
            #region [ Protected Constructors ]
            /// <remarks>
            /// Inherit from <see cref="NREvents.AbstractLifecycleEventKind&lt;ConcreteKindType&gt;"/> instead.
            /// </remarks>
            protected AbstractLifecycleEventKind() : base() { }
            #endregion
        }
        #endregion
    }
}
