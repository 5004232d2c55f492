using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using EldeVel.Model.Property;
using EldeVel.Model.Drawn;
using EldeVel.Model.Abstractions;
using EldeVel.DocumentLoadSave.Exceptions;
using Pen = EldeVel.Model.Drawn.Pen;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.Bin
{
    #region class BaseDocumentBuilder

    /// <summary>
    /// Base IP document builder.
    /// </summary>
    internal abstract class BaseDocumentBuilder
    {
        #region Helper functions

        /// <summary>
        /// Uses serialization to convert bytes into structure.
        /// </summary>
        /// <typeparam name="T"> Structure's type. </typeparam>
        /// <param name="pFileStream"> File Stream. </param>
        /// <returns> Structure of given type. </returns>
        protected static T ReadStruct<T>(FileStream pFileStream) where T : struct
        {
            // The size comes from the marshaled layout of T, which must match the on-disk record
            // byte for byte.
            int structSize = Marshal.SizeOf(typeof(T));
            byte[] buffer = new byte[structSize];

            // read bytes
            int cReadLen = pFileStream.Read(buffer, 0, structSize);
            // A short read, such as end of file partway through, fails instead of returning a
            // partly filled structure.
            if (cReadLen != structSize)
                throw new DocumentBuilderException(
                    String.Format(
                        "Unabled to read '{0}' structure", typeof(T).FullName
                    )
                );

            // pin buffer in memory and copy to structure
            IntPtr ptrBuf = Marshal.AllocHGlobal(structSize);
            // The bytes are copied into unmanaged memory so PtrToStructure can apply the
            // marshaling layout.
            Marshal.Copy(buffer, 0, ptrBuf, structSize);

            // ptr to structure
            T structure = (T)Marshal.PtrToStructure(ptrBuf, typeof(T));

            // free block
            Marshal.FreeHGlobal(ptrBuf);

            // done
            return structure;
        }

        /// <summary>
        /// Reads string of specified length from file.
        /// </summary>
        /// <param name="pFileStream"> File Stream. </param>
        /// <param name="pCount"> Number of bytes to read. </param>
        /// <returns> String object. </returns>
        protected static string ReadString(FileStream pFileStream, int pCount)
        {
            // read
            byte[] buf = new byte[pCount];
            // Only a read of zero bytes fails; a short read returns a string still holding
            // trailing zero bytes.
            if (pFileStream.Read(buf, 0, pCount) == 0)
                throw new DocumentBuilderException("Unabled to read string");

            // convert to string
            return Encoding.Default.GetString(buf);
        }

        /// <summary>
        /// Reads UInt32 from file.
        /// </summary>
        /// <param name="pFileStream"> File Stream. </param>
        /// <returns> UInt32 object. </returns>
        protected static UInt32 ReadUInt32(FileStream pFileStream)
        {
            // read
            byte[] buf = new byte[4];
            // Little-endian order: bytes 01 02 00 00 give 1 + 2*256 = 513.
            if (pFileStream.Read(buf, 0, 4) != 4)
                throw new DocumentBuilderException("Unabled to read UInt32");

            // convert from bytes
            return (UInt32)buf[0] +
                    (UInt32)buf[1] * 256 +
                    (UInt32)buf[2] * 256 * 256 +
                    (UInt32)buf[3] * 256 * 256 * 256;
        }

        /// <summary>
        /// Reads points into the Pen and calculates object's
        /// frame and position.
        /// </summary>
        /// <param name="pFileStream"> File stream. </param>
        /// <param name="pCount"> Number of points. </param>
        /// <param name="pPen"> Pen object to update. </param>
        protected static void ReadPenPoints(FileStream pFileStream, int pCount, Pen pPen)
        {
            // read 2-byte
            const int SHORT_LENGTH = 2;
            // Each point is two 16-bit values, X then Y, so 10 points need 40 bytes.
            int byteLength = pCount * 2 * SHORT_LENGTH;
            byte[] buf = new byte[byteLength];
            if (pFileStream.Read(buf, 0, byteLength) != byteLength)
                throw new DocumentBuilderException("Unabled to read points");

            // variables to store points while converting
            int minX = int.MaxValue;
            int maxX = int.MinValue;
            int minY = int.MaxValue;
            int maxY = int.MinValue;
            int currX, currY;

            // create points
            pPen.Points.Clear();
            // With pCount 0 the min and max stay at their extremes and the frame math below works
            // on those values.
            for (int i = 0; i < pCount; ++i)
            {
                // convert from two bytes
                currX = BitConverter.ToInt16(buf, (i * 2 * SHORT_LENGTH));
                currY = BitConverter.ToInt16(buf, (i * 2 * SHORT_LENGTH) + SHORT_LENGTH);

                // update min max
                minX = Math.Min(minX, currX);
                maxX = Math.Max(maxX, currX);
                minY = Math.Min(minY, currY);
                maxY = Math.Max(maxY, currY);

                // add point
                pPen.Points.Add(new PointF(currX, currY));
            }

            // M3 coordinate system works correctly on M3 slides only
            int slideWidth = Screen.PrimaryScreen.Bounds.Width;
            // The slide size is the primary screen size at load time, so the same file can give
            // different positions on other displays.
            int slideHeight = Screen.PrimaryScreen.Bounds.Height;

            // make corrections so that a point with (0,0) coordinate will appear in the center of slide
            minX = minX - slideWidth / 2;
            maxX = maxX - slideWidth / 2;

            minY = minY - slideHeight / 2;
            maxY = maxY - slideHeight / 2;

            // calculate frame
            int width = Math.Abs(maxX - minX);
            int height = Math.Abs(maxY - minY);

            // calculate position
            int x = minX + width / 2;
            int y = minY + height / 2;

            // set frame and po9sition
            pPen.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(width, height));
            pPen.Position = new PointF(x, y);

            // coordinate correction
            for (int i = 0; i < pCount; ++i)
            {
                // correct one point's coordinate system
                float correctedX = pPen.Points[i].X - slideWidth / 2f - x; //centered to bounding box
                // Points are stored relative to the pen position, so the box center becomes (0,0).
                float correctedY = pPen.Points[i].Y - slideHeight / 2f - y; //centered to bounding box
                pPen.Points[i] = new PointF(correctedX, correctedY);
            }
        }

        #endregion Helper functions
    }

    #endregion class BaseDocumentBuilder
}
