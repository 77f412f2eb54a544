/*
 * Builds the content node kind hierarchy, which tells the editor which widget kinds to offer for
 * text, expressions, conditionals, containers, and record or record-list composites.
 * AbstractContentNodeKind declares the text, expression and if widgets as abstract and defaults
 * the others to null. The web branch fills them with web widget kinds, and the interactive web
 * branch adds a container. The SMS branch fills them with SMS widget kinds and splits into queue
 * and non-queue variants that differ only in where they may be placed. Each generic class derives
 * from its non-generic sibling rather than from another generic class, so a concrete kind inherits
 * exactly one static Instance, created once in that class's static constructor.
 */
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        /// <summary>
        /// Web content nodes supply web widget kinds for every abstract and null-defaulted slot of
        /// the content base except the containers. Those stay null here and are filled only by the
        /// interactive subclass.
        /// </summary>
        public abstract class AbstractWebContentNodeKind : Nodes.AbstractContentNodeKind, ServiceStudio.Model.Interfaces.ICommonWebContentNodeKind, ServiceStudio.Model.Interfaces.ICommonContentNodeKind, ServiceStudio.Model.Interfaces.IServerWebContentNodeKind {

            /// <summary>
            /// Introduced here as virtual, so the web block instance and link widget slots exist
            /// only on web content kinds, not on SMS ones.
            /// </summary>
            public virtual ServiceStudio.Model.IDraggableKind WebBlockInstanceWidgetKind {
                get {
                    return ServiceStudio.Model.WebWidgets.AbstractWebBlockInstanceKind<WebWidgets.WebBlockInstance.Kind>.Instance;
                }
            }

            public virtual ServiceStudio.Model.IDraggableKind LinkWidgetKind {
                get {
                    return ServiceStudio.Model.WebWidgets.AbstractSubmitWidgetKind<WebWidgets.Link.Kind>.Instance;
                }
            }

            /// <summary>
            /// Text, expression and if all resolve to the web top-level widget kind family, each
            /// through its own concrete kind's shared Instance.
            /// </summary>
            public override ServiceStudio.Model.IDraggableKind TextWidgetKind {
                get {
                    return ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.Text.Kind>.Instance;
                }
            }

            public override ServiceStudio.Model.IDraggableKind ExpressionWidgetKind {
                get {
                    return ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetKind<ServiceStudio.Model.WebWidgets.InlineExpression.Kind>.Instance;
                }
            }

            public override ServiceStudio.Model.IDraggableKind IfWidgetKind {
                get {
                    return ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.If.Kind>.Instance;
                }
            }

            /// <summary>
            /// A single record defaults to an edit-record widget and a list of records to a records
            /// table.
            /// </summary>
            public override ServiceStudio.Model.IDraggableKind DefaultRecordCompositeWidgetKind {
                get {
                    return ServiceStudio.Model.WebWidgets.AbstractSingleRecordTableKind<WebWidgets.EditRecord.Kind>.Instance;
                }
            }

            public override ServiceStudio.Model.IDraggableKind DefaultRecordListCompositeWidgetKind {
                get {
                    return ServiceStudio.Model.WebWidgets.AbstractTableKind<WebWidgets.TableRecords.Kind>.Instance;
                }
            }

            protected AbstractWebContentNodeKind() : base() {
            }
        }
    }

    public static partial class Nodes {
        /// <summary>
        /// Instance is assigned inside the static constructor, so reading it from within
        /// ConcreteKindType's own constructor yields null.
        /// </summary>
        public abstract class AbstractWebContentNodeKind<ConcreteKindType> : Nodes.AbstractWebContentNodeKind where ConcreteKindType : Nodes.AbstractWebContentNodeKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            static AbstractWebContentNodeKind() {
                AbstractWebContentNodeKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            protected AbstractWebContentNodeKind() : base() {
            }
        }
    }

    public static partial class Nodes {
        /// <summary>
        /// Adds only a container widget; all other widget choices come from the web content base.
        /// </summary>
        public abstract class AbstractWebInteractiveContentNodeKind : Nodes.AbstractWebContentNodeKind {

            /// <summary>
            /// Among these kinds, only here does ContainerWidgetKind become non-null, so
            /// non-interactive web and SMS content nodes offer no container.
            /// </summary>
            public override ServiceStudio.Model.IDraggableKind ContainerWidgetKind {
                get {
                    return ServiceStudio.Model.WebWidgets.AbstractContainerKind<WebWidgets.Container.Kind>.Instance;
                }
            }

            protected AbstractWebInteractiveContentNodeKind() : base() {
            }
        }
    }

    public static partial class Nodes {
        public abstract class AbstractWebInteractiveContentNodeKind<ConcreteKindType> : Nodes.AbstractWebInteractiveContentNodeKind where ConcreteKindType : Nodes.AbstractWebInteractiveContentNodeKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            static AbstractWebInteractiveContentNodeKind() {
                AbstractWebInteractiveContentNodeKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            protected AbstractWebInteractiveContentNodeKind() : base() {
            }
        }
    }
}

namespace ServiceStudio.Model {

    public static partial class Nodes {
        /// <summary>
        /// Root of the content node kinds. Every content node is shown in the eSpace tree under the
        /// "Interface" tab unless a subclass says otherwise. Each is matched by key, counts as a
        /// compilation unit, and lets its name appear in its children's verify messages.
        /// </summary>
        public abstract class AbstractContentNodeKind : AbstractNodeKind, ServiceStudio.Model.Interfaces.ICommonContentNodeKind, ServiceStudio.Model.Interfaces.IServerContentNodeKind {

            /// <summary>
            /// Abstract so that each branch must choose its own text, expression and if widgets;
            /// the web and SMS branches each pick from their own widget families.
            /// </summary>
            public abstract ServiceStudio.Model.IDraggableKind TextWidgetKind {
                get;
            }

            public abstract ServiceStudio.Model.IDraggableKind ExpressionWidgetKind {
                get;
            }

            public abstract ServiceStudio.Model.IDraggableKind IfWidgetKind {
                get;
            }

            public override string ESpaceTreeTab {
                get {
                    return "Interface";
                }
            }

            /// <summary>
            /// No kind in this hierarchy overrides this, so every content node here reports false.
            /// </summary>
            public virtual bool IsBlock {
                get {
                    return false;
                }
            }

            /// <summary>
            /// These four slots default to null and are overridden per branch. Web and SMS both
            /// fill the two record defaults, interactive web adds a container, and none of these
            /// kinds fill the alternative container.
            /// </summary>
            public virtual ServiceStudio.Model.IDraggableKind ContainerWidgetKind {
                get {
                    return null;
                }
            }

            public virtual ServiceStudio.Model.IDraggableKind AlternativeContainerWidgetKind {
                get {
                    return null;
                }
            }

            public virtual ServiceStudio.Model.IDraggableKind DefaultRecordCompositeWidgetKind {
                get {
                    return null;
                }
            }

            public virtual ServiceStudio.Model.IDraggableKind DefaultRecordListCompositeWidgetKind {
                get {
                    return null;
                }
            }

            public override bool MustBeMatchedByKey {
                get {
                    return true;
                }
            }

            /// <summary>
            /// Both link limits return -2 here; the go-to-destination kind uses the same value for
            /// in-links while allowing zero out-links.
            /// </summary>
            public override int AllowedNonCommentInLinks {
                get {
                    return -2;
                }
            }

            public override int AllowedOutLinks {
                get {
                    return -2;
                }
            }

            public override bool IsShownInESpaceTree {
                get {
                    return true;
                }
            }

            public override bool NameMayBeUsedInChildVerifyMessages {
                get {
                    return true;
                }
            }

            public override bool IsCompilationUnit {
                get {
                    return true;
                }
            }

            protected AbstractContentNodeKind() : base() {
            }
        }
    }

    public static partial class Nodes {
        public abstract class AbstractContentNodeKind<ConcreteKindType> : Nodes.AbstractContentNodeKind where ConcreteKindType : Nodes.AbstractContentNodeKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            static AbstractContentNodeKind() {
                AbstractContentNodeKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            protected AbstractContentNodeKind() : base() {
            }
        }
    }

    public static partial class Nodes {
        /// <summary>
        /// Non-queue SMS content may only be placed directly in the SMS flow kind. That kind is
        /// compared by reference with its shared Instance after the base placement check.
        /// </summary>
        public abstract class AbstractNonQueueSMSContentNodeKind : Nodes.AbstractSMSContentNodeKind {

            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, Flows.AbstractServerScreenFlowKind<Flows.SMSFlow.Kind>.Instance);
            }

            protected AbstractNonQueueSMSContentNodeKind() : base() {
            }
        }
    }

    public static partial class Nodes {
        /// <summary>
        /// Gives each concrete non-queue SMS kind its own Instance. Since it derives from the
        /// non-generic class, the SMS and content generic layers' Instance fields are not inherited
        /// alongside it.
        /// </summary>
        public abstract class AbstractNonQueueSMSContentNodeKind<ConcreteKindType> : Nodes.AbstractNonQueueSMSContentNodeKind where ConcreteKindType : Nodes.AbstractNonQueueSMSContentNodeKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            static AbstractNonQueueSMSContentNodeKind() {
                AbstractNonQueueSMSContentNodeKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            protected AbstractNonQueueSMSContentNodeKind() : base() {
            }
        }
    }

    public static partial class Nodes {
        /// <summary>
        /// Queue SMS content may sit in any action flow kind except test flow kinds. For example, a
        /// test flow kind that also derives from the action flow kind passes the first type test
        /// but is rejected by the second.
        /// </summary>
        public abstract class AbstractQueueSMSContentNodeKind : Nodes.AbstractSMSContentNodeKind {

            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && parentKind is Flows.AbstractActionFlowKind && !(parentKind is TestFlows.AbstractTestFlowKind);
            }

            /// <summary>
            /// Moves these nodes from the "Interface" tab inherited from the content base to the
            /// "All" tab.
            /// </summary>
            public override string ESpaceTreeTab {
                get {
                    return "All";
                }
            }

            protected AbstractQueueSMSContentNodeKind() : base() {
            }
        }
    }

    public static partial class Nodes {
        public abstract class AbstractQueueSMSContentNodeKind<ConcreteKindType> : Nodes.AbstractQueueSMSContentNodeKind where ConcreteKindType : Nodes.AbstractQueueSMSContentNodeKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            static AbstractQueueSMSContentNodeKind() {
                AbstractQueueSMSContentNodeKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            protected AbstractQueueSMSContentNodeKind() : base() {
            }
        }
    }

    public static partial class Nodes {
        /// <summary>
        /// Shared base of both SMS variants. It fills every widget slot from the SMS widget family:
        /// top-level widget kinds for text, expression and if, and show-record and list-records for
        /// the record defaults. Both container slots are left null.
        /// </summary>
        public abstract class AbstractSMSContentNodeKind : Nodes.AbstractContentNodeKind {

            public override ServiceStudio.Model.IDraggableKind TextWidgetKind {
                get {
                    return ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidgetKind<SMSWidgets.Text.Kind>.Instance;
                }
            }

            public override ServiceStudio.Model.IDraggableKind ExpressionWidgetKind {
                get {
                    return ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidgetKind<SMSWidgets.InlineExpression.Kind>.Instance;
                }
            }

            public override ServiceStudio.Model.IDraggableKind IfWidgetKind {
                get {
                    return ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidgetKind<SMSWidgets.If.Kind>.Instance;
                }
            }

            public override ServiceStudio.Model.IDraggableKind DefaultRecordCompositeWidgetKind {
                get {
                    return ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidgetKind<SMSWidgets.ShowRecord.Kind>.Instance;
                }
            }

            public override ServiceStudio.Model.IDraggableKind DefaultRecordListCompositeWidgetKind {
                get {
                    return ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidgetKind<SMSWidgets.ListRecords.Kind>.Instance;
                }
            }

            /// <summary>
            /// Every SMS content kind reports this fixed runtime kind value, while the web branch
            /// keeps the inherited one.
            /// </summary>
            public override RuntimeKind RuntimeKind {
                get {
                    return (RuntimeKind) 65;
                }
            }

            /// <summary>
            /// Scripting metadata is switched off for all SMS content kinds, as it is for
            /// client-side events.
            /// </summary>
            public override bool GenerateScriptingMetadata {
                get {
                    return false;
                }
            }

            protected AbstractSMSContentNodeKind() : base() {
            }
        }
    }

    public static partial class Nodes {
        /// <summary>
        /// The static constructor runs once per closed generic type, on first use of that type, so
        /// each concrete SMS kind gets exactly one shared Instance.
        /// </summary>
        public abstract class AbstractSMSContentNodeKind<ConcreteKindType> : Nodes.AbstractSMSContentNodeKind where ConcreteKindType : Nodes.AbstractSMSContentNodeKind<ConcreteKindType>, new() {

            public static readonly ConcreteKindType Instance;

            static AbstractSMSContentNodeKind() {
                AbstractSMSContentNodeKind<ConcreteKindType>.Instance = new ConcreteKindType();
            }

            protected AbstractSMSContentNodeKind() : base() {
            }
        }
    }
}
