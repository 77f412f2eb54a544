/*
 * Models the root of the record editor tree, where each time a record is added it gets its own
 * representation, even if that record is already present. The children set holds those
 * representations, and usages counts how many there are for each record, so Records can list each
 * record once per occurrence. The nested commands add a record, chosen either from a short menu
 * list or from a picker, and remove a representation, updating both collections together.
 * RenumberIndexes sorts the representations and gives each record's occurrences a fresh index
 * sequence starting at 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter
{
    public sealed class RecordEditorRootFolder : TreeFolder<RecordEditorSimpleRecordRepresentation>, ICommandTarget
    {
        /// <summary>
        /// Only used to reach the owning eSpace, which supplies both the candidate records for the
        /// add menu and the context for the picker.
        /// </summary>
        private readonly AbstractObject owner;
        /// <summary>
        /// One entry per added occurrence. Its iteration order is not relied upon, because
        /// RenumberIndexes sorts before assigning indexes.
        /// </summary>
        private readonly HashSet<RecordEditorSimpleRecordRepresentation> children = new HashSet<RecordEditorSimpleRecordRepresentation>();
        /// <summary>
        /// Occurrence count per record, kept equal to the number of children for that record. A
        /// missing key means zero, because a key is removed when its count would drop to zero.
        /// </summary>
        private readonly IDictionary<AbstractNamedRecord, int> usages = new Dictionary<AbstractNamedRecord, int>();

        public RecordEditorRootFolder(AbstractObject owner, IEnumerable<AbstractNamedRecord> records)
            : base(Strings.RecordEditorTitle, null)
        {
            this.owner = owner;
            // Duplicates in the input are not merged: each occurrence becomes its own
            // representation with the next index for that record.
            records.Apply(r => AddRecordEditorSimpleRecord(r));
        }

        public IEnumerable<RecordEditorSimpleRecordRepresentation> Children => this.children;

        public IEnumerable<AbstractNamedRecord> Records
        {
            get
            {
                // Each record is yielded once per occurrence. For example, counts {A:2, B:1} yield
                // A, A, B.
                foreach (KeyValuePair<AbstractNamedRecord, int> usage in this.usages)
                {
                    for (int i = 0; i < usage.Value; i++)
                    {
                        yield return usage.Key;
                    }
                }
            }
        }

        private RecordEditorSimpleRecordRepresentation AddRecordEditorSimpleRecord(AbstractNamedRecord simpleRecord)
        {
            RecordEditorSimpleRecordRepresentation simpleRecordRepresentation;

            int usageCount;
            // The new representation's index is the count after the increment, so the first
            // addition of a record gets 1 and the third gets 3.
            if (!this.usages.TryGetValue(simpleRecord, out usageCount))
            {
                this.usages.Add(simpleRecord, 1);
                simpleRecordRepresentation = new RecordEditorSimpleRecordRepresentation(this, simpleRecord, 1);
            }
            else
            {
                this.usages[simpleRecord] = usageCount + 1;
                simpleRecordRepresentation = new RecordEditorSimpleRecordRepresentation(this, simpleRecord, usageCount + 1);
            }

            this.children.Add(simpleRecordRepresentation);
            return simpleRecordRepresentation;
        }

        internal void RenumberIndexes()
        {
            int currentIndex = 1;
            AbstractNamedRecord previousSimpleRecord = null;
            // Sorting with RecordComparer places all representations of the same record next to
            // each other (entities first). The index then restarts at 1 each time the record
            // changes; for example A, A, B becomes 1, 2, 1.
            foreach (RecordEditorSimpleRecordRepresentation simpleRecord in this.children.OrderBy(s => s, RecordEditorSimpleRecordRepresentation.RecordComparer.Instance))
            {
                // Records are compared by reference here, so only adjacent representations of the
                // very same record continue a sequence.
                if (previousSimpleRecord != simpleRecord.SimpleRecord)
                {
                    currentIndex = 1;
                }

                simpleRecord.Index = currentIndex++;
                previousSimpleRecord = simpleRecord.SimpleRecord;
            }
        }

        public sealed class RecordObjectRepresentationRootFolderCommandProvider : AutoRegistryCommandProvider<RecordObjectRepresentationRootFolderCommandProvider>
        {
            public override bool AppliesTo(InteractionType interactionType)
            {
                return interactionType.HasFlag(InteractionType.RecordEditorContextMenu);
            }

            protected override IEnumerable<ICommand> GetCommands(ICommandTarget target, IPresenter targetPresenter)
            {
                RecordEditorRootFolder rootFolder = target as RecordEditorRootFolder;
                if (rootFolder == null) return Enumerable.Empty<ICommand>();

                // Candidates are the user-visible, non-meta records of the owner's eSpace, in
                // their default sort order.
                AbstractNamedRecord[] availableRecords = rootFolder.owner.OwnerESpace.GetAllChildrenOfType<AbstractNamedRecord>()
                                                                   .Where(r => r.IsUserVisible && !r.IsMetaObject)
                                                                   .OrderBy(r => r)
                                                                   .ToArray();
                // The menu lists at most the first 20 candidates; other records can still be added
                // through the picker command.
                if (availableRecords.Length > 20) availableRecords = availableRecords.Take(20).ToArray();

                // One add command is created per candidate, and each one keeps the record it will
                // add.
                return availableRecords.Select(r => (ICommand)new AddRecordEditorSimpleRecord(r));
            }

            [Command(InteractionType.RecordEditorContextMenu, IsReadOnly = true)]
            public sealed class AddRecordEditorSimpleRecord : ParameterizedCommand<RecordEditorRootFolder>
            {
                private readonly AbstractNamedRecord simpleRecord;

                public AddRecordEditorSimpleRecord(AbstractNamedRecord simpleRecord)
                {
                    this.simpleRecord = simpleRecord;
                }

                protected override string GetDisplayName(RecordEditorRootFolder target, IPresenter targetPresenter)
                {
                    return Strings.AddNewStructureCommand + this.simpleRecord.DisplayNameForCommand();
                }

                protected override Icon GetIcon(RecordEditorRootFolder target, IPresenter targetPresenter)
                {
                    return this.simpleRecord.Icon;
                }

                protected override CommandResult InnerExecute(RecordEditorRootFolder target)
                {
                    // Adds a new occurrence and makes the new representation the selection.
                    return CommandResult.SelectCustomCommandTargets(target.AddRecordEditorSimpleRecord(this.simpleRecord).ToEnumerable<ICommandTarget>());
                }
            }
        }

        [Command(InteractionType.RecordEditorContextMenu, "(Add Another Entity / Structure...)", ShortcutKey = (ShortcutKey)1064)]
        public sealed class AddRecordEditorSimpleRecordWithPicker : AutoRegistryCommand<AddRecordEditorSimpleRecordWithPicker, RecordEditorRootFolder>
        {
            protected override CommandResult InnerExecute(RecordEditorRootFolder target, IPresenter targetPresenter)
            {
                // A temporary query record inside a throwaway user action, created only so the
                // picker has a record property to fill in.
                SimpleQueryRecord simpleQueryRecord = new SimpleQueryRecord(new SimpleQuery(new UserAction(target.owner.OwnerESpace, null), null), null);
                AbstractNamedRecord addedSimpleRecord = null;
                // The chosen record is read before the rollback below.
                if (Runtime.Instance.ShowPickerFor(targetPresenter.Aggregator, simpleQueryRecord, AbstractQueryRecord.RecordPropertyDescriptor, true))
                {
                    addedSimpleRecord = simpleQueryRecord.Record;
                }
                // The current command is rolled back whether or not the picker succeeded.
                Command.RollbackCurrentCommand(targetPresenter.Aggregator);

                if (addedSimpleRecord != null)
                {
                    return CommandResult.SelectCustomCommandTargets(target.AddRecordEditorSimpleRecord(addedSimpleRecord).ToEnumerable<ICommandTarget>());
                }

                // Cancelling the picker yields a null result and leaves the folder unchanged.
                return null;
            }
        }

        [Command(InteractionType.RecordEditorContextMenu, IsReadOnly = true, Icon = "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class RemoveRecordObjectRepresentation : AutoRegistryCommand<RemoveRecordObjectRepresentation, RecordEditorSimpleRecordRepresentation>
        {
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteShortcutKey;
            }

            public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteAlternativeShortcutKey;
            }

            protected override string GetDisplayName(RecordEditorSimpleRecordRepresentation target, IPresenter targetPresenter)
            {
                return Strings.DeleteCommand + target.SimpleRecord.DisplayNameForCommand();
            }

            protected override CommandResult InnerExecute(RecordEditorSimpleRecordRepresentation target)
            {
                // Removes the representation and then decrements its record's usage count. The
                // indexes of the remaining representations are not renumbered here.
                target.RootFolder.children.Remove(target);

                // At a count of 1 the key is removed entirely, so usages never holds a zero count.
                if(target.RootFolder.usages[target.SimpleRecord] == 1)
                {
                    target.RootFolder.usages.Remove(target.SimpleRecord);
                }
                else
                {
                    target.RootFolder.usages[target.SimpleRecord] = target.RootFolder.usages[target.SimpleRecord] - 1;
                }

                // After a removal, the root folder becomes the selection.
                return CommandResult.SelectCustomCommandTargets(((ICommandTarget)target.RootFolder).ToEnumerable<ICommandTarget>());
            }
        }
    }
}
