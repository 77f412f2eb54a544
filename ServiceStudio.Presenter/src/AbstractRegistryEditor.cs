/*
 * Base classes for property editors: each instance registers itself with EditorRegistry when
 * constructed, reports an editor kind, and builds its presenter and view pair through
 * CreateEditor. CreateEditorPresenter is the main entry point. Outside a merge it filters hidden
 * properties and calls OpenEditor, which switches on the kind to show a modal dialog, to reuse or
 * add a docked tab, or to reuse or show a modeless window. Inside a merge it builds an editor
 * directly. Reuse is keyed on the target from ResolveEditorTarget, turned into an id by
 * GetEditorId, and each created editor is reported through TrackEditorEvent.
 */
using System;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.View;
using TextSelection = ServiceStudio.Presenter.TextSelection;

/// <summary>
/// Self-typed base whose TSelf constraint lets AutoRegistryType work with the concrete editor type;
/// subclasses supply CanMerge, EditorKind and CreateEditor, and the rest of the flow is shared.
/// </summary>
[DoNotObfuscateType]
abstract class EditorPresenterBase<TSelf> : AutoRegistryType<TSelf>, IPropertyMergeEditor where TSelf : EditorPresenterBase<TSelf>, new() {
    public abstract bool CanMerge(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext);

    public abstract EditorType EditorKind {
        get;
    }

    /// <summary>
    /// May return null; every caller here treats null as "no editor" and returns null or true
    /// without showing anything.
    /// </summary>
    internal abstract Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string editorId, AbstractPresenter parent, MergeContext mergeContext, AbstractObject obj, PropertyDescriptor property, PresenterContext presenterContext, AbstractObject targetObject = null);

    protected EditorPresenterBase() {
        // Runs in the base constructor, so the registry receives the instance before the subclass
        // constructor body has run.
        EditorRegistry.Register(this);
    }

    public virtual bool IsDefaultEnabled {
        get {
            return true;
        }
    }

    public virtual bool IsMergeAllowed(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext) {
        return false;
    }

    public virtual bool AllowsEditorReuse {
        get {
            return false;
        }
    }

    /// <summary>
    /// If CreateEditor fails after a child presenter with editorId was already added under parent,
    /// that child is removed so a later attempt with the same deterministic id from GetEditorId
    /// does not find a half-built editor; the bare throw keeps the original exception and stack.
    /// </summary>
    private Pair<AbstractEditorPresenter, IEditorView> CreateEditorSafely(string editorId, AbstractPresenter parent, MergeContext mergeContext, AbstractObject obj, PropertyDescriptor property, PresenterContext presenterContext, AbstractObject targetObject = null) {
        try {
            return CreateEditor(editorId, parent, mergeContext, obj, property, presenterContext, targetObject);
        } catch {
            if (parent.ChildPresenters.Any(child => child.Id == editorId)) {
                parent.RemoveChildPresenterById(editorId);
            }
            throw;
        }
    }

    public bool ApplyMerge(AbstractPresenter presenter, MergeContext mergeContext, AbstractObject obj, PropertyDescriptor property, TextSelection textSelection, AbstractObject targetObject = null) {
        // Debug precondition: the merge context must be None here.
        DebugExtensions.MustBeEqualTo(mergeContext, MergeContext.None);
        {
            IAggregatorPresenter aggregatorPresenter = presenter.Aggregator;
            {
                // A fresh GUID id means this editor never matches the reuse lookups in OpenEditor;
                // it is parented to the aggregator, not to the calling presenter.
                Pair<AbstractEditorPresenter, IEditorView> editorWithView = CreateEditorSafely(Guid.NewGuid().ToString(), ( aggregatorPresenter ).AsPresenter(), mergeContext, obj, property, presenter.GetPresenterContext(), targetObject);
                if (editorWithView != null) {
                    editorWithView.First.TextSelection = textSelection;
                    TrackEditorEvent(StringResources.LookupString(4658), editorWithView.First, mergeContext, obj, property);
                    // The editor must be a standalone presenter or the cast throws; the modal
                    // result becomes the return value.
                    return (( (AbstractStandaloneEditorPresenter)( editorWithView.First ) )).DisplayModal(false);
                }
            }
        }
        // Reached only when CreateEditor returned null.
        return true;
    }

    public AbstractEditorPresenter CreateEditorPresenter(AbstractPresenter presenter, MergeContext mergeContext, AbstractObject obj, PropertyDescriptor property, TextSelection textSelection, bool forceNewEditor) {
        // Hidden properties are filtered only outside a merge and only when a property is given;
        // the user setting ShowHiddenProperties overrides the filter.
        if (( (mergeContext).IsNone() )) {
            if (property != null && !property.IsVisibleInProperties((IObject)obj)) {
                if (!ServiceStudio.UserSettings.Settings.Instance.ShowHiddenProperties) {
                    return null;
                }
            }
        }
        AbstractEditorPresenter newEditorPresenter;
        if (( (mergeContext).IsNone() )) {
            newEditorPresenter = OpenEditor(presenter, obj, property, mergeContext, forceNewEditor);
        } else {
            // The merge path builds directly under the given presenter with a new GUID id; it
            // skips reuse, display and the cleanup done by CreateEditorSafely.
            newEditorPresenter = CreateEditor(Guid.NewGuid().ToString(), presenter, mergeContext, obj, property, presenter.GetPresenterContext()).First;
        }
        if (newEditorPresenter == null) {
            return null;
        }
        // TextSelection is set before OnEditorCreated so the hook already sees it.
        newEditorPresenter.TextSelection = textSelection;
        OnEditorCreated(newEditorPresenter, obj, property, textSelection);
        TrackEditorEvent(StringResources.LookupString(4685), newEditorPresenter, mergeContext, obj, property);
        return newEditorPresenter;
    }

    protected virtual void OnEditorCreated(AbstractEditorPresenter editorPresenter, AbstractObject obj, PropertyDescriptor property, TextSelection textSelection) {
    }

    /// <summary>
    /// A SelfPropertyDescriptor stands for the object itself. Outside a merge it maps to the
    /// object's default property, and inside a merge to null. For example, with DefaultProperty P,
    /// (obj, Self, None) becomes (obj, P), while in a merge it becomes (obj, null); any other
    /// property passes through unchanged.
    /// </summary>
    public virtual Pair<AbstractObject, PropertyDescriptor> ResolveEditorTarget(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext) {
        if (property is SelfPropertyDescriptor) {
            if (( (mergeContext).IsNone() )) {
                property = obj.DefaultProperty;
            } else {
                property = null;
            }
        }
        return Pair.Create(obj, property);
    }

    public virtual bool CanApplyMerge(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext) {
        // True only when resolution leaves the pair unchanged; with the base ResolveEditorTarget
        // the object never changes, so the result depends only on whether the property was
        // remapped.
        Pair<AbstractObject, PropertyDescriptor> editorInfo = ResolveEditorTarget(obj, property, mergeContext);
        if (editorInfo.First == obj) {
            return ( editorInfo.Second == property );
        }
        return false;
    }

    protected virtual bool RequiresSlowOperation {
        get {
            return false;
        }
    }

    private AbstractEditorPresenter OpenEditor(AbstractPresenter presenter, AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext, bool forceNewEditor) {
        IAggregatorPresenter aggregator = presenter.Aggregator;
        // The resolved target is used for ids and lookups, while CreateEditor still receives the
        // original obj and property.
        var editorInfo = ResolveEditorTarget(obj, property, mergeContext);
        {
            switch (EditorKind) {
                case EditorType.StandaloneModal: {
                        // The id comes from the target, but no existing editor is checked for; the
                        // modal is shown before returning.
                        Pair<AbstractEditorPresenter, IEditorView> newEditorPresenterWithView = CreateEditorSafely(GetEditorId(editorInfo.First, editorInfo.Second), ( aggregator ).AsPresenter(), mergeContext, obj, property, presenter.GetPresenterContext());
                        if (newEditorPresenterWithView == null) {
                            return null;
                        }
                        var newEditorPresenter = (AbstractStandaloneEditorPresenter)newEditorPresenterWithView.First;
                        newEditorPresenter.DisplayModal(false);
                        return newEditorPresenter;
                    }
                case EditorType.Docked: {
                        if (!forceNewEditor) {
                            // Unless forced, an existing docked tab for the same target is
                            // selected and returned instead of creating a second one.
                            if (( aggregator.MultipleEditorsPresenter ).HasEditorFor(editorInfo.First, editorInfo.Second)) {
                                aggregator.MultipleEditorsPresenter.SelectEditor(editorInfo.First, editorInfo.Second);
                                return aggregator.MultipleEditorsPresenter.SelectedEditor;
                            }
                        }
                        // Reuse-enabled editors also accept a standalone window already open for
                        // the target.
                        if (AllowsEditorReuse && !forceNewEditor) {
                            var editor = AggregatorPresenterExtensions.FindStandaloneEditorForProperty(aggregator, editorInfo.First, editorInfo.Second);
                            if (editor != null) {
                                editor.Activate();
                                return editor;
                            }
                        }
                        if (RequiresSlowOperation) {
                            // Creation runs inside the runtime's slow-operation wrapper; the local
                            // function below captures the same arguments.
                            return Runtime.Instance.DoSlowOperation(aggregator, OpenDockedEditorSlow);
                        }
                        return OpenDockedEditor(aggregator, presenter, obj, property, editorInfo.First, editorInfo.Second);
                    }
                case EditorType.StandaloneModeless: {
                        AbstractStandaloneEditorPresenter newEditorPresenter;
                        {
                            // forceNewEditor skips the lookup, so a second window for the same
                            // target can be opened.
                            AbstractStandaloneEditorPresenter existingEditor = forceNewEditor ? null : AggregatorPresenterExtensions.FindStandaloneEditorForProperty(aggregator, editorInfo.First, editorInfo.Second);
                            if (existingEditor != null) {
                                existingEditor.Activate();
                                {
                                    return existingEditor;
                                }
                            } else {
                                // MergeContext.None is passed explicitly; OpenEditor is only
                                // reached when the context is None anyway.
                                Pair<AbstractEditorPresenter, IEditorView> newEditorPresenterWithView2 = CreateEditorSafely(GetEditorId(editorInfo.First, editorInfo.Second), ( aggregator ).AsPresenter(), MergeContext.None, obj, property, presenter.GetPresenterContext());
                                if (newEditorPresenterWithView2 == null) {
                                    return null;
                                } else {
                                    newEditorPresenter = (AbstractStandaloneEditorPresenter)newEditorPresenterWithView2.First;
                                }
                            }
                        }
                        newEditorPresenter.Display();
                        return newEditorPresenter;
                    }
                default:
                    // Any kind outside the three handled values fails loudly with the kind
                    // appended to the message.
                    throw new InvalidOperationException(StringResources.LookupString(4696) + EditorKind);
            }
            // A parameterless local function closing over aggregator, presenter, obj, property and
            // editorInfo so it can be handed to DoSlowOperation as a delegate.
            AbstractEditorPresenter OpenDockedEditorSlow() {
                return OpenDockedEditor(aggregator, presenter, obj, property, editorInfo.First, editorInfo.Second);
            }
        }
    }

    private AbstractEditorPresenter OpenDockedEditor(IAggregatorPresenter aggregator, AbstractPresenter presenter, AbstractObject obj, PropertyDescriptor property, AbstractObject editorObject, PropertyDescriptor editorProperty) {
        // Docked editors are parented to the multiple-editors presenter, not to the aggregator.
        Pair<AbstractEditorPresenter, IEditorView> newDockedEditorPresenterWithView = CreateEditorSafely(GetEditorId(editorObject, editorProperty), ( aggregator.MultipleEditorsPresenter ).AsPresenter(), MergeContext.None, obj, property, presenter.GetPresenterContext());
        if (newDockedEditorPresenterWithView == null) {
            return null;
        }
        // Focus is recorded before AddEditor because adding a tab can change what is selected and
        // active. If the selected tab had focus, whatever tab is selected afterwards is activated;
        // otherwise the previously active editor, for example a standalone window, gets focus
        // back.
        var wasSelectedEditorActive = aggregator.MultipleEditorsPresenter.SelectedEditor != null && ( aggregator ).ActiveEditor == aggregator.MultipleEditorsPresenter.SelectedEditor;
        var activeEditor = wasSelectedEditorActive ? null : ( aggregator ).ActiveEditor;
        // The new presenter must be a canvas editor presenter or this cast throws.
        aggregator.MultipleEditorsPresenter.AddEditor(Pair.Create((AbstractCanvasEditorPresenter)newDockedEditorPresenterWithView.First, newDockedEditorPresenterWithView.Second));
        if (wasSelectedEditorActive) {
            if (aggregator.MultipleEditorsPresenter.SelectedEditor != null) {
                aggregator.MultipleEditorsPresenter.SelectedEditor.Activate();
            }
        } else if (activeEditor != null) {
            activeEditor.Activate();
        }
        return newDockedEditorPresenterWithView.First;
    }

    private string GetEditorId(AbstractObject obj, PropertyDescriptor property) {
        // The id is the serialized object id, plus a separator resource and the property name when
        // a property is given. With a null property it is just the object id, so the same target
        // always yields the same child presenter id.
        return obj.Id.SerializeToString() + ( property == null ? string.Empty : StringResources.LookupString(4706) + property.Name );
    }

    private void TrackEditorEvent(string eventName, AbstractEditorPresenter editorPresenter, MergeContext mergeContext, AbstractObject obj, PropertyDescriptor property) {
        // Adds the editor kind's name to every event so telemetry can split events by kind.
        EditorRegistry.SendTelemetryEvent(eventName, StringResources.LookupString(4704), EditorKind.ToString(), editorPresenter, mergeContext, obj, property);
    }

    public virtual string GetMergeLabel(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext) {
        bool isReadOnly;
        // A null or Self property means the editor targets the whole object, so the object's own
        // read-only flag applies.
        if (( property ) is SelfPropertyDescriptor || ( property == null )) {
            isReadOnly = obj.IsReadOnly;
        } else {
            isReadOnly = property.IsReadOnly(obj);
        }
        // Read-only targets and merges share one label format; editable targets use the other.
        // Both insert the object kind's display name for whole-object targets and the property's
        // display name otherwise.
        if (isReadOnly || ( mergeContext ).IsMerge()) {
            return StringUtils.F(StringResources.LookupString(4767), ( property == null || property is SelfPropertyDescriptor ) ? obj.AbstractObjectKind.GetDisplayName(obj) : property.GetDisplayName(obj));
        }
        return StringUtils.F(StringResources.LookupString(4749), ( property == null || property is SelfPropertyDescriptor ) ? obj.AbstractObjectKind.GetDisplayName(obj) : property.GetDisplayName(obj));
    }

    /// <summary>
    /// Same test as IsStandaloneModal in the base; they differ only if a subclass overrides one of
    /// them.
    /// </summary>
    public virtual bool IsModal {
        get {
            return EditorKind == EditorType.StandaloneModal;
        }
    }

    public virtual bool IsStandaloneModal {
        get {
            return EditorKind == EditorType.StandaloneModal;
        }
    }

    public virtual bool IsDockable {
        get {
            return false;
        }
    }

    /// <summary>
    /// The editor kind under the name the registry and the properties pane read.
    /// </summary>
    public EditorType EditorType => EditorKind;

    /// <summary>
    /// Icon shown beside the editor's entry in the property's value list; none by default.
    /// </summary>
    public virtual Icon GetIcon(AbstractObject obj, PropertyDescriptor property) {
        return Icon.Empty;
    }

    /// <summary>
    /// The interface's parent lookup is the resolved target, so overriding ResolveEditorTarget
    /// changes it too.
    /// </summary>
    Pair<AbstractObject, PropertyDescriptor> IPropertyMergeEditor.GetParent(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext) {
        return ResolveEditorTarget(obj, property, mergeContext);
    }

    public virtual bool SupportsMerge => false; // chosen: the tree holds no value for this

    public virtual bool SupportsUndo => true; // chosen: the tree holds no value for this

    public virtual bool SupportsPreview => false; // chosen: the tree holds no value for this

    public virtual bool IsReadOnly => false; // chosen: the tree holds no value for this
}

/// <summary>
/// Narrows the untyped hooks to one object type TObject; subclasses implement only the typed
/// overloads.
/// </summary>
abstract class ObjectEditorPresenterBase<TSelf, TObject> : EditorPresenterBase<TSelf> where TSelf : ObjectEditorPresenterBase<TSelf, TObject>, new() where TObject : class, IObject {
    protected abstract Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string editorId, AbstractPresenter parent, MergeContext mergeContext, TObject obj, PropertyDescriptor property);

    public sealed override bool CanMerge(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext) {
        // Objects that are not TObject are never mergeable by this editor.
        if (obj is TObject typedObjProp) {
            return CanMerge(typedObjProp, property, mergeContext);
        }
        return false;
    }

    protected virtual bool CanMerge(TObject obj, PropertyDescriptor property, MergeContext mergeContext) {
        // By default only whole-object targets, those with a null property, are mergeable.
        return property == null;
    }

    internal sealed override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string editorId, AbstractPresenter parent, MergeContext mergeContext, AbstractObject obj, PropertyDescriptor property, PresenterContext presenterContext, AbstractObject targetObject = null) {
        // The cast through object allows converting to the generic TObject; it throws if obj is
        // not a TObject. presenterContext and targetObject are not passed on to the typed
        // overload.
        return CreateEditor(editorId, parent, mergeContext, (TObject)(object)obj, property);
    }
}
