/*
 * Keeps a process-wide set of property merge editors and picks, for an object, an optional
 * property and a merge context, the editor that will build the presenter. CreateEditorPresenter
 * parses an id string into an object and property, FindElement asks the registered editors through
 * GetCandidates, and the chosen editor creates the presenter. Register and GetCandidates share one
 * lock on the registry type. SendTelemetryEvent reports editor actions with the same handling of
 * the self property. JavascriptSourceEditor is one such editor: it opens a modeless dialog outside
 * a merge, or a paired local/foreign scope tree view inside one.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.Merge.DoublePresenter;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using ServiceStudio.WeakReferences;

static class EditorRegistry
{
    /// <summary>
    /// Every read and write happens under the lock on typeof(EditorRegistry); as a set, it keeps a
    /// registered instance only once.
    /// </summary>
    static readonly HashSet<IPropertyMergeEditor> RegisteredEditors = new HashSet<IPropertyMergeEditor>();

    public static void Register(IPropertyMergeEditor editor)
    {
        // The editor is expected to be an AutoRegistryType, and the result of Add goes to
        // AndCheckResult, so registering the same instance twice gives false there.
        DebugExtensions.MustBe<AutoRegistryType>(editor);
        lock (typeof(EditorRegistry))
        {
            DebugExtensions.AndCheckResult(RegisteredEditors.Add(editor));
        }
    }

    [DebuggerNonUserCode]
    public static AbstractEditorPresenter CreateEditorPresenter(string id, AbstractPresenter scope, MergeContext context)
    {
        // With no separator in the id, target.Second is null and the editor is chosen for the
        // whole object.
        Pair<AbstractObject, PropertyDescriptor> target = ParseId(id, context);
        // The id is parsed against the given context, and the presenter is created for the same
        // context.
        return FindElement(target.First, target.Second, context).CreateEditorPresenter(scope, context, target.First, target.Second, null, true);
    }

    public static IPropertyMergeEditor FindElement(AbstractObject obj, PropertyDescriptor property, MergeContext context)
    {
        IEnumerable<IPropertyMergeEditor> candidates = GetCandidates(obj, property, context);
        // GetCandidates is lazy, so each FirstOrDefault re-runs it, taking the lock and calling
        // CanMerge again; an editor that allows the merge wins, else the first candidate, else
        // null.
        return candidates.FirstOrDefault(editor => editor.IsMergeAllowed(obj, property, context)) ?? candidates.FirstOrDefault();
    }

    public static IEnumerable<IPropertyMergeEditor> GetCandidates(AbstractObject obj, PropertyDescriptor property, MergeContext context)
    {
        // A self property means the object's default property outside a merge and the whole object
        // (null) inside one, so editors never see the self descriptor.
        if (property is SelfPropertyDescriptor)
        {
            property = context.IsNone() ? obj.DefaultProperty : null;
        }
        // Because this is an iterator, the lock stays held while the caller enumerates, until the
        // loop ends or the enumerator is disposed.
        lock (typeof(EditorRegistry))
        {
            // Editors that support merging come first; OrderBy is stable, so within each group the
            // set's own order stands.
            foreach (IPropertyMergeEditor editor in RegisteredEditors.OrderBy(candidate => candidate.SupportsMerge ? 0 : 1))
            {
                if (editor.CanMerge(obj, property, context))
                {
                    yield return editor;
                }
            }
        }
    }

    [DebuggerNonUserCode]
    static Pair<AbstractObject, PropertyDescriptor> ParseId(string idString, MergeContext context)
    {
        // Only the first separator splits the id: everything before it is the object id, and the
        // property name starts one character after its index.
        int separatorIndex = idString.IndexOf(StringResources.LookupString(4777));
        string objectId;
        string propertyName;
        if (separatorIndex == -1)
        {
            objectId = idString;
            propertyName = null;
        }
        else
        {
            objectId = idString.Substring(0, separatorIndex);
            propertyName = idString.Substring(separatorIndex + 1);
        }
        AbstractObject obj = new AbstractObjectIdentifier(objectId).GetAbstractObject();
        PropertyDescriptor property = null;
        // A null or empty property name leaves property null, meaning the object itself.
        if (!StringUtils.IsEmpty(propertyName))
        {
            property = obj.GetPropertyByName(propertyName);
            if (property == null)
            {
                // Fallback over the properties reported for the object in this context: Single
                // throws unless exactly one has this object as owner and the given name.
                property = PropertiesExtensions.GetProperties(obj, (owner, descriptor) => true, context, false)
                    .Single(pair => ReferenceEquals(pair.First, obj) && pair.Second.Name == propertyName).Second;
            }
        }
        return Pair.Create<AbstractObject, PropertyDescriptor>(obj, property);
    }

    internal static void SendTelemetryEvent(string category, string source, string action, AbstractEditorPresenter editor, MergeContext context, AbstractObject obj, PropertyDescriptor property)
    {
        // Destination ends up as the display name of the property that GetCandidates would use, or
        // null when there is no object, no property, or a self property inside a merge.
        string destination = null;
        if (obj != null)
        {
            if (property is SelfPropertyDescriptor)
            {
                if (context.IsNone())
                {
                    PropertyDescriptor defaultProperty = obj.DefaultProperty;
                    destination = defaultProperty != null ? defaultProperty.GetDisplayName(obj) : null;
                }
                else
                {
                    destination = null;
                }
            }
            else
            {
                destination = property != null ? property.GetDisplayName(obj) : null;
            }
        }

        // The object may be null and its fields are then sent as null, but the editor is read
        // without a check and must be set.
        TelemetryParameters parameters = new TelemetryParameters();
        parameters.Add(StringResources.LookupString(4783), StringResources.LookupString(4773));
        parameters.Add(StringResources.LookupString(4791), obj?.Key.ToString());
        parameters.Add(StringResources.LookupString(4807), obj != null ? obj.AbstractObjectKind.TagName : null);
        parameters.Add(StringResources.LookupString(4822), destination);
        parameters.Add(StringResources.LookupString(4836), editor.Id);
        parameters.Add(StringResources.LookupString(4848), editor.GetType().ToString());
        parameters.Add(StringResources.LookupString(3330), editor.View?.Caption);
        parameters.Add(StringResources.LookupString(3345), action);
        parameters.Add(StringResources.LookupString(3374), obj != null ? obj.FullPath(false, true) : null);
        // Category and source are passed through unchanged, along with the parameters built above.
        SSTelemetry.SystemEvent.Generic(category, source, (string)null, (string)null, parameters, false);
    }
}

/// <summary>
/// Edits a JavascriptNode's source in a standalone modeless dialog, or shows local and foreign
/// scope trees side by side during a merge.
/// </summary>
sealed class JavascriptSourceEditor : ObjectEditorPresenterBase<JavascriptSourceEditor, JavascriptNode>
{
    const string HelpAction = "Help";
    const string DoneAction = "Done";
    public const string DoneActionName = "Done";

    public override EditorType EditorKind
    {
        get
        {
            return EditorType.StandaloneModeless;
        }
    }

    protected override bool CanMerge(JavascriptNode javascript, PropertyDescriptor property, MergeContext context)
    {
        // A null property, the whole node, is accepted in every context; outside a merge only the
        // source property is too, and inside a merge nothing else.
        if (property == null)
        {
            return true;
        }
        if (context.IsNone())
        {
            return property == JavascriptNode.JavascriptSourcePropertyDescriptor;
        }
        return false;
    }

    protected override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string id, AbstractPresenter scope, MergeContext context, JavascriptNode javascript, PropertyDescriptor property)
    {
        if (context.IsNone())
        {
            string caption = javascript.DisplayName;
            IAggregatorPresenter aggregator = scope.Aggregator;
            // The dialog's window, dialog and editor views are created under the aggregator's
            // top-level view, captioned with the node's display name.
            var (windowView, dialogView, editorView) = ViewImplementationProvider.Instance.CreateDialogWindowView<IJSEditorView>((ITopLevelView)aggregator.View, caption, (string)null);
            var (dialogPresenter, editorPresenter) = PresenterFactory.Current.CreateDialogEditorWindow<IJSEditorPresenter>(id, aggregator, windowView,
                parent => PresenterFactory.Current.CreateJSEditorPresenter(id, parent, editorView, javascript));

            // Local function capturing the presenters made above: one action id closes the dialog
            // and another shows help for the editor; other ids are ignored.
            void OnFooterAction(string actionId)
            {
                if (actionId == StringResources.LookupString(3379))
                {
                    dialogPresenter.Close();
                    return;
                }
                if (actionId == StringResources.LookupString(3382))
                {
                    editorPresenter.AsPresenter().ShowHelpForPresenter();
                }
            }

            IDialogViewModule dialogModule = (IDialogViewModule)dialogView;
            dialogModule.Type = DialogType.Modeless;
            // The dialog asks for its buttons through GetFooterActions and reports clicks through
            // OnFooterAction.
            dialogModule.GetFooterActions += GetFooterActions;
            dialogModule.FooterActionTriggered += OnFooterAction;
            return new Pair<AbstractEditorPresenter, IEditorView>(dialogPresenter.AsEditorPresenter(), (IEditorView)editorView);
        }

        // In a merge the match supplies both sides; a side without an object gets a null tree from
        // CreateScopeTree.
        Match match = javascript.ForcedMatchOrMatch;
        IMergeEditorPresenter mergeScope = (IMergeEditorPresenter)scope;
        IDoubleView doubleView = mergeScope.CreateDoubleView<IDoubleView>();
        // TreeSelectionSynchronizer is passed to the double presenter together with the two scope
        // tree presenters.
        return new Pair<AbstractEditorPresenter, IEditorView>(
            (AbstractEditorPresenter)PresenterFactory.Current.CreateDoublePresenter<IJSScopeTreePresenter>(id, mergeScope, doubleView, javascript.MatchTree,
                (localId, foreignId, parent) => (
                    CreateScopeTree(localId, parent, MergeContext.LocalPresenter, doubleView.CreateInnerLocalView<ITreeView>(), match.LocalObject),
                    CreateScopeTree(foreignId, parent, MergeContext.ForeignPresenter, doubleView.CreateInnerForeignView<ITreeView>(), match.ForeignObject),
                    (IMatchElementsSelectionService)null),
                TreeSelectionSynchronizer.Instance),
            (IEditorView)doubleView);
    }

    DialogFooterAction[] GetFooterActions()
    {
        // A help button on the left with no label, and a primary button on the right labelled with
        // its own id.
        return new DialogFooterAction[]
        {
            new DialogFooterAction
            {
                id = StringResources.LookupString(3365),
                label = string.Empty,
                actionType = DialogFooterActionType.Help,
                alignment = DialogFooterActionAlignment.Left,
                isEnabled = true
            },
            new DialogFooterAction
            {
                id = StringResources.LookupString(3384),
                label = StringResources.LookupString(3384),
                actionType = DialogFooterActionType.Primary,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = true
            }
        };
    }

    IJSScopeTreePresenter CreateScopeTree(string id, IPresenter parent, MergeContext context, ITreeView view, AbstractObject obj)
    {
        // Returns null for a missing merge side instead of casting a null object.
        if (obj == null)
        {
            return null;
        }
        return PresenterFactory.Current.CreateJSScopeTreePresenter(id, parent, context, view, (JavascriptNode)obj);
    }
}
