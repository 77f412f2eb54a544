using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Shared contract for property editors, tracking the last real property change.
    /// </summary>
    public interface IPropertiesBasePresenter : IEditorPresenter
    {
        AbstractEditorPresenter AsPresenter { get; }
        bool SparseMode { get; }
        /// <summary>
        /// Id of the last property change command, kept so repeats of that command can be grouped.
        /// </summary>
        System.Guid LastPropertyChangeCommandRepeatId { get; set; }
        /// <summary>
        /// Kept with its owner so the last real change can be found again.
        /// </summary>
        PropertyDescriptor LastChangedRealProperty { get; set; }
        AbstractObject LastChangedPropertyRealPropertyOwner { get; set; }

        /// <summary>
        /// Tells whether the property has been loaded yet, since properties may not all be loaded
        /// at once.
        /// </summary>
        bool IsPropertyLoaded(IProperty property);

        /// <summary>
        /// Ask before ChangeProperty, which returns whether the value was applied.
        /// </summary>
        bool IsPropertyReadonly(AbstractObject obj, PropertyDescriptor prop);
        IProperty GetProperty(AbstractObject obj, PropertyDescriptor propDesc);
        bool ChangeProperty(AbstractObject obj, PropertyDescriptor prop, object value);
    }

    /// <summary>
    /// Interface for Properties presenters
    /// </summary>
    public interface IPropertiesPresenter : IPropertiesBasePresenter
    {
        event System.Action SelectedPropertyChangedChangedByUser;

        /// <summary>
        /// Shown when no objects are selected.
        /// </summary>
        PropertiesObjectsInfo DefaultInfoForEmptySelection { get; set; }
        PropertiesStatus Status { get; set; }
        /// <summary>
        /// When true, properties are shown read-only regardless of the objects.
        /// </summary>
        bool ForceReadOnlyMode { get; set; }

        /// <summary>
        /// Represents the property selected in the editor.
        /// </summary>
        IProperty SelectedProperty { get; set; }

        /// <summary>
        /// Gets or sets the tree node corresponding to object whose properties will be displayed in the Properties Editor
        /// </summary>
        IEnumerable<AbstractObject> SelectedObjects { get; set; }

        /// <summary>
        /// Single-owner and multi-owner forms, the latter for shared editing of several objects.
        /// </summary>
        IEnumerable<IProperty> GetPropertiesFor(AbstractObject owner);
        IEnumerable<IProperty> GetPropertiesFor(IEnumerable<AbstractObject> owners);
        /// <summary>
        /// Groups of object and property pairs that share a property, each with a bool, in display
        /// order.
        /// </summary>
        IEnumerable<Pair<IEnumerable<Pair<AbstractObject, PropertyDescriptor>>, bool>> GetCommonPropertiesInOrder(IEnumerable<AbstractObject> objs);
        /// <summary>
        /// Builds a property without checking whether it is already loaded.
        /// </summary>
        IProperty CreateProperty(AbstractObject obj, PropertyDescriptor propDesc);
        /// <summary>
        /// Scrolls or expands so the given property comes into view.
        /// </summary>
        void EnsurePropertyIsVisible(IProperty property);

		/// <summary>
		/// Refreshes caused inside the action are postponed rather than run at each change.
		/// </summary>
		void DelayRefreshesIn(System.Action action);
        IView View { get; }
        /// <summary>
        /// A view that comes from the editor side (i.e. some labels).
        /// </summary>
        IView CompanionEditorView { get; }

        /// <summary>
        /// Is the editor (for the selected property) available to show (and edit).
        /// </summary>
        bool IsCompanionEditorAvailable { get; set; }
        /// <summary>
        /// Visible differs from available: an available editor may still be hidden.
        /// </summary>
        bool IsCompanionEditorVisible { get; }
        void UpdateCompanionEditorVisibility(bool visibility);
        /// <summary>
        /// Raised when the companion editor becomes shown.
        /// </summary>
        event System.Action CompanionEditorShown;

        T CreateCompanionView<T>(string viewName) where T : IWebView;

        /// <summary>
        /// Raised so listeners can answer read-only checks and apply property changes.
        /// </summary>
        event IsPropertyReadonlyRequestedHandler IsPropertyReadonlyRequested;
        event ChangePropertyRequestedHandler ChangePropertyRequested;
        event System.Action ObjectInEditionChanged;

        /// <summary>
        /// A view that belongs to the container.
        /// </summary>
        void AddCompanionView(IWebView companionView);
    }
}
