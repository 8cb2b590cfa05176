/*
 * Stand-in for ComponentAce zlib.net, which no package registry serves: only the members that
 * 013, 031 and 035 call. Data is zlib format (RFC 1950): a two-byte header, raw deflate from
 * System.IO.Compression.DeflateStream, and the Adler-32 of the plain data. ZOutputStream deflates
 * what is written when built with a level, else inflates it; the result goes to the given stream
 * at finish() or Close(). ZInputStream inflates what it reads from the given stream.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace zlib
{
    public sealed class zlibConst
    {
        public const int Z_NO_COMPRESSION = 0;
        public const int Z_BEST_SPEED = 1;
        public const int Z_BEST_COMPRESSION = 9;
        public const int Z_DEFAULT_COMPRESSION = -1;
    }

    public class ZOutputStream : Stream
    {
        private readonly Stream out_Renamed;
        private readonly bool compress;
        private readonly int level;
        private readonly MemoryStream pending = new MemoryStream();
        private bool finished;

        /// <summary>Inflates what is written into out_Renamed.</summary>
        public ZOutputStream(Stream out_Renamed)
        {
            this.out_Renamed = out_Renamed;
        }

        /// <summary>Deflates what is written into out_Renamed.</summary>
        public ZOutputStream(Stream out_Renamed, int level)
        {
            this.out_Renamed = out_Renamed;
            this.level = level;
            compress = true;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (finished) throw new IOException("stream finished");
            pending.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            Write(new[] { value }, 0, 1);
        }

        public virtual void finish()
        {
            if (finished) return;
            finished = true;
            byte[] data = pending.ToArray();
            byte[] result = compress ? ZlibCodec.Deflate(data, level) : ZlibCodec.Inflate(new MemoryStream(data));
            out_Renamed.Write(result, 0, result.Length);
            out_Renamed.Flush();
        }

        public override void Flush()
        {
            out_Renamed.Flush();
        }

        public override void Close()
        {
            try
            {
                finish();
            }
            finally
            {
                out_Renamed.Close();
                base.Close();
            }
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => !finished;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }

    public class ZInputStream : Stream
    {
        private readonly Stream in_Renamed;
        private MemoryStream plain;

        public ZInputStream(Stream in_Renamed)
        {
            this.in_Renamed = in_Renamed;
        }

        /// <summary>Reads inflated data until len bytes are read or the data ends; -1 once it has ended.</summary>
        public virtual int read(byte[] b, int off, int len)
        {
            int n = Read(b, off, len);
            return n == 0 && len > 0 ? -1 : n;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (plain == null) plain = new MemoryStream(ZlibCodec.Inflate(in_Renamed));
            return plain.Read(buffer, offset, count);
        }

        public override void Close()
        {
            in_Renamed.Close();
            base.Close();
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }

    internal static class ZlibCodec
    {
        public static byte[] Deflate(byte[] data, int level)
        {
            using (var ms = new MemoryStream())
            {
                ms.WriteByte(0x78);
                ms.WriteByte(level == zlibConst.Z_NO_COMPRESSION || level == zlibConst.Z_BEST_SPEED ? (byte)0x01 : (byte)0x9C);
                var cl = level == zlibConst.Z_NO_COMPRESSION ? CompressionLevel.NoCompression
                    : level == zlibConst.Z_BEST_SPEED ? CompressionLevel.Fastest : CompressionLevel.Optimal;
                using (var ds = new DeflateStream(ms, cl, true))
                {
                    ds.Write(data, 0, data.Length);
                }
                uint adler = Adler32(data);
                ms.WriteByte((byte)(adler >> 24));
                ms.WriteByte((byte)(adler >> 16));
                ms.WriteByte((byte)(adler >> 8));
                ms.WriteByte((byte)adler);
                return ms.ToArray();
            }
        }

        public static byte[] Inflate(Stream input)
        {
            int cmf = input.ReadByte();
            int flg = input.ReadByte();
            if (cmf < 0 || flg < 0 || (cmf & 0x0F) != 8 || ((cmf << 8) | flg) % 31 != 0 || (flg & 0x20) != 0)
            {
                throw new IOException("incorrect header check");
            }
            using (var ds = new DeflateStream(input, CompressionMode.Decompress, true))
            using (var ms = new MemoryStream())
            {
                ds.CopyTo(ms);
                return ms.ToArray();
            }
        }

        private static uint Adler32(byte[] data)
        {
            uint a = 1, b = 0;
            foreach (byte d in data)
            {
                a = (a + d) % 65521;
                b = (b + a) % 65521;
            }
            return (b << 16) | a;
        }
    }
}
