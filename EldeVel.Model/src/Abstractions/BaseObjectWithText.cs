using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
#if !PocketPC
#endif
using EldeVel.Utility;
using EldeVel.Model.Property;
using EldeVel.Model.Interface;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Visitors;


namespace EldeVel.Model.Abstractions
{
	/// <summary>
	/// Specialized object with text
	/// </summary>
	public abstract class BaseObjectWithText : ObjectWithProperties, IEquatable<BaseObjectWithText>
	{
		#region Members

		private AbstractTextualObject m_AbstractTextualObject;

		private int m_HashCode = 0;
		private Bitmap m_HQBitmap;
		private Bitmap m_LQBitmap;

		#endregion

		/// <summary>
		/// Initialize a new instance of the BaseObjectWithText class
		/// </summary>
		protected BaseObjectWithText(AbstractTextualObject pAbstractTextualObject)
		{
			IsEditModeEnabled = true;
			m_AbstractTextualObject = pAbstractTextualObject;
		}

		/// <summary>
		/// Returns true if editing is enabled.
		/// </summary>
		public bool IsEditModeEnabled { get; set; }

		public int HashCode
		{
			get { return m_HashCode; }
			set { m_HashCode = value; }
		}

		public Bitmap HQBitmap
		{
			get { return m_HQBitmap; }
			set { m_HQBitmap = value; }
		}

		public Bitmap LQBitmap
		{
			get { return m_LQBitmap; }
			set { m_LQBitmap = value; }
		}

		public AbstractTextualObject AbstractTextualObject
		{
			get { return m_AbstractTextualObject; }
			set { m_AbstractTextualObject = value; }
		}

		public Point VisibleBitmapOffset { get; set; }

		public BaseObjectWithText Clone()
		{
			return (BaseObjectWithText)CloneInternal();
		}

		public bool Equals(BaseObjectWithText other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			return base.Equals(other) && Equals(other.m_AbstractTextualObject, m_AbstractTextualObject);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			return Equals(obj as BaseObjectWithText);
		}

		public override int GetHashCode()
		{
			int hashCode = 1;

			AbstractTextualObject atextobj = AbstractTextualObject;

			if (atextobj != null)
			{
				hashCode = atextobj.Point1.GetHashCode() + atextobj.Point2.GetHashCode() + 
						   atextobj.RTFText.GetHashCode();
			}

			hashCode += (int)(Scale.X * Scale.Y * 1000);
			hashCode += (FlippedH.GetHashCode() + FlippedV.GetHashCode());
			hashCode += (Visible.GetHashCode() + Frame.Point2.GetHashCode());

			return hashCode;
		}

		public override void VisitObject(IVisitor pVisitor)
		{
			pVisitor.VisitBaseObjectWithText(this);
		}

		protected void CopyTo(BaseObjectWithText pObjectWithText)
		{
			base.CopyTo(pObjectWithText);
			pObjectWithText.VisibleBitmapOffset = VisibleBitmapOffset;
			pObjectWithText.HashCode = HashCode;

			// Operator as instead of (Bitmap) cast should be used!
			if (HQBitmap != null)
			{
				pObjectWithText.HQBitmap = HQBitmap.Clone() as Bitmap;
			}

			if (LQBitmap != null)
			{
				pObjectWithText.LQBitmap = LQBitmap.Clone() as Bitmap;
			}

			if (AbstractTextualObject != null)
			{
				pObjectWithText.AbstractTextualObject = AbstractTextualObject.Clone();
			}
		}

		protected override void TransformScale(Group pGroup, bool pForward)
		{
			float xScaleBeforeTransformation = Scale.X;

			base.TransformScale(pGroup, pForward);
			if (AbstractTextualObject != null)
			{
				AbstractTextualObject.RTFText = RTFFormater.IncreaseFontSize(AbstractTextualObject.RTFText, Scale.X / xScaleBeforeTransformation);
			}
		}
	}
}
