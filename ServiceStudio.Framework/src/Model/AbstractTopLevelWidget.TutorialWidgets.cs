/*
 * Defines the abstract base for tutorial widgets that sit at the top level, either inside a
 * container or directly in a block. Each subclass supplies only its own top-level kind, and this
 * class reports that same kind as its general tutorial-widget kind. The widget's parent is read
 * back from the object tree as an IParent<AbstractTopLevelWidget>, and that parent is passed, with
 * the widget itself, to every parent-dependent action. Each constructor that takes a parent
 * funnels it through the IParent overload, which hands the parent's underlying abstract object to
 * the base. The other constructors build a widget from a bare object key or from an undo
 * deserializer.
 */
namespace ServiceStudio.Model
{
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Commands;
    using ServiceStudio.Undo;
    using BridaNia.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Serialization;
    using IObject = ServiceStudio.Model.Interfaces.IObject;


    public static partial class TutorialWidgets
    {
        /// <summary>
        /// Abstract representation of a top level widget, that is a widget that can go inside a container or directly in a Block.
        /// </summary>
        public abstract partial class AbstractTopLevelWidget
        {
            #region Kind

            /// <summary>
            /// (<see cref="AbstractTopLevelWidget"/>)
            /// </summary>
            public abstract AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind { get; }

            /// <summary>
            /// Sealed so that subclasses cannot break the link: the general kind is always the
            /// object returned by the subclass's AbstractTopLevelWidgetKind.
            /// </summary>
            public sealed override AbstractTutorialWidgetKind AbstractTutorialWidgetKind
            {
                get
                {
                    return AbstractTopLevelWidgetKind;
                }
            }
            #endregion Kind

            /// <summary>
            /// Explicit cast of the tree parent: a null parent gives null, and a parent that does
            /// not implement IParent&lt;AbstractTopLevelWidget&gt; makes this getter throw
            /// InvalidCastException.
            /// </summary>
            public  IParent<AbstractTopLevelWidget> Parent
            {
                get
                {
                    return (IParent<AbstractTopLevelWidget>)this.GetParent();
                }
            }

            /// <summary>
            /// Sealed so every top-level widget hands the action its typed Parent together with
            /// itself, whatever the concrete subclass.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute(this.Parent, this);
            }

            #region Constructors

            /// <summary>
            /// These five overloads accept the concrete parent types by name, and each forwards to
            /// the IParent constructor through a cast.
            /// </summary>
            protected AbstractTopLevelWidget(ServiceStudio.Model.ScriptNodes.Task parent)
                : this((IParent<AbstractTopLevelWidget>)parent) { }

            protected AbstractTopLevelWidget(ServiceStudio.Model.TutorialWidgets.IfBranch parent)
                : this((IParent<AbstractTopLevelWidget>)parent) { }

            protected AbstractTopLevelWidget(ServiceStudio.Model.TutorialWidgets.SubTask parent)
                : this((IParent<AbstractTopLevelWidget>)parent) { }

            protected AbstractTopLevelWidget(ServiceStudio.Model.TutorialWidgets.ListItem parent)
                : this((IParent<AbstractTopLevelWidget>)parent) { }

            protected AbstractTopLevelWidget(ServiceStudio.Model.TutorialWidgets.AbstractContainer parent)
                : this((IParent<AbstractTopLevelWidget>)parent) { }

            /// <summary>
            /// Constructs a new object of AbstractTopLevelWidget, optionally tracked to undo and redo
            /// </summary>
            /// <param name="parent">Parent object</param>
            protected AbstractTopLevelWidget(IParent<AbstractTopLevelWidget> parent)
                : base(((IObject)parent).AsAbstractObject)
            {
                // The write lock is taken once the base constructor has attached the widget to its
                // parent.
                this.EnterWriteLock();
                try
                {

                }
                finally
                {
                    // Released in finally so the lock is freed even if the guarded block throws.
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Constructs an uninitialized top-level widget.
            /// </summary>
            protected AbstractTopLevelWidget(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// Same as the IParent constructor, but the base also receives the given object key.
            /// </summary>
            protected internal AbstractTopLevelWidget(IParent<AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key)
                : base(((IObject)parent).AsAbstractObject, key)
            {
                this.EnterWriteLock();
                try
                {

                }
                finally
                {
                    this.ExitWriteLock();
                }
            }


            /// <summary>
            /// Rebuilds the widget from serialized undo data and leaves all state to the base.
            /// </summary>
            protected AbstractTopLevelWidget(IUndoDeserializer reader)
                : base (reader) { }

            #endregion Constructors
        }
    }
}
