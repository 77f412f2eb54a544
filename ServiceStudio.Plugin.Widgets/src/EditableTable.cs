/*
 * Models an editable table widget whose properties, placeholders and events are stored through the
 * static members of EditableTableDescriptor, each read or written against this instance. Every
 * interface member is implemented explicitly, once for the read-only IEditableTableSignature view
 * and once for the editable IEditableTable view, and both views reach the same descriptor storage.
 * The nested Kind builds instances when loading, merging or adding under a parent, and ties this
 * class to its descriptor, interface type, tag name and reference kind. The
 * IWidgetWithReplaceableDataDescriptor members expose the source record list as a data source so
 * that the table's descendants can be processed again after its data is replaced.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.Undo;
using IExpression = BridaNia.Model.IExpression;
using IExtendedProperty = BridaNia.Model.IExtendedProperty;
using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;

namespace ServiceStudio.Plugin.Widgets
{
    internal sealed class EditableTable : CustomWidget, IEditableTable, IWidgetWithReplaceableDataDescriptor
    {
        /// <summary>
        /// Takes only an object key and is private, so within this class only Kind calls it, for
        /// the loader and merge paths where the key is the only input.
        /// </summary>
        private EditableTable(ObjectKey key)
            : base(key)
        {
        }

        /// <summary>
        /// Passes a null key to the internal constructor, so this path binds the same descriptor as
        /// every other creation path.
        /// </summary>
        public EditableTable(AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }

        /// <summary>
        /// Binds the new object to the singleton EditableTableDescriptor, which supplies every
        /// property, placeholder and event that the members below use; Kind.CreateInstanceInParent
        /// also calls this constructor with a null key.
        /// </summary>
        [ModelAPIConstructor]
        internal EditableTable(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<EditableTableDescriptor>.Instance)
        {
        }

        /// <summary>
        /// Rebuilds the table from undo data; all state restoration is left to the base class.
        /// </summary>
        public EditableTable(IUndoDeserializer reader) : base(reader)
        {
        }

        #region IEditableTable interface

        /// <summary>
        /// SourceRecordListProperty is cast to Property of the plugin API expression type so that
        /// GetValue returns an expression, and that result is then cast to the model IExpression
        /// that this interface exposes.
        /// </summary>
        IExpression IEditableTableSignature.SourceRecordList => 
            (IExpression) ((Property<ServiceStudio.PluginAPI.Model.IExpression>) EditableTableDescriptor.SourceRecordListProperty).GetValue(this);

        IExpression IEditableTable.SourceRecordList => 
            (IExpression)((Property<ServiceStudio.PluginAPI.Model.IExpression>)EditableTableDescriptor.SourceRecordListProperty).GetValue(this);

        /// <summary>
        /// The string goes to the descriptor property unchanged; this view has no typed setter for
        /// the source record list.
        /// </summary>
        void IEditableTable.SetSourceRecordList(string value)
        {
            EditableTableDescriptor.SourceRecordListProperty.SetValue(this, value);
        }

        /// <summary>
        /// LineCount is read with GetExpression, so both views return the expression object whether
        /// it was last set from a string or an int.
        /// </summary>
        IExpression IEditableTableSignature.LineCount => (IExpression)EditableTableDescriptor.LineCountProperty.GetExpression(this);

        IExpression IEditableTable.LineCount => (IExpression) EditableTableDescriptor.LineCountProperty.GetExpression(this);

        void IEditableTable.SetLineCount(string value)
        {
            // The cast to ICustomObject fixes which SetValue overload receives the string, while
            // the int overload below passes this directly.
            EditableTableDescriptor.LineCountProperty.SetValue((ICustomObject) this, value);
        }

        void IEditableTable.SetLineCount(int value)
        {
            EditableTableDescriptor.LineCountProperty.SetValue(this, value);
        }

        bool IEditableTableSignature.ShowHeader => EditableTableDescriptor.ShowHeaderProperty.GetValue(this);

        /// <summary>
        /// ShowHeader is a plain bool, so unlike the expression-valued members it has a normal
        /// getter and setter backed by the same descriptor property.
        /// </summary>
        bool IEditableTable.ShowHeader
        {
            get { return EditableTableDescriptor.ShowHeaderProperty.GetValue(this); }
            set { EditableTableDescriptor.ShowHeaderProperty.SetValue(this, value); }
        }

        IExpression IEditableTableSignature.IsEditable => (IExpression)EditableTableDescriptor.IsEditableProperty.GetExpression(this);

        IExpression IEditableTable.IsEditable => (IExpression) EditableTableDescriptor.IsEditableProperty.GetExpression(this);

        /// <summary>
        /// IsEditable, like LineCount, accepts either expression text or a literal bool, and both
        /// setters write to the same descriptor property.
        /// </summary>
        void IEditableTable.SetIsEditable(string value)
        {
            EditableTableDescriptor.IsEditableProperty.SetValue(this, value);
        }

        void IEditableTable.SetIsEditable(bool value)
        {
            EditableTableDescriptor.IsEditableProperty.SetValue(this, value);
        }

        IExpression IEditableTableSignature.DeleteConfirmationMessage => (IExpression)EditableTableDescriptor.DeleteConfirmationMessageProperty.GetExpression(this);

        IExpression IEditableTable.DeleteConfirmationMessage => (IExpression)EditableTableDescriptor.DeleteConfirmationMessageProperty.GetExpression(this);

        void IEditableTable.SetDeleteConfirmationMessage(string value)
        {
            EditableTableDescriptor.DeleteConfirmationMessageProperty.SetValue(this, value);
        }

        IExpression IEditableTableSignature.AddRecordMessage => (IExpression)EditableTableDescriptor.AddRecordMessageProperty.GetExpression(this);

        IExpression IEditableTable.AddRecordMessage => (IExpression)EditableTableDescriptor.AddRecordMessageProperty.GetExpression(this);

        void IEditableTable.SetAddRecordMessage(string value)
        {
            EditableTableDescriptor.AddRecordMessageProperty.SetValue(this, value);
        }

        /// <summary>
        /// Casting to IModelObjectWithName reaches that interface's Name rather than this explicit
        /// member, so the getter and setter do not call themselves.
        /// </summary>
        string IEditableTable.Name { get => ((IModelObjectWithName)this).Name; set => ((IModelObjectWithName)this).Name = value; }

        /// <summary>
        /// Header cells live in HeaderCellsPlaceholder and body cells in BodyCellsPlaceholder; the
        /// cell descriptor compares against the header placeholder's name to mark a cell as a
        /// header cell.
        /// </summary>
        IContentSignature IEditableTableSignature.HeaderRow => (IContentSignature)EditableTableDescriptor.HeaderCellsPlaceholder.Get(this);

        IContent IEditableTable.HeaderRow => (IContent)EditableTableDescriptor.HeaderCellsPlaceholder.Get(this);

        IContentSignature IEditableTableSignature.Row => (IContentSignature) EditableTableDescriptor.BodyCellsPlaceholder.Get(this);

        IContent IEditableTable.Row => (IContent) EditableTableDescriptor.BodyCellsPlaceholder.Get(this);

        /// <summary>
        /// Row save and row delete handlers are looked up per instance from the descriptor's
        /// built-in event definitions.
        /// </summary>
        IBuiltinEvent IEditableTable.OnRowSave => (IBuiltinEvent) EditableTableDescriptor.OnTableRowSaveEvent.GetEventHandler(this);

        IBuiltinEvent IEditableTable.OnRowDelete => (IBuiltinEvent) EditableTableDescriptor.OnTableRowDeleteEvent.GetEventHandler(this);

        /// <summary>
        /// Both views return the same ExtendedPropertiesSequence, typed as a plain enumerable for
        /// the signature and as an ISequence for the editable view.
        /// </summary>
        IEnumerable<IExtendedPropertySignature> IEditableTableSignature.ExtendedProperties => ExtendedPropertiesSequence;

        ISequence<IExtendedProperty> IEditableTable.ExtendedProperties => ExtendedPropertiesSequence;

        /// <summary>
        /// The new extended property gets this table as its owner.
        /// </summary>
        IExtendedProperty IEditableTable.CreateExtendedProperty()
        {
            return new ExtendedProperty(this);
        }

        #endregion

        /// <summary>
        /// Links every instance to the shared Kind singleton.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind => EditableTable.Kind.Instance;

        #region EditableTable.Kind

        /// <summary>
        /// Creation and type metadata for EditableTable, reached through the singleton Instance.
        /// </summary>
        public class Kind : CustomWidget.Kind
        {
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new EditableTable(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new EditableTable(key);
            }

            /// <summary>
            /// Rejects any descriptor other than the EditableTableDescriptor singleton with
            /// InvalidOperationException, so this kind never creates a table bound to a different
            /// descriptor.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name,
                CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<EditableTableDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                return new EditableTable(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.Widgets.EditableTable";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<EditableTableDescriptor>.Instance;

            public override Type ConcreteInterfaceType => typeof (IEditableTable);

            /// <summary>
            /// The one shared Kind object that ConcreteKind returns.
            /// </summary>
            public static readonly EditableTable.Kind Instance = new EditableTable.Kind();

            /// <summary>
            /// Points to the kind used for references to an editable table.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind => ReferenceEditableTable.Kind.Instance;
        }

        #endregion
    #region IWidgetWithReplaceableDataDescriptor

    /// <summary>
    /// After the data is replaced, processing starts from the table itself and, per
    /// WidgetTypesToProcess, covers only its descendants, header and body cells alike.
    /// </summary>
    IWidget IWidgetWithReplaceableDataDescriptor.ContextForAfterReplaceData =>
        this;

    /// <summary>
    /// The table itself is left out; only descendants, meaning header and body cells alike, are
    /// processed.
    /// </summary>
    AfterReplaceWidgets IWidgetWithReplaceableDataDescriptor.WidgetTypesToProcess => AfterReplaceWidgets.DescendantsOnly;

    /// <summary>
    /// Reads the raw SourceRecordList value in the same way as the SourceRecordList getters above
    /// and hands it to DataSourceOperations.TryGetDataSource.
    /// </summary>
    IWidgetDataSource IWidgetWithReplaceableDataDescriptor.DataSource =>
        DataSourceOperations.TryGetDataSource(((Property<ServiceStudio.PluginAPI.Model.IExpression>) EditableTableDescriptor.SourceRecordListProperty).GetValue(this));
        #endregion
    }
}
