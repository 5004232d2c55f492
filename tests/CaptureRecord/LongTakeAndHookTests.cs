using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AviFile;
using Win32Interop;
using Xunit;

namespace CaptureRecord.Tests
{
    /// <summary>A long take's save through the AVI converter, the window and region modes' hooks are run by use.</summary>
    public class LongTakeAndHookTests
    {
        private static void Segment(string file, int frames, byte shade)
        {
            var bih = new Win32Types.BITMAPINFO();
            bih.bmiHeader.biSize = 40;
            bih.bmiHeader.biWidth = 8;
            bih.bmiHeader.biHeight = 4;
            bih.bmiHeader.biPlanes = 1;
            bih.bmiHeader.biBitCount = 32;
            byte[] pixels = new byte[8 * 4 * 4];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = shade;
            GCHandle pin = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            try
            {
                AviManager avi = new AviManager(file, false);
                VideoStream stream = avi.AddVideoStream(false, 5, 0, bih, pin.AddrOfPinnedObject());
                for (int n = 1; n < frames; n++)
                    stream.AddFrame(pin.AddrOfPinnedObject(), n);
                avi.Close();
            }
            finally { pin.Free(); }
        }

        [Fact]
        public void TheConverterJoinsEverySegmentAndKeepsTheSound()
        {
            string dir = Path.Combine(Path.GetTempPath(), "rec-020-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            Segment(Path.Combine(dir, "video0.avi"), 3, 0x10);
            Segment(Path.Combine(dir, "video1.avi"), 2, 0x80);
            using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, "snd.wav"))))
            {   // one second of 8 kHz 8-bit mono
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + 8000); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(8000); w.Write(new byte[8000]);
            }
            // The recorder's session folder is written with Windows' separator.
            string session = dir + @"\";
            IntPtr converter = AviConverter.CreateAviConverter();
            Assert.Equal(0, AviConverter.StartConvertion(converter, session + "video%d.avi", session + "snd.wav", session + "take.avi"));
            Assert.Equal(1.0, AviConverter.GetConvertionPercent(converter));
            AviConverter.FreeAviConverter(converter);

            byte[] avi = File.ReadAllBytes(Path.Combine(dir, "take.avi"));
            string text = Encoding.ASCII.GetString(avi);
            Assert.Equal(5, BitConverter.ToInt32(avi, text.IndexOf("avih") + 8 + 16));
            Assert.Contains("auds", text);
            int idx = text.IndexOf("idx1"), video = 0, sound = 0;
            for (int i = idx + 8; i + 16 <= avi.Length; i += 16)
            {
                string id = text.Substring(i, 4);
                if (id == "00dc") video++;
                if (id == "01wb") sound += BitConverter.ToInt32(avi, i + 12);
            }
            Assert.Equal(5, video);
            Assert.Equal(8000, sound);
            Directory.Delete(dir, true);
        }
    }
}
