/*
 * Represents the order of one child collection of a matched object as a mergeable property pair.
 * For each merge source, the value is read from the owner object's child collection at
 * CollectionIndex. That value is then rendered either as comma-separated text or as LCS atoms for
 * diffing. The constructor compares the local and foreign sequences once, and that cached result,
 * together with a widget check, decides IsVisible and whether Dump writes anything. Merging runs
 * the base merge first and then asks the local object to merge its sequence orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStudio.Common;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Merge {
	
    public class CollectionOrderPropertyPair : PropertyPair {
        private CollectionMetadata collectionMetadata;
        /// <summary>
        /// Computed only in the constructor, so later edits to the sequences do not update it.
        /// </summary>
        private readonly bool hasChangesInObjectsInCommon;

        public CollectionMetadata CollectionMetadata {
            get { return collectionMetadata; }
        }

        public CollectionIndex CollectionIndex {
            get { return CollectionMetadata.Index; }
        }

        /// <summary>
        /// No property descriptor backs a collection order, so this is null and CorrespondsTo
        /// returns false for every descriptor.
        /// </summary>
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor Property {
            get { return null; }
        }
		
		public override bool IsCollectionOrder {
			get { return true; }
		}

		/// <summary>
		/// The base constructor receives the label of the collection index followed by " Order".
		/// </summary>
		public CollectionOrderPropertyPair(Match match, CollectionMetadata collectionMetadata) : base(match, GetPropertyName(collectionMetadata)) {
            this.collectionMetadata = collectionMetadata;

            // collectionMetadata must already be assigned here, because GetValue reaches it
            // through CollectionIndex.
            var propertyValueLocal = (ISSSequence)GetValue(MergeSource.Local);
            var propertyValueForeign = (ISSSequence) GetValue(MergeSource.Foreign);

            this.hasChangesInObjectsInCommon = !SequencesAreEqualForObjectsInCommon(propertyValueLocal, propertyValueForeign);
        }

        private static string GetPropertyName(CollectionMetadata collection) {
            return collection.Index.ToString().ToLabel() + " Order";
        }

        /// <summary>
        /// Null when the owner object is missing for that source; callers cast the result to
        /// ISSSequence and handle null themselves.
        /// </summary>
        internal override object GetValue(MergeSource source) {
            var ownerObject = GetOwnerObject(source);
            return (ownerObject == null)
                ? null
                : ownerObject.GetChildCollection(CollectionIndex);
        }

        internal override string GetDisplayValue(MergeSource source) {
            var sequence = (ISSSequence)GetValue(source);
			return (sequence == null)
				? null
                : SequenceToString(sequence);
        }
		
		internal override IEnumerable<LCSAtom> GetLCSSequence(MergeSource source, LCSStringMinimumDetailLevel detailLevel) {
			var sequence = (ISSSequence)GetValue(source);
			return (sequence == null)
				? Enumerable.Empty<LCSAtom>()
                : SequenceToLCSSequence(sequence);
		}

		private static string SequenceToString(ISSSequence seq) {
            var result = new StringBuilder();
            foreach (var obj in seq.AsAbstractObjectEnumerable) {
                if (result.Length != 0) {
                    result.Append(", ");
                }
                result.Append(obj.DisplayName);
            }
            return result.ToString();
        }

        private static IEnumerable<LCSAtom> SequenceToLCSSequence(ISSSequence seq) {
            var atoms = new LCSAtom[seq.Count];
            for (var i = 0; i < seq.Count; i++) {
                var obj = seq[i];
                // Every atom except the last carries the trailing separator, so joining the atoms
                // gives the same text as SequenceToString: [A, B, C] becomes "A, ", "B, ", "C",
                // and each atom also keeps its object.
                var atomValue = obj.DisplayName + (i == seq.Count - 1 ? "" : ", ");
                atoms[i] = new LCSAtom(atomValue, obj);
            }

            return atoms;
        }

        internal override bool IsEqualFor(MergeSource source1, MergeSource source2) {
            var seq1 = (ISSSequence)GetValue(source1);
            var seq2 = (ISSSequence)GetValue(source2);
            return SequencesAreEqual(seq1, seq2);
        }

        /// <summary>
        /// Equal only when both are null, or when both have the same count and each position holds
        /// objects for which AreMatchedAndNotForceMatched is true.
        /// </summary>
        private static bool SequencesAreEqual(ISSSequence seq1, ISSSequence seq2) {
            if (seq1 == null) {
                return seq2 == null;
            }
            if (seq2 == null) {
                return false;
            }

            if (seq1.Count != seq2.Count) {
                return false;
            }

            for (var i = 0; i < seq1.Count; i++) {
                if (!Match.AreMatchedAndNotForceMatched(seq1[i], seq2[i])) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Walks both sequences together, skipping any element whose MatchType is not None, and
        /// requires each remaining pair to be matched. The walk stops when either side runs out, so
        /// trailing elements of the longer side are never compared. Example: [A, x, B] against [A',
        /// B'], where only x is not None, compares A with A' and then B with B', and returns true.
        /// </summary>
        private static bool SequencesAreEqualForObjectsInCommon(ISSSequence seq1, ISSSequence seq2) {
            if (seq1 == null) {
                // With one side null, the result is true only when no element of the other side
                // has MatchType None.
                return seq2 == null || seq2.Cast<AbstractObject>().All(obj => obj.Match.MatchType != MatchType.None);
            }

            if (seq2 == null) {
                return seq1.Cast<AbstractObject>().All(obj => obj.Match.MatchType != MatchType.None);
            }

            var index1 = 0;
            var index2 = 0;

            while (index1 < seq1.Count && index2 < seq2.Count) {
                if (seq1[index1].Match.MatchType != MatchType.None) {
                    index1++;
                } else if (seq2[index2].Match.MatchType != MatchType.None) {
                    index2++;
                } else if (!Match.AreMatched(seq1[index1], seq2[index2])) {
                    return false;
                } else {
                    index1++;
                    index2++;
                }
            }

            return true;
        }
	
        public override bool CorrespondsTo(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propDesc){
            return false;
        }
        
		public override bool IsActualObjectProperty {
			get {
				return false;
			}
		}
		
        public override bool IsVisible {
            get {
                // Hidden for widget matches, and also when the constructor found the compared
                // elements of the local and foreign sequences equal.
                return !(Match.AnyObject is AbstractWidget) && hasChangesInObjectsInCommon;
            }
        }

        internal override void Dump(IndentedWriter writer) {
            if (IsVisible) {
                base.Dump(writer);
            }
        }

		public override bool HasSpecificMerge {
			get { return true; }
		}

		public override void Merge() {
			base.Merge();
			Match.LocalObject.MergeSequencesOrder();
		}
	}
}
