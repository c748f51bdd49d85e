/// <summary>
/// Presents the output of an Inflater as a read-only, forward-only stream whose Position counts the
/// bytes handed back by Read. Two factory methods check the static UseCustomStreams switch to
/// choose between this class and framework-based DeflateStream types. Length is available only when
/// the declared length is non-negative, and CanSeek follows the same test. Close disposes the
/// inflater once and closes the base stream unless leaveOpen was set.
/// </summary>
internal class LimitedDeflateStream : System.IO.Stream {
    private System.IO.Stream baseStream;
    private bool leaveOpen;
    private Inflater inflater;
    private long length;
    private long position;

    internal static System.IO.Stream CreateDecompressor(System.IO.Stream A_0, bool A_1, long A_2, long A_3) {
        if (!UseCustomStreams) {
            return new System.IO.Compression.DeflateStream(A_0, System.IO.Compression.CompressionMode.Decompress, A_1);
        }
        return new LimitedDeflateStream(A_0, A_1, A_2, A_3);
    }

    /// <summary>
    /// When UseCustomStreams is false, this returns TrackingDeflateStream, which drops A_3 and
    /// reports A_2 as Length without checking it, whereas CreateDecompressor's fallback reports no
    /// length.
    /// </summary>
    internal static System.IO.Stream CreateTrackingDecompressor(System.IO.Stream A_0, bool A_1, long A_2, long A_3) {
        if (!UseCustomStreams) {
            return new LimitedDeflateStream.TrackingDeflateStream(A_0, A_1, A_2);
        }
        return new LimitedDeflateStream(A_0, A_1, A_2, A_3);
    }

    private LimitedDeflateStream(System.IO.Stream A_0, bool A_1, long A_2, long A_3) {
        this.baseStream = A_0;
        this.leaveOpen = A_1;
        this.length = A_2;
        // The inflater reads from the base stream directly, and baseStream is kept separately so
        // that Close can close it.
        this.inflater = new Inflater(A_0, A_2, A_3);
    }

    public override long Seek(long offset, System.IO.SeekOrigin origin) {
        throw new System.NotSupportedException();
    }

    public override void Close() {
        // Setting inflater to null after disposal makes a second Close call skip disposing it
        // again.
        if (this.inflater != null) {
            this.inflater.Dispose();
            this.inflater = null;
        }
        if (!this.leaveOpen) {
            this.baseStream.Close();
        }
        base.Close();
    }

    public override void Flush() {
    }

    public override void SetLength(long value) {
        throw new System.NotSupportedException();
    }

    public override bool CanRead {
        get { return true; }
    }

    public override bool CanWrite {
        get { return false; }
    }

    public override bool CanSeek {
        // CanSeek is true whenever the length is known, yet Seek and the Position setter still
        // throw, so callers can read Length but cannot move.
        get { return this.length >= 0L; }
    }

    public override long Length {
        get {
            if (this.length >= 0L) return this.length;
            throw new System.NotSupportedException();
        }
    }

    public override long Position {
        get { return this.position; }
        set { throw new System.NotSupportedException(); }
    }

    public override int Read(byte[] buffer, int offset, int count) {
        // Position advances by the number of bytes actually produced: asking for 4096 and getting
        // 1000 moves Position by 1000, and a return of 0 leaves it unchanged.
        int by = this.inflater.InflateBytes(buffer, offset, count);
        this.position += by;
        return by;
    }

    public override void Write(byte[] buffer, int offset, int count) {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// This flag is static and shared by every caller, so changing it affects only streams created
    /// afterwards.
    /// </summary>
    internal static bool UseCustomStreams = true;

    /// <summary>
    /// Adds a position counter and a caller-supplied length on top of the framework DeflateStream.
    /// </summary>
    private class TrackingDeflateStream : System.IO.Compression.DeflateStream {
        private long length;
        private long position;

        internal TrackingDeflateStream(System.IO.Stream A_0, bool A_1, long A_2) : base(A_0, System.IO.Compression.CompressionMode.Decompress, A_1) {
            this.length = A_2;
        }
        public override bool CanSeek {
            get { return true; }
        }
        public override long Length {
            get { return this.length; }
        }
        public override long Position {
            get { return this.position; }
            set { base.Position = value; }
        }
        public override int Read(byte[] buffer, int offset, int count) {
            int by = base.Read(buffer, offset, count);
            this.position += by;
            return by;
        }
        public override void Write(byte[] buffer, int offset, int count) {
            base.Write(buffer, offset, count);
            // Length stretches to cover what was written, so a length of 10 becomes 15 after 15
            // bytes are written.
            this.position += count;
            if (this.position > this.length) this.length = this.position;
        }
    }
}
