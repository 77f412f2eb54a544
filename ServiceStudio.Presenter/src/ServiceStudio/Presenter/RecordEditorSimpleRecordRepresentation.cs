/*
 * Represents one occurrence of a record in the record editor tree, linked back to the root folder
 * that owns it. Its display name combines the record with a per-record index, which the root
 * folder assigns on creation and can reassign when it renumbers. The nested comparer defines the
 * sort order used for that renumbering.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Presenter
{
    public sealed class RecordEditorSimpleRecordRepresentation : ICommandTarget
    {
        private readonly AbstractNamedRecord simpleRecord;
        /// <summary>
        /// Not readonly, because RecordEditorRootFolder.RenumberIndexes overwrites it through the
        /// internal Index setter.
        /// </summary>
        private int index;
        private readonly RecordEditorRootFolder rootFolder;

        public RecordEditorSimpleRecordRepresentation(RecordEditorRootFolder rootFolder, AbstractNamedRecord simpleRecord, int index)
        {
            this.rootFolder = rootFolder;
            this.simpleRecord = simpleRecord;
            this.index = index;
        }

        public int Index
        {
            get { return this.index; }
            internal set { this.index = value; }
        }

        public Icon Icon => this.simpleRecord.Icon;

        /// <summary>
        /// Recomputed on every read, so it picks up changes to Index right away.
        /// </summary>
        public string DisplayName => SimpleRecordRefererUtils.GetName(this.simpleRecord, this.index, AbstractAttributeKind<AnonymousStructureAttribute.Kind>.Instance);

        public RecordEditorRootFolder RootFolder => this.rootFolder;

        public AbstractNamedRecord SimpleRecord => this.simpleRecord;

        public override string ToString()
        {
            return DisplayName;
        }

        ESpace ICommandTarget.OwnerESpace => this.simpleRecord.OwnerESpace;

        internal class RecordComparer : IComparer<RecordEditorSimpleRecordRepresentation>
        {
            public static readonly RecordComparer Instance = new RecordComparer();

            private RecordComparer() { }

            /// <summary>
            /// Any entity sorts before any non-entity; for example, an entity compared with a
            /// structure returns -1. When both or neither are entities,
            /// AbstractObjectComparer.Default decides the order.
            /// </summary>
            public int Compare(RecordEditorSimpleRecordRepresentation x, RecordEditorSimpleRecordRepresentation y)
            {
                if (x.SimpleRecord is AbstractEntity && y.SimpleRecord is AbstractEntity == false)
                {
                    return -1;
                }
                else if (x.SimpleRecord is AbstractEntity == false && y.SimpleRecord is AbstractEntity)
                {
                    return 1;
                }

                return AbstractObjectComparer.Default.Compare(x.SimpleRecord, y.SimpleRecord);
            }
        }
    }
}
