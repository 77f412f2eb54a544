/*
 * Defines the symbols and sequence views the suffix tree works on. Symbol wraps either an element
 * value or a numbered end marker. SymbolSequence gives any sequence value equality, a hash and
 * text, and its Concat and SubSequence build views that read through to their sources instead of
 * copying. SymbolSequenceMatch records two start positions and a length in a tree's concatenated
 * sequence and tests whether matches overlap.
 */
using System;
using System.Linq;
using System.Text;

namespace ServiceStudio.Merge.SuffixTrees {
   /// <summary>
   /// An end marker has a nonzero code and a default Value, while an element has code 0. Two
   /// symbols are equal only when both code and value agree, so end markers of different sequences
   /// never match each other or any element.
   /// </summary>
   public struct Symbol<ElementType> {
      private readonly int sequenceEndSymbolCode;
      public readonly ElementType Value;

      public Symbol(ElementType value) {
         this.sequenceEndSymbolCode = 0;
         this.Value = value;
      }

      internal Symbol(int sequenceEndSymbolCode) {
         this.sequenceEndSymbolCode = sequenceEndSymbolCode;
         this.Value = default(ElementType);
      }

      public bool IsSequenceEnd {
         get {
            return this.sequenceEndSymbolCode != 0;
         }
      }

      public override bool Equals(object obj) {
         if (!(obj is Symbol<ElementType>)) return false;
         Symbol<ElementType> other = (Symbol<ElementType>)obj;
         return this.sequenceEndSymbolCode == other.sequenceEndSymbolCode && object.Equals(this.Value, other.Value);
      }

      public override int GetHashCode() {
         // Value is default for end markers; with a reference ElementType that is null and
         // hashes as 0.
         return this.sequenceEndSymbolCode.GetHashCode() ^ (this.Value == null ? 0 : this.Value.GetHashCode());
      }

      public override string ToString() {
         // End markers print as $ followed by their code, such as $2 for the second sequence.
         if (this.IsSequenceEnd) return "$" + this.sequenceEndSymbolCode;
         else return this.Value.ToString();
      }
   }

   public class SymbolSequences {
      public static SymbolSequence<char> Create(string value) {
         return new ConcreteSymbolSequence<char>(new StringSequence(value));
      }
   }

   public abstract class SymbolSequence<ElementType> {

      /// <summary>
      /// Only ConcreteSymbolSequence overrides this; views and concatenations cannot be terminated.
      /// </summary>
      public virtual void Terminate(int sequenceNumber) {
         throw new InvalidOperationException();
      }

      public abstract int Length {
         get;
      }

      public abstract Symbol<ElementType> this[int index] {
         get;
      }

      /// <summary>
      /// Returns a view over both sequences; indexing later walks through every nested
      /// concatenation.
      /// </summary>
      public SymbolSequence<ElementType> Concat(SymbolSequence<ElementType> otherSeq) {
         return new SymbolSequenceList<ElementType>(this, otherSeq);
      }

      public virtual SymbolSequence<ElementType> SubSequence(int startIndex, int endIndex) {
         return new SubSymbolSequence<ElementType>(this, startIndex, endIndex);
      }

      /// <summary>
      /// Sealed, so every sequence compares element by element whatever its concrete type.
      /// </summary>
      public sealed override bool Equals(object obj) {
         SymbolSequence<ElementType> other = obj as SymbolSequence<ElementType>;
         if (other == null) return false;
         var thisLen = this.Length;
         var otherLen = other.Length;
         if (thisLen != otherLen) return false;

         for (int i = 0; i < thisLen; ++i) {
            if (!this[i].Equals(other[i])) return false;
         }
         return true;
      }

      /// <summary>
      /// Uses only the first symbol, which equal sequences share, so it agrees with Equals; an
      /// empty sequence hashes as 0.
      /// </summary>
      public sealed override int GetHashCode() {
         if (this.Length <= 0) return 0;
         return this[0].GetHashCode();
      }

      public sealed override string ToString() {
         var builder = new StringBuilder();
         for (int i = 0; i < Length; ++i) {
            builder.Append(this[i].ToString());
         }
         return builder.ToString();
      }
   }

   internal sealed class SymbolSequenceList<ElementType> : SymbolSequence<ElementType> {
      private SymbolSequence<ElementType> seq1;
      private SymbolSequence<ElementType> seq2;

      public SymbolSequenceList(SymbolSequence<ElementType> seq1, SymbolSequence<ElementType> seq2) {
         this.seq1 = seq1;
         this.seq2 = seq2;
      }

      public override int Length {
         get {
            return this.seq1.Length + this.seq2.Length;
         }
      }
      /// <summary>
      /// Indexes past seq1 continue in seq2: with a seq1 of length 4, index 6 reads seq2[2].
      /// </summary>
      public override Symbol<ElementType> this[int index] {
         get {
            if (index < this.seq1.Length) return this.seq1[index];
            return this.seq2[index - this.seq1.Length];
         }
      }
   }

   internal class SymbolSequenceMatch<ElementType> {
      private SuffixTree<ElementType> tree;
      private int startIndex1;
      private int startIndex2;
      private int length;

      public int StartIndex1 {
         get { return this.startIndex1; }
      }

      public int StartIndex2 {
         get { return startIndex2; }
      }

      public SymbolSequenceMatch(SuffixTree<ElementType> tree, int startIndex1, int startIndex2, int length) {
         this.tree = tree;
         this.startIndex1 = startIndex1;
         this.startIndex2 = startIndex2;
         this.length = length;
      }

      public override string ToString() {
         return this.tree.SubSequence(this.startIndex1, this.startIndex1 + this.length).ToString() + " [@" + this.startIndex1+":"+this.startIndex2+", len=" + this.length + "]";
      }

      /// <summary>
      /// An overlap in either sequence counts.
      /// </summary>
      public bool Overlaps(SymbolSequenceMatch<ElementType> other) {
         return Overlaps(this.startIndex1, this.length, other.startIndex1, other.length) ||
             Overlaps(this.startIndex2, this.length, other.startIndex2, other.length);
      }

      /// <summary>
      /// Compares inclusive ranges. Start 2 length 3 (2..4) and start 4 length 2 (4..5) give max 4
      /// &lt;= min 4, an overlap; starting the second at 5 gives 5 &gt; 4, no overlap.
      /// </summary>
      private static bool Overlaps(int startIndex, int length, int otherStartIndex, int otherLength) {
         int max = Math.Max(startIndex, otherStartIndex);
         int min = Math.Min(startIndex + length - 1, otherStartIndex + otherLength - 1);
         return max <= min;
      }
   }
}
