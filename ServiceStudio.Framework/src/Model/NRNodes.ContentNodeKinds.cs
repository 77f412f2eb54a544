/*
 * Defines the abstract kind descriptors for content nodes inside web flows, with a web level
 * layered on a general content-node base. Each abstract level has a generic twin that holds one
 * static Instance of its concrete subclass, so kinds are compared by that shared object. The
 * general level fixes placement, tree display and key-matching flags. The web level supplies the
 * text, if and block-instance widget kinds that the content uses.
 */
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class NRNodes {

        public abstract class AbstractContentNodeKind : AbstractNodeKind, ICommonContentNodeKind {
            protected AbstractContentNodeKind() {}
            /// <summary>
            /// Both the inherited check and a match with the web flow kind's shared instance must
            /// hold, so a node of this kind is rejected under any other parent kind.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) &&
                       parentKind == Model.NRFlows.WebFlow.Kind.Instance;
            }

            public override string ESpaceTreeTab {
                get {
                    return "Interface";
                }
            }
            /// <summary>
            /// Each concrete kind must say which draggable kinds stand for plain text and
            /// conditional widgets; the web subclass below answers with the web widget kinds.
            /// </summary>
            public abstract IDraggableKind TextWidgetKind { get; }
            public abstract IDraggableKind IfWidgetKind { get; }
            public virtual bool IsBlock {
                get {
                    return false;
                }
            }
            public override bool MustBeMatchedByKey { get { return true; } }

            public override int AllowedNonCommentInLinks { get { return -2; } }
            public override int AllowedOutLinks { get { return -2; } }

            public override bool IsShownInESpaceTree { get { return true; } }

            public override bool NameMayBeUsedInChildVerifyMessages { get { return true; } }

            public override bool IsCompilationUnit { get { return true; } }
        }

        public abstract class AbstractContentNodeKind<ConcreteKindType>  : AbstractContentNodeKind where
            ConcreteKindType : AbstractContentNodeKind<ConcreteKindType>, new () {
            /// <summary>
            /// Created once per closed generic type when that type is first initialized; the new()
            /// constraint means each concrete kind needs a public parameterless constructor even
            /// though the abstract bases keep theirs protected.
            /// </summary>
            public static readonly ConcreteKindType Instance =
                new ConcreteKindType();
        }

        public abstract class AbstractWebContentNodeKind : AbstractContentNodeKind, ICommonWebContentNodeKind {
            protected AbstractWebContentNodeKind() {}
            public virtual IDraggableKind WebBlockInstanceWidgetKind {
                get {
                    return NRWebWidgets.WebBlockInstance.Kind.Instance;
                }
            }
            public override IDraggableKind TextWidgetKind {
                get {
                    return NRWebWidgets.Text.Kind.Instance;
                }
            }
            public override IDraggableKind IfWidgetKind {
                get {
                    return NRWebWidgets.If.Kind.Instance;
                }
            }
        }

        public abstract class AbstractWebContentNodeKind<ConcreteKindType>  : AbstractWebContentNodeKind where
            ConcreteKindType : AbstractWebContentNodeKind<ConcreteKindType>, new () {
            public static readonly ConcreteKindType Instance =
                new ConcreteKindType();
        }

        public abstract class AbstractWebInteractiveContentNodeKind : AbstractWebContentNodeKind {
            protected AbstractWebInteractiveContentNodeKind() {}
        }

        public abstract class AbstractWebInteractiveContentNodeKind<ConcreteKindType>  : AbstractWebInteractiveContentNodeKind where
            ConcreteKindType : AbstractWebInteractiveContentNodeKind<ConcreteKindType>, new () {
            public static readonly ConcreteKindType Instance =
                new ConcreteKindType();
        }
    }
}
