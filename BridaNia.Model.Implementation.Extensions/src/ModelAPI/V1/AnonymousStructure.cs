/*
 * Models an unnamed record type built from an ordered list of name/type pairs, each wrapped in an
 * AnonymousStructureAttribute owned by this structure. For serialization it reports the XIF type
 * rtRecord and derives a record-type string from the entity or structure keys of its attributes.
 * Matches tests whether it already holds exactly a given list of pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Extensions;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
    internal class AnonymousStructure : Type, IAnonymousStructure {
        private readonly Sequence<IAttribute, AnonymousStructureAttribute> attributes = new Sequence<IAttribute, AnonymousStructureAttribute>();

        public AnonymousStructure(Extension parent, IEnumerable<Tuple<string, IType>> attributes) : base(parent) {
            // Each attribute gets a null key, and a pair whose type is not a NamedRecordType
            // throws in the attribute constructor.
            this.attributes.AddRange(attributes.Select(a => new AnonymousStructureAttribute(this, a.Item1, null, a.Item2)));
        }

        public IEnumerable<IAttribute> Attributes => attributes;
        IEnumerable<IAttribute> IRecordType.Attributes => attributes;

        public override string XifType => "rtRecord";

        public override string XifRecordType => GetXifRecordType();

        protected override string TagName => throw new NotImplementedException();

        public override ExtensionCollectionIndex CollectionIndex => ExtensionCollectionIndex.AnonymousStructure;

        /// <summary>
        /// Throws on any non-empty name or any type that is not a named record type. Repeats of one
        /// type are numbered, with the first occurrence getting no suffix: types A, B, A with keys
        /// KA and KB give "KA, KB, KA,_2".
        /// </summary>
        private string GetXifRecordType() {
            if (Attributes.Any(a => a.Name != null && a.Name != string.Empty)) {
                throw new InvalidOperationException("Currently it is not possible to specify names for anonymous structure attributes");
            }
            if (Attributes.Any(a => !(a.DataType is NamedRecordType))) {
                throw new InvalidOperationException("Currently only Entities and Structures are supported as the type of an anonymous structure attribute");
            }

            var bldr = new StringBuilder();
            var dict = new Dictionary<NamedRecordType, int>();
            foreach (var item in attributes) {
                var dt = (NamedRecordType)item.DataType;
                dict.TryGetValue(dt, out var val);
                dict[dt] = ++val;
                if (!bldr.IsEmpty()) {
                    bldr.Append(" ");
                }
                bldr.Append($"{dt.ObjectKey},");
                if (val != 1) {
                    bldr.Append($"_{val}");
                }
            }
            return bldr.ToString();
        }

        /// <summary>
        /// Compares by position: the stored Name against the raw tuple name, and the data type by
        /// reference.
        /// </summary>
        internal bool Matches(IEnumerable<Tuple<string, IType>> attributes) {
            if (attributes.Count() != this.attributes.Count) {
                return false;
            }

            for (var i = 0; i < this.attributes.Count; i++) {
                var extension = this.attributes[i];
                var user = attributes.ElementAt(i);
                if (extension.Name != user.Item1 || extension.DataType != user.Item2) {
                    return false;
                }
            }

            return true;
        }
    }
}
