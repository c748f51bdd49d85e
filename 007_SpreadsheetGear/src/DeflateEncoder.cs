/*
 * Compresses data into DEFLATE blocks. Callers feed literals and (distance, length) matches
 * through AddLiteral and AddMatch, which count symbol frequencies and queue the symbols until
 * FlushIfFull or Finish calls WriteBlock. WriteBlock builds length-limited Huffman codes from
 * those counts, prices the block under both the dynamic codes and the shared fixed codes, and
 * writes whichever is cheaper. Code lengths for a dynamic block are run-length packed by
 * CodeLengthEncoder. Every bit goes through WriteBits into a 4096-byte buffer that is copied to
 * the output stream. SetOutput must be called before adding symbols, and Finish comes last: it
 * marks the final block and pads to a byte.
 */
using System;
using System.IO;

internal class DeflateEncoder
{
 /// <summary>
 /// Turns a sequence of code lengths into DEFLATE code-length symbols: a length 0-15 by itself, 16
 /// to repeat the previous length 3-6 times, 17 for 3-10 zeros and 18 for 11-138 zeros. After each
 /// NextRun, symbol, repeatBits and repeatValue describe the run just consumed.
 /// </summary>
 private struct CodeLengthEncoder
 {
  internal int symbol;

  /// <summary>
  /// Last length seen, kept across the literal and distance arrays, so the first distance run can
  /// repeat the last literal length; -1 after Reset matches no length.
  /// </summary>
  internal int previousLength;

  internal int repeatValue;

  internal int repeatBits;

  internal void Reset()
  {
   this.previousLength = -1;
  }

  /// <summary>
  /// Counts into frequencies how often each code-length symbol is used for the first literalCount
  /// literal lengths followed by distanceCount distance lengths, and returns the total repeat extra
  /// bits. Write later replays the same runs, so what it emits is what was priced here.
  /// </summary>
  internal int CalculateCost(DeflateEncoder.HuffmanTree tree, int literalCount, int distanceCount, int[] frequencies)
  {
   ArrayHelper.ZeroFill(frequencies);
   this.Reset();
   return this.CountRuns(tree.LiteralTable.Lengths(), literalCount, frequencies) + this.CountRuns(tree.DistanceTable.Lengths(), distanceCount, frequencies);
  }

  private int CountRuns(byte[] lengths, int count, int[] frequencies)
  {
   int position = 0;
   int extraBits = 0;
   do
   {
    this.NextRun(lengths, ref position, count);
    frequencies[this.symbol]++;
    extraBits += this.repeatBits;
   }
   while (position < count);
   return extraBits;
  }

  /// <summary>
  /// Emits the packed lengths with the dynamic tree's code-length codes, resetting first so its
  /// runs match those counted by CalculateCost.
  /// </summary>
  internal void Write(DeflateEncoder encoder, int literalCount, int distanceCount)
  {
   this.Reset();
   DeflateEncoder.HuffmanTree tree = encoder.dynamicTree;
   this.WriteRuns(tree.LiteralTable.Lengths(), literalCount, encoder);
   this.WriteRuns(tree.DistanceTable.Lengths(), distanceCount, encoder);
  }

  private void WriteRuns(byte[] lengths, int count, DeflateEncoder encoder)
  {
   int position = 0;
   DeflateEncoder.CodeTable table = encoder.dynamicTree.CodeLengthTable;
   byte[] codeLengths = table.Lengths();
   int[] codes = table.Codes();
   do
   {
    this.NextRun(lengths, ref position, count);
    // The code-length code goes first, then the repeat count in its raw extra bits.
    encoder.WriteBits((uint)codes[this.symbol], codeLengths[this.symbol]);
    if (this.repeatBits != 0)
    {
     encoder.WriteBits((uint)this.repeatValue, this.repeatBits);
    }
   }
   while (position < count);
  }

  /// <summary>
  /// Consumes one run starting at position and never reads at or past count. Example: lengths
  /// 8,8,8,8,8 with previousLength -1 first give a lone 8; on the next call they give a run of 4,
  /// coded as symbol 16 with repeatValue 1 in 2 extra bits.
  /// </summary>
  internal void NextRun(byte[] lengths, ref int position, int count)
  {
   int previous = this.previousLength;
   int length = lengths[position];
   this.previousLength = (this.symbol = length);
   this.repeatBits = 0;
   // Zeros may run up to 138, the top of symbol 18. A nonzero length may repeat the previous one
   // only up to 6 times, and a length that differs from the previous one is sent alone.
   int maxRun = (length == 0) ? 138 : ((length == previous) ? 6 : 1);
   if (maxRun > count - position)
   {
    maxRun = count - position;
   }
   int run = 1;
   while (run < maxRun && lengths[position + run] == length)
   {
    run++;
   }
   // Repeat symbols start at 3, so runs of one or two consume only the first entry, and symbol
   // stays the length itself.
   if (run < 3)
   {
    run = 1;
   }
   else
   {
    if (length == 0)
    {
     // Symbol 17 covers 3 to 10 zeros, e.g. 7 zeros give repeatValue 4. Longer runs use 18 with
     // run - 11, e.g. 20 zeros give 9.
     if (run <= 10)
     {
      this.symbol = 17;
      this.repeatBits = 3;
      this.repeatValue = run - 3;
     }
     else
     {
      this.symbol = 18;
      this.repeatBits = 7;
      this.repeatValue = run - 11;
     }
    }
    else
    {
     this.symbol = 16;
     this.repeatBits = 2;
     this.repeatValue = run - 3;
    }
   }
   position += run;
  }
 }

 /// <summary>
 /// One queued match: the length symbol (257-285) and the distance symbol (0-29), plus the raw
 /// extra-bit counts and values that follow each code. AddMatch precomputes these so WriteSymbols
 /// only looks them up.
 /// </summary>
 private struct MatchRecord
 {
  private readonly ushort lengthCode;

  private readonly byte lengthExtraBits;

  private readonly byte lengthExtraValue;

  private readonly byte distanceCode;

  private readonly byte distanceExtraBits;

  private readonly ushort distanceExtraValue;

  [System.Runtime.CompilerServices.SpecialName]
  internal int LengthCode()
  {
   return this.lengthCode;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal int LengthExtraBits()
  {
   return this.lengthExtraBits;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal int LengthExtraValue()
  {
   return this.lengthExtraValue;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal int DistanceCode()
  {
   return this.distanceCode;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal int DistanceExtraBits()
  {
   return this.distanceExtraBits;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal int DistanceExtraValue()
  {
   return this.distanceExtraValue;
  }

  internal MatchRecord(int lengthCode, int lengthExtraBits, int lengthExtraValue, int distanceCode, int distanceExtraBits, int distanceExtraValue)
  {
   this.lengthCode = (ushort)lengthCode;
   this.lengthExtraBits = (byte)lengthExtraBits;
   this.lengthExtraValue = (byte)lengthExtraValue;
   this.distanceCode = (byte)distanceCode;
   this.distanceExtraBits = (byte)distanceExtraBits;
   this.distanceExtraValue = (ushort)distanceExtraValue;
  }
 }

 /// <summary>
 /// One row of the length or distance tables: the symbol, its number of extra bits and the
 /// inclusive range of values it covers. A value v is sent as the symbol plus v - min in extraBits
 /// bits.
 /// </summary>
 private struct CodeRange
 {
  private ushort code;

  private ushort extraBits;

  private ushort minValue;

  private ushort maxValue;

  [System.Runtime.CompilerServices.SpecialName]
  internal int Code()
  {
   return this.code;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal int ExtraBits()
  {
   return this.extraBits;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal int MinValue()
  {
   return this.minValue;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal int MaxValue()
  {
   return this.maxValue;
  }

  internal CodeRange(int code, int extraBits, int minValue, int maxValue)
  {
   this.code = (ushort)code;
   this.extraBits = (ushort)extraBits;
   this.minValue = (ushort)minValue;
   this.maxValue = (ushort)maxValue;
  }
 }

 /// <summary>
 /// Per-symbol code lengths and the bit-reversed codes built from them; a length of 0 means the
 /// symbol gets no code.
 /// </summary>
 internal class CodeTable
 {
  private readonly byte[] lengths;

  private readonly int[] codes;

  [System.Runtime.CompilerServices.SpecialName]
  internal byte[] Lengths()
  {
   return this.lengths;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal int[] Codes()
  {
   return this.codes;
  }

  internal CodeTable(int size)
  {
   this.lengths = new byte[size];
   this.codes = new int[size];
  }

  /// <summary>
  /// Count of entries once trailing zero lengths are dropped, but never below minimum. For example,
  /// literal lengths whose last nonzero entry is 256 (end of block) give 257.
  /// </summary>
  internal int GetUsedLength(int minimum)
  {
   byte[] values = this.lengths;
   int count = values.Length;
   while (count > minimum && values[count - 1] == 0)
   {
    count--;
   }
   return count;
  }
 }

 /// <summary>
 /// Array-backed binary min-heap of (weight, symbol) pairs, used to pick the two lightest nodes
 /// while building a Huffman tree.
 /// </summary>
 private struct MinHeap
 {
  private DeflateEncoder.MinHeap.HeapNode[] nodes;

  private int count;

  [System.Runtime.CompilerServices.SpecialName]
  internal int Count()
  {
   return this.count;
  }

  internal void Clear()
  {
   this.count = 0;
  }

  internal MinHeap(int capacity)
  {
   this.nodes = new DeflateEncoder.MinHeap.HeapNode[capacity];
   this.count = 0;
  }

  private static int Parent(int index)
  {
   return (index - 1) / 2;
  }

  private static int LeftChild(int index)
  {
   return index * 2 + 1;
  }

  private static int RightChild(int index)
  {
   return index * 2 + 2;
  }

  /// <summary>
  /// Appends at the end and sifts up only while the new weight is strictly smaller than its
  /// parent's.
  /// </summary>
  internal void Enqueue(int symbol, int weight)
  {
   int index = this.count;
   this.nodes[this.count++] = new DeflateEncoder.MinHeap.HeapNode(weight, symbol);
   int parent;
   for (; index > 0; index = parent)
   {
    parent = DeflateEncoder.MinHeap.Parent(index);
    if (this.nodes[index].Weight >= this.nodes[parent].Weight)
    {
     break;
    }
    DeflateEncoder.MinHeap.HeapNode swap = this.nodes[index];
    this.nodes[index] = this.nodes[parent];
    this.nodes[parent] = swap;
   }
  }

  /// <summary>
  /// Removes the root (smallest weight) and sifts the last node down; Count must be above zero.
  /// When the two children weigh the same, the right child is chosen.
  /// </summary>
  internal DeflateEncoder.MinHeap.HeapNode Dequeue()
  {
   this.count--;
   DeflateEncoder.MinHeap.HeapNode result = this.nodes[0];
   this.nodes[0] = this.nodes[this.count];
   int index = 0;
   while (true)
   {
    int left = DeflateEncoder.MinHeap.LeftChild(index);
    int right = DeflateEncoder.MinHeap.RightChild(index);
    if (left >= this.count)
    {
     break;
    }
    int smallest;
    if (right >= this.count || this.nodes[left].Weight < this.nodes[right].Weight)
    {
     smallest = left;
    }
    else
    {
     smallest = right;
    }
    if (this.nodes[index].Weight <= this.nodes[smallest].Weight)
    {
     break;
    }
    DeflateEncoder.MinHeap.HeapNode swap = this.nodes[index];
    this.nodes[index] = this.nodes[smallest];
    this.nodes[smallest] = swap;
    index = smallest;
   }
   return result;
  }

  internal struct HeapNode
  {
   internal int Weight;

   internal int Symbol;

   internal HeapNode(int weight, int symbol)
   {
    this.Weight = weight;
    this.Symbol = symbol;
   }
  }
 }

 /// <summary>
 /// Holds the literal/length, distance and code-length tables plus scratch arrays for building
 /// them. One instance is reused for every dynamic block, and a separate instance holds the fixed
 /// codes.
 /// </summary>
 internal class HuffmanTree
 {
  /// <summary>
  /// Leaves 0-285 plus at most 285 internal nodes numbered from 286 upward.
  /// </summary>
  private const int MaxNodes = 571;

  internal readonly DeflateEncoder.CodeTable LiteralTable;

  internal readonly DeflateEncoder.CodeTable DistanceTable;

  internal readonly DeflateEncoder.CodeTable CodeLengthTable;

  private int[] parents;

  private int[] depths;

  private int[] lengthCounts;

  private int[] nextCodes;

  private DeflateEncoder.MinHeap heap;

  internal HuffmanTree(bool isDynamic)
  {
   this.parents = new int[571];
   this.depths = new int[571];
   // Each merge dequeues two and enqueues one, so the heap never holds more than the initial
   // leaves, at most 286 symbols.
   this.heap = new DeflateEncoder.MinHeap(286);
   this.lengthCounts = new int[16];
   this.nextCodes = new int[16];
   // The fixed literal table has 288 entries, covering symbols 286 and 287, which the fixed code
   // gives lengths to; dynamic tables stop at 286.
   int literalCount = isDynamic ? 286 : 288;
   this.LiteralTable = new DeflateEncoder.CodeTable(literalCount);
   this.DistanceTable = new DeflateEncoder.CodeTable(30);
   this.CodeLengthTable = new DeflateEncoder.CodeTable(19);
   if (isDynamic)
   {
    return;
   }
   byte[] lengths = this.LiteralTable.Lengths();
   for (int i = 0; i < lengths.Length; i++)
   {
    // The fixed DEFLATE lengths are 8 bits for 0-143, 9 for 144-255, 7 for 256-279 and 8 for
    // 280-287; every distance gets 5.
    lengths[i] = (byte)((i < 144) ? 8 : ((i < 256) ? 9 : ((i < 280) ? 7 : 8)));
   }
   this.AssignCodes(this.LiteralTable);
   lengths = this.DistanceTable.Lengths();
   for (int j = 0; j < lengths.Length; j++)
   {
    lengths[j] = 5;
   }
   this.AssignCodes(this.DistanceTable);
  }

  /// <summary>
  /// Builds code lengths capped at maxBits from frequencies, then the matching canonical codes; the
  /// frequencies array may be changed in place.
  /// </summary>
  internal void BuildTree(DeflateEncoder.CodeTable table, int[] frequencies, int maxBits)
  {
   this.ComputeLimitedLengths(frequencies, table.Lengths(), maxBits);
   this.AssignCodes(table);
  }

  internal void AssignCodes(DeflateEncoder.CodeTable table)
  {
   this.GenerateCodes(table.Lengths(), table.Codes(), this.lengthCounts, this.nextCodes);
  }

  /// <summary>
  /// Canonical assignment: counts symbols per length and derives the first code of each length as
  /// next[j+1] = (next[j] + counts[j]) &lt;&lt; 1. Symbols of equal length then get consecutive
  /// codes in index order. Codes are stored bit-reversed because WriteBits packs from the least
  /// significant bit while DEFLATE sends Huffman codes most significant bit first; e.g. the 3-bit
  /// code 110 is stored as 011.
  /// </summary>
  private void GenerateCodes(byte[] lengths, int[] codes, int[] counts, int[] next)
  {
   ArrayHelper.ZeroFill(counts);
   for (int i = 0; i < lengths.Length; i++)
   {
    counts[lengths[i]]++;
   }
   int code = 0;
   for (int j = 1; j < 16; j++)
   {
    next[j] = code;
    code += counts[j];
    code <<= 1;
   }
   for (int k = 0; k < lengths.Length; k++)
   {
    int length = lengths[k];
    int value = next[length]++;
    codes[k] = 0;
    for (int l = 0; l < length; l++)
    {
     codes[k] = (codes[k] << 1 | (value & 1));
     value >>= 1;
    }
   }
  }

  /// <summary>
  /// Plain Huffman lengths: merges the two lightest nodes until one remains, recording each child's
  /// parent, then derives depths. Symbols with zero frequency keep length 0, as do all symbols when
  /// fewer than two are used.
  /// </summary>
  private void ComputeLengths(int[] frequencies, byte[] lengths)
  {
   ArrayHelper.ZeroFill(this.parents);
   this.heap.Clear();
   for (int i = 0; i < frequencies.Length; i++)
   {
    if (frequencies[i] > 0)
    {
     this.heap.Enqueue(i, frequencies[i]);
    }
   }
   // Internal nodes are numbered from 286 so they never clash with a symbol index.
   int node = 286;
   while (this.heap.Count() > 1)
   {
    DeflateEncoder.MinHeap.HeapNode first = this.heap.Dequeue();
    DeflateEncoder.MinHeap.HeapNode second = this.heap.Dequeue();
    this.parents[first.Symbol] = this.parents[second.Symbol] = node;
    this.heap.Enqueue(node, first.Weight + second.Weight);
    node++;
   }
   ArrayHelper.ZeroFill(this.depths);
   // A parent is always created after its children, so its number is larger. Walking downward from
   // the root therefore fills each parent's depth before its children's. The root has no parent
   // entry and stays at depth 0.
   int index = node - 1;
   while (index-- != 0)
   {
    if (this.parents[index] != 0)
    {
     this.depths[index] = 1 + this.depths[this.parents[index]];
    }
   }
   for (int j = 0; j < lengths.Length; j++)
   {
    // Depths above 255 are clamped to fit a byte.
    lengths[j] = (byte)Math.Min(this.depths[j], 255);
   }
  }

  /// <summary>
  /// Computes Huffman lengths and, if any exceeds maxBits, adds the same amount to every used
  /// frequency and rebuilds once. The caller's frequencies array is modified in place.
  /// </summary>
  private void ComputeLimitedLengths(int[] frequencies, byte[] lengths, int maxBits)
  {
   int usedCount = 0;
   for (int i = 0; i < frequencies.Length; i++)
   {
    if (frequencies[i] != 0)
    {
     usedCount++;
    }
   }
   // A single used symbol would get depth 0 and no code. A dummy second symbol (0, or 1 if 0 is
   // the used one) is given frequency 1, which yields two 1-bit codes.
   if (usedCount == 1)
   {
    if (frequencies[0] == 0)
    {
     frequencies[0] = 1;
    }
    else
    {
     frequencies[1] = 1;
    }
    usedCount = 2;
   }
   this.ComputeLengths(frequencies, lengths);
   int j = 0;
   while (true)
   {
    if (j == lengths.Length)
    {
     return;
    }
    if (lengths[j] > maxBits)
    {
     break;
    }
    j++;
   }
   // The increment is the smallest that makes the new total at most limit times the new minimum.
   // Example: limit 55, 10 used symbols, total 1000, minimum 1 give excess 945, divisor 45 and
   // increment 21; the new total 1210 equals 55 * 22.
   int limit = (maxBits == 15) ? 2584 : 55;
   int total = 0;
   int minimum = int.MaxValue;
   for (int k = 0; k < frequencies.Length; k++)
   {
    int frequency = frequencies[k];
    if (frequency != 0)
    {
     if (frequency < minimum)
     {
      minimum = frequency;
     }
     total += frequency;
    }
   }
   int excess = total - minimum * limit;
   int divisor = limit - usedCount;
   int increment = (excess + divisor - 1) / divisor;
   for (int l = 0; l < frequencies.Length; l++)
   {
    if (frequencies[l] != 0)
    {
     frequencies[l] += increment;
    }
   }
   this.ComputeLengths(frequencies, lengths);
  }
 }

 private const int LiteralCodeCount = 286;

 private const int EndOfBlock = 256;

 private const int MaxCodeBits = 16;

 private const int WindowSize = 32768;

 /// <summary>
 /// Pending bits that do not yet fill a byte, low bits first; bitCount stays below 8 between calls.
 /// </summary>
 private uint bitBuffer;

 private int bitCount;

 private Stream output;

 private int bufferPosition;

 private const int BufferSize = 4096;

 /// <summary>
 /// Output staging buffer; bytes are copied to the stream only when it fills, or in Finish.
 /// </summary>
 private byte[] buffer = new byte[4096];

 private bool isFinal;

 private int[] literalFrequencies = new int[286];

 private int[] distanceFrequencies = new int[30];

 private int[] codeLengthFrequencies = new int[19];

 /// <summary>
 /// Queued block contents: byte 1 marks a match whose details are the next entry in matches, byte 0
 /// escapes a following literal byte, and any other byte is a literal itself.
 /// </summary>
 private byte[] symbols;

 private int symbolCount;

 private DeflateEncoder.HuffmanTree dynamicTree = new DeflateEncoder.HuffmanTree(true);

 private DeflateEncoder.MatchRecord[] matches;

 private int matchCount;

 /// <summary>
 /// Fixed codes built once in the static constructor and shared by all encoders.
 /// </summary>
 private static DeflateEncoder.HuffmanTree fixedTree;

 /// <summary>
 /// Map each match length 3-258 and distance 1-32768 to its row in lengthCodes or distanceCodes.
 /// </summary>
 private static byte[] lengthCodeIndex;

 private static byte[] distanceCodeIndex;

 /// <summary>
 /// Order in which DEFLATE transmits the 19 code-length code lengths; trailing zero entries in this
 /// order are dropped from the header.
 /// </summary>
 private static byte[] codeLengthOrder;

 private static readonly DeflateEncoder.CodeRange[] lengthCodes;

 private static readonly DeflateEncoder.CodeRange[] distanceCodes;

 private enum SymbolKind : byte
 {
  Literal,
  Match = 1,
  Reserved = 2
 }

 /// <summary>
 /// Both arrays hold 32768 entries; FlushIfFull keeps symbolCount within that.
 /// </summary>
 internal DeflateEncoder()
 {
  this.symbols = new byte[32768];
  this.matches = new DeflateEncoder.MatchRecord[32768];
 }

 /// <summary>
 /// Attaches a stream and resets the queue and bit position for a new compressed stream.
 /// </summary>
 internal void SetOutput(Stream stream)
 {
  this.isFinal = false;
  this.output = stream;
  this.symbolCount = (this.matchCount = (this.bitCount = (this.bufferPosition = 0)));
 }

 /// <summary>
 /// Writes the last block with BFINAL set, even when nothing is queued. It then pads with zero bits
 /// to a whole byte and copies the buffer out. The stream is neither flushed nor closed here, and
 /// the encoder needs SetOutput before reuse.
 /// </summary>
 internal void Finish()
 {
  this.isFinal = true;
  this.FlushBlock();
  if (this.bitCount != 0)
  {
   this.WriteBits(0u, 8 - this.bitCount);
  }
  if (this.bufferPosition != 0)
  {
   this.output.Write(this.buffer, 0, this.bufferPosition);
  }
  this.output = null;
 }

 /// <summary>
 /// Appends the low count bits of value, least significant first; bits of value above count must be
 /// zero, since they would be ORed into the stream. Splitting off 16 bits first keeps the shifted
 /// value within 32 bits: with 7 bits pending, a 28-bit match piece (15 + 13) goes out as 16 bits,
 /// then 12.
 /// </summary>
 internal void WriteBits(uint value, int count)
 {
  if (this.bitCount + count > 32)
  {
   this.WriteBits(value & 65535u, 16);
   value >>= 16;
   count -= 16;
  }
  value = (this.bitBuffer | value << this.bitCount);
  count += this.bitCount;
  while (count >= 8)
  {
   // The buffer is emptied only when another byte must go in.
   if (this.bufferPosition == this.buffer.Length)
   {
    this.output.Write(this.buffer, 0, this.bufferPosition);
    this.bufferPosition = 0;
   }
   this.buffer[this.bufferPosition++] = (byte)value;
   value >>= 8;
   count -= 8;
  }
  this.bitBuffer = value;
  this.bitCount = count;
 }

 internal void FlushBlock()
 {
  this.WriteBlock();
 }

 /// <summary>
 /// Counts the literal and queues it. The values 0 and 1 would read as markers, so they are stored
 /// as a 0 escape followed by the value, taking two bytes.
 /// </summary>
 internal void AddLiteral(byte value)
 {
  this.literalFrequencies[value]++;
  if (value >= 2)
  {
   this.symbols[this.symbolCount++] = value;
  }
  else
  {
   this.symbols[this.symbolCount] = 0;
   this.symbols[this.symbolCount + 1] = value;
   this.symbolCount += 2;
  }
  this.FlushIfFull();
 }

 internal void FlushIfFull()
 {
  // Flushing at 32767 rather than 32768 leaves room for a two-byte escaped literal, so the next
  // add stays inside symbols.
  if (this.symbolCount >= 32767)
  {
   this.WriteBlock();
  }
 }

 /// <summary>
 /// Expects length 3-258 and distance 1-32768, the ranges the lookup tables cover. Example: length
 /// 20 and distance 100 give length symbol 269 with 2 extra bits of value 1, and distance symbol 13
 /// with 5 extra bits of value 3.
 /// </summary>
 internal void AddMatch(int distance, int length)
 {
  DeflateEncoder.CodeRange lengthRange = DeflateEncoder.lengthCodes[DeflateEncoder.lengthCodeIndex[length]];
  this.literalFrequencies[lengthRange.Code()]++;
  DeflateEncoder.CodeRange distanceRange = DeflateEncoder.distanceCodes[DeflateEncoder.distanceCodeIndex[distance]];
  this.distanceFrequencies[distanceRange.Code()]++;
  this.symbols[this.symbolCount++] = 1;
  this.matches[this.matchCount++] = new DeflateEncoder.MatchRecord(lengthRange.Code(), lengthRange.ExtraBits(), length - lengthRange.MinValue(), distanceRange.Code(), distanceRange.ExtraBits(), distance - distanceRange.MinValue());
  this.FlushIfFull();
 }

 /// <summary>
 /// Writes all queued symbols as one block, then clears the per-block counts and queue.
 /// </summary>
 private void WriteBlock()
 {
  DeflateEncoder.HuffmanTree tree = this.dynamicTree;
  // End of block must always get a code, so it is counted once.
  this.literalFrequencies[256] = 1;
  tree.BuildTree(tree.LiteralTable, this.literalFrequencies, 15);
  tree.BuildTree(tree.DistanceTable, this.distanceFrequencies, 15);
  // At least 257 literal/length lengths and 1 distance length must be sent.
  int literalCount = tree.LiteralTable.GetUsedLength(257);
  int distanceCount = tree.DistanceTable.GetUsedLength(1);
  DeflateEncoder.CodeLengthEncoder lengthEncoder = default(DeflateEncoder.CodeLengthEncoder);
  int extraBits = lengthEncoder.CalculateCost(tree, literalCount, distanceCount, this.codeLengthFrequencies);
  tree.BuildTree(tree.CodeLengthTable, this.codeLengthFrequencies, 7);
  int codeLengthCount = 19;
  // Trailing entries of the transmission order whose lengths are zero are not sent, keeping at
  // least 4.
  while (codeLengthCount > 4 && tree.CodeLengthTable.Lengths()[DeflateEncoder.codeLengthOrder[codeLengthCount - 1]] == 0)
  {
   codeLengthCount--;
  }
  // Dynamic header: 3 block-type bits plus 5 + 5 + 4 for the three counts, then 3 bits per
  // code-length code length, the run-length extras and the coded lengths themselves.
  int dynamicCost = 17;
  dynamicCost += 3 * codeLengthCount;
  dynamicCost += extraBits;
  for (int i = 0; i < this.codeLengthFrequencies.Length; i++)
  {
   dynamicCost += tree.CodeLengthTable.Lengths()[i] * this.codeLengthFrequencies[i];
  }
  dynamicCost += tree.LiteralTable.Lengths()[256];
  // Both costs include the end-of-block code. Length and distance extra bits are left out of both
  // because they are the same under either code.
  int fixedCost = 3;
  DeflateEncoder.HuffmanTree staticTree = DeflateEncoder.fixedTree;
  fixedCost += staticTree.LiteralTable.Lengths()[256];
  DeflateEncoder.AccumulateCost(this.literalFrequencies, tree.LiteralTable.Lengths(), staticTree.LiteralTable.Lengths(), ref dynamicCost, ref fixedCost);
  DeflateEncoder.AccumulateCost(this.distanceFrequencies, tree.DistanceTable.Lengths(), staticTree.DistanceTable.Lengths(), ref dynamicCost, ref fixedCost);
  // Ties go to the fixed code.
  bool useDynamic = fixedCost > dynamicCost;
  DeflateEncoder.HuffmanTree selected = useDynamic ? tree : staticTree;
  // Block header: the BFINAL bit, then BTYPE 2 for dynamic or 1 for fixed.
  this.WriteBits((uint)(this.isFinal ? 1 : 0), 1);
  this.WriteBits((uint)(useDynamic ? 2 : 1), 2);
  if (useDynamic)
  {
   // The three counts are sent as offsets from their minimums 257, 1 and 4.
   this.WriteBits((uint)(literalCount - 257), 5);
   this.WriteBits((uint)(distanceCount - 1), 5);
   this.WriteBits((uint)(codeLengthCount - 4), 4);
   for (int j = 0; j < codeLengthCount; j++)
   {
    this.WriteBits(tree.CodeLengthTable.Lengths()[DeflateEncoder.codeLengthOrder[j]], 3);
   }
   // Write resets and replays the same runs CalculateCost counted, so the emitted lengths match
   // the code-length table built from those counts.
   lengthEncoder.Write(this, literalCount, distanceCount);
  }
  this.WriteSymbols(selected);
  this.WriteBits((uint)selected.LiteralTable.Codes()[256], selected.LiteralTable.Lengths()[256]);
  // The bit position carries over, since blocks are not byte aligned.
  this.symbolCount = (this.matchCount = 0);
  ArrayHelper.ZeroFill(this.literalFrequencies);
  ArrayHelper.ZeroFill(this.distanceFrequencies);
  ArrayHelper.ZeroFill(this.codeLengthFrequencies);
 }

 /// <summary>
 /// Symbols with zero frequency add nothing, so the lengths of unused symbols do not affect either
 /// cost.
 /// </summary>
 private static void AccumulateCost(int[] frequencies, byte[] dynamicLengths, byte[] fixedLengths, ref int dynamicCost, ref int fixedCost)
 {
  int dynamicSum = 0;
  int fixedSum = 0;
  for (int i = 0; i < frequencies.Length; i++)
  {
   int frequency = frequencies[i];
   dynamicSum += (int)dynamicLengths[i] * frequency;
   fixedSum += (int)fixedLengths[i] * frequency;
  }
  dynamicCost += dynamicSum;
  fixedCost += fixedSum;
 }

 /// <summary>
 /// Replays the queue in order; match records are consumed in the same order AddMatch stored them.
 /// </summary>
 private void WriteSymbols(DeflateEncoder.HuffmanTree tree)
 {
  int matchIndex = 0;
  byte[] data = this.symbols;
  int[] literalCodes = tree.LiteralTable.Codes();
  byte[] literalLengths = tree.LiteralTable.Lengths();
  int[] distanceCodeValues = tree.DistanceTable.Codes();
  byte[] distanceLengths = tree.DistanceTable.Lengths();
  for (int i = 0; i < this.symbolCount; i++)
  {
   byte b = data[i];
   DeflateEncoder.SymbolKind kind = (DeflateEncoder.SymbolKind)b;
   if (kind == DeflateEncoder.SymbolKind.Literal)
   {
    // A 0 marker escapes the next byte, which is the literal 0 or 1.
    b = data[++i];
   }
   else if (kind == DeflateEncoder.SymbolKind.Match)
   {
    DeflateEncoder.MatchRecord match = this.matches[matchIndex++];
    int bits = literalLengths[match.LengthCode()];
    // The code and its extra bits go out in one call, with the extra value shifted above the
    // code's bits. For example, a 7-bit code with 2 extra bits of value 1 writes 9 bits with 1 <<
    // 7 added.
    this.WriteBits((uint)(literalCodes[match.LengthCode()] | match.LengthExtraValue() << bits), bits + match.LengthExtraBits());
    bits = distanceLengths[match.DistanceCode()];
    this.WriteBits((uint)(distanceCodeValues[match.DistanceCode()] | match.DistanceExtraValue() << bits), bits + match.DistanceExtraBits());
    continue;
   }
   // Reached for escaped literals and for bytes stored directly as literals.
   this.WriteBits((uint)literalCodes[b], literalLengths[b]);
  }
 }

 /// <summary>
 /// Builds the lookup tables and the fixed tree once, before any encoder uses them.
 /// </summary>
 static DeflateEncoder()
 {
  DeflateEncoder.codeLengthOrder = new byte[]
  {
   16,
   17,
   18,
   0,
   8,
   7,
   9,
   6,
   10,
   5,
   11,
   4,
   12,
   3,
   13,
   2,
   14,
   1,
   15
  };
  // Rows for length symbols 257-285. Row 284 stops at 257, so 258 gets its own symbol 285 with no
  // extra bits.
  DeflateEncoder.CodeRange[] lengthTable = new DeflateEncoder.CodeRange[]
  {
   new DeflateEncoder.CodeRange(257, 0, 3, 3),
   new DeflateEncoder.CodeRange(258, 0, 4, 4),
   new DeflateEncoder.CodeRange(259, 0, 5, 5),
   new DeflateEncoder.CodeRange(260, 0, 6, 6),
   new DeflateEncoder.CodeRange(261, 0, 7, 7),
   new DeflateEncoder.CodeRange(262, 0, 8, 8),
   new DeflateEncoder.CodeRange(263, 0, 9, 9),
   new DeflateEncoder.CodeRange(264, 0, 10, 10),
   new DeflateEncoder.CodeRange(265, 1, 11, 12),
   new DeflateEncoder.CodeRange(266, 1, 13, 14),
   new DeflateEncoder.CodeRange(267, 1, 15, 16),
   new DeflateEncoder.CodeRange(268, 1, 17, 18),
   new DeflateEncoder.CodeRange(269, 2, 19, 22),
   new DeflateEncoder.CodeRange(270, 2, 23, 26),
   new DeflateEncoder.CodeRange(271, 2, 27, 30),
   new DeflateEncoder.CodeRange(272, 2, 31, 34),
   new DeflateEncoder.CodeRange(273, 3, 35, 42),
   new DeflateEncoder.CodeRange(274, 3, 43, 50),
   new DeflateEncoder.CodeRange(275, 3, 51, 58),
   new DeflateEncoder.CodeRange(276, 3, 59, 66),
   new DeflateEncoder.CodeRange(277, 4, 67, 82),
   new DeflateEncoder.CodeRange(278, 4, 83, 98),
   new DeflateEncoder.CodeRange(279, 4, 99, 114),
   new DeflateEncoder.CodeRange(280, 4, 115, 130),
   new DeflateEncoder.CodeRange(281, 5, 131, 162),
   new DeflateEncoder.CodeRange(282, 5, 163, 194),
   new DeflateEncoder.CodeRange(283, 5, 195, 226),
   new DeflateEncoder.CodeRange(284, 5, 227, 257),
   new DeflateEncoder.CodeRange(285, 0, 258, 258)
  };
  DeflateEncoder.lengthCodes = lengthTable;
  // Distance rows for symbols 0-29, reaching 32768.
  DeflateEncoder.CodeRange[] distanceTable = new DeflateEncoder.CodeRange[]
  {
   new DeflateEncoder.CodeRange(0, 0, 1, 1),
   new DeflateEncoder.CodeRange(1, 0, 2, 2),
   new DeflateEncoder.CodeRange(2, 0, 3, 3),
   new DeflateEncoder.CodeRange(3, 0, 4, 4),
   new DeflateEncoder.CodeRange(4, 1, 5, 6),
   new DeflateEncoder.CodeRange(5, 1, 7, 8),
   new DeflateEncoder.CodeRange(6, 2, 9, 12),
   new DeflateEncoder.CodeRange(7, 2, 13, 16),
   new DeflateEncoder.CodeRange(8, 3, 17, 24),
   new DeflateEncoder.CodeRange(9, 3, 25, 32),
   new DeflateEncoder.CodeRange(10, 4, 33, 48),
   new DeflateEncoder.CodeRange(11, 4, 49, 64),
   new DeflateEncoder.CodeRange(12, 5, 65, 96),
   new DeflateEncoder.CodeRange(13, 5, 97, 128),
   new DeflateEncoder.CodeRange(14, 6, 129, 192),
   new DeflateEncoder.CodeRange(15, 6, 193, 256),
   new DeflateEncoder.CodeRange(16, 7, 257, 384),
   new DeflateEncoder.CodeRange(17, 7, 385, 512),
   new DeflateEncoder.CodeRange(18, 8, 513, 768),
   new DeflateEncoder.CodeRange(19, 8, 769, 1024),
   new DeflateEncoder.CodeRange(20, 9, 1025, 1536),
   new DeflateEncoder.CodeRange(21, 9, 1537, 2048),
   new DeflateEncoder.CodeRange(22, 10, 2049, 3072),
   new DeflateEncoder.CodeRange(23, 10, 3073, 4096),
   new DeflateEncoder.CodeRange(24, 11, 4097, 6144),
   new DeflateEncoder.CodeRange(25, 11, 6145, 8192),
   new DeflateEncoder.CodeRange(26, 12, 8193, 12288),
   new DeflateEncoder.CodeRange(27, 12, 12289, 16384),
   new DeflateEncoder.CodeRange(28, 13, 16385, 24576),
   new DeflateEncoder.CodeRange(29, 13, 24577, 32768)
  };
  DeflateEncoder.distanceCodes = distanceTable;
  // Sized 259 so index 258, the longest match, is valid; entries 0-2 stay 0.
  DeflateEncoder.lengthCodeIndex = new byte[259];
  for (int i = 0; i < DeflateEncoder.lengthCodes.Length; i++)
  {
   DeflateEncoder.CodeRange range = DeflateEncoder.lengthCodes[i];
   for (int j = range.MinValue(); j <= range.MaxValue(); j++)
   {
    DeflateEncoder.lengthCodeIndex[j] = (byte)i;
   }
  }
  // Sized 32769 for distances up to 32768; entry 0 is never set by the loop.
  DeflateEncoder.distanceCodeIndex = new byte[32769];
  for (int k = 0; k < DeflateEncoder.distanceCodes.Length; k++)
  {
   DeflateEncoder.CodeRange range2 = DeflateEncoder.distanceCodes[k];
   for (int l = range2.MinValue(); l <= range2.MaxValue(); l++)
   {
    DeflateEncoder.distanceCodeIndex[l] = (byte)k;
   }
  }
  DeflateEncoder.fixedTree = new DeflateEncoder.HuffmanTree(false);
 }
}
