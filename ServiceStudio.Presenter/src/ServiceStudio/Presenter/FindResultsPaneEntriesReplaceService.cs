/*
 * Shows a modal tree picker of candidate replacements for one model object. Once the user confirms
 * a candidate and accepts any warnings, it hands the find-result entries to
 * ReplaceCommands.Replace. GetIndexForObject maps the target's runtime type to a replacement
 * index, which decides the tree root, which objects and child collections are walked, and which
 * objects may actually be chosen. GetFilterFunctions wraps that index into the delegates the
 * filtered tree presenter calls, keeping containers visible when some descendant is a valid
 * choice. Replace wires the dialog events and tracks the chosen object and replacement count in
 * captured locals.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Dedicated service to run the replacement operation in the elements found in "Find in References"
    /// </summary>
    public class FindResultsPaneEntriesReplaceService
    {
        /// <summary>
        /// Maps a target type to the factory of its index. GetIndexForObject takes the first key,
        /// in enumeration order, that the target's type can be assigned to, so when a type matches
        /// several keys the earlier entry wins. Both variable keys build the same
        /// VariablesReplacementIndex.
        /// </summary>
        private static readonly IDictionary<Type, Func<AbstractObject, AbstractReplacementIndex>> indexByType =
            new Dictionary<Type, Func<AbstractObject, AbstractReplacementIndex>>()
            {
                { typeof(IExecuteActionTarget), TypedReplacementIndex<IExecuteActionTarget>.Constructor },
                { typeof(IGlobalExecuteActionTarget), TypedReplacementIndex<IGlobalExecuteActionTarget>.Constructor },
                { typeof(IProcess), TypedReplacementIndex<IProcess>.Constructor },
                { typeof(IWebBlock), TypedReplacementIndex<IWebBlock>.Constructor },
                { typeof(IWebDestination), TypedReplacementIndex<IWebDestination>.Constructor },
                { typeof(AbstractNamedRecord), TypedReplacementIndex<AbstractNamedRecord>.Constructor },
                { typeof(AbstractRole), TypedReplacementIndex<AbstractRole>.Constructor },
                { typeof(AbstractException), TypedReplacementIndex<AbstractException>.Constructor },
                { typeof(AbstractImage), TypedReplacementIndex<AbstractImage>.Constructor },
                { typeof(AbstractTheme), TypedReplacementIndex<AbstractTheme>.Constructor },
                { typeof(AbstractGlobalVariable), VariablesReplacementIndex.Constructor },

                { typeof(AbstractAttribute), TypedReducedScopeReplacementIndex<AbstractAttribute, AbstractNamedRecord>.Constructor },
                { typeof(AbstractStaticRecord), TypedReducedScopeReplacementIndex<AbstractStaticRecord, AbstractEntity>.Constructor },
                { typeof(AbstractQueryParameter), TypedReducedScopeReplacementIndex<AbstractQueryParameter, AbstractQuery>.Constructor },
                { typeof(SimpleQueryRecord), TypedReducedScopeReplacementIndex<SimpleQueryRecord, SimpleQuery>.Constructor },
                { typeof(EmailScreen), TypedReplacementIndex<EmailScreen>.Constructor },

                { typeof(AbstractScopedVariable), VariablesReplacementIndex.Constructor },
                { typeof(AbstractNode), AbstractNodeReplacementIndex.Constructor },
                { typeof(AbstractWidget), AbstractWidgetReplacementIndex.Constructor },
            };

        /// <summary>
        /// Per-target rules. Each instance is built for one object to be replaced and is queried by
        /// the delegates from GetFilterFunctions and by Replace for the tree root.
        /// </summary>
        public abstract class AbstractReplacementIndex
        {
            protected readonly AbstractObject objectToBeReplaced;

            /// <summary>
            /// The default tree root is the target's owner eSpace; subclasses may narrow it to a
            /// closer ancestor.
            /// </summary>
            public virtual AbstractObject GetRoot()
            {
                return objectToBeReplaced.OwnerESpace;
            }

            /// <summary>
            /// Decides whether an object may appear in the tree at all, before checking whether it
            /// is a valid choice.
            /// </summary>
            public abstract bool ObjectFilter(AbstractObject obj);

            /// <summary>
            /// Lets the tree skip a whole child collection without enumerating its elements.
            /// </summary>
            public abstract bool CollectionFilter(AbstractObject parent, CollectionMetadata collectionMetadata);

            /// <summary>
            /// Decides whether an object can be the chosen replacement, as opposed to only being
            /// shown as a path to one.
            /// </summary>
            public abstract bool IsValidReplacement(AbstractObject obj);

            protected AbstractReplacementIndex(AbstractObject objectToBeReplaced)
            {
                this.objectToBeReplaced = objectToBeReplaced;
            }
        }

        /// <summary>
        /// Index whose valid replacements are instances of the type argument; the argument is named
        /// Type, so inside this class that name means the argument, not System.Type.
        /// </summary>
        public class TypedReplacementIndex<Type> : AbstractReplacementIndex where Type : class, IObject
        {
            public static AbstractReplacementIndex Constructor(AbstractObject objectToBeReplaced) =>
                new TypedReplacementIndex<Type>(objectToBeReplaced);

            public TypedReplacementIndex(AbstractObject objectToBeReplaced) : base(objectToBeReplaced)
            { }

            public override bool ObjectFilter(AbstractObject obj)
            {
                // A user action always passes. Any other action flow passes only when it has the
                // same parent as the target, so flows under other parents are hidden.
                if (obj is AbstractActionFlow)
                {
                    if (obj is AbstractUserAction)
                        return true;
                    return obj.GetParent() == objectToBeReplaced.GetParent();
                }
                return true;
            }

            /// <summary>
            /// Prunes collections whose metadata says they cannot hold a child of the type
            /// argument.
            /// </summary>
            public override bool CollectionFilter(AbstractObject parent, CollectionMetadata collectionMetadata) =>
                parent.MayHaveChildrenOfTypeInCollection<Type>(collectionMetadata);

            public override bool IsValidReplacement(AbstractObject obj) => obj is Type;
        }

        /// <summary>
        /// Used when no key of indexByType matches. It shows everything and accepts any object
        /// whose runtime type equals or derives from the target's runtime type.
        /// </summary>
        public sealed class FallbackReplacementIndex : AbstractReplacementIndex
        {
            public static AbstractReplacementIndex Constructor(AbstractObject objectToBeReplaced) =>
                new FallbackReplacementIndex(objectToBeReplaced);

            private FallbackReplacementIndex(AbstractObject cso) : base(cso) { }

            public override bool ObjectFilter(AbstractObject obj) => true;

            public override bool CollectionFilter(AbstractObject parent, CollectionMetadata collectionMetadata) => true;

            public override bool IsValidReplacement(AbstractObject obj) =>
                obj.GetType().IsTypeOrDescendantOf(objectToBeReplaced.GetType());
        }

        /// <summary>
        /// Same type rule as its base, but the tree is rooted at the target's nearest ScopeType
        /// ancestor. For example, an attribute is offered replacements only from inside its own
        /// record.
        /// </summary>
        public class TypedReducedScopeReplacementIndex<Type, ScopeType>
            : TypedReplacementIndex<Type> where Type : class, IObject where ScopeType : AbstractObject
        {
            public static new AbstractReplacementIndex Constructor(AbstractObject objectToBeReplaced) =>
                new TypedReducedScopeReplacementIndex<Type, ScopeType>(objectToBeReplaced);

            private readonly AbstractObject root;

            public TypedReducedScopeReplacementIndex(AbstractObject objectToBeReplaced) : base(objectToBeReplaced)
            {
                // The ancestor is resolved once here, so GetRoot returns the same object for the
                // whole dialog.
                root = objectToBeReplaced.FindParent<ScopeType>().AndCheckNotNull();
            }

            public override AbstractObject GetRoot() => root;
        }

        /// <summary>
        /// Variables qualify by visibility relative to the target's scope and by having the same
        /// VariableType as the target.
        /// </summary>
        public sealed class VariablesReplacementIndex : TypedReplacementIndex<AbstractVariable>
        {
            private readonly AbstractType variableType;
            private readonly AbstractObject scopeClass;

            public static new AbstractReplacementIndex Constructor(AbstractObject objectToBeReplaced) =>
                new VariablesReplacementIndex(objectToBeReplaced);

            public VariablesReplacementIndex(AbstractObject objectToBeReplaced) : base(objectToBeReplaced)
            {
                // This cast throws InvalidCastException when the target is not an
                // AbstractVariable.
                variableType = ((AbstractVariable)objectToBeReplaced).VariableType;
                scopeClass = FindScope(objectToBeReplaced);
            }

            private static AbstractObject FindScope(AbstractObject objectToBeReplaced)
            {
                // The nearest holder of local variables (an action, a screen or a block) is tried
                // first, then the owner eSpace. The result can be null.
                return objectToBeReplaced.FindParent<IParent<LocalVariable>>() as AbstractObject
                    ?? objectToBeReplaced.FindParent<ESpace>();
            }

            /// <summary>
            /// Keeps the owner eSpace as the root; scoping is done by ObjectFilter instead.
            /// </summary>
            public override AbstractObject GetRoot() => base.GetRoot();

            /// <summary>
            /// Example: the target is a local of action A, so scopeClass is A. A candidate whose
            /// scope is A passes. A candidate scoped to the eSpace passes when A is a child of it.
            /// A candidate scoped to another action B fails, because A is not inside B.
            /// </summary>
            public override bool ObjectFilter(AbstractObject obj)
            {
                AbstractObject objectAncestorScope = FindScope(obj);

                if (objectAncestorScope != null)
                {
                    if (objectAncestorScope == scopeClass)
                    {
                        return true;
                    }

                    return scopeClass != null && scopeClass.IsChildOf(objectAncestorScope);
                }

                // Objects with no scope of their own: global variables and the target's scope
                // object pass, and then anything inside or enclosing the target's scope.
                if (obj is AbstractGlobalVariable
                    || obj == scopeClass)
                {
                    return true;
                }

                if (scopeClass == null)
                {
                    return false;
                }

                if (obj.IsChildOf(scopeClass))
                {
                    return true;
                }

                return scopeClass.IsChildOf(obj);
            }


            public override bool IsValidReplacement(AbstractObject obj)
            {
                // VariableType is compared by reference, so a candidate of another type object
                // fails even if it looks alike.
                return base.IsValidReplacement(obj)
                       && ((AbstractVariable)obj).VariableType == variableType;
            }
        }

        /// <summary>
        /// Nodes are offered only from the target's direct parent, and only those whose kind is a
        /// top-level scope entry.
        /// </summary>
        public sealed class AbstractNodeReplacementIndex : TypedReplacementIndex<AbstractNode>
        {
            private readonly AbstractObject root;

            public static new AbstractReplacementIndex Constructor(AbstractObject objectToBeReplaced) =>
                new AbstractNodeReplacementIndex(objectToBeReplaced);

            public AbstractNodeReplacementIndex(AbstractObject objectToBeReplaced) : base(objectToBeReplaced)
            {
                // Taken once at construction, so the root stays fixed even if the target moves
                // while the dialog is open.
                root = objectToBeReplaced.GetParent();
            }

            public override AbstractObject GetRoot() => root;

            public override bool IsValidReplacement(AbstractObject obj) =>
                base.IsValidReplacement(obj) && obj.AbstractObjectKind.IsTopLevelScopeEntry;
        }

        /// <summary>
        /// Widgets are rooted at the nearest content node and must have a non-empty name to be
        /// chosen.
        /// </summary>
        public sealed class AbstractWidgetReplacementIndex : TypedReducedScopeReplacementIndex<AbstractWidget, AbstractContentNode>
        {
            public static new AbstractReplacementIndex Constructor(AbstractObject objectToBeReplaced) =>
                new AbstractWidgetReplacementIndex(objectToBeReplaced);

            public AbstractWidgetReplacementIndex(AbstractObject objectToBeReplaced) : base(objectToBeReplaced)
            { }

            public override bool IsValidReplacement(AbstractObject obj) =>
                base.IsValidReplacement(obj) && !StringUtils.IsEmpty(obj.Name);
        }

        /// <summary>
        /// The delegates handed to the tree presenter: ObjectFilter and CollectionFilter decide
        /// which rows are shown, and ObjectFilterValidObject decides whether a row counts as a
        /// choice.
        /// </summary>
        public struct FilterFunctions
        {
            public Func<AbstractObject, string, bool, bool> ObjectFilter { get; internal set; }

            public Func<AbstractObject, bool> ObjectFilterValidObject { get; internal set; }

            public Func<AbstractObject, CollectionMetadata, bool, string, bool> CollectionFilter { get; internal set; }
        }

        /// <summary>
        /// Placeholder text for the tree's search box.
        /// </summary>
        public const string FilterPlaceholder = "Search replacement";

        /// <summary>
        /// Returns a pair: the result of ReplaceCommands.Replace, and the count produced while
        /// checking warnings. Returns null when the dialog is cancelled. Every entry is cast to
        /// FindResult, so entries of another type fail the cast.
        /// </summary>
        public static Pair<int, int> Replace(
           AbstractObject target,
           string title,
           IAggregatorPresenter aggregatorPresenter,
           IEnumerable<FindResultsPaneEntry> entries)
        {
            string emptyMessage = "There are no valid elements.";
            AbstractObject TargetObject = target;

            AbstractReplacementIndex replacementIndex = GetIndexForObject(TargetObject);

            FilterFunctions Filters = GetFilterFunctions(TargetObject, replacementIndex);

            int replaceTotal = 0;
            AbstractObject chosenObject = null;
            // The tree view is created together with the dialog window, and is later given to the
            // tree presenter through CreateTreePresenter.
            ValueTuple<IDialogWindowView, IDialogView, ITreeView> dialogViews
                = ViewImplementationProvider.Instance.CreateDialogWindowView<ITreeView>(
                    (ITopLevelView)aggregatorPresenter.GetView(), title, null);

            IDialogWindowView dialog = dialogViews.Item1;
            IDialogView dialogView = dialogViews.Item2;
            ITreeView treeView = dialogViews.Item3;

            treeView.IsPadded = true;

            dialogView.Type = DialogType.Info;

            // CreateTreePresenter is passed as a factory so the tree presenter is created with the
            // dialog presenter as its parent.
            ValueTuple<IDialogEditorWindowPresenter, IFilteredObjectTreePresenter> presenters
                = PresenterFactory.Current.CreateDialogEditorWindow<IFilteredObjectTreePresenter>(
                    emptyMessage,
                    aggregatorPresenter,
                    dialog,
                    CreateTreePresenter);

            IDialogEditorWindowPresenter dialogPresenter = presenters.Item1;
            IFilteredObjectTreePresenter TreePresenter = presenters.Item2;

            // The tree has exactly one root, the one chosen by the index.
            TreePresenter.AddRoots(replacementIndex.GetRoot().ToEnumerable());

            ((IPresenterWithSelection)TreePresenter).SelectionChangedByUser += OnSelectionChanged;
            // chosenObject changes only through SelectionChangedByUser, so a confirmation acts on
            // the last selection the user made.
            TreePresenter.SelectionConfirmed += ConfirmSelection;

            dialogView.GetFooterActions += GetFooterActions;
            dialogView.FooterActionTriggered += OnFooterActionTriggered;

            // Builds the footer before any selection exists, while chosenObject is still null.
            dialogView.RefreshFooter();

            // Blocks until closed. It yields true only through ConfirmSelection's Close(true); a
            // cancel closes with false.
            bool accepted = dialogPresenter.DisplayModal();

            if (accepted)
            {
                // replaceTotal holds the count written by ValidateReplace during the confirmation
                // that closed the dialog.
                return Pair.Create(
                    ReplaceCommands.Replace(
                        aggregatorPresenter,
                        TargetObject,
                        chosenObject,
                        null,
                        null,
                        entries.Cast<FindResult>()),
                    replaceTotal);
            }

            return null;

            // Local functions

            IFilteredObjectTreePresenter CreateTreePresenter(IPresenter parent) =>
                PresenterFactory.Current.CreateFilteredObjectTreePresenter(
                    emptyMessage,
                    parent,
                    treeView,
                    FilterPlaceholder,
                    Filters.ObjectFilter,
                    Filters.CollectionFilter,
                    0,
                    null);

            // Uses the single selected item. If there is none, it falls back to the filtered
            // leaves and takes one only through FirstIfSingleOrDefault. The result is kept only
            // when IsInReplacementScope accepts it, so a folder or container row yields null.
            AbstractObject GetSelectedObject() =>
                (((IPresenterWithSelection)TreePresenter).Selection.FirstIfSingleOrDefault()
                    ?? TreePresenter.GetFilteredLeafObjects(null).FirstIfSingleOrDefault()) is AbstractObject ao
                    && Filters.ObjectFilterValidObject(ao) ? ao : null;

            // The out argument writes the captured replaceTotal. When the user declines the
            // warnings, the dialog stays open so another candidate can be picked.
            void ConfirmSelection()
            {
                if (chosenObject == null)
                    return;

                bool valid = ValidateReplace(aggregatorPresenter, TargetObject, chosenObject, entries, out replaceTotal);

                if (valid)
                {
                    dialogPresenter.Close(true);
                }
            }

            void OnSelectionChanged()
            {
                chosenObject = GetSelectedObject();
                dialogView.RefreshFooter();
            }

            // The first argument tells the picker whether a candidate is chosen. It is read again
            // on every RefreshFooter, which OnSelectionChanged triggers.
            DialogFooterAction[] GetFooterActions() =>
                ElementPickerProvider.GetDialogFooterActions(
                    chosenObject != null,
                    true,
                    false).ToArray();

            // Keys other than confirm and cancel are ignored.
            void OnFooterActionTriggered(string actionKey)
            {
                // Footer Element Picker Actions
                switch (actionKey)
                {
                    case DialogFooterElementConstants.CustomActionConfirm:
                        ConfirmSelection(); // Will close, if all goes well
                        break;

                    case DialogFooterElementConstants.CustomActionCancel:
                        dialogPresenter.Close(false);
                        break;
                }
            }
        }

        /// <summary>
        /// Asks ReplaceCommands for warnings about replacing with this candidate, which also yields
        /// replaceTotal. With no warnings it returns true at once; otherwise the user must answer
        /// Yes.
        /// </summary>
        private static bool ValidateReplace(IAggregatorPresenter presenter, AbstractObject objectToBeReplaced, AbstractObject replacement, IEnumerable<FindResultsPaneEntry> entries, out int replaceTotal)
        {
            IList<MessageDefinition> warnings = ReplaceCommands.GetReplaceWarnings(
                presenter,
                objectToBeReplaced,
                replacement,
                null,
                entries.Cast<FindResult>(),
                out replaceTotal
            );

            if (!warnings.IsEmpty())
            {
                // The details of all warnings are joined into one text, shown in a single prompt.
                string message = warnings.Select(it => it.Detail).StrCat("\"null\"");
                if (Runtime.Instance.ShowMessage(presenter, MessageDefinition.GetMessage(PresenterMessageId.Replace_Warning, message)) != ShowMessageResult.Yes)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the index for a target. When no key of indexByType is assignable from the
        /// target's runtime type, the fallback index is used.
        /// </summary>
        public static AbstractReplacementIndex GetIndexForObject(AbstractObject objectToBeReplaced)
        {
            Func<AbstractObject, AbstractReplacementIndex> result = FallbackReplacementIndex.Constructor;

            Type objType = objectToBeReplaced.GetType();

            foreach (KeyValuePair<Type, Func<AbstractObject, AbstractReplacementIndex>> pair in indexByType)
            {
                if (pair.Key.IsAssignableFrom(objType))
                {
                    result = pair.Value;
                    break;
                }
            }

            return result(objectToBeReplaced);
        }

        public static FilterFunctions GetFilterFunctions(
            AbstractObject objectToBeReplaced,
            AbstractReplacementIndex index)
        {
            // Tree row filter. An object is shown when it is itself a valid choice, or when one of
            // its child collections leads to one. This keeps folders and containers visible as
            // paths.
            bool MatchesObject(
                AbstractObject candidate, // The object that the filter will test
                string filter,
                bool alreadyPassedFolderFilter)
            {
                // Rejects the target itself, hidden objects, objects the index excludes, and
                // objects whose meta-object flag differs from the target's.
                if (candidate == objectToBeReplaced
                    || !candidate.IsUserVisible
                    || !index.ObjectFilter(candidate)
                    || candidate.IsMetaObject != objectToBeReplaced.IsMetaObject)
                {
                    return false;
                }

                if (IsInReplacementScope(candidate))
                {
                    return true;
                }

                // If this element and his children don't comply, that elements are also included if they have a valid child
                return MatchesChildCollections(candidate, filter, alreadyPassedFolderFilter);
            }

            // Folders are never chosen directly, but count as in scope when any entry is, checked
            // recursively. An empty folder is out of scope.
            bool IsInReplacementScope(AbstractObject candidate)
            {
                if (candidate == objectToBeReplaced)
                {
                    return false;
                }

                var candidateModelFolder = candidate as AbstractModelFolder;
                if (candidateModelFolder != null)
                {
                    return candidateModelFolder.Entries.Any(it => IsInReplacementScope(it.AsAbstractObject));
                }

                return index.IsValidReplacement(candidate);
            }

            // Collections with a custom view parent are skipped in the first loop and reached only
            // through CustomViewCollections, which receives the filter string.
            bool MatchesChildCollections(AbstractObject parent, string filter, bool alreadyPassedFolderFilter)
            {
                foreach (CollectionMetadata collection in parent.ChildCollections)
                {
                    if (collection.HasCustomViewParent)
                    {
                        continue;
                    }

                    if (MatchesCollection(parent, collection, alreadyPassedFolderFilter, filter))
                    {
                        return true;
                    }
                }

                foreach (CollectionMetadata customView in parent.CustomViewCollections(true, filter))
                {
                    if (MatchesCollection(parent, customView, alreadyPassedFolderFilter, filter))
                    {
                        return true;
                    }
                }

                return false;
            }

            // Checks whether any element of one collection passes MatchesObject, after the index's
            // collection filter.
            bool MatchesCollection(
                AbstractObject parent,
                CollectionMetadata collectionMetadata,
                bool alreadyPassedFolderFilter,
                string filterString = null)
            {
                if (!index.CollectionFilter(parent, collectionMetadata))
                {
                    return false;
                }

                // For eSpace tree group owners, the folder a collection belongs to matters. After
                // a folder filter has passed, only the collection whose folder equals filterString
                // is searched. Otherwise only collections outside any folder are searched.
                if (parent.AbstractObjectKind.IsESpaceTreeGroupOwner)
                {
                    if (alreadyPassedFolderFilter)
                    {
                        if (filterString != collectionMetadata.ESpaceTreeFolder)
                        {
                            return false;
                        }
                    }
                    else if (collectionMetadata.ESpaceTreeFolder != null)
                    {
                        return false;
                    }
                }

                ISSCollection col = collectionMetadata.GetCollection(parent);
                // A null collection counts as no match. Elements are tested with a null filter, so
                // folder matching applies only at the first level.
                return col?.AsAbstractObjectEnumerable.Any(ado => MatchesObject(ado, null, alreadyPassedFolderFilter)) ?? false;
            }

            // The three local functions share objectToBeReplaced and index through closure, so the
            // returned delegates keep using this target's index.
            return new FilterFunctions
            {
                ObjectFilter = MatchesObject,
                ObjectFilterValidObject = IsInReplacementScope,
                CollectionFilter = MatchesCollection
            };
        }
    }
}
