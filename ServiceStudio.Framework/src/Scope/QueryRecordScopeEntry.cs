/*
 * Represents a query record as a writable scope entry under the "Locals" folder, with its type,
 * icon, name and children all taken from the wrapped AbstractQueryRecord.
 */
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Model;

namespace ServiceStudio.Scope
{
    public sealed partial class QueryRecordScopeEntry : ScopeEntry
    {
        internal AbstractQueryRecord record;
        public override bool IsReadOnly => false;

        public override string ScopeTreeFolder => "Locals";

        /// <summary>
        /// When the query record has no Record yet, the eSpace's unknown record type is used
        /// instead of the anonymous structure, so the entry still has a type.
        /// </summary>
        public override AbstractType Type => this.record.Record != null ? this.record.Record.SingletonAnonymousStructure : this.record.OwnerESpace.GetUnknownRecordType();

        public override Icon Icon => this.record.Icon;

        public QueryRecordScopeEntry(ScopeEntry parent, AbstractObject context, AbstractQueryRecord record)
            : base(parent, context)
        {
            this.record = record;
        }

        protected override IEnumerable<ScopeEntry> GetChildren()
        {
            // Children are borrowed from the record's own scope entry, created with this entry as
            // parent; with no Record there are none.
            return this.record.Record == null ? Enumerable.Empty<ScopeEntry>() : this.record.Record.AsScopeEntry(this, context).Children;
        }

        public override AbstractObject OwnerObject => this.record;

        public override string Name => this.OwnerObject.NameForScope;
    }
}
