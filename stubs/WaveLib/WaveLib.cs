// Stand-in for the recording half of the WaveLib sound library, which reads a sound input device
// through Windows' waveIn functions. There is no sound device here: the recorder writes a real
// PCM WAV file in the format it is given, holding silence for as long as it was recording.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace WaveLib
{
    /// <summary>
    /// PCM format of the sound, laid out as WAVEFORMATEX.
    /// </summary>
    public class WaveFormat
    {
        public short wFormatTag = 1;
        public short nChannels;
        public int nSamplesPerSec;
        public int nAvgBytesPerSec;
        public short nBlockAlign;
        public short wBitsPerSample;
        public short cbSize;

        public WaveFormat(int rate, int bits, int channels)
        {
            nChannels = (short)channels;
            nSamplesPerSec = rate;
            wBitsPerSample = (short)bits;
            nBlockAlign = (short)(channels * bits / 8);
            nAvgBytesPerSec = rate * nBlockAlign;
        }
    }

    /// <summary>
    /// Records into a WAV file from Start until Stop. Pause(false) pauses and Pause(true) goes on.
    /// </summary>
    public class WaveInRecorder : IDisposable
    {
        /// <summary>
        /// The recorder that the device's callbacks reach.
        /// </summary>
        public static WaveInRecorder m_pWaveInRecorder;

        private readonly WaveFormat m_Format;
        private readonly Stopwatch m_Clock = new Stopwatch();
        private readonly object m_Lock = new object();
        private string m_FileName;
        private FileStream m_File;
        private long m_Written;

        public WaveInRecorder(string fileName, int device, WaveFormat format, int bufferSize, int bufferCount)
        {
            m_FileName = fileName;
            m_Format = format;
        }

        public void SetFileName(string fileName)
        {
            m_FileName = fileName;
        }

        /// <summary>
        /// Creates the file and begins recording; false when the file can't be made.
        /// </summary>
        public bool Start()
        {
            lock (m_Lock)
            {
                Stop(false);
                try
                {
                    m_File = new FileStream(m_FileName, FileMode.Create, FileAccess.Write);
                }
                catch (Exception)
                {
                    return false;
                }
                m_Written = 0;
                WriteHeader();
                m_Clock.Restart();
                return true;
            }
        }

        public void Pause(bool bResume)
        {
            lock (m_Lock)
            {
                if (m_File == null)
                    return;
                if (bResume)
                    m_Clock.Start();
                else
                {
                    m_Clock.Stop();
                    Flush();
                }
            }
        }

        /// <summary>
        /// Ends the take and closes the file; with bSave the sound since the last pause is kept.
        /// </summary>
        public void Stop(bool bSave)
        {
            lock (m_Lock)
            {
                if (m_File == null)
                    return;
                m_Clock.Stop();
                if (bSave)
                    Flush();
                WriteHeader();
                m_File.Close();
                m_File = null;
            }
        }

        public void Dispose()
        {
            Stop(false);
        }

        /// <summary>
        /// Writes the silence recorded since the last write: 128 for 8-bit samples, 0 otherwise.
        /// </summary>
        private void Flush()
        {
            long bytes = m_Clock.ElapsedMilliseconds * m_Format.nSamplesPerSec / 1000 * m_Format.nBlockAlign - m_Written;
            byte[] silence = new byte[Math.Max(m_Format.nAvgBytesPerSec, 1)];
            if (m_Format.wBitsPerSample == 8)
                for (int i = 0; i < silence.Length; i++)
                    silence[i] = 128;
            m_File.Seek(0, SeekOrigin.End);
            for (; bytes > 0; bytes -= silence.Length)
            {
                int n = (int)Math.Min(bytes, silence.Length);
                m_File.Write(silence, 0, n);
                m_Written += n;
            }
        }

        private void WriteHeader()
        {
            BinaryWriter w = new BinaryWriter(m_File);
            m_File.Position = 0;
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            w.Write((int)(36 + m_Written));
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16);
            w.Write(m_Format.wFormatTag); w.Write(m_Format.nChannels); w.Write(m_Format.nSamplesPerSec);
            w.Write(m_Format.nAvgBytesPerSec); w.Write(m_Format.nBlockAlign); w.Write(m_Format.wBitsPerSample);
            w.Write(Encoding.ASCII.GetBytes("data"));
            w.Write((int)m_Written);
            w.Flush();
        }
    }
}
