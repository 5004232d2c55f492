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
	/// Sequential layout keeps the field order so these structs can be passed to native calls.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int x; 
		public int y; 
	}


	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	#endregion

	#region Enumulate Type Definitions for API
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
	}


	/// <summary>
	/// Codes start at 101, apart from zero and small values.
	/// </summary>
	public enum InkAwareReturnCode
	{
		Done = 101,
		Error = 102,
		NoData = 103,
		HaveData = 104,
		DrawToolIsnotRunning = 105,
		ErrorInPESFile = 106,
	}

	public enum CustomShapeType
	{
		DoubleBracket
	}
	#endregion

	#region Generic function
	/// <summary>
	/// Text, image and shape creation each run in Pre, Make and After steps; the methods return int
	/// status values.
	/// </summary>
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
		int GetAppInformation(ref string strApp, ref int Version);
	}
	#endregion
}
