// Stand-in for the AviFile library, a wrapper over Windows' AVI functions (avifil32), which do not
// exist here. It writes a real RIFF AVI file by itself: one video stream of uncompressed DIB
// frames in the layout of the BITMAPINFO it is given, each frame at the index the caller names
// (skipped indices get empty chunks, which repeat the frame before), and one PCM audio stream
// taken from a WAV file. It compresses nothing; the quality is only noted in the stream header.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Win32Interop;

namespace AviFile
{
    /// <summary>
    /// One AVI file, written as the frames come in. Its header has a fixed layout, with room kept
    /// for the audio stream's header; Close writes the index and the final counts.
    /// </summary>
    public class AviManager
    {
        private const int HdrlSize = 294, AudioStrlAt = 212, MoviSizeAt = 318, MoviAt = 322, DataAt = 326;

        private FileStream m_File;
        private BinaryWriter m_Writer;
        private readonly List<int[]> m_Index = new List<int[]>();   // fourcc, flags, offset, size
        private long m_MoviEnd = DataAt;

        private Win32Types.BITMAPINFOHEADER m_Bih;
        private int m_Fps = 1, m_Quality, m_FrameSize, m_MaxChunk;
        internal int m_Frames;

        private byte[] m_WaveFormat;   // WAVEFORMATEX, 18 bytes, once an audio stream is added
        private int m_AudioBytes, m_AudioStart;

        /// <summary>
        /// Creates the file, or with open set reopens one this class wrote, to add to it.
        /// </summary>
        public AviManager(string fileName, bool open)
        {
            m_File = new FileStream(fileName, open ? FileMode.Open : FileMode.Create, FileAccess.ReadWrite);
            m_Writer = new BinaryWriter(m_File);
            if (open)
                Load();
            else
                WriteHeader();
        }

        public VideoStream AddVideoStream(bool isCompressed, int frameRate, int quality, Win32Types.BITMAPINFO bih, IntPtr firstFrame)
        {
            m_Bih = bih.bmiHeader;
            m_Fps = Math.Max(1, frameRate);
            m_Quality = quality;
            m_FrameSize = m_Bih.biSizeImage > 0 ? m_Bih.biSizeImage
                : (m_Bih.biWidth * m_Bih.biBitCount + 31) / 32 * 4 * Math.Abs(m_Bih.biHeight);
            WriteHeader();
            VideoStream stream = new VideoStream(this);
            stream.AddFrame(firstFrame, 0);
            return stream;
        }

        /// <summary>
        /// Adds the PCM sound of a WAV file as the second stream; startAtFrameIndex is the video
        /// frame at which the sound begins.
        /// </summary>
        public void AddAudioStream(string waveFileName, int startAtFrameIndex)
        {
            using (BinaryReader r = new BinaryReader(File.OpenRead(waveFileName)))
            {
                if (FourCC(r.ReadInt32()) != "RIFF" || r.ReadInt32() < 0 || FourCC(r.ReadInt32()) != "WAVE")
                    throw new InvalidDataException("Not a WAV file: " + waveFileName);
                byte[] format = null;
                while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                {
                    string id = FourCC(r.ReadInt32());
                    int size = r.ReadInt32();
                    if (id == "fmt ")
                    {
                        format = new byte[18];
                        Array.Copy(r.ReadBytes(size), format, 16);
                        r.BaseStream.Seek(size & 1, SeekOrigin.Current);
                    }
                    else if (id == "data" && format != null)
                    {
                        m_WaveFormat = format;
                        m_AudioStart = (int)((long)startAtFrameIndex * BitConverter.ToInt32(format, 4) / m_Fps);
                        int second = Math.Max(BitConverter.ToInt32(format, 8), 1);
                        for (int done = 0; done < size; )
                        {
                            byte[] data = r.ReadBytes(Math.Min(second, size - done));
                            if (data.Length == 0)
                                break;
                            WriteChunk("01wb", data, 0x10);
                            done += data.Length;
                            m_AudioBytes += data.Length;
                        }
                        WriteHeader();
                        return;
                    }
                    else
                        r.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
                }
            }
            throw new InvalidDataException("No PCM sound in " + waveFileName);
        }

        public void Close()
        {
            if (m_File == null)
                return;
            m_File.Position = m_MoviEnd;
            m_Writer.Write(Encoding.ASCII.GetBytes("idx1"));
            m_Writer.Write(m_Index.Count * 16);
            foreach (int[] entry in m_Index)
                foreach (int value in entry)
                    m_Writer.Write(value);
            m_File.SetLength(m_File.Position);
            WriteHeader();
            m_Writer.Close();
            m_File = null;
        }

        internal void AddFrame(IntPtr bits, long frameNumber)
        {
            // A slot that already holds a frame keeps it; skipped slots get empty chunks.
            if (frameNumber < m_Frames)
                return;
            while (m_Frames < frameNumber)
            {
                WriteChunk("00dc", new byte[0], 0);
                m_Frames++;
            }
            byte[] data = new byte[m_FrameSize];
            Marshal.Copy(bits, data, 0, m_FrameSize);
            WriteChunk("00dc", data, 0x10);
            m_Frames++;
        }

        private void WriteChunk(string id, byte[] data, int flags)
        {
            m_File.Position = m_MoviEnd;
            m_Index.Add(new int[] { BitConverter.ToInt32(Encoding.ASCII.GetBytes(id), 0), flags, (int)(m_MoviEnd - MoviAt), data.Length });
            m_Writer.Write(Encoding.ASCII.GetBytes(id));
            m_Writer.Write(data.Length);
            m_Writer.Write(data);
            if ((data.Length & 1) == 1)
                m_Writer.Write((byte)0);
            m_MoviEnd = m_File.Position;
            m_MaxChunk = Math.Max(m_MaxChunk, data.Length);
        }

        private void WriteHeader()
        {
            BinaryWriter w = m_Writer;
            m_File.Position = 0;
            Tag("RIFF", (int)Math.Max(m_File.Length, m_MoviEnd) - 8); w.Write(Encoding.ASCII.GetBytes("AVI "));
            Tag("LIST", HdrlSize); w.Write(Encoding.ASCII.GetBytes("hdrl"));
            Tag("avih", 56);
            foreach (int value in new int[] { 1000000 / m_Fps, m_FrameSize * m_Fps, 0, 0x10, m_Frames, 0,
                m_WaveFormat == null ? 1 : 2, m_MaxChunk, m_Bih.biWidth, Math.Abs(m_Bih.biHeight), 0, 0, 0, 0 })
                w.Write(value);
            Tag("LIST", 116); w.Write(Encoding.ASCII.GetBytes("strl"));
            StreamHeader("vids", "DIB ", 1, m_Fps, 0, m_Frames, m_FrameSize, m_Quality * 100, 0);
            Tag("strf", 40);
            foreach (int value in new int[] { 40, m_Bih.biWidth, m_Bih.biHeight })
                w.Write(value);
            w.Write((short)1); w.Write(m_Bih.biBitCount);
            foreach (int value in new int[] { 0, m_FrameSize, 0, 0, 0, 0 })
                w.Write(value);
            if (m_WaveFormat == null)
            {
                Tag("JUNK", 94); w.Write(new byte[94]);
            }
            else
            {
                int blockAlign = Math.Max(1, (int)BitConverter.ToInt16(m_WaveFormat, 12));
                Tag("LIST", 94); w.Write(Encoding.ASCII.GetBytes("strl"));
                StreamHeader("auds", "\0\0\0\0", blockAlign, BitConverter.ToInt32(m_WaveFormat, 8), m_AudioStart,
                    m_AudioBytes / blockAlign, BitConverter.ToInt32(m_WaveFormat, 8), -1, blockAlign);
                Tag("strf", 18); w.Write(m_WaveFormat);
            }
            Tag("LIST", (int)(m_MoviEnd - MoviAt)); w.Write(Encoding.ASCII.GetBytes("movi"));
            w.Flush();
        }

        private void StreamHeader(string type, string handler, int scale, int rate, int start, int length, int bufferSize, int quality, int sampleSize)
        {
            Tag("strh", 56);
            m_Writer.Write(Encoding.ASCII.GetBytes(type + handler));
            foreach (int value in new int[] { 0, 0, 0, scale, rate, start, length, bufferSize, quality, sampleSize })
                m_Writer.Write(value);
            foreach (int value in new int[] { 0, 0, m_Bih.biWidth, Math.Abs(m_Bih.biHeight) })
                m_Writer.Write((short)(type == "vids" ? value : 0));
        }

        private void Tag(string id, int size)
        {
            m_Writer.Write(Encoding.ASCII.GetBytes(id));
            m_Writer.Write(size);
        }

        private static string FourCC(int value)
        {
            return Encoding.ASCII.GetString(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Reads back the video stream of a file this class wrote and drops its index and any
        /// audio stream, so frames or a new sound can follow.
        /// </summary>
        private void Load()
        {
            BinaryReader r = new BinaryReader(m_File);
            m_File.Position = MoviAt;
            if (m_File.Length < DataAt || FourCC(r.ReadInt32()) != "movi")
                throw new InvalidDataException("Not an AVI file written by AviManager: " + m_File.Name);
            m_File.Position = 132;
            m_Fps = Math.Max(1, r.ReadInt32());
            m_File.Position = 148;
            m_Quality = r.ReadInt32() / 100;
            m_File.Position = 176;
            m_Bih.biSize = 40;
            m_Bih.biWidth = r.ReadInt32();
            m_Bih.biHeight = r.ReadInt32();
            m_Bih.biPlanes = r.ReadInt16();
            m_Bih.biBitCount = r.ReadInt16();
            r.ReadInt32();
            m_FrameSize = m_Bih.biSizeImage = r.ReadInt32();
            m_File.Position = MoviSizeAt;
            m_MoviEnd = MoviAt + r.ReadInt32();
            m_File.Position = m_MoviEnd;
            if (m_MoviEnd + 8 <= m_File.Length && FourCC(r.ReadInt32()) == "idx1")
            {
                for (int n = r.ReadInt32() / 16; n > 0; n--)
                {
                    int[] entry = { r.ReadInt32(), r.ReadInt32(), r.ReadInt32(), r.ReadInt32() };
                    if (FourCC(entry[0]) == "00dc")
                    {
                        m_Index.Add(entry);
                        m_Frames++;
                        m_MaxChunk = Math.Max(m_MaxChunk, entry[3]);
                    }
                }
            }
            m_File.SetLength(m_MoviEnd);
            WriteHeader();
        }
    }

    /// <summary>
    /// The video stream of an AviManager; frames go into its file.
    /// </summary>
    public class VideoStream
    {
        private readonly AviManager m_Avi;

        internal VideoStream(AviManager avi)
        {
            m_Avi = avi;
        }

        /// <summary>
        /// Number of frame slots written so far, empty ones included.
        /// </summary>
        public int CountFrames
        {
            get { return m_Avi.m_Frames; }
        }

        /// <summary>
        /// Copies one frame of the stream's size from bits and puts it at frameNumber.
        /// </summary>
        public void AddFrame(IntPtr bits, long frameNumber)
        {
            m_Avi.AddFrame(bits, frameNumber);
        }
    }
}
