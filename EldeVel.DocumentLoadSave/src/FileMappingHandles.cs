/*
 * Pairs the two native handles of a memory-mapped file; note that the constructor takes the file
 * handle first and the view second.
 */
using System;

namespace EldeVel.DocumentLoadSave {
	internal struct FileMappingHandles {

		public FileMappingHandles(IntPtr pMapFile, IntPtr pMapView) {
			MapFile = pMapFile;
			MapBuf = pMapView;
		}

		public IntPtr MapBuf;
		public IntPtr MapFile;
	}
}
