/*
 * Defines the abstract base class for widgets that can sit directly inside a content node, a
 * paragraph, an if branch, a ShowRecord or a ListRecords. Each parent-typed constructor casts its
 * parent to IParent of AbstractTopLevelWidget and chains to a single constructor, which hands the
 * parent's AbstractObject to the base class. Parent casts GetParent back to that same interface.
 * The concrete subclass supplies its kind, which is exposed as the widget kind, and
 * parent-dependent actions receive the typed parent.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class SMSWidgets
    {
        public abstract partial class AbstractTopLevelWidget : AbstractSMSWidget
        {
            /// <summary>
            /// Each concrete subclass returns its own kind singleton. The sealed
            /// AbstractSMSWidgetKind below forwards to it, so a subclass cannot report a different
            /// widget kind.
            /// </summary>
            public abstract AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind { get; }

            public sealed override AbstractSMSWidgetKind AbstractSMSWidgetKind { get { return AbstractTopLevelWidgetKind; } }
            /// <summary>
            /// Casts whatever GetParent returns. A parent that does not implement IParent of
            /// AbstractTopLevelWidget throws InvalidCastException here, while a null parent yields
            /// null.
            /// </summary>
            public ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget> Parent { get { return (ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget>)GetParent(); } }

            /// <summary>
            /// Sealed so that every top-level widget hands actions its typed Parent rather than an
            /// untyped one.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) { action.Execute(this.Parent, this); }

            static AbstractTopLevelWidget()
            {
            }

            /// <summary>
            /// The five parent-typed constructors differ only in the static type they accept. Each
            /// cast fails at run time if that parent's type does not implement IParent of
            /// AbstractTopLevelWidget.
            /// </summary>
            protected AbstractTopLevelWidget(Nodes.AbstractSMSContentNode parent)
                : this((ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget>)parent)
            {
            }

            protected AbstractTopLevelWidget(SMSWidgets.Paragraph parent)
                : this((ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget>)parent)
            {
            }

            protected AbstractTopLevelWidget(SMSWidgets.IfBranch parent)
                : this((ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget>)parent)
            {
            }

            protected AbstractTopLevelWidget(SMSWidgets.ShowRecord parent)
                : this((ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget>)parent)
            {
            }

            protected AbstractTopLevelWidget(SMSWidgets.ListRecords parent)
                : this((ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget>)parent)
            {
            }

            /// <summary>
            /// Takes and releases the write lock around an empty body, after the base constructor
            /// has run with the parent's AbstractObject.
            /// </summary>
            protected AbstractTopLevelWidget(ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget> parent)
                : base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// The keyed and deserializing constructors take no parent and skip the write-lock
            /// step.
            /// </summary>
            protected AbstractTopLevelWidget(ObjectKey key)
                : base(key)
            {
            }

            /// <summary>
            /// Same as the parent-only constructor, but also passes an explicit ObjectKey to the
            /// base.
            /// </summary>
            protected internal AbstractTopLevelWidget(ServiceStudio.Model.Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget> parent, ObjectKey key)
                : base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject, key)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            protected AbstractTopLevelWidget(IUndoDeserializer reader)
                : base(reader)
            {
            }
        }
    }
}
