/*
 * Builds a generalized suffix tree over one or more symbol sequences and finds matches they share.
 * Each AddSequence call terminates its sequence with its own end symbol and appends it to one
 * concatenated sequence. It then inserts the suffixes in phases, one per symbol, using suffix
 * links and JumpTo to find where each suffix ends. Nodes store index ranges into the concatenated
 * sequence, read through SubSymbolSequence views, and leaves left open during the phases are
 * closed by FinishAddition. From the second sequence on, CheckSequencesUsage marks the subtrees
 * holding leaves of every sequence, and CollectMUMs and GetMUMs use those marks to pick matches
 * common to the first two sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ServiceStudio.Merge.SuffixTrees {
   /// <summary>
   /// Wraps an underlying sequence and, once Terminate has run, adds one end symbol after its last
   /// element. Before that, the default end symbol has code 0, so IsSequenceEnd is false and Length
   /// counts only the underlying elements.
   /// </summary>
   internal sealed class ConcreteSymbolSequence<ElementType> : SymbolSequence<ElementType> {
      private IUnderlyingSequence<ElementType> value;
      private Symbol<ElementType> sequenceEndSymbol;

      /// <summary>
      /// sequenceNumber becomes the end symbol's code. AddSequence passes the 1-based count of
      /// sequences, so each sequence's terminator differs from every other one.
      /// </summary>
      public override void Terminate(int sequenceNumber) {
         this.sequenceEndSymbol = new Symbol<ElementType>(sequenceNumber);
      }

      public ConcreteSymbolSequence(IUnderlyingSequence<ElementType> value) {
         this.value = value;
      }
      public override Symbol<ElementType> this[int index] {
         get {
            // The position just past the underlying data is the terminator: for "ab", index 2
            // returns it, and Length is 3 after Terminate.
            if (index == this.value.Length) return this.sequenceEndSymbol;
            else return new Symbol<ElementType>(this.value[index]);
         }
      }

      public override int Length {
         get {
            return this.value.Length + (this.sequenceEndSymbol.IsSequenceEnd ? 1 : 0);
         }
      }
   }

   /// <summary>
   /// Adapts a string to IUnderlyingSequence&lt;char&gt; so it can back a ConcreteSymbolSequence.
   /// </summary>
   internal sealed class StringSequence : IUnderlyingSequence<char> {
      private string value;

      public StringSequence(string value) {
         this.value = value;
      }
      public int Length {
         get {
            return this.value.Length;
         }
      }
      public char this[int index] {
         get {
            return this.value[index];
         }
      }
   }

   /// <summary>
   /// A view of baseSequence from startIndex up to, but not including, endIndex. No symbols are
   /// copied; indexes are shifted by startIndex.
   /// </summary>
   internal class SubSymbolSequence<ElementType> : SymbolSequence<ElementType> {
      private SymbolSequence<ElementType> baseSequence;
      private int startIndex;
      private int endIndex;

      public SubSymbolSequence(SymbolSequence<ElementType> baseSequence, int startIndex, int endIndex) {
         this.baseSequence = baseSequence;
         this.startIndex = startIndex;
         this.endIndex = endIndex;
      }

      public override int Length {
         get {
            return this.endIndex - this.startIndex;
         }
      }

      public override Symbol<ElementType> this[int index] {
         get {
            return this.baseSequence[index + this.startIndex];
         }
      }

      /// <summary>
      /// Offsets are added to this view's start, so the new view points straight at baseSequence
      /// instead of nesting views: a view starting at 5 asked for (1, 3) covers base range 6..8.
      /// </summary>
      public override SymbolSequence<ElementType> SubSequence(int startIndex, int endIndex) {
         return new SubSymbolSequence<ElementType>(this.baseSequence, startIndex + this.startIndex, endIndex + this.startIndex);
      }
   }

   /// <summary>
   /// A tree node whose path label, the symbols from the root down to it, is the range
   /// labelStart..PathEnd of the tree's concatenated sequence. Its edge label is the last
   /// EdgeLength symbols of that range.
   /// </summary>
   internal sealed class SuffixNode<ElementType> {
      /// <summary>
      /// labelEnd value marking a leaf whose end follows the tree's SequenceEnd, so the leaf grows
      /// with every phase until FinishAddition fixes it.
      /// </summary>
      public const int LeafLabelEnd = -1;
      private SuffixTree<ElementType> tree;
      private SuffixNode<ElementType> parent;
      private SuffixNode<ElementType> suffixLink;
      private bool isSuffixLinked;
      /// <summary>
      /// Start of the whole path label, not of the incoming edge.
      /// </summary>
      private int labelStart;
      private int labelEnd;
      /// <summary>
      /// Keyed by the first symbol of each child's edge label; null for leaves.
      /// </summary>
      private Dictionary<Symbol<ElementType>, SuffixNode<ElementType>> children;
      /// <summary>
      /// Further start positions whose suffix ends at this same leaf, added under rule 1.
      /// </summary>
      private int[] additionalLabels;
      /// <summary>
      /// 1-based number of the sequence a leaf belongs to; 0 for the root and internal nodes.
      /// </summary>
      private int textNumber;
      /// <summary>
      /// Bit k is set when the subtree has a leaf of sequence k+1. A byte holds eight bits, hence
      /// maxSequences.
      /// </summary>
      private byte hasLeafForSequence;
      private const int maxSequences = 8;
      private static byte[] allSet, bitMask;

      /// <summary>
      /// bitMask[k] is 1 &lt;&lt; k and allSet[k] has bits 0..k set: for k = 0, 1, 2 they are 1, 3
      /// and 7.
      /// </summary>
      static SuffixNode() {
         bitMask = new byte[maxSequences];
         allSet = new byte[maxSequences];
         bitMask[0] = 1;
         allSet[0] = 1;
         for (int i = 1; i < maxSequences; ++i) {
            bitMask[i] = (byte)(bitMask[i - 1] << 1);
            allSet[i] = (byte)(bitMask[i] + allSet[i - 1]);
         }
      }

      private void SetHasLeafForSequence(int textNumber) {
         this.hasLeafForSequence |= bitMask[textNumber - 1];
      }

      /// <summary>
      /// True when every sequence added so far has a leaf below this node; with two sequences the
      /// mask must equal allSet[1] = 3. The mask is filled only by CheckSequencesUsage.
      /// </summary>
      public bool HasLeavesForAllSequences {
         get {
            return this.hasLeafForSequence == allSet[this.tree.SequencesCount - 1];
         }
      }

      public SuffixNode(SuffixTree<ElementType> tree) {
         this.tree = tree;
         parent = null;
         suffixLink = null;
         labelStart = 0;
         labelEnd = 0;
         children = new Dictionary<Symbol<ElementType>, SuffixNode<ElementType>>();
         additionalLabels = null;
         this.textNumber = 0;
      }

      /// <summary>
      /// Leaf constructor: the path label starts at the suffix start and stays open (LeafLabelEnd),
      /// and children is null so IsTerminal holds. More than eight sequences are rejected because
      /// the leaf mask is one byte.
      /// </summary>
      public SuffixNode(SuffixTree<ElementType> tree, SuffixNode<ElementType> parent, int position, int textNumber, int suffixIndex) : this(tree) {
         if (textNumber > maxSequences) throw new InvalidOperationException("Generalized trees with more than " + maxSequences + " sequences are not supported");
         this.parent = parent;
         labelStart = position;
         labelEnd = LeafLabelEnd;
         children = null;
         this.textNumber = textNumber;
      }

      /// <summary>
      /// Internal-node constructor used when an edge is split: the path label is fixed to
      /// labelStart..labelStop, and children starts empty.
      /// </summary>
      public SuffixNode(SuffixTree<ElementType> tree, SuffixNode<ElementType> parent, int labelStart, int labelStop, int textNumber, int suffixIndex) : this(tree) {
         this.parent = parent;
         this.labelStart = labelStart;
         labelEnd = labelStop;
         this.textNumber = 0;
      }

      /// <summary>
      /// Grows the array by one per call, copying the existing positions.
      /// </summary>
      public void AddAdditionalLabel(int pos) {
         if (additionalLabels == null) {
            additionalLabels = new int[] { pos };
         }
         else {
            int[] newLabels = new int[additionalLabels.Length + 1];
            Array.Copy(additionalLabels, 0, newLabels, 0, additionalLabels.Length);
            newLabels[newLabels.Length - 1] = pos;
            additionalLabels = newLabels;
         }
      }

      public int LabelStartIndex {
         get { return labelStart; }
      }

      /// <summary>
      /// Leaves have null children; a node with an empty dictionary, such as a fresh root, also
      /// counts as terminal.
      /// </summary>
      public bool IsTerminal {
         get {
            return children == null || children.Count == 0;
         }
      }

      public SuffixNode<ElementType> SuffixLink {
         get {
            return suffixLink;
         }
         // Marks the target so CollectMUMs can skip nodes that another node links to.
         set {
            suffixLink = value;
            value.isSuffixLinked = true;
         }
      }

      public SuffixNode<ElementType> Parent {
         get { return parent; }
         set { this.parent = value; }
      }

      public Dictionary<Symbol<ElementType>, SuffixNode<ElementType>> Children {
         get {
            return children;
         }
      }

      public void Print(SuffixTree<ElementType> tree, System.CodeDom.Compiler.IndentedTextWriter writer, bool usePathLabels) {
         writer.WriteLine(ToString(usePathLabels));
         writer.Indent++;
         if (children != null) {
            foreach (SuffixNode<ElementType> child in this.Children.Values) {
               child.Print(tree, writer, usePathLabels);
            }
         }
         writer.Indent--;
      }

      public override string ToString() {
         return this.ToString(true);
      }

      public string ToString(bool usePathLabels) {
         StringBuilder builder = new StringBuilder();
         if (this.HasLeavesForAllSequences) {
            builder.Append("*");
         }
         if (this.parent == null) {
            builder.Append("root");
         }
         else {
            builder.Append(usePathLabels ? this.PathLabel : this.EdgeLabel);
         }

         if (usePathLabels) {
            if (this.IsTerminal) {
               builder.Append(" S" + this.textNumber);
            }
            builder.Append(" @");
            builder.Append(this.labelStart);
            if (this.additionalLabels != null) {
               for (int i = 0; i < additionalLabels.Length; i++) {
                  builder.Append(", ");
                  builder.Append(this.additionalLabels[i]);
               }
            }
         }
         return builder.ToString();
      }

      /// <summary>
      /// Derived from path lengths, so it updates by itself when Parent changes during a split: a
      /// parent path of 2 and an own path of 5 give 3. A non-root edge must be at least one symbol
      /// long, otherwise this throws.
      /// </summary>
      public int EdgeLength {
         get {
            if (parent == null) return 0;
            int start = this.parent.PathLength;
            int end = this.PathLength;
            if (end - start <= 0) {
               throw new InvalidOperationException("negative length " + (end - start).ToString() + ": " + this?.ToString() + "," + this.parent?.ToString());
            }
            else return end - start;
         }
      }

      /// <summary>
      /// The edge's symbols are the tail of the path label, ending at PathEnd.
      /// </summary>
      public SymbolSequence<ElementType> EdgeLabel {
         get {
            return tree.SubSequence(this.PathEnd - this.EdgeLength, this.PathEnd);
         }
      }

      public SymbolSequence<ElementType> PathLabel {
         get {
            return tree.SubSequence(this.labelStart, this.PathEnd);
         }
      }

      public int PathLength {
         get {
            return this.PathEnd - this.labelStart;
         }
      }

      /// <summary>
      /// Open leaves read the tree's current SequenceEnd, so one increment in AddSequence lengthens
      /// all of them at once.
      /// </summary>
      public int PathEnd {
         get {
            return this.labelEnd == LeafLabelEnd ? tree.SequenceEnd : this.labelEnd;
         }
      }

      /// <summary>
      /// Called after each sequence is inserted. It closes open leaves at the current SequenceEnd
      /// so that later sequences appended to the concatenation do not lengthen them.
      /// </summary>
      public void FinishAddition() {
         if (this.IsTerminal) {
            if (this.labelEnd == LeafLabelEnd) {
               this.labelEnd = tree.SequenceEnd;
            }
         }
         else {
            foreach (var c in this.children.Values) {
               c.FinishAddition();
            }
         }
      }

      /// <summary>
      /// Rebuilds the mask bottom-up: a leaf sets its own sequence bit, and an internal node ORs in
      /// the masks of its children.
      /// </summary>
      public void CheckSequencesUsage() {
         this.hasLeafForSequence = 0;
         if (this.IsTerminal) {
            this.SetHasLeafForSequence(this.textNumber);
         }
         else {
            foreach (var c in this.children.Values) {
               c.CheckSequencesUsage();
               this.hasLeafForSequence |= c.hasLeafForSequence;
            }
         }
      }

      /// <summary>
      /// Reports a node that has exactly two children, both leaves, and is not a suffix-link
      /// target; the match is the node's path label at each leaf's start. Other nodes with leaves
      /// from every sequence are searched further down, and subtrees missing a sequence are cut
      /// off.
      /// </summary>
      public void CollectMUMs(List<SymbolSequenceMatch<ElementType>> matches) {
         if (!this.HasLeavesForAllSequences) return;

         if (this.children.Count == 2 && !this.isSuffixLinked) {
            if (this.children.Values.All(c => c.IsTerminal)) {
               // Two leaf children plus the all-sequences mask mean, with two sequences, one leaf
               // from each, so both lookups find a node.
               var child1 = this.children.Values.First(c => c.textNumber == 1);
               var child2 = this.children.Values.First(c => c.textNumber == 2);

               // Both start indexes are positions in the concatenated sequence, so the second one
               // includes the length of sequence 1 and its terminator.
               matches.Add(new SymbolSequenceMatch<ElementType>(this.tree, child1.labelStart, child2.labelStart, this.PathLength));
               return;
            }
         }
         foreach (var c in this.children.Values) {
            c.CollectMUMs(matches);
         }
      }
   }

   /// <summary>
   /// Holds the concatenated sequence and the root. rule is set by JumpTo and WalkTo and read right
   /// after by AddSequence and SubStringExists, so its value is valid only until the next walk.
   /// </summary>
   internal sealed class SuffixTree<ElementType> {
      private SuffixNode<ElementType> root;
      public const int ToALeaf = -1;
      /// <summary>
      /// Number of symbols processed so far; open leaves end here.
      /// </summary>
      private int sequenceEnd;
      private int sequencesCount;

      private SymbolSequence<ElementType> sequence;
      private Rule rule;

      public int SequenceEnd {
         get {
            return this.sequenceEnd;
         }
      }

      public int SequencesCount {
         get {
            return this.sequencesCount;
         }
      }

      public SuffixTree() {
         this.root = new SuffixNode<ElementType>(this);
         this.sequenceEnd = 0;
         this.sequence = null;
      }

      /// <summary>
      /// Null or empty input is ignored and does not count as a sequence.
      /// </summary>
      public void AddSequence(SymbolSequence<ElementType> seq) {
         if (seq == null || seq.Length == 0) return;

         this.sequencesCount += 1;
         // Terminating first makes Length include the end symbol, so the loop below also inserts
         // the suffix made of just the terminator. Only ConcreteSymbolSequence overrides
         // Terminate; other sequence types throw here.
         seq.Terminate(this.sequencesCount);

         SuffixNode<ElementType> currentNode, lastParentCreated = null, lastParent;
         bool needToGoToParent = false;
         int parent;
         int chFrom = 0;
         // Length before this call: the new sequence's symbols start at this index in the
         // concatenation, and suffix starts resume from here.
         var lastLen = this.sequence == null ? 0 : this.sequence.Length;
         var firstLen = lastLen;
         chFrom = lastLen;
         this.sequence = (this.sequence == null) ? seq : this.sequence.Concat(seq);

         lastParent = this.root;
         // Phase i extends the tree by the symbol at index i.
         for (int i = lastLen; i < this.sequence.Length; ++i) {
            // Lengthens every open leaf by the new symbol without touching the leaves themselves.
            this.sequenceEnd++;

            // chFrom is not reset between phases. Starts already inserted as leaves are not
            // visited again, and the first start not yet inserted is retried in the next phase.
            for (; chFrom <= i; ++chFrom) {
               currentNode = null;

               // After an insertion, climb to the nearest ancestor that has a suffix link, or to
               // the root; the link target already spells a shorter suffix.
               for (; (lastParent != this.root && lastParent.SuffixLink == null) && needToGoToParent; lastParent = lastParent.Parent)
                  ;
               if (root == lastParent)
                  lastParent = JumpTo(root, this.sequence, chFrom, i + 1);
               else {
                  if (needToGoToParent)
                     lastParent = lastParent.SuffixLink;
                  // The link target's path is already matched, so the walk resumes that many
                  // symbols after chFrom.
                  parent = chFrom + lastParent.PathLength;
                  lastParent = JumpTo(lastParent, this.sequence, parent, i + 1);
               }

               // At most one handler runs, chosen by the rule JumpTo just set. Rule 1 records
               // another start at a leaf, rule 2 hangs a new leaf under an internal node, and rule
               // 3 splits an edge and continues from the new internal node.
               if (this.rule == Rule.Rule1_EndedUpAtALeaf)
                  this.DoRule1_EndedUpAtALeaf(chFrom, lastParent);
               if (rule == Rule.Rule2_NeedToExtendAnInternalNode)
                  this.DoRule2_NeedToExtendAnInternalNode(lastParent, i, chFrom, sequencesCount, i - firstLen);
               if (rule == Rule.Rule3_WouldSplitAnEdge) {
                  currentNode = DoRule3_WouldSplitAnEdge(lastParent, i, chFrom, sequencesCount, i - firstLen);
                  lastParent = currentNode;
               }
               // When the suffix was already present, continue from the parent of the node
               // reached.
               if (rule == Rule.Rule1_EndedUpAtALeaf || rule == Rule.Rule4_EndedUpInTheMiddleOfAnEdge || rule == Rule.Rule5_EndedUpAtAnInternalNode)
                  lastParent = lastParent.Parent;

               // Links the internal node made in the previous extension to where this extension
               // ended. A leaf is replaced by its parent so that links go to internal nodes.
               if (lastParentCreated != null) {
                  if (lastParent.IsTerminal)
                     lastParent = lastParent.Parent;
                  lastParentCreated.SuffixLink = lastParent;
               }

               lastParentCreated = currentNode;

               // Rules 1, 4 and 5 mean sequence[chFrom..i] is already in the tree, so every
               // shorter suffix of it is too; the phase ends and the same chFrom is tried in the
               // next phase. Rules 2 and 3 inserted a leaf, so the next start must climb to a
               // suffix link.
               if (this.rule == Rule.Rule1_EndedUpAtALeaf || this.rule == Rule.Rule4_EndedUpInTheMiddleOfAnEdge || this.rule == Rule.Rule5_EndedUpAtAnInternalNode) {
                  lastParentCreated = null;
                  needToGoToParent = false;
                  break;
               }
               else {
                  needToGoToParent = true;
               }
            }
         }
         // Close open leaves before any later AddSequence moves SequenceEnd further.
         this.root.FinishAddition();

         // The leaf masks are built only once there are at least two sequences to compare.
         if (this.sequencesCount > 1) {
            this.root.CheckSequencesUsage();
         }
      }

      /// <summary>
      /// Walks an arbitrary query from starting, setting rule as JumpTo does. It compares every
      /// symbol of each edge label, since the query is not known to be in the tree.
      /// </summary>
      public SuffixNode<ElementType> WalkTo(SuffixNode<ElementType> starting, SymbolSequence<ElementType> source, int from, int to) {

         SuffixNode<ElementType> r;
         SuffixNode<ElementType> r2;

         r = starting;
         r2 = starting;
         while (from < to) {
            if (!r.Children.TryGetValue(source[from], out r2)) {
               from = to;
               r2 = r;
               rule = Rule.Rule2_NeedToExtendAnInternalNode;
               break;
            }
            SymbolSequence<ElementType> t = r2.EdgeLabel;
            int len = t.Length;
            if (len >= to - from) {
               if (t.Equals(source.SubSequence(from, to))) {
                  if (r2.IsTerminal) rule = Rule.Rule1_EndedUpAtALeaf;
                  else rule = Rule.Rule5_EndedUpAtAnInternalNode;
               }
               if (t.SubSequence(0, to - from).Equals(source.SubSequence(from, to))) rule = Rule.Rule4_EndedUpInTheMiddleOfAnEdge;
               else rule = Rule.Rule3_WouldSplitAnEdge;

               from = to;
            }
            else {
               // The edge ends before the query does: descend only if the whole edge matches;
               // otherwise the query leaves the tree inside this edge.
               if (source.SubSequence(from, from + len).Equals(t)) {
                  from += len;
                  r = r2;
               }
               else {
                  rule = Rule.Rule3_WouldSplitAnEdge;
                  from = to;
               }
            }
         }
         return r2;
      }

      /// <summary>
      /// Finds where source[from..to) ends below starting, assuming source[from..to-1) is already
      /// spelled there, and sets rule. It returns the node reached, or the child whose edge holds
      /// the end.
      /// </summary>
      public SuffixNode<ElementType> JumpTo(SuffixNode<ElementType> starting, SymbolSequence<ElementType> source, int from, int to) {

         bool noFalseTests = true;
         SuffixNode<ElementType> r, r2;

         r = starting;
         r2 = starting;
         this.rule = Rule.NotInitialized;

         // An empty remainder ends exactly at starting, which counts as an internal node.
         if (from == to) {
            this.rule = Rule.Rule5_EndedUpAtAnInternalNode;
            return starting;
         }

         while (noFalseTests) {
            if (r != this.root && r.IsTerminal) {
               throw new InvalidOperationException("canGoDown cannot be true for a terminal node");
            }

            // No edge starts with the next symbol, so a new leaf must hang from r.
            if (!r.Children.TryGetValue(source[from], out r2)) {
               noFalseTests = false;
               r2 = r;
               this.rule = Rule.Rule2_NeedToExtendAnInternalNode;
               break;
            }

            int len = r2.EdgeLength;

            // If the remainder fits in this edge, only its last symbol decides the rule. Otherwise
            // the whole edge is skipped by length without comparing, and the walk continues from
            // the child.
            if (len >= to - from) {
               // Index of the edge symbol aligned with source[to-1]: for an edge at 4..7 (PathEnd
               // 7, EdgeLength 3) and to-from = 2, it is 4 + 2 - 1 = 5.
               int _edge = r2.PathEnd - r2.EdgeLength + to - from - 1;
               if (this.sequence[_edge].Equals(source[to - 1])) {
                  if (r2.EdgeLength == to - from) {
                     if (r2.IsTerminal)
                        this.rule = Rule.Rule1_EndedUpAtALeaf;
                     else
                        this.rule = Rule.Rule5_EndedUpAtAnInternalNode;
                  }
                  else this.rule = Rule.Rule4_EndedUpInTheMiddleOfAnEdge;
               }
               else this.rule = Rule.Rule3_WouldSplitAnEdge;
               noFalseTests = false;
               break;
            }
            from += len;
            r = r2;
         }
         return r2;
      }

      /// <summary>
      /// Console dump: a row of index digits (i mod 10) and the concatenated symbols, then the tree
      /// twice, first with edge labels, then with path labels and start positions.
      /// </summary>
      public void Print() {
         System.CodeDom.Compiler.IndentedTextWriter writer = new System.CodeDom.Compiler.IndentedTextWriter(Console.Out);
         for (int i = 0; i < sequence.Length; ++i) {
            writer.Write(i % 10);
         }
         writer.WriteLine();
         for (int i = 0; i < sequence.Length; ++i) {
            writer.Write(sequence[i]);
         }
         writer.WriteLine();
         writer.WriteLine();
         Print(writer, false);
         Print(writer, true);
      }

      private void Print(System.CodeDom.Compiler.IndentedTextWriter writer, bool usePathLabels) {
         writer.WriteLine("------- usePathLabels = {0} -------", usePathLabels);
         root.Print(this, writer, usePathLabels);
         writer.WriteLine();
      }
      /// <summary>
      /// Rule 1 adds no node; pos is recorded as another start of the leaf's path.
      /// </summary>
      private void DoRule1_EndedUpAtALeaf(int pos, SuffixNode<ElementType> leaf) {
         leaf.AddAdditionalLabel(pos);
      }
      /// <summary>
      /// The new leaf belongs to sequence number and starts its suffix at suffixStart. It is keyed
      /// by the symbol at splittingPos, the first symbol of its edge.
      /// </summary>
      private void DoRule2_NeedToExtendAnInternalNode(SuffixNode<ElementType> parent, int splittingPos, int suffixStart, int number, int suffixIndex) {
         SuffixNode<ElementType> leaf = new SuffixNode<ElementType>(this, parent, suffixStart, number, suffixIndex);
         parent.Children[this.sequence[splittingPos]] = leaf;
      }
      /// <summary>
      /// newParent's path is sequence[suffixStart..splittingPos), so it cuts child's edge where
      /// that path ends: an oldParent path of 2 and a new path of 4 give newParent an edge of 2
      /// symbols.
      /// </summary>
      private SuffixNode<ElementType> DoRule3_WouldSplitAnEdge(SuffixNode<ElementType> child, int splittingPos, int suffixStart, int number, int suffixIndex) {
         SuffixNode<ElementType> oldParent = child.Parent;
         SuffixNode<ElementType> newParent = new SuffixNode<ElementType>(this, oldParent, suffixStart, splittingPos, number, suffixIndex);

         // Start of child's edge in the sequence (PathEnd - EdgeLength), still measured from
         // oldParent.
         var childStart = child.LabelStartIndex + child.PathLength - child.EdgeLength;

         Symbol<ElementType> childStartSymbol = this.sequence[childStart];
         // newParent.EdgeLength is valid here because its parent is already oldParent. This symbol
         // begins child's shortened edge.
         Symbol<ElementType> slpitSymbol = this.sequence[childStart + newParent.EdgeLength];

         oldParent.Children[childStartSymbol] = newParent;
         newParent.Children[slpitSymbol] = child;
         // Reparenting last makes child's EdgeLength shrink by newParent's edge length, since it
         // is derived from path lengths.
         child.Parent = newParent;

         // The new leaf goes under newParent, and AddSequence links newParent by a suffix link in
         // the next extension.
         this.DoRule2_NeedToExtendAnInternalNode(newParent, splittingPos, suffixStart, number, suffixIndex);
         return newParent;
      }

      /// <summary>
      /// True when the walk ended at a leaf, inside an edge or at an internal node, that is, when
      /// the whole query was spelled from the root.
      /// </summary>
      public bool SubStringExists(SymbolSequence<ElementType> str) {
         WalkTo(this.root, str, 0, str.Length);
         return this.rule == Rule.Rule1_EndedUpAtALeaf || this.rule == Rule.Rule4_EndedUpInTheMiddleOfAnEdge || this.rule == Rule.Rule5_EndedUpAtAnInternalNode;
      }

      /// <summary>
      /// Prints every collected match, then a chain sorted by start in sequence 1. A match is kept
      /// only if it overlaps the last kept match in neither sequence and starts after it in
      /// sequence 2. The results are only printed.
      /// </summary>
      public void GetMUMs() {
         var matches = new List<SymbolSequenceMatch<ElementType>>();
         this.root.CollectMUMs(matches);

         Console.WriteLine("-- matches --");
         foreach (var match in matches) {
            Console.WriteLine(match);
         }

         var filteredMatches = new List<SymbolSequenceMatch<ElementType>>();

         SymbolSequenceMatch<ElementType> lastMatch = null;
         foreach (var match in matches.OrderBy(m => m.StartIndex1)) {
            if (lastMatch != null) {
               if (match.Overlaps(lastMatch) || match.StartIndex2 <= lastMatch.StartIndex2) {
                  continue;
               }
            }
            filteredMatches.Add(match);
            lastMatch = match;
         }

         Console.WriteLine("-- filtered matches --");
         foreach (var match in filteredMatches) {
            Console.WriteLine(match);
         }
      }

      public void GetMatchingStatistics(SymbolSequence<ElementType> pattern) {

         int[] stats = new int[sequence.Length];
      }

      /// <summary>
      /// Returns a view into the concatenated sequence, end exclusive.
      /// </summary>
      public SymbolSequence<ElementType> SubSequence(int startIndex, int endIndex) {
         return this.sequence.SubSequence(startIndex, endIndex);
      }
   }
}
