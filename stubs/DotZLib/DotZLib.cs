// Stand-in for the DotZLib .NET wrapper of zlib: the zip writer the document savers call. The
// compression is zlib's own (deflate and crc32 from zlibwapi.dll, which is Debian's libz here);
// this file only lays out the zip container: a local header per entry, patched once the entry
// is done, then the central directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace DotZLib
{
    public class ZipEntry
    {
        public ZipEntry(string pName)
        {
            Name = pName;
        }

        public string Name { get; private set; }

        internal uint Crc;
        internal long Size;
        internal long CompressedSize;
        internal long Offset;
    }

    public sealed class ZipWriter : IDisposable
    {
        private const int Z_OK = 0, Z_STREAM_END = 1, Z_NO_FLUSH = 0, Z_FINISH = 4;
        private const int BufferSize = 0x10000;

        private readonly Stream m_Stream;
        private readonly List<ZipEntry> m_Entries = new List<ZipEntry>();
        private ZipEntry m_Current;
        private IntPtr m_ZStream;
        private readonly IntPtr m_Out = Marshal.AllocHGlobal(BufferSize);

        public ZipWriter(string pFileName) : this(new FileStream(pFileName, FileMode.Create, FileAccess.ReadWrite))
        {
        }

        public ZipWriter(Stream pStream)
        {
            m_Stream = pStream;
        }

        public void AddEntry(ZipEntry pEntry)
        {
            CloseEntry();
            pEntry.Offset = m_Stream.Position;
            WriteHeader(0x04034b50, pEntry, false);
            m_Current = pEntry;
            m_ZStream = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ZStream)));
            Marshal.StructureToPtr(new ZStream(), m_ZStream, false);
            // Raw deflate (negative window bits): the zip headers carry the checksum.
            Check(deflateInit2_(m_ZStream, -1, 8, -15, 8, 0, zlibVersion(), Marshal.SizeOf(typeof(ZStream))));
        }

        public void Write(byte[] pBuffer, int pOffset, int pCount)
        {
            if (m_Current == null)
                throw new InvalidOperationException("No entry added");
            GCHandle pin = GCHandle.Alloc(pBuffer, GCHandleType.Pinned);
            try
            {
                IntPtr input = pin.AddrOfPinnedObject() + pOffset;
                m_Current.Crc = (uint)crc32(new IntPtr(m_Current.Crc), input, (uint)pCount).ToInt64();
                m_Current.Size += pCount;
                Deflate(input, pCount, Z_NO_FLUSH);
            }
            finally
            {
                pin.Free();
            }
        }

        public void Close()
        {
            if (m_Out == IntPtr.Zero || !m_Stream.CanWrite)
                return;
            CloseEntry();
            long start = m_Stream.Position;
            foreach (ZipEntry entry in m_Entries)
                WriteHeader(0x02014b50, entry, true);
            long size = m_Stream.Position - start;
            var w = new BinaryWriter(m_Stream);
            w.Write(0x06054b50);
            w.Write(0);
            w.Write((ushort)m_Entries.Count);
            w.Write((ushort)m_Entries.Count);
            w.Write((uint)size);
            w.Write((uint)start);
            w.Write((ushort)0);
            w.Flush();
            m_Stream.Close();
            Marshal.FreeHGlobal(m_Out);
        }

        public void Dispose()
        {
            Close();
        }

        private void CloseEntry()
        {
            if (m_Current == null)
                return;
            Deflate(IntPtr.Zero, 0, Z_FINISH);
            deflateEnd(m_ZStream);
            Marshal.FreeHGlobal(m_ZStream);
            long end = m_Stream.Position;
            m_Current.CompressedSize = end - m_Current.Offset - 30 - Encoding.UTF8.GetByteCount(m_Current.Name);
            m_Stream.Position = m_Current.Offset;
            WriteHeader(0x04034b50, m_Current, false);
            m_Stream.Position = end;
            m_Entries.Add(m_Current);
            m_Current = null;
        }

        private void Deflate(IntPtr pInput, int pCount, int pFlush)
        {
            var z = (ZStream)Marshal.PtrToStructure(m_ZStream, typeof(ZStream));
            z.next_in = pInput;
            z.avail_in = (uint)pCount;
            byte[] chunk = new byte[BufferSize];
            int rc;
            do
            {
                z.next_out = m_Out;
                z.avail_out = BufferSize;
                Marshal.StructureToPtr(z, m_ZStream, false);
                rc = deflate(m_ZStream, pFlush);
                if (rc != Z_OK && rc != Z_STREAM_END)
                    Check(rc);
                z = (ZStream)Marshal.PtrToStructure(m_ZStream, typeof(ZStream));
                int produced = BufferSize - (int)z.avail_out;
                Marshal.Copy(m_Out, chunk, 0, produced);
                m_Stream.Write(chunk, 0, produced);
            }
            while (pFlush == Z_FINISH ? rc != Z_STREAM_END : z.avail_out == 0);
        }

        private void WriteHeader(int pSignature, ZipEntry pEntry, bool pCentral)
        {
            byte[] name = Encoding.UTF8.GetBytes(pEntry.Name);
            var w = new BinaryWriter(m_Stream);
            w.Write(pSignature);
            if (pCentral)
                w.Write((ushort)20);
            w.Write((ushort)20);
            w.Write((ushort)0x0800);
            w.Write((ushort)8);
            w.Write((ushort)0);
            w.Write((ushort)((1 << 5) | 1));
            w.Write(pEntry.Crc);
            w.Write((uint)pEntry.CompressedSize);
            w.Write((uint)pEntry.Size);
            w.Write((ushort)name.Length);
            w.Write((ushort)0);
            if (pCentral)
            {
                w.Write(new byte[10]);
                w.Write((uint)pEntry.Offset);
            }
            w.Write(name);
            w.Flush();
        }

        private static void Check(int pResult)
        {
            if (pResult != Z_OK)
                throw new IOException("zlib error " + pResult);
        }

        // zlib's z_stream; uLong fields are pointer-sized as on Linux.
        [StructLayout(LayoutKind.Sequential)]
        private struct ZStream
        {
            public IntPtr next_in;
            public uint avail_in;
            public IntPtr total_in;
            public IntPtr next_out;
            public uint avail_out;
            public IntPtr total_out;
            public IntPtr msg;
            public IntPtr state;
            public IntPtr zalloc;
            public IntPtr zfree;
            public IntPtr opaque;
            public int data_type;
            public IntPtr adler;
            public IntPtr reserved;
        }

        [DllImport("zlibwapi.dll")]
        private static extern IntPtr zlibVersion();

        [DllImport("zlibwapi.dll")]
        private static extern int deflateInit2_(IntPtr strm, int level, int method, int windowBits, int memLevel, int strategy, IntPtr version, int streamSize);

        [DllImport("zlibwapi.dll")]
        private static extern int deflate(IntPtr strm, int flush);

        [DllImport("zlibwapi.dll")]
        private static extern int deflateEnd(IntPtr strm);

        [DllImport("zlibwapi.dll")]
        private static extern IntPtr crc32(IntPtr crc, IntPtr buf, uint len);
    }
}
