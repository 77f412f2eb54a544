/*
 * Describes what should happen in the views once a command finishes: which model objects to open
 * or select, an optional property, text selection or caret side, a feedback message, tree folders
 * to select, custom targets, or a dialog action to run. Callers build instances only through the
 * static factories, most of which funnel into the main private constructor. That constructor
 * copies the objects into an array, asserts none is null, and, when a caret side is given, asserts
 * there is exactly one object. Only the tree-tab flag, MergeContext and the object list (through
 * the + operator on a clone) can change after construction.
 */
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Properties;
using ServiceStudio.Telemetry;
using System;
using System.Collections.Generic;
using System.Linq;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;

namespace ServiceStudio.Commands
{
    public partial class CommandResult
    {
        /// <summary>
        /// Each entry holds a parent, a collection and a folder name, packed as Select(parent,
        /// collection, folder) does; it selects tree folders instead of objects.
        /// </summary>
        private Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>[] eSpaceTreeFolders;
        private readonly AbstractObject targetSelectableAncestor;
        /// <summary>
        /// No constructor leaves this null. It cannot be readonly because operator + assigns it on
        /// a memberwise clone after construction.
        /// </summary>
        private ServiceStudio.Model.AbstractObject[] objects;
        public ServiceStudio.Model.AbstractObject[] Objects => objects;

        private readonly PropertyDescriptor property;

        private readonly bool objectsOrPropertyShouldBeOpened;

        private readonly bool syncWithOtherPresenters;

        private readonly bool objectIsNew;

        private readonly TextSelection textSelection;

        private readonly MessageDefinition feedbackMessage;

        /// <summary>
        /// Null means no caret request. PutCaretAfterWidget sets true and PutCaretBeforeWidget sets
        /// false.
        /// </summary>
        private readonly bool? caretPosition;

        private readonly bool repeatCommand;

        private readonly bool skipActivatePresenter;

        /// <summary>
        /// Set together with targetSelectableAncestor, and only by the Select and SelectNew
        /// overloads that take an ancestor and a path; both are null in every other result.
        /// </summary>
        private readonly string[] pathToTargetFromSelectableAncestor;

        private readonly Action actionToInvokeAfterCommandEnds;

        private readonly bool expandDescendants;

        public bool Repeat => repeatCommand;

        public PropertyDescriptor Property => property;

        public bool ObjectsOrPropertyShouldBeOpened => objectsOrPropertyShouldBeOpened;

        /// <summary>
        /// Starts false. OpenNew, every SelectNew that builds directly, and the ancestor-path
        /// Select overloads switch it on through AllowingToChangeESpaceTreeTab.
        /// </summary>
        public bool AllowToChangeESpaceTreeTab { get; private set; }

        public bool ShouldSyncWithOtherPresenters => syncWithOtherPresenters;

        public bool ObjectIsNew => objectIsNew;

        public TextSelection TextSelection => textSelection;

        public Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>[] ESpaceTreeFolders => eSpaceTreeFolders;

        public MessageDefinition FeedbackMessage => feedbackMessage;

        public bool? CaretPosition => caretPosition;

        /// <summary>
        /// Has a public setter and nothing here reads it; operator + copies the same reference into
        /// its clone.
        /// </summary>
        public MergeContext MergeContext { get; set; }

        public bool SkipActivatePresenter => skipActivatePresenter;

        public bool ExpandDescendants => expandDescendants;

        public string[] PathToTargetFromSelectableAncestor => pathToTargetFromSelectableAncestor;

        public ServiceStudio.Model.AbstractObject TargetSelectableAncestor => targetSelectableAncestor;

        public Action ActionToInvokeAfterCommandEnds => actionToInvokeAfterCommandEnds;

        /// <summary>
        /// Mutates this instance and returns it so factories can chain it onto construction. The
        /// assertion requires the flag to still be false, so calling this twice on one result trips
        /// it.
        /// </summary>
        public CommandResult AllowingToChangeESpaceTreeTab()
        {
            DebugExtensions.MustBeFalse(AllowToChangeESpaceTreeTab);
            AllowToChangeESpaceTreeTab = true;

            return this;
        }

        /// <summary>
        /// Mirror of AllowingToChangeESpaceTreeTab: it asserts the flag is currently true before
        /// clearing it, and it also mutates in place.
        /// </summary>
        public CommandResult NotAllowingToChangeESpaceTreeTab()
        {
            DebugExtensions.MustBeTrue(AllowToChangeESpaceTreeTab);
            AllowToChangeESpaceTreeTab = false;

            return this;
        }

        /// <summary>
        /// Maps each object to its IdForTelemetry in order, so two objects give a two-element
        /// array. The ?? fallback yields an empty array if objects were ever null.
        /// </summary>
        public string[] ObjectsForTelemetry => Objects?.Select(o => o.IdForTelemetry).ToArray() ?? Array.Empty<string>();

        /// <summary>
        /// Chains into the main constructor with no objects, property, folders, message, text
        /// selection or caret. syncWithOtherPresenters therefore keeps its default of true. The
        /// body then stores the action that DisplayDialog passes.
        /// </summary>
        private CommandResult(Action action) : this(
            Enumerable.Empty<ServiceStudio.Model.AbstractObject>(),
            null,
            false,
            new List<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(),
            null,
            false,
            null,
            null)
        {
            this.actionToInvokeAfterCommandEnds = action;
        }


        /// <summary>
        /// Every parameter after message has a default, so factories pass only what differs. Note
        /// that syncWithOtherPresenters defaults to true here.
        /// </summary>
        private CommandResult(IEnumerable<ServiceStudio.Model.AbstractObject> objects, PropertyDescriptor property,
            bool objectsOrPropertyShouldBeOpened, IEnumerable<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>> eSpaceTreeFolders,
            MessageDefinition message, bool objectIsNew = false, TextSelection textSelection = null, bool? caretPosition = null, bool syncWithOtherPresenters = true, bool repeatCommand = false, bool skipActivatePresenter = false, string[] pathToTargetFromSelectableAncestor = null, ServiceStudio.Model.AbstractObject targetSelectableAncestor = null, bool expandDescendants = false)
        {
            this.objects = Array.Empty<ServiceStudio.Model.AbstractObject>();
            this.eSpaceTreeFolders = Array.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>();
            // ToArray takes a snapshot, so later changes to the caller's sequence do not show. A
            // null objects sequence makes the LINQ call throw ArgumentNullException.
            this.objects = objects.ToArray();
            // Checks every element, including elements of sequences that skipped AndCheckNotNull,
            // such as the one passed to Select(objs, folders).
            DebugExtensions.MustBeTrue(this.objects.All(obj => obj != null));
            this.property = property;
            this.objectsOrPropertyShouldBeOpened = objectsOrPropertyShouldBeOpened;
            this.objectIsNew = objectIsNew;
            this.textSelection = textSelection;
            // Folders are snapshotted the same way. A null folders sequence also throws here.
            this.eSpaceTreeFolders = eSpaceTreeFolders.ToArray();
            feedbackMessage = message;
            this.caretPosition = caretPosition;
            this.syncWithOtherPresenters = syncWithOtherPresenters;

            // Single throws InvalidOperationException unless there is exactly one object, so a
            // caret request with zero or several objects fails at construction. MustBe then checks
            // the parent against ITopLevelWidgetParent.
            if (caretPosition != null)
            {
                this.objects.Single().GetParent().MustBe<ITopLevelWidgetParent>();
            }

            this.repeatCommand = repeatCommand;
            this.skipActivatePresenter = skipActivatePresenter;
            this.pathToTargetFromSelectableAncestor = pathToTargetFromSelectableAncestor;
            this.targetSelectableAncestor = targetSelectableAncestor;
            this.expandDescendants = expandDescendants;
        }

        /// <summary>
        /// Leaves every other field at its default. So unlike the main constructor,
        /// ShouldSyncWithOtherPresenters is false here, and property, message and action are null.
        /// This is the only place customCommandTargets becomes non-null.
        /// </summary>
        private CommandResult(IEnumerable<ICommandTarget> customCommandTargets)
        {
            objects = Array.Empty<ServiceStudio.Model.AbstractObject>();
            eSpaceTreeFolders = Array.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>();

            this.customCommandTargets = customCommandTargets;

            // Objects and folders end up empty, so consumers of this result see targets only
            // through CustomCommandTargets.
            objects = EmptyArray<ServiceStudio.Model.AbstractObject>.Instance;
            eSpaceTreeFolders = EmptyArray<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>.Instance;
        }

        /// <summary>
        /// Used only for AbortCommandResult. Collections are empty, customCommandTargets is null
        /// and every flag is false, including ShouldSyncWithOtherPresenters.
        /// </summary>
        private CommandResult()
        {
            objects = Array.Empty<ServiceStudio.Model.AbstractObject>();
            eSpaceTreeFolders = Array.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>();
        }

        /// <summary>
        /// One instance shared by every caller, so anything that mutates it, such as the tree-tab
        /// methods or the MergeContext setter, affects all later uses.
        /// </summary>
        public static readonly CommandResult AbortCommandResult = new CommandResult();

        public static CommandResult RepeatCommand()
        {
            // Carries nothing to show and explicitly turns off syncing with other presenters; only
            // the repeat flag is set.
            return new CommandResult(new List<ServiceStudio.Model.AbstractObject>(), null, false, new List<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null, false, null, null, syncWithOtherPresenters: false, repeatCommand: true);
        }

        /// <summary>
        /// The Open factories pass true for objectsOrPropertyShouldBeOpened, while the Select
        /// factories pass false. AndCheckNotNull validates the single object before it is wrapped
        /// in a one-element sequence.
        /// </summary>
        public static CommandResult Open(ServiceStudio.Model.AbstractObject obj)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable(), null, true, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null);
        public static CommandResult Open(ServiceStudio.Model.AbstractObject obj, bool syncWithOtherPresenters)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable(), null, true, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null, syncWithOtherPresenters: syncWithOtherPresenters);
        /// <summary>
        /// Same as Open but marks the object as new (objectIsNew true) and then enables changing
        /// the tree tab.
        /// </summary>
        public static CommandResult OpenNew(ServiceStudio.Model.AbstractObject obj)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable(), null, true, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null, true).AllowingToChangeESpaceTreeTab();

        public static CommandResult Open(ServiceStudio.Model.AbstractObject obj, PropertyDescriptor property)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable(), property, true, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null);

        /// <summary>
        /// The text selection is passed through without a null check, unlike the Select overload
        /// that takes a property and a text selection.
        /// </summary>
        public static CommandResult Open(ServiceStudio.Model.AbstractObject obj, PropertyDescriptor property, TextSelection textSelection)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable(), property, true, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null, textSelection: textSelection);

        public static CommandResult OpenAndShowMessage(ServiceStudio.Model.AbstractObject obj, MessageDefinition messageDefinition)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable(), null, true, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), messageDefinition, false, null);
        /// <summary>
        /// Resolves the message from the id and parameters at construction time through
        /// MessageDefinition.GetMessage.
        /// </summary>
        public static CommandResult OpenAndShowMessage(ServiceStudio.Model.AbstractObject obj, MessageId messageId, params string[] parameters)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable(), null, true, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), MessageDefinition.GetMessage(messageId, parameters), false, null);

        public static CommandResult OpenAndShowMessage(ServiceStudio.Model.AbstractObject obj, PropertyDescriptor property, MessageDefinition messageDefinition)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable(), property, true, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), messageDefinition, false, null);
        public static CommandResult OpenAndShowMessage(ServiceStudio.Model.AbstractObject obj, PropertyDescriptor property, MessageId messageId, params string[] parameters)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable(), property, true, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), MessageDefinition.GetMessage(messageId, parameters), false, null);



        /// <summary>
        /// AndCheckNotEmpty covers the sequence as a whole, and the constructor's assertion catches
        /// null elements.
        /// </summary>
        public static CommandResult Open(IEnumerable<ServiceStudio.Model.AbstractObject> objs)
            => new CommandResult(objs.AndCheckNotEmpty(), null, true, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null);

        public static CommandResult Select(ServiceStudio.Model.AbstractObject obj)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable(), null, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null);

        /// <summary>
        /// Identical to Select(obj) except that skipActivatePresenter is set to true.
        /// </summary>
        public static CommandResult SelectWithoutActivatingTargetPresenter(ServiceStudio.Model.AbstractObject obj)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable(), null, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null, skipActivatePresenter: true);

        /// <summary>
        /// Setting caretPosition triggers the constructor's exactly-one-object check. The generic
        /// ToEnumerable types the sequence as AbstractObject.
        /// </summary>
        public static CommandResult PutCaretAfterWidget(AbstractWidget obj)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable<ServiceStudio.Model.AbstractObject>(), null, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null, caretPosition: true);

        public static CommandResult PutCaretBeforeWidget(AbstractWidget obj)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable<ServiceStudio.Model.AbstractObject>(), null, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null, caretPosition: false);

        /// <summary>
        /// Builds the selection from the position and 0, so position 4 gives TextSelection(4, 0).
        /// AsAbstractObject converts the interface so it fits the object list.
        /// </summary>
        public static CommandResult PutCaretAtPosition(IWidgetWithEditableText obj, int position)
        {
            TextSelection selection = new TextSelection(position, 0);
            return new CommandResult(obj.AndCheckNotNull().AsAbstractObject.ToEnumerable(), null, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null, textSelection: selection);
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if obj is not an AbstractObject. A null
        /// passes through the cast and is then checked by AndCheckNotNull in the overload it
        /// delegates to.
        /// </summary>
        public static CommandResult SelectNew(BridaNia.Model.IObject obj)
            => SelectNew((ServiceStudio.Model.AbstractObject)obj);

        public static CommandResult SelectNew(ServiceStudio.Model.AbstractObject obj)
            => SelectNew(obj, expandDescendants: false);

        /// <summary>
        /// Marks the object as new, optionally asks for its descendants to be expanded, and enables
        /// changing the tree tab.
        /// </summary>
        public static CommandResult SelectNew(ServiceStudio.Model.AbstractObject obj, bool expandDescendants)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable(), null, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null, true, expandDescendants: expandDescendants).AllowingToChangeESpaceTreeTab();

        /// <summary>
        /// Differs from the matching Select overload only in passing true for objectIsNew.
        /// </summary>
        public static CommandResult SelectNew(ServiceStudio.Model.AbstractObject target, ServiceStudio.Model.AbstractObject targetSelectableAncestor, string[] pathToTargetFromSelectableAncestor)
            => new CommandResult(target.AndCheckNotNull().ToEnumerable(), null, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null, true, null, pathToTargetFromSelectableAncestor: pathToTargetFromSelectableAncestor, targetSelectableAncestor: targetSelectableAncestor).AllowingToChangeESpaceTreeTab();

        public static CommandResult Select(ServiceStudio.Model.AbstractObject target, ServiceStudio.Model.AbstractObject targetSelectableAncestor, string[] pathToTargetFromSelectableAncestor)
            => new CommandResult(target.AndCheckNotNull().ToEnumerable(), null, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null, false, null, pathToTargetFromSelectableAncestor: pathToTargetFromSelectableAncestor, targetSelectableAncestor: targetSelectableAncestor).AllowingToChangeESpaceTreeTab();

        /// <summary>
        /// The positional false is objectIsNew; the rest are named so the property descriptor lands
        /// in the property slot.
        /// </summary>
        public static CommandResult Select(ServiceStudio.Model.AbstractObject target, ServiceStudio.Model.AbstractObject targetSelectableAncestor, PropertyDescriptor propertyDescriptor, string[] pathToTargetFromSelectableAncestor)
            => new CommandResult(target.AndCheckNotNull().ToEnumerable(), propertyDescriptor, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null, false, pathToTargetFromSelectableAncestor: pathToTargetFromSelectableAncestor, targetSelectableAncestor: targetSelectableAncestor).AllowingToChangeESpaceTreeTab();

        public static CommandResult Select(ServiceStudio.Model.AbstractObject target, ServiceStudio.Model.AbstractObject targetSelectableAncestor, PropertyDescriptor propertyDescriptor, TextSelection textSelection, string[] pathToTargetFromSelectableAncestor)
            => new CommandResult(target.AndCheckNotNull().ToEnumerable(), propertyDescriptor, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null, textSelection: textSelection, pathToTargetFromSelectableAncestor: pathToTargetFromSelectableAncestor, targetSelectableAncestor: targetSelectableAncestor).AllowingToChangeESpaceTreeTab();

        public static CommandResult SelectAndShowMessage(ServiceStudio.Model.AbstractObject obj, MessageDefinition messageDefinition)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable(), null, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), messageDefinition);

        public static CommandResult Select(ServiceStudio.Model.AbstractObject obj, PropertyDescriptor property)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable(), property, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null);

        /// <summary>
        /// Unlike Open with a text selection, this overload asserts that the selection is not null.
        /// </summary>
        public static CommandResult Select(ServiceStudio.Model.AbstractObject obj, PropertyDescriptor property, TextSelection textSelection)
            => new CommandResult(obj.AndCheckNotNull().ToEnumerable(), property, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null, textSelection: textSelection.AndCheckNotNull());

        public static CommandResult Select(IEnumerable<ServiceStudio.Model.AbstractObject> objs)
            => new CommandResult(objs.AndCheckNotEmpty(), null, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null);

        /// <summary>
        /// Checks the typed sequence is non-empty, then maps each item through AsAbstractObject.
        /// The lazy projection runs when the constructor calls ToArray.
        /// </summary>
        public static CommandResult Select<ObjectType>(IEnumerable<ObjectType> objs)
            where ObjectType : ServiceStudio.Model.Interfaces.IObject
            => new CommandResult(objs.AndCheckNotEmpty().Select(obj => obj.AsAbstractObject), null, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), null);

        /// <summary>
        /// Neither sequence is checked for emptiness, so an empty object list with folders gives a
        /// folder-only selection.
        /// </summary>
        public static CommandResult Select(IEnumerable<ServiceStudio.Model.AbstractObject> objs, IEnumerable<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>> folders)
            => new CommandResult(objs, null, false, folders, null);

        /// <summary>
        /// Selects one tree folder, identified by parent, collection and folder name, and no
        /// objects.
        /// </summary>
        public static CommandResult Select(ServiceStudio.Model.AbstractObject parent, CollectionMetadata collection, string folder)
            => new CommandResult(Enumerable.Empty<ServiceStudio.Model.AbstractObject>(), null, false, Triplet.Create(parent, collection, folder).ToEnumerable(), null);

        /// <summary>
        /// Carries only the feedback message; there are no objects, so nothing is opened or
        /// selected.
        /// </summary>
        public static CommandResult ShowMessage(MessageDefinition messageDefinition)
            => new CommandResult(Enumerable.Empty<ServiceStudio.Model.AbstractObject>(), null, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), messageDefinition);

        public static CommandResult ShowMessage(MessageId messageId, params string[] parameters)
            => new CommandResult(Enumerable.Empty<ServiceStudio.Model.AbstractObject>(), null, false, Enumerable.Empty<Triplet<ServiceStudio.Model.AbstractObject, CollectionMetadata, string>>(), MessageDefinition.GetMessage(messageId, parameters));

        /// <summary>
        /// Null for every result not built by SelectCustomCommandTargets.
        /// </summary>
        public IEnumerable<ICommandTarget> CustomCommandTargets => customCommandTargets;

        private IEnumerable<ICommandTarget> customCommandTargets;

        /// <summary>
        /// Stores the action for later invocation and carries no objects to open or select.
        /// </summary>
        public static CommandResult DisplayDialog(Action actionToShowDialog)
        {
            return new CommandResult(actionToShowDialog);
        }

        /// <summary>
        /// The sequence is stored by reference without a null check or copy, so later changes to it
        /// remain visible.
        /// </summary>
        public static CommandResult SelectCustomCommandTargets(IEnumerable<ICommandTarget> customCommandTargets)
        {
            return new CommandResult(customCommandTargets);
        }

        /// <summary>
        /// Lets callers combine results when one command's result is built from several steps.
        /// </summary>
        public static CommandResult operator +(CommandResult obj1, CommandResult obj2)
        {
            // A null side yields the other operand unchanged, and null plus null yields null.
            if (obj2 == null) { return obj1; }
            if (obj1 == null) { return obj2; }

            // Only the object lists are merged. The result is a copy of obj1, with obj2's objects
            // appended; obj1 is not changed. Every other setting (property, message, folders, flags,
            // action) stays as obj1 had it. For example, 2 objects plus 1 object gives a copy of obj1
            // with 3 objects.
            var result = (CommandResult)obj1.MemberwiseClone();
            // Concat keeps duplicates, so an object present in both results appears twice in the
            // merged list.
            result.objects = obj1.objects.Concat(obj2.objects).ToArray();
            return result;
        }
    }
}
