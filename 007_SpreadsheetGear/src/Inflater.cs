/*
 * Decompresses a DEFLATE bit stream read from a Stream into caller buffers. InflateBytes runs a
 * block state machine: ReadBlockHeader picks stored, fixed or dynamic handling, and each block
 * decoder writes output into BitInputBuffer's circular window until enough bytes are pending,
 * after which ReadWindow drains them to the caller. HuffmanTable stores canonical code counts per
 * bit length plus symbols in code order; BuildTable fills it and DecodeSymbol walks it bit by bit.
 * The fixed tables are built once in the static constructor, while the dynamic tables reuse
 * per-instance arrays that are rebuilt for each dynamic block.
 */
using System;
using Stream=System.IO.Stream;
class Inflater:IDisposable
{
    /// <summary>
    /// MaxCodeLengths is 286+30, so one buffer holds the literal and distance code lengths back to
    /// back.
    /// </summary>
    const int MaxBits=15,MaxLiteralCodes=286,MaxDistanceCodes=30,MaxCodeLengths=316,FixedLiteralCodes=288;
    /// <summary>
    /// Length and distance symbols index these tables; each decoded value is the base plus the
    /// number of extra bits read right after the symbol.
    /// </summary>
    static readonly short[]LengthBase,LengthExtraBits,DistanceBase,DistanceExtraBits,FixedLiteralCounts,FixedLiteralSymbols,FixedDistanceCounts,FixedDistanceSymbols;
    static HuffmanTable fixedLiteralTable,fixedDistanceTable;
    static readonly short[]CodeLengthOrder;
    HuffmanTable literalTable,distanceTable;
    /// <summary>
    /// codeLengths first holds the 19 code-length-code lengths and then the literal and distance
    /// lengths; literalCounts backs both the code-length table and the literal table.
    /// </summary>
    short[]codeLengths=new short[MaxCodeLengths],literalCounts=new short[16];
    readonly short[]literalSymbols=new short[MaxLiteralCodes],distanceCounts=new short[16],distanceSymbols=new short[MaxDistanceCodes];
    BitInputBuffer input;
    BlockState state;
    bool lastBlock;
    int storedRemaining;

    /// <summary>
    /// Counts the codes of each bit length, turns those counts into prefix offsets, then places
    /// symbols in ascending order within each length, which is the canonical order DecodeSymbol
    /// expects. For example, lengths {2,1,3,3} give counts 1,1,2, offsets 0,1,2 and SymbolTable
    /// {1,0,2,3}. Zero lengths are counted in slot 0 but are never placed.
    /// </summary>
    void BuildTable(ref HuffmanTable table,short[]lengths,int offset,int count)
    {
        short[]offsets=new short[16];
        for(int i=0;i<=15;i++){table.LengthCounts[i]=0;}
        for(int i=0;i<count;i++){table.LengthCounts[lengths[offset+i]]++;}
        for(int bits=1;bits<15;bits++){offsets[bits+1]=(short)(offsets[bits]+table.LengthCounts[bits]);}
        for(int i=0;i<count;i++)
        {
            if(lengths[offset+i]!=0){table.SymbolTable[offsets[lengths[offset+i]]++]=(short)i;}
        }
    }

    /// <summary>
    /// Decodes until the window holds limit bytes, then returns with the state unchanged so the
    /// next call resumes mid-block. Symbol 256 becomes -1 after subtracting 257 and ends the block.
    /// For example, symbol 266 maps to index 9, which is base 13 plus 1 extra bit, so the length is
    /// 13 or 14. The length's extra bits must be read before the distance symbol is decoded.
    /// </summary>
    void InflateCompressed(ref HuffmanTable literals,ref HuffmanTable distances,int limit)
    {
        while(input.AvailableBytes<limit)
        {
            int symbol=literals.DecodeSymbol(ref input);
            if(symbol<256){input.WriteByte(symbol);}
            else if((symbol-=257)>=0)
            {
                if(symbol>=LengthBase.Length){input.ThrowInvalidData();}
                int length=LengthBase[symbol]+input.ReadBits(LengthExtraBits[symbol]);
                symbol=distances.DecodeSymbol(ref input);
                if(symbol<0||symbol>=DistanceBase.Length){input.ThrowInvalidData();}
                int distance=DistanceBase[symbol]+input.ReadBits(DistanceExtraBits[symbol]);
                input.CopyFromWindow(distance,length);
            }
            else{state=BlockState.ReadHeader;return;}
        }
    }

    static Inflater()
    {
        LengthBase=new short[]{3,4,5,6,7,8,9,10,11,13,15,17,19,23,27,31,35,43,51,59,67,83,99,115,131,163,195,227,258};
        LengthExtraBits=new short[]{0,0,0,0,0,0,0,0,1,1,1,1,2,2,2,2,3,3,3,3,4,4,4,4,5,5,5,5,0};
        DistanceBase=new short[]{1,2,3,4,5,7,9,13,17,25,33,49,65,97,129,193,257,385,513,769,1025,1537,2049,3073,4097,6145,8193,12289,16385,24577};
        DistanceExtraBits=new short[]{0,0,0,0,1,1,2,2,3,3,4,4,5,5,6,6,7,7,8,8,9,9,10,10,11,11,12,12,13,13};
        // The fixed tables wrap these arrays, and BuildTable fills them in place.
        FixedLiteralCounts=new short[16];FixedLiteralSymbols=new short[FixedLiteralCodes];
        FixedDistanceCounts=new short[16];FixedDistanceSymbols=new short[30];
        fixedLiteralTable=new HuffmanTable(FixedLiteralCounts,FixedLiteralSymbols);
        fixedDistanceTable=new HuffmanTable(FixedDistanceCounts,FixedDistanceSymbols);
        // Gives the order in which the 3-bit lengths of the 19 code-length symbols appear in a
        // dynamic header.
        CodeLengthOrder=new short[]{16,17,18,0,8,7,9,6,10,5,11,4,12,3,13,2,14,1,15};
        short index;short[]lengths=new short[FixedLiteralCodes];
        index=0;
        // Fixed literal lengths are 8 for symbols 0–143, 9 for 144–255, 7 for 256–279 and 8 for
        // 280–287; all 30 distance codes have length 5.
        for(;index<144;index++){lengths[index]=8;}
        for(;index<256;index++){lengths[index]=9;}
        for(;index<280;index++){lengths[index]=7;}
        for(;index<FixedLiteralCodes;index++){lengths[index]=8;}
        // BuildTable is an instance method, so a parameterless instance is created only to call
        // it.
        Inflater builder=new Inflater();
        builder.BuildTable(ref fixedLiteralTable,lengths,0,FixedLiteralCodes);
        index=0;
        for(;index<30;index++){lengths[index]=5;}
        builder.BuildTable(ref fixedDistanceTable,lengths,0,30);
    }

    /// <summary>
    /// literalTable is first built as the 19-symbol code-length table and decodes the
    /// run-length-coded lengths of both alphabets as one sequence; it is then rebuilt over the same
    /// arrays as the real literal table.
    /// </summary>
    void ReadDynamicHeader()
    {
        literalTable=new HuffmanTable(literalCounts,literalSymbols);
        distanceTable=new HuffmanTable(distanceCounts,distanceSymbols);
        int literalCount=input.ReadBits(5)+257;
        int distanceCount=input.ReadBits(5)+1;
        int codeLengthCount=input.ReadBits(4)+4;
        // Both counts come from 5-bit fields, so values above the alphabet sizes are rejected
        // here.
        if(literalCount>286||distanceCount>30){input.ThrowInvalidData();}
        int index=0;
        for(;index<codeLengthCount;index++){codeLengths[CodeLengthOrder[index]]=(short)input.ReadBits(3);}
        // Code-length entries not sent in the header are zeroed.
        for(;index<19;index++){codeLengths[CodeLengthOrder[index]]=0;}
        BuildTable(ref literalTable,codeLengths,0,19);
        index=0;
        while(index<literalCount+distanceCount)
        {
            int code=literalTable.DecodeSymbol(ref input);
            if(code<16){codeLengths[index++]=(short)code;}
            else
            {
                int value=0;
                // 16 repeats the previous length 3–6 times, 17 repeats zero 3–10 times, and 18
                // repeats zero 11–138 times; for example, code 18 with extra bits 5 writes 16
                // zeros.
                if(code==16){value=codeLengths[index-1];code=3+input.ReadBits(2);}
                else if(code==17){code=3+input.ReadBits(3);}
                else{code=11+input.ReadBits(7);}
                // A repeat may cross from literal into distance lengths but may not run past their
                // combined count.
                if(index+code>literalCount+distanceCount){input.ThrowInvalidData();}
                while(code--!=0){codeLengths[index++]=(short)value;}
            }
        }
        BuildTable(ref literalTable,codeLengths,0,literalCount);
        // Distance lengths start at offset literalCount in the same buffer.
        BuildTable(ref distanceTable,codeLengths,literalCount,distanceCount);
    }

    public void Dispose()
    {}

    internal int InflateBytes(byte[]buffer,int offset,int count)
    {
        int total=0;
        while(true)
        {
            // Decoding stops once the window holds chunk pending bytes; a match can push the count
            // past chunk by up to its length.
            int chunk=Math.Min(32768,count);
            switch(state)
            {
                case BlockState.Dynamic:InflateCompressed(ref literalTable,ref distanceTable,chunk);break;
                case BlockState.Fixed:InflateCompressed(ref fixedLiteralTable,ref fixedDistanceTable,chunk);break;
                case BlockState.Stored:InflateStored(chunk);break;
                // continue skips the copy-out step, so reading a header never drains the window.
                case BlockState.ReadHeader:ReadBlockHeader();continue;
                // A result smaller than the requested count means the final block has ended.
                case BlockState.Finished:return total;
            }
            int read=input.ReadWindow(buffer,offset+total,count);
            count-=read;total+=read;
            if(count==0){break;}
        }
        return total;
    }

    internal Inflater(){}

    internal Inflater(Stream stream,long windowSize,long inputSize)
    {
        input=new BitInputBuffer(stream,windowSize,inputSize);
        state=BlockState.ReadHeader;
    }

    void ReadStoredHeader()
    {
        // Dropping the buffered bits aligns the reader to the next byte boundary, as stored blocks
        // require.
        input.BitBuffer=0;input.BitCount=0;
        int length=input.ReadByte();
        length|=input.ReadByte()<<8;
        // LEN is little-endian and NLEN must be its ones' complement; for example, LEN 5 needs the
        // bytes 0xFA and 0xFF.
        if(input.ReadByte()!=(~length&255)||input.ReadByte()!=(~length>>8&255)){input.ThrowInvalidData();}
        storedRemaining=length;
    }

    void InflateStored(int limit)
    {
        while(input.AvailableBytes<limit)
        {
            if(storedRemaining!=0){input.WriteByte(input.ReadByte());storedRemaining--;}
            else{state=BlockState.ReadHeader;return;}
        }
    }

    /// <summary>
    /// lastBlock is checked when the next header is requested, so the final block is fully decoded
    /// before the state becomes Finished. A block type of 3 casts to ReadHeader and reaches the
    /// default branch.
    /// </summary>
    void ReadBlockHeader()
    {
        if(lastBlock){state=BlockState.Finished;return;}
        lastBlock=input.ReadBits(1)!=0;
        state=(BlockState)input.ReadBits(2);
        switch(state)
        {
            case BlockState.Stored:ReadStoredHeader();return;
            case BlockState.Dynamic:ReadDynamicHeader();return;
            case BlockState.Fixed:return;
            default:input.ThrowInvalidData();break;
        }
    }

    /// <summary>
    /// Is a mutable struct held in a field and passed by ref, so bit and window updates persist.
    /// writePosition is where decoded bytes go, readPosition is where the caller reads, and
    /// AvailableBytes is the count between them.
    /// </summary>
    struct BitInputBuffer
    {
        internal const int MaxChunkSize=32768;
        const int DefaultWindowSize=65536;
        byte[]window;
        int writePosition,readPosition;
        internal int AvailableBytes;
        Stream stream;
        byte[]inputBuffer;
        int inputPosition,inputLength;
        const int DefaultInputSize=16384;
        internal int BitBuffer,BitCount;
        internal const string InvalidDataMessage="Invalid compressed data.";

        /// <summary>
        /// Copies in at most two pieces split at the end of the window, stopping when count is met
        /// or nothing is pending.
        /// </summary>
        internal int ReadWindow(byte[]buffer,int offset,int count)
        {
            int total=0;
            do
            {
                int chunk=Math.Min(AvailableBytes,count-total);
                if(chunk>window.Length-readPosition){chunk=window.Length-readPosition;}
                ArrayHelper.CopyBytesRange(window,readPosition,buffer,offset+total,chunk);
                readPosition+=chunk;
                if(readPosition==window.Length){readPosition=0;}
                AvailableBytes-=chunk;
                total+=chunk;
            }while(total!=count&&AvailableBytes!=0);
            return total;
        }

        internal BitInputBuffer(Stream source,long windowSize,long inputSize)
        {
            writePosition=readPosition=BitBuffer=BitCount=AvailableBytes=0;
            int size=DefaultWindowSize;
            // Only sizes from 0 up to just below the defaults shrink a buffer; negative or larger
            // values keep the defaults.
            if(windowSize>=0&&windowSize<DefaultWindowSize){size=(int)windowSize;}
            window=new byte[size];
            stream=source;
            int bufferSize=DefaultInputSize;
            if(inputSize>=0&&inputSize<DefaultInputSize){bufferSize=(int)inputSize;}
            inputBuffer=new byte[bufferSize];
            inputPosition=0;
            inputLength=0;
        }

        internal int ReadByte()
        {
            if(inputPosition==inputLength)
            {
                inputLength=stream.Read(inputBuffer,0,inputBuffer.Length);
                // End of the source stream in the middle of data raises EndOfStreamException.
                if(inputLength==0){throw new System.IO.EndOfStreamException();}
                inputPosition=0;
            }
            return inputBuffer[inputPosition++];
        }

        /// <summary>
        /// Appends whole bytes above the held bits until there are enough, then returns the low
        /// count bits. For example, one held bit 1 plus byte 0xA5 with count 3 returns 3 and keeps
        /// 0x29 with 6 bits.
        /// </summary>
        internal int ReadBits(int count)
        {
            int bits=this.BitBuffer;
            int bitCount=this.BitCount;
            for(;bitCount<count;bitCount+=8){bits|=ReadByte()<<bitCount;}
            this.BitBuffer=bits>>count;
            this.BitCount=bitCount-count;
            return bits&(1<<count)-1;
        }

        /// <summary>
        /// Copies in pieces no longer than distance, so overlapping runs repeat correctly; distance
        /// 1 and length 4 copies the previous byte four times. Pieces also stop at the window's end
        /// for both positions.
        /// </summary>
        internal void CopyFromWindow(int distance,int length)
        {
            if(distance<=0||distance>window.Length){ThrowInvalidData();}
            int source=writePosition-distance;
            var data=window;
            if(source<0){source+=data.Length;}
            while(length!=0)
            {
                int chunk=Math.Min(distance,length);
                if(chunk>data.Length-writePosition){chunk=data.Length-writePosition;}
                if(chunk>data.Length-source){chunk=data.Length-source;}
                ArrayHelper.CopyBytesRange(data,source,data,writePosition,chunk);
                AvailableBytes+=chunk;
                if((writePosition+=chunk)==data.Length){writePosition=0;}
                if((source+=chunk)==data.Length){source=0;}
                length-=chunk;
            }
        }

        internal void WriteByte(int value)
        {
            window[writePosition]=(byte)value;
            if(++writePosition==window.Length){writePosition=0;}
            AvailableBytes++;
        }

        internal void WriteBytes(byte[]buffer,int offset,int count)
        {
            int total=0;
            do
            {
                int chunk=Math.Min(count,window.Length-writePosition);
                ArrayHelper.CopyBytesRange(buffer,offset+total,window,writePosition,chunk);
                total+=chunk;
                if((writePosition+=chunk)==window.Length){writePosition=0;}
                AvailableBytes+=chunk;
            }while(total<count);
        }

        internal void ThrowInvalidData(){throw new System.IO.IOException(InvalidDataMessage);}
    }

    /// <summary>
    /// Holds only array references, so copies of the struct share the same arrays.
    /// </summary>
    struct HuffmanTable
    {
        internal readonly short[]LengthCounts,SymbolTable;

        internal HuffmanTable(short[]lengthCounts,short[]symbolTable)
        {
            LengthCounts=lengthCounts;
            SymbolTable=symbolTable;
        }

        /// <summary>
        /// Reads code bits one at a time, building the code from its most significant bit. first is
        /// the first code of the current length and index is its first SymbolTable slot. With
        /// SymbolTable {1,0,2,3}, bit 0 gives symbol 1, and bits 1,0 give code 2 at length 2, which
        /// is symbol 0. The search gives up after 15 bits.
        /// </summary>
        internal int DecodeSymbol(ref BitInputBuffer input)
        {
            int bits=input.BitBuffer;
            int bitCount=input.BitCount;
            if(bitCount==0){bits=input.ReadByte();bitCount=8;}
            int code=bits&1;
            bits>>=1;
            bitCount--;
            short[]counts=LengthCounts;
            int count=counts[1];
            if(code<count)
            {
                input.BitBuffer=bits;
                input.BitCount=bitCount;
                return SymbolTable[code];
            }
            int index=count;
            int first=count<<1;
            code<<=1;
            int length=1;
            while(true)
            {
                while(bitCount!=0)
                {
                    code|=bits&1;
                    bits>>=1;
                    count=counts[++length];
                    if(code>=first+count)
                    {
                        index+=count;
                        first=first+count<<1;
                        code<<=1;
                        bitCount--;
                    }
                    else
                    {
                        input.BitBuffer=bits;
                        input.BitCount=input.BitCount-length&7;
                        return SymbolTable[index+(code-first)];
                    }
                }
                // Refills from a fresh byte, taking no more bits than the remaining lengths up to
                // 15 allow.
                if((bitCount=15-length)==0){break;}
                bits=input.ReadByte();
                if(bitCount>8){bitCount=8;}
            }
            throw new System.IO.IOException("Invalid compressed data.");
        }
    }

    /// <summary>
    /// The first three values equal the 2-bit block type, so ReadBlockHeader can cast directly.
    /// </summary>
    enum BlockState{Stored,Fixed,Dynamic,ReadHeader,Finished}
}
