/*
 * Declares the interop types used with native calls and with the drawing tool: Win32-layout point
 * and rectangle structs, a fixed-size Unicode text block, the numeric request kinds and result
 * codes, and an interface for placing text, images and auto shapes through the Office core types.
 * Most enum members are aliases, so several names share one numeric value.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using EldeVel.Utility;
using Microsoft.Office.Core;


namespace InkNote.Utility
{
	#region Structure Definition for API
	/// <summary>
	/// Sequential layout keeps x then y as two 32-bit ints, so the struct can be marshaled wherever
	/// a Win32 POINT is expected.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int x; 
		public int y; 
	}


	/// <summary>
	/// Field order left, top, right, bottom must stay as is, because sequential marshaling follows
	/// declaration order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	/// <summary>
	/// Text passed between the add-in and the drawing tool through a named file mapping (a
	/// presentation's or an ink file's full path).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public class TextDataInfo
	{
		/// <summary>
		/// The marshaler lays the string out inline as 260 UTF-16 units, 520 bytes, so the class
		/// has a fixed size.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string strText;
	}

	#endregion

	#region Enumulate Type Definitions for API
	/// <summary>
	/// Members count up from 0, so GetImageData is 0 and CheckDrawData is 8. Because aliases share
	/// values, a switch cannot hold two names of one value as separate case labels.
	/// </summary>
	public enum InkAwareInfoType
	{
		GetImageData,
		ClearTransparentPageObject,
		GetSlideShowData,
		ClearSlideShowData,
		SlideShowBegin, 
		SlideShowNext, 
		SlideShowEnd,
		CheckPESFile, 
		CheckDrawData, 

		// The names the add-in (Connect) and the drawing tool (HiddenApplicationWindow) send and
		// handle the same requests under.
		InkAwareInfoTypeDataSend = GetImageData,
		InkAwareInfoTypeDataAckReturn = ClearTransparentPageObject,
		InkAwareInfoTypeGetPesData = GetSlideShowData,
		InkAwareInfoTypePesDataAckReturn = ClearSlideShowData,
		InkAwareInfoTypeStartSlideShow = SlideShowBegin,
		InkAwareInfoTypeSlideShowNext = SlideShowNext,
		InkAwareInfoTypeEndSlideShow = SlideShowEnd,
		InkAwareInfoTypeBeginSlideShow = CheckPESFile,
		InkAwareInfoTypeIsCanSaveData = CheckDrawData,
		PPT_SAVE = GetSlideShowData,
		PPT_CLEAR_PPT_ASSOCIATION = ClearSlideShowData,
		PPT_START_PRESENTATION = SlideShowBegin,
		PPT_SLIDE_SHOW_BEGIN = SlideShowNext,
		PPT_SLIDE_SHOW_END = SlideShowEnd,
		PPT_IsWhiteBoardEdited = CheckPESFile,
		PPT_BEGIN_CHECKONLY = CheckDrawData,
	}


	/// <summary>
	/// Codes start at 101, and Done, Clear and InkAwareResultSuccess are all 101.
	/// </summary>
	public enum InkAwareReturnCode
	{
		Done = 101,
		Error = 102,
		NoData = 103,
		HaveData = 104,
		DrawToolIsnotRunning = 105,
		ErrorInPESFile = 106,

		// The names the add-in and InkAwareInterop read the same codes under.
		InkAwareResultSuccess = Done,
		Clear = Done,
		InkAwareResultError = Error,
		InkAwareResultNoData = NoData,
		InkAwareResultIsCanSavedata = HaveData,
		InkAwareInfoStartSlideShowFoundPesAndPptData = HaveData,
		InkAwareResultNotRunning = DrawToolIsnotRunning,
		NonActive = DrawToolIsnotRunning,
		InkAwareResultErrorLoadedFile = ErrorInPESFile,
	}

	public enum CustomShapeType
	{
		DoubleBracket,
		/// <summary>
		/// Bracket is only another name for 0.
		/// </summary>
		Bracket = DoubleBracket
	}
	#endregion

	#region Generic function
	public interface IOfficeObj
	{
		int PreMakeText(INKAWAREINFO tInfo);
		int MakeText(INKAWAREINFO tInfo, string strText);
		int AfterMakeText(INKAWAREINFO tInfo);
		int PreMakeImage(INKAWAREINFO tInfo);
		int MakeImage(INKAWAREINFO tInfo, PointF[] pts);
		int AfterMakeImage(INKAWAREINFO tInfo);
		int MakeShapeGroup();
		int MakeAutoShape(MsoAutoShapeType ShapeType, CustomShape tShapeDef, INKAWAREINFO tInfo, PointF[] pts);
		/// <summary>
		/// Both parameters are ref, so implementations return the application name and version
		/// through the caller's variables.
		/// </summary>
		int GetAppInformation(ref string strApp, ref int Version);
	}
	#endregion
}
