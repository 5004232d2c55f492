/*
 * Imports native conversion entry points; the pointer from CreateAviConverter is the first
 * argument to each other call.
 */
using System;
using System.Runtime.InteropServices;

namespace CaptureRecord
{
    public class AviConverter
    {
        [DllImport("AviConverter.dll")]
        public static extern IntPtr CreateAviConverter();

        [DllImport("AviConverter.dll")]
        public static extern int FreeAviConverter(IntPtr pAviConverter);

        /// <summary>
        /// CharSet.Unicode passes all three path strings as UTF-16.
        /// </summary>
        [DllImport("AviConverter.dll", CharSet = CharSet.Unicode)]
        public static extern int StartConvertion(IntPtr pAviConverter, 
            string sInputVideoMask, string sInputAudioFile, string szOutputFilePath);

        [DllImport("AviConverter.dll")]
        public static extern double GetConvertionPercent(IntPtr pAviConverter);
    }
}
