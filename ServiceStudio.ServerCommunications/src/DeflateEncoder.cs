/*
 * Builds and uses the tables of the DEFLATE format (RFC 1951). The static constructor fills the
 * fixed literal/length and distance codes, their base values and extra-bit counts, and decoding
 * trees built from those codes. Huffman codes are kept as IndexPair arrays whose First holds the
 * code bits and Second the bit length. AssignCodes turns lengths into canonical codes, BuildTree
 * turns codes into a bit-by-bit tree, and TreeBuilder derives length-limited lengths from symbol
 * frequencies by package-merge. RunLengthEncode packs code lengths into the code-length alphabet,
 * while GetLengthCode and GetDistanceCode split match lengths and distances into a symbol plus
 * extra bits.
 */
using System;

internal sealed class DeflateEncoder
{
    /// <summary>
    /// Fixed literal/length code filled by the static constructor: First is the code value, Second
    /// its bit length.
    /// </summary>
    internal static IndexPair[] LiteralNodes;
    internal static IndexPair[] DistanceNodes;
    /// <summary>
    /// Decoding trees for the fixed codes, built last in the static constructor once both node
    /// tables are filled.
    /// </summary>
    internal static HuffmanTreePair Trees;
    /// <summary>
    /// Order in which the DEFLATE header lists the lengths of the code-length alphabet, symbols 0
    /// to 18.
    /// </summary>
    internal static readonly int[] BitLengthOrder;
    /// <summary>
    /// Smallest match length of each length symbol 257 to 285, indexed by symbol minus 257.
    /// </summary>
    internal static readonly int[] LengthBase;
    internal static readonly int[] LengthExtraBits;
    internal static readonly int[] DistanceBase;
    internal static readonly int[] DistanceExtraBits;

    static DeflateEncoder()
    {
        LiteralNodes = new IndexPair[288];
        DistanceNodes = new IndexPair[32];

        BitLengthOrder = new int[] { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

        LengthBase = new int[]
        {
            3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31,
            35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258
        };

        LengthExtraBits = new int[29];
        int lengthBits = 0;
        // Symbols 257 to 264 take no extra bits, then every four symbols add one: indices 8 to 11
        // get 1, and so on up to 24 to 27 with 5. Index 28, length 258, stays 0.
        for (int index = 8; index < 28; index++)
        {
            if (index % 4 == 0)
                lengthBits++;
            LengthExtraBits[index] = lengthBits;
        }

        DistanceBase = new int[]
        {
            1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193,
            257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
        };

        DistanceExtraBits = new int[30];
        int distanceBits = 0;
        // Distance codes 0 to 3 take no extra bits, then every two codes add one: 4 and 5 get 1,
        // up to 28 and 29 with 13.
        for (int index = 4; index < 30; index++)
        {
            if (index % 2 == 0)
                distanceBits++;
            DistanceExtraBits[index] = distanceBits;
        }

        // Fixed code: symbols 0 to 143 get 8-bit codes from 48, 144 to 255 get 9-bit codes from
        // 400, 256 to 279 get 7-bit codes from 0, and 280 to 287 get 8-bit codes from 192. For
        // example, symbol 65 gets code 113 in 8 bits.
        for (int index = 0; index <= 143; index++)
        {
            LiteralNodes[index].First = 48 + index;
            LiteralNodes[index].Second = 8;
        }
        for (int index = 144; index <= 255; index++)
        {
            LiteralNodes[index].First = 400 + index - 144;
            LiteralNodes[index].Second = 9;
        }
        for (int index = 256; index <= 279; index++)
        {
            LiteralNodes[index].First = index - 256;
            LiteralNodes[index].Second = 7;
        }
        for (int index = 280; index <= 287; index++)
        {
            LiteralNodes[index].First = 192 + index - 280;
            LiteralNodes[index].Second = 8;
        }
        // Each distance code is its own 5-bit value.
        for (int index = 0; index <= 31; index++)
        {
            DistanceNodes[index].First = index;
            DistanceNodes[index].Second = 5;
        }

        Trees = CreateTrees(LiteralNodes, DistanceNodes);
    }

    /// <summary>
    /// Sums pairwise products over the length of left, so right must be at least as long.
    /// </summary>
    internal static int DotProduct(int[] left, int[] right)
    {
        int sum = 0;
        for (int index = 0; index < left.Length; index++)
            sum += left[index] * right[index];
        return sum;
    }

    /// <summary>
    /// Counts the bits the fixed code spends on the given frequencies, leaving out extra bits. For
    /// example, 10 uses of literal 65 at 8 bits and 2 of distance code 4 at 5 bits cost 90. The
    /// arrays must have at most 288 and 32 entries.
    /// </summary>
    internal static int ComputeCost(int[] literalFrequencies, int[] distanceFrequencies)
    {
        int cost = 0;
        for (int index = 0; index < literalFrequencies.Length; index++)
            cost += literalFrequencies[index] * LiteralNodes[index].Second;
        for (int index = 0; index < distanceFrequencies.Length; index++)
            cost += distanceFrequencies[index] * DistanceNodes[index].Second;
        return cost;
    }

    /// <summary>
    /// Turns one bit length per symbol into canonical codes; a zero length leaves that symbol
    /// without a code.
    /// </summary>
    internal static IndexPair[] BuildNodes(int[] lengths)
    {
        IndexPair[] nodes = new IndexPair[lengths.Length];
        for (int index = 0; index < lengths.Length; index++)
            nodes[index].Second = lengths[index];
        AssignCodes(nodes);
        return nodes;
    }

    /// <summary>
    /// Assigns canonical codes in place: codes of one length are consecutive in symbol order, and
    /// each length starts where the shorter ones ended, doubled. The array must not be empty, since
    /// the maximum starts from the first node.
    /// </summary>
    internal static void AssignCodes(IndexPair[] nodes)
    {
        int maxLength = nodes[0].Second;
        for (int index = 1; index < nodes.Length; index++)
        {
            if (maxLength < nodes[index].Second)
                maxLength = nodes[index].Second;
        }

        int[] lengthCounts = new int[maxLength + 1];
        for (int index = 0; index < nodes.Length; index++)
            lengthCounts[nodes[index].Second]++;

        int[] nextCodes = new int[maxLength + 1];
        int code = 0;
        // Zero lengths are counted above but must take no code space, so their count is cleared
        // before the start codes are derived.
        lengthCounts[0] = 0;
        for (int bits = 1; bits <= maxLength; bits++)
        {
            // For example, lengths {2,1,3,3} give start code 0 for length 1, 2 for length 2 and 6
            // for length 3, so the symbols get 10, 0, 110 and 111.
            code = (code + lengthCounts[bits - 1]) << 1;
            nextCodes[bits] = code;
        }

        for (int index = 0; index < nodes.Length; index++)
        {
            int length = nodes[index].Second;
            if (length != 0)
            {
                nodes[index].First = nextCodes[length];
                nextCodes[length]++;
            }
        }
    }

    internal static HuffmanTreePair CreateTrees(IndexPair[] literals, IndexPair[] distances) =>
        new HuffmanTreePair {
            amy = BuildTree(literals),
            amz = BuildTree(distances)
        };

    /// <summary>
    /// Keeps each symbol with a positive length along with its index, which becomes the value of
    /// its leaf.
    /// </summary>
    internal static HuffmanTreeNode BuildTree(IndexPair[] nodes)
    {
        CodedNode[] codedNodes = new CodedNode[nodes.Length];
        int count = 0;
        for (int index = 0; index < nodes.Length; index++)
        {
            if (nodes[index].Second <= 0)
                continue;
            CodedNode codedNode = default(CodedNode);
            codedNode.Node = nodes[index];
            codedNode.Code = (ushort) index;
            codedNodes[count++] = codedNode;
        }
        return BuildSubtree(codedNodes, count, 0, 0);
    }

    /// <summary>
    /// Splits the nodes below a path prefix of depth bits by their next bit, most significant
    /// first, and recurses into each side that has nodes. A node whose length equals depth and
    /// whose code equals prefix makes this node a leaf, and the other nodes are then dropped. With
    /// no nodes at all, the result is an inner node with no branches.
    /// </summary>
    private static HuffmanTreeNode BuildSubtree(CodedNode[] nodes, int count, int prefix, int depth)
    {
        CodedNode[] zeroBranch = new CodedNode[count];
        CodedNode[] oneBranch = new CodedNode[count];
        HuffmanTreeNode tree = new HuffmanTreeNode();
        tree.amu = false;
        int oneCount = 0;
        int zeroCount = 0;
        for (int index = 0; index < count; index++)
        {
            CodedNode node = nodes[index];
            if (node.Node.Second == depth && node.Node.First == prefix)
            {
                tree.amu = true;
                tree.amv = node.Code;
                continue;
            }
            // Shifting by length minus depth minus 1 picks the bit right after the prefix. For
            // example, the 7-bit code 0 of symbol 256 takes the zero branch seven times.
            if ((node.Node.First >> node.Node.Second - depth - 1 & 1) != 0)
                oneBranch[oneCount++] = node;
            else
                zeroBranch[zeroCount++] = node;
        }
        if (tree.amu)
            return tree;
        if (zeroCount > 0)
            tree.amw = BuildSubtree(zeroBranch, zeroCount, prefix << 1, depth + 1);
        if (oneCount > 0)
            tree.amx = BuildSubtree(oneBranch, oneCount, prefix << 1 | 1, depth + 1);
        return tree;
    }

    /// <summary>
    /// code must be a length symbol from 257 to 285.
    /// </summary>
    internal static void GetLengthInfo(int code, out int baseLength, out int extraBits)
    {
        baseLength = LengthBase[code - 257];
        extraBits = LengthExtraBits[code - 257];
    }

    /// <summary>
    /// On a miss, BinarySearch returns the complement of the insertion point, and one less is the
    /// largest base not above length. For example, 20 falls between 19 and 23 and gives symbol 269
    /// with extra value 1 in 2 bits, while 258 matches exactly and gives 285 with no extra bits.
    /// length must lie between 3 and 258.
    /// </summary>
    internal static void GetLengthCode(int length, out int code, out int extraValue, out int extraBits)
    {
        int index = Array.BinarySearch<int>(LengthBase, length);
        if (index < 0)
            index = ~index - 1;
        code = index + 257;
        extraValue = length - LengthBase[index];
        extraBits = LengthExtraBits[index];
    }

    /// <summary>
    /// Same lookup over the distance bases. For example, 100 lies above base 97 and gives code 13
    /// with extra value 3 in 5 bits. distance must be at least 1.
    /// </summary>
    internal static void GetDistanceCode(int distance, out int code, out int extraValue, out int extraBits)
    {
        int index = Array.BinarySearch<int>(DistanceBase, distance);
        if (index < 0)
            index = ~index - 1;
        code = index;
        extraValue = distance - DistanceBase[index];
        extraBits = DistanceExtraBits[index];
    }

    /// <summary>
    /// Returns lengths indexed by symbol, with zero for symbols whose frequency is zero.
    /// </summary>
    internal static int[] ComputeLengths(int[] frequencies, int maxLength) => TreeBuilder.BuildHuffmanLengths(frequencies, maxLength);

    /// <summary>
    /// Caps lengths at 15 bits, the DEFLATE limit for literal/length codes.
    /// </summary>
    internal static int[] ComputeLiteralLengths(int[] frequencies) => TreeBuilder.BuildHuffmanLengths(frequencies, 15);

    /// <summary>
    /// Extra bits after each repeat symbol: 16 repeats the previous length 3 to 6 times, while 17
    /// and 18 write 3 to 10 and 11 to 138 zeros.
    /// </summary>
    internal static int GetRepeatExtraBits(int code) =>
        code switch {
            16 => 2,
            17 => 3,
            18 => 7,
            _ => 0,
        };

    /// <summary>
    /// Each 16, 17 or 18 in the output is followed by its extra value as a separate entry. A reader
    /// must use GetRepeatExtraBits to know that this next entry is not a symbol, even when its
    /// value is 16 to 18.
    /// </summary>
    internal static int[] RunLengthEncode(int[] lengths, int offset, int count)
    {
        CodeLengthSymbolBuffer output = new CodeLengthSymbolBuffer();
        int index = 0;
        while (index < count)
        {
            if (lengths[offset + index] == 0)
            {
                // Counts the zero run, current entry included, up to 138, the most that one 18
                // covers.
                int run = 0;
                do
                {
                    run++;
                }
                while (index + run < count && run < 138 && lengths[offset + index + run] == 0);

                // One or two zeros are written as plain zeros.
                if (run < 3)
                {
                    if (run >= 1)
                        output.amq(0);
                    if (run >= 2)
                        output.amq(0);
                }
                else if (run < 11)
                {
                    output.amq(17);
                    output.amq(run - 3);
                }
                else
                {
                    output.amq(18);
                    output.amq(run - 11);
                }
                index += run;
            }
            else
            {
                // A nonzero length is written once, and up to six copies after it become one 16
                // when there are at least three. So 5,5,5,5,5 gives 5,16,1, while 5,5,5 is written
                // unchanged over three passes.
                int value = lengths[offset + index++];
                output.amq(value);
                int run = 0;
                while (index + run < count && run < 6 && lengths[offset + index + run] == value)
                    run++;
                if (run >= 3)
                {
                    output.amq(16);
                    output.amq(run - 3);
                    index += run;
                }
            }
        }
        return output.amr();
    }

    private sealed class TreeBuilder
    {
        /// <summary>
        /// Sorts the frequencies ascending with the symbol indices carried along and drops the zero
        /// ones. It then computes lengths for the rest and writes them back by symbol. One used
        /// symbol gets length 1, and none gives all zeros.
        /// </summary>
        internal static int[] BuildHuffmanLengths(int[] frequencies, int maxLength)
        {
            int[] symbols = new int[frequencies.Length];
            int[] sortedFrequencies = new int[frequencies.Length];
            for (int index = 0; index < symbols.Length; index++)
                symbols[index] = index;
            Array.Copy(frequencies, sortedFrequencies, frequencies.Length);
            Array.Sort<int, int>(sortedFrequencies, symbols);

            int firstUsed = 0;
            while (firstUsed < sortedFrequencies.Length && sortedFrequencies[firstUsed] == 0)
                firstUsed++;

            int[] weights = new int[sortedFrequencies.Length - firstUsed];
            Array.Copy(sortedFrequencies, firstUsed, weights, 0, weights.Length);

            int[] codeLengths;
            if (weights.Length == 0)
                codeLengths = new int[0];
            else if (weights.Length == 1)
                codeLengths = new int[] { 1 };
            else
                codeLengths = PackageMerge(weights, maxLength);

            int[] lengths = new int[frequencies.Length];
            for (int index = 0; index < codeLengths.Length; index++)
                lengths[symbols[index + firstUsed]] = codeLengths[index];
            return lengths;
        }

        /// <summary>
        /// Each level merges the original weights with pairs taken from the level below. Walking
        /// down from the top level, the first 2n−2 items are selected. Each original weight met
        /// adds one bit to its symbol, and the number of packages met sets how many pairs the next
        /// level down takes. For example, weights {1,1,2,4} with maxLength 2 give lengths 2,2,2,2.
        /// </summary>
        private static int[] PackageMerge(int[] weights, int maxLength)
        {
            int count = weights.Length;
            int[][] levels = new int[maxLength][];
            levels[0] = weights;

            // Pairs adjacent items; an odd last item is left out.
            int[] packages = new int[weights.Length / 2];
            for (int index = 0; index < packages.Length; index++)
                packages[index] = weights[index * 2] + weights[index * 2 + 1];

            for (int level = 1; level < maxLength; level++)
            {
                int[] merged = Merge(packages, weights);
                levels[level] = merged;
                packages = new int[merged.Length / 2];
                for (int index = 0; index < packages.Length; index++)
                    packages[index] = merged[index * 2] + merged[index * 2 + 1];
            }

            int[] lengths = new int[count];
            int active = count - 1;
            for (int level = maxLength - 1; level >= 0; level--)
            {
                int[] items = levels[level];
                int packaged = 0;
                int symbol = 0;
                for (int index = 0; index < active * 2; index++)
                {
                    // Matching by value holds because Merge puts weights before equal packages and
                    // the weights appear in sorted order, so a package never equals the next
                    // unassigned weight.
                    if (symbol < weights.Length && weights[symbol] == items[index])
                    {
                        lengths[symbol]++;
                        symbol++;
                    }
                    else
                    {
                        packaged++;
                    }
                }
                active = packaged;
            }
            return lengths;
        }

        /// <summary>
        /// Merges two ascending arrays and puts the weight first on a tie, which the value match in
        /// PackageMerge depends on.
        /// </summary>
        private static int[] Merge(int[] packages, int[] weights)
        {
            int[] merged = new int[packages.Length + weights.Length];
            int packageIndex = 0;
            int weightIndex = 0;
            int outputIndex = 0;
            while (packageIndex < packages.Length && weightIndex < weights.Length)
            {
                if (packages[packageIndex] >= weights[weightIndex])
                    merged[outputIndex++] = weights[weightIndex++];
                else
                    merged[outputIndex++] = packages[packageIndex++];
            }
            while (packageIndex < packages.Length)
                merged[outputIndex++] = packages[packageIndex++];
            while (weightIndex < weights.Length)
                merged[outputIndex++] = weights[weightIndex++];
            return merged;
        }
    }

    /// <summary>
    /// Keeps a symbol's code and length together with its symbol index while BuildSubtree
    /// partitions the nodes.
    /// </summary>
    private struct CodedNode
    {
        internal IndexPair Node;
        internal ushort Code;
    }
}

/// <summary>
/// A node of the decoding tree that <see cref="DeflateEncoder.BuildTree"/> builds: amu tells a leaf, amv holds the
/// leaf's symbol, amw and amx are the branches for bit 0 and bit 1.
/// </summary>
internal sealed class HuffmanTreeNode
{
    internal bool amu;
    internal int amv;
    internal HuffmanTreeNode amw;
    internal HuffmanTreeNode amx;
}

/// <summary>
/// The pair of trees of <see cref="DeflateEncoder.CreateTrees"/>: amy for literals and lengths, amz for distances.
/// </summary>
internal sealed class HuffmanTreePair
{
    internal HuffmanTreeNode amy;
    internal HuffmanTreeNode amz;
}

/// <summary>
/// The growing list of code-length symbols that <see cref="DeflateEncoder.RunLengthEncode"/> writes: amq appends one
/// value, amr returns what was appended, in order.
/// </summary>
internal sealed class CodeLengthSymbolBuffer
{
    private readonly System.Collections.Generic.List<int> values = new System.Collections.Generic.List<int>();

    internal void amq(int value) => values.Add(value);

    internal int[] amr() => values.ToArray();
}
