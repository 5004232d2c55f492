/*
 * Base state and behaviour shared by drawable document objects: position, scale, angle, flip
 * flags, frame, lock mode, link, shade and a property set, plus a parent pointer into a container
 * tree. The local transform applies Scale, then Angle, then Position, and is cached. The global
 * transform chains that cached matrix with each ancestor's global matrix, and the Position, Scale,
 * Angle and Parent setters clear the cache flags. Bounds, hit tests and icon placement map the
 * frame, widened by line weight, through these matrices. Audio links play through MCI command
 * strings sent to an alias built from the object ID, and the link type switches between AudioOut
 * and AudioInRecord as playback starts, pauses or closes. Equality and hashing cover the same
 * fields, and compare the parent only by its ID.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Runtime.CompilerServices;
using EldeVel.Utility;
using EldeVel.Localization;
using EldeVel.Model.Property;
using System.Threading;
using EldeVel.Utility.Logger;
using Win32Interop;

namespace EldeVel.Model.Abstractions
{
    /// <summary>
    /// Implements IEquatable so that two distinct instances with the same field values compare
    /// equal; see Equals for which fields count.
    /// </summary>
    public abstract class ObjectWithProperties : AbstractObject, IEquatable<ObjectWithProperties>
    {
        #region Fields

        private float m_Angle; //угол поворота на котоый повернут объект
        private string m_AudioDeviceName; //имя устройства воспроизведения для файлов ссылок на mp3, wma, wav
        private bool m_FlippedH = false; //флагом зеркально горизонтально отражен объект?
        private bool m_FlippedV = false; //флагом зеркально вертикально отражен объект?
        private AbstractRectangle m_Frame; //зафиксированная область объекта
        private Guid m_ID; //уникальный ид объекта
        private Guid m_IDClip; //ид объекта, для группы клипов
        private Link m_Link; //ссылка на атачмент
        private LockMode m_LockMode; //блокировка объекта
        private BaseContainerObject m_Parent; //родительский объект
        private PointF m_Position;//позиция объекта в мировых координатах
        private AbstractPropertySet m_Properties; //прочая информация о объекте (атрибуты пера и прочее)
        private PointF m_Scale;//масштаб объекта
        private Shade m_Shade;//признак маскировки для говарящих рук
        private bool m_Visible; //видимость объекта        
        /// <summary>
        /// Exposed through IsDrawGifFrontMedia and carried over by CopyTo; no logic in this class
        /// depends on it.
        /// </summary>
        private bool m_IsDrawGifFrontMedia = false;
        /// <summary>
        /// Excluded from serialization, so a deserialized object gets the default false here, which
        /// RenderFlag reports as drawn.
        /// </summary>
        [NonSerialized]
        private bool m_DoNotRender; //the drawer skips the object while set

        /// <summary>
        /// Lazily built matrices that are reused across calls, each paired with a validity flag
        /// below; the local pair is Reset in place on rebuild, while the global pair is disposed
        /// and replaced.
        /// </summary>
        private Matrix m_transformMatrix = null;
        private Matrix m_invertedTransformMatrix = null;
        private Matrix m_globalTransformMatrix = null;
        private Matrix m_invertedGlobalTransformMatrix = null;

        /// <summary>
        /// All four flags are cleared together by InvalidateCachedTransforms, and each getter
        /// rebuilds its matrix only while its own flag is false.
        /// </summary>
        private bool m_isTransformMatrixValid = false;
        private bool m_isInvertedTransformMatrixValid = false;
        private bool m_isGlobalTransformMatrixValid = false;
        private bool m_isInvertedGlobalTransformMatrixValid = false;

        #endregion Fields

        /// <summary>
        /// Whether the document drawer draws this object; the engine clears it for a pass that
        /// draws only some objects and sets it again afterwards (see Utility.SetRenderFlag*).
        /// </summary>
        public bool RenderFlag
        {
            // The field stores the negation so that its default false means the object is drawn.
            get { return !m_DoNotRender; }
            set { m_DoNotRender = !value; }
        }

        #region Ctor(s)

        /// <summary>
        /// A new object gets fresh ID and IDClip values, identity scale, zero angle, full
        /// editability and empty frame, property set, link and shade, and it is visible.
        /// </summary>
        protected ObjectWithProperties()
        {
            m_Visible = true;
            // The ID must be set before UpdateAudioDeviceName runs, because the alias is built
            // from it.
            m_ID = Guid.NewGuid();
            m_IDClip = Guid.NewGuid();
            m_Position = new PointF();
            // Assigned to the field directly, skipping the Scale setter; (1,1) keeps the divisions
            // by Scale in GetBounds and Contains finite and leaves the local matrix invertible.
            m_Scale = new PointF(1, 1);
            m_Angle = 0;
            m_Frame = new AbstractRectangle();
            m_LockMode = LockMode.EditableAll;
            m_Properties = new AbstractPropertySet();
            m_Link = new Link();
            m_Shade = new Shade();

            UpdateAudioDeviceName();
            m_IsDrawGifFrontMedia = false;
        }

        #endregion Ctor(s)

        /// <summary>
        /// Builds the MCI alias from a fixed prefix followed by the ID's default string form, so
        /// each object addresses its own MCI device; every audio command in this class is sent to
        /// this alias.
        /// </summary>
        private void UpdateAudioDeviceName()
        {
            AudioDeviceName = "MelbetecAudio" + ID;
        }

        #region Properties

        /// <summary>
        /// Walks upward through Parent and returns the nearest ancestor that is a Page, or null at
        /// the root; the object itself is never returned, even if it is a Page.
        /// </summary>
        public Page Page
        {
            get
            {
                for (BaseContainerObject parent = this.Parent;
                    parent != null;
                    parent = parent.Parent)
                {
                    if (parent is Page)
                    {
                        return (Page)parent;
                    }
                }

                return null;
            }
        }
        /// <summary>
        /// Родительский объект
        /// </summary>
        public BaseContainerObject Parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                // The reference comparison avoids dropping the cache when the same parent is
                // assigned again; a new parent changes the global transform, so the cached
                // matrices are marked stale.
                if (!object.ReferenceEquals(m_Parent, value))
                {
                    m_Parent = value;
                    InvalidateCachedTransforms();
                }
            }
        }

        /// <summary>
        /// Plain storage; if the alias changes after a file was opened, later MCI commands address
        /// the new alias and no longer reach the open device.
        /// </summary>
        public string AudioDeviceName
        {
            get
            {
                return m_AudioDeviceName;
            }
            set
            {
                m_AudioDeviceName = value;
            }
        }

        /// <summary>
        /// When a file is open, asks MCI for the alias's mode text. PauseAudioDevice,
        /// ResumeAudioDevice and CopyTo compare this text with "playing" or "paused". Otherwise it
        /// returns "no file", which CloseAudioDevice and DeleteLinksToAttachment test for.
        /// </summary>
        public string AudioDeviceStatus
        {
            get
            {
                if (AudioDeviceFileName != "")
                {
                    StringBuilder modestr = new StringBuilder(256);
                    Win32Functions.mciSendString("status " + AudioDeviceName + " mode", modestr, 256, IntPtr.Zero);
                    return modestr.ToString();
                }
                else
                {
                    return "no file";
                }
            }
        }
        /// <summary>
        /// Queries MCI for the file opened under the alias, reading the answer into a 256-character
        /// buffer; callers treat an empty string as no open file.
        /// </summary>
        private string AudioDeviceFileName
        {
            get
            {
                StringBuilder szOpenResult = new StringBuilder(256);
                Win32Functions.mciSendString("info " + this.AudioDeviceName + " file", szOpenResult, 256, IntPtr.Zero);
                string szFileName = szOpenResult.ToString();
                return szFileName;
            }
        }

        /// <summary>
        /// The getter follows the same pattern as AudioDeviceStatus. The setter seeks without first
        /// checking for an open file, and inserts the value's string form into the command text
        /// unchanged.
        /// </summary>
        public string AudioDevicePosition
        {
            get
            {
                if (AudioDeviceFileName != "")
                {
                    StringBuilder modestr = new StringBuilder(256);
                    Win32Functions.mciSendString("status " + AudioDeviceName + " position", modestr, 256, IntPtr.Zero);
                    return modestr.ToString();
                }
                else
                {
                    return "no file";
                }
            }
            set
            {
                Win32Functions.mciSendString("seek " + AudioDeviceName + " to position " + value, null, 0, IntPtr.Zero);
            }

        }

        /// <summary>
        /// Reads the LineWeight entry of Properties and returns 0 when there is none. The setter
        /// only updates an existing entry, so it does nothing on an object without one. The value
        /// is cast to uint, which drops the fraction: 2.7 is stored as 2.
        /// </summary>
        public virtual float TypeLineWeight
        {
            get
            {
                AbstractPropertyValue prop;
                if (Properties.TryGetValue(PropertyTypes.LineWeight, out prop))
                {
                    return ((LineWeightPropertyValue)prop).Weight;
                }
                return 0;
            }
            set
            {
                AbstractPropertyValue prop;
                if (Properties.TryGetValue(PropertyTypes.LineWeight, out prop))
                {
                    ((LineWeightPropertyValue)prop).Weight = (uint)value;
                }
            }
        }

        /// <summary>
        /// Adds a selection margin to non-zero weights, for example 3 * 4 + 20 = 32. A weight of 0
        /// stays 0, so objects without a line weight get no extra margin. GetSelectionBounds, the
        /// icon positions and the shade region use this value.
        /// </summary>
        public virtual float TypeLineWeightWithBounds
        {
            get
            {
                float weight = this.TypeLineWeight;

                if (weight != 0)
                    return weight * 4 + 20;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Зафиксированная область захвата объекта.
        /// источник: данных примитива
        /// </summary>
        public AbstractRectangle Frame
        {
            get
            {
                return m_Frame;
            }
            set
            {
                m_Frame = value;
            }
        }

        /// <summary>
        /// Уникальный ИД объекта
        /// </summary>
        public Guid ID
        {
            get
            {
                return m_ID;
            }
            // Nothing happens when the same ID is assigned. The alias is rebuilt only when the
            // previous ID was Guid.Empty; replacing one non-empty ID with another keeps the alias
            // built from the earlier ID, so an open device stays addressable.
            set
            {
                if (m_ID != value)
                {
                    bool needUpdateDeviceName = m_ID == Guid.Empty && !object.Equals(m_ID, value);
                    m_ID = value;
                    if (needUpdateDeviceName)
                        UpdateAudioDeviceName();
                }
                
            }
        }

        /// <summary>
        /// Ид кадра, для клипа
        /// </summary>
        public Guid IDClip
        {
            get
            {
                return m_IDClip;
            }
            set
            {
                m_IDClip = value;
            }
        }

        /// <summary>
        /// Ссылка на атачмент
        /// </summary>
        public Link Link
        {
            get
            {
                return m_Link;
            }
            set
            {
                m_Link = value;
            }
        }

        /// <summary>
        /// Режим блокировки
        /// </summary>
        public LockMode LockMode
        {
            get
            {
                return m_LockMode;
            }
            set
            {
                m_LockMode = value;
            }
        }

        /// <summary>
        /// Флаг зеркального отражения по горизонтали
        /// </summary>
        public bool FlippedH
        {
            get { return m_FlippedH; }
            set { m_FlippedH = value; }
        }

        /// <summary>
        /// Флаг зеркального отражения по вертикали
        /// </summary>
        public bool FlippedV
        {
            get { return m_FlippedV; }
            set { m_FlippedV = value; }
        }

        /// <summary>
        /// Матрица вращения (компонент объекта в групе наглядно показывает суть матриц):
        /// x = (x * cos ) - (y * sin), y = (x * sin) + (y * cos );
        /// x = x * sx, y = y * sy;
        /// x = x + Cx, y = y + Cy;
        /// 
        /// (sx, sy - масштаб объекта относительно родительской группы, 
        /// Cx, Cy - смещение объекта относительно родительской группы)
        /// </summary>
        [Obsolete("Do not use Matrix property. Use Position, Scale and Angle properties instead if you need to modify transform. Or use TransformMatrix and InvertedTransformMatrix if you need to get matrix representation.")]
        public Matrix Matrix
        {
            // Builds a new matrix on every call, which the caller owns. It holds rotation and
            // scale only, without the Position translation that TransformMatrix includes.
            get
            {
                Matrix m = new Matrix();

                m.Rotate(Angle);
                m.Scale(Scale.X, Scale.Y);

                return m;
            }
        }

        public Matrix TransformMatrix
        {
            // Appending each step fixes the order scale, rotate, translate. Example with Scale
            // (2,1), Angle 90 and Position (10,0): local (1,0) becomes (2,0), then (0,2), then
            // (10,2). The cached instance is returned, so a caller that modifies it corrupts the
            // cache until the next invalidation.
            get
            {
                if (!m_isTransformMatrixValid)
                {
                    if (m_transformMatrix == null)
                        m_transformMatrix = new Matrix();
                    else
                        m_transformMatrix.Reset();

                    m_transformMatrix.Scale(Scale.X, Scale.Y, MatrixOrder.Append);
                    m_transformMatrix.Rotate(Angle, MatrixOrder.Append);
                    m_transformMatrix.Translate(Position.X, Position.Y, MatrixOrder.Append);

                    m_isTransformMatrixValid = true;
                }

                return m_transformMatrix;
            }
        }

        public Matrix InvertedTransformMatrix
        {
            get
            {
                // Applies the exact reverse steps: translate by -Position, rotate by -Angle, then
                // scale by the reciprocals. Continuing the TransformMatrix example, (10,2) becomes
                // (0,2), then (2,0), then (1,0). The Scale setter's clamp keeps the reciprocals
                // finite.
                if (!m_isInvertedTransformMatrixValid)
                {
                    if (m_invertedTransformMatrix == null)
                        m_invertedTransformMatrix = new Matrix();
                    else
                        m_invertedTransformMatrix.Reset();

                    m_invertedTransformMatrix.Translate(-Position.X, -Position.Y, MatrixOrder.Append);
                    m_invertedTransformMatrix.Rotate(-Angle, MatrixOrder.Append);
                    m_invertedTransformMatrix.Scale(1f / Scale.X, 1f / Scale.Y, MatrixOrder.Append);

                    m_isInvertedTransformMatrixValid = true;
                }

                return m_invertedTransformMatrix;
            }
        }

        /// <summary>
        /// Гол вращения объекта
        /// </summary>
        public virtual float Angle
        {
            // The value is in degrees, as Matrix.Rotate expects; a changed value marks every
            // cached matrix stale.
            get
            {
                return m_Angle;
            }
            set 
            {
                if (m_Angle != value)
                {
                    m_Angle = value;
                    InvalidateCachedTransforms();
                }
            }
        }

        /// <summary>
        /// Координаты "объекта" относительно родителя
        /// </summary>
        public PointF Position
        {
            get
            {
                return m_Position;
            }
            set 
            {
                // PointF compares by value, so only a real move invalidates the cache.
                if (m_Position != value)
                {
                    m_Position = value;
                    InvalidateCachedTransforms();
                }
            }
        }

        /// <summary>
        /// Масштабирование объекта
        /// </summary>
        public virtual PointF Scale
        {
            get
            {
                return m_Scale;
            }
            set 
            {
                // Each axis is compared and stored separately. A magnitude below 1e-05 becomes
                // 1e-05 with the same sign, and an exact zero becomes positive: 0 gives 1e-05 and
                // -3e-06 gives -1e-05. This keeps the divisions by Scale finite and the transform
                // invertible.
                bool isValueChanged = false;

                if (m_Scale.X != value.X)
                {
                    m_Scale.X = value.X;

                    // отсекаем значения в области крайне близкой к нулю.
                    float scaleX = m_Scale.X;
                    if (Math.Abs(scaleX) < 1e-05f)
                    {
                        int pos = scaleX == 0 ? 1 : Math.Sign(scaleX);
                        m_Scale.X = 1e-05f * pos;
                    }

                    isValueChanged = true;
                }
                if (m_Scale.Y != value.Y)
                {
                    m_Scale.Y = value.Y;
                    // отсекаем значения в области крайне близкой к нулю.
                    float scaleY = m_Scale.Y;
                    if (Math.Abs(scaleY) < 1e-05f)
                    {
                        int pos = scaleY == 0 ? 1 : Math.Sign(scaleY);
                        m_Scale.Y = 1e-05f * pos;
                    }

                    isValueChanged = true;
                }

                if (isValueChanged)
                {
                    InvalidateCachedTransforms();
                }
            }
        }

        /// <summary>
        /// Свойства объекта
        /// </summary>
        public AbstractPropertySet Properties
        {
            get
            {
                return m_Properties;
            }
            set 
            {
                // The set is stored as given, not cloned, so the caller and this object share it;
                // CopyTo is where a clone is made.
                m_Properties = value;
            }
        }

        /// <summary>
        /// Тень
        /// </summary>
        public Shade Shade
        {
            get { return m_Shade; }
            set { m_Shade = value; }
        }

        /// <summary>
        /// Видимость
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return m_Visible;
            }
            set 
            {
                m_Visible = value;
            }
        }

        public bool IsDrawGifFrontMedia
        {
            get
            {
                return m_IsDrawGifFrontMedia;
            }
            set
            {
                m_IsDrawGifFrontMedia = value;
            }
        }

        /// <summary>
        /// Moving is allowed for exactly three lock modes; any other mode, including modes added
        /// later, blocks it.
        /// </summary>
        public bool IsAllowMove
        {
            get
            {
                return
                    m_LockMode == LockMode.EditableMove ||
                    m_LockMode == LockMode.EditablePositionAndAngle ||
                    m_LockMode == LockMode.EditableAll;
            }
        }

        /// <summary>
        /// A bare flag with no logic in this class.
        /// </summary>
        public bool IsCaptured { get; set; }

        #endregion Properties

        #region Methods
        
        /// <summary>
        /// Each object contributes its own line weight; all overloads end in the weighted
        /// GetBoundFor below.
        /// </summary>
        public static AbstractRectangle GetBoundFor(IList<ObjectWithProperties> pObjects)
        {
            float[] weights = new float[pObjects.Count];
            for (int i = 0; i < pObjects.Count; i++)
                weights[i] = pObjects[i].TypeLineWeight;

            return GetBoundFor(pObjects, weights);
        }

        /// <summary>
        /// Applies one weight to every object, for example a uniform margin over a whole selection.
        /// </summary>
        public static AbstractRectangle GetBoundFor(IList<ObjectWithProperties> pObjects, float pObjectsWeight)
        {
            float[] weights = new float[pObjects.Count];
            for (int i = 0; i < pObjects.Count; i++)
                weights[i] = pObjectsWeight;

            return GetBoundFor(pObjects, weights);
        }
        /// <summary>
        /// Returns 0 for an empty list; since the search starts at 0, negative weights never win.
        /// </summary>
        public static float GetMaxWeightFor(IList<ObjectWithProperties> pObjects)
        {
            float maxWeight = 0;

            for (int i = 0; i < pObjects.Count; i++)
            {
                if (maxWeight < pObjects[i].TypeLineWeight)
                    maxWeight = pObjects[i].TypeLineWeight;
            }

            return maxWeight;
        }

        /// <summary>
        /// Uses each object's selection weight (weight * 4 + 20), so the result is the union of
        /// selection rectangles.
        /// </summary>
        public static AbstractRectangle GetSelectionBoundFor(IList<ObjectWithProperties> pObjects)
        {
            float[] weights = new float[pObjects.Count];
            for (int i = 0; i < pObjects.Count; i++)
                weights[i] = pObjects[i].TypeLineWeightWithBounds;

            return GetBoundFor(pObjects, weights);
        }

        /// <summary>
        /// The first object's bounds seed the union, so the origin is included only when some
        /// object covers it. An empty list returns an empty RectangleF at (0,0). The weights array
        /// must be at least as long as the list, and the index of each weight matches its object.
        /// </summary>
        public static AbstractRectangle GetBoundFor(IList<ObjectWithProperties> pObjects, float[] pObjectWeights)
        {
            RectangleF bound = new RectangleF();
            if (0 < pObjects.Count)
                bound = (RectangleF)pObjects[0].GetBounds(pObjectWeights[0]);

            for (int i = 1; i < pObjects.Count; i++)
            {
                float weight = pObjectWeights[i];
                AbstractRectangle child = pObjects[i].GetBounds(weight);

                bound = RectangleF.Union(bound, (RectangleF)child);
            }

            return (AbstractRectangle)bound;
        }

        /// <summary>
        /// A negative weight throws. The half extents are Frame.Point2 halved, plus half the weight
        /// divided by Scale, so after scaling the margin is weight/2 in parent units. Example:
        /// Point2 (100,50), weight 4, Scale (2,2) gives pW = 51 and pH = 26, and corners (±102,
        /// ±52) after scaling. The corners go through the local TransformMatrix only, so the
        /// axis-aligned box is in the parent's space and contains every rotated corner.
        /// </summary>
        protected virtual AbstractRectangle GetBounds(float pObjectWeight)
        {
            if (pObjectWeight < 0)
                throw new ArgumentOutOfRangeException("pObjectWeight", "Must be more then or equals to 0.");

            float pW = this.Frame.Point2.X / 2 + Math.Abs(pObjectWeight / 2 / this.Scale.X);
            float pH = this.Frame.Point2.Y / 2 + Math.Abs(pObjectWeight / 2 / this.Scale.Y);

            float lX = -pW;
            float lY = -pH;
            
            PointF[] points = new PointF[]{
                new PointF(lX, lY), 
                new PointF(pW, lY),
                new PointF(pW, pH),
                new PointF(lX, pH)
            };

            TransformMatrix.TransformPoints(points);
            AbstractRectangle result = AbstractRectangle.FindAABB(points);

            // An object with any link gets a further margin of 30 through Inflate.
            if (Link.LinkType != LinkType.None)
            {
                result.Inflate(30, 30);
            }

            return result;
        }

        /// <summary>
        /// Создает копию объекта.
        /// </summary>
        public ObjectWithProperties Clone()
        {
            // CloneInternal comes from the base class; the cast assumes that it returns an
            // ObjectWithProperties.
            return (ObjectWithProperties)CloneInternal();
        }

        /// <summary>
        /// The point must already be in local space, where the frame is centred on the origin. The
        /// tolerance is the full line weight divided by Scale. Example: frame 100 by 50, weight 4,
        /// Scale (2,2) accepts X in [-52, 52] and Y in [-27, 27].
        /// </summary>
        public virtual bool Contains(PointF p)
        {
            float halfWidth = this.Frame.Width / 2;
            float halfHeight = this.Frame.Height / 2;

            float clickRadiusX = TypeLineWeight / this.Scale.X;
            float clickRadiusY = TypeLineWeight / this.Scale.Y;

            return p.X >= -halfWidth - clickRadiusX && p.X <= halfWidth + clickRadiusX
                && p.Y >= -halfHeight - clickRadiusY && p.Y <= halfHeight + clickRadiusY;
        }

        /// <summary>
        /// The counter stops at 2. Because IsOnlyPensInObject returns false here, this base version
        /// never increments it.
        /// </summary>
        public virtual void CountFirst2PenGroups(ref int pCount)
        {
            if (pCount < 2 && IsOnlyPensInObject())
                pCount++;
        }

        /// <summary>
        /// Returns the object itself unless it is shaded at start and shaded objects were excluded;
        /// the pWithGroups flag has no effect at this level.
        /// </summary>
        public virtual ObjectWithProperties[] GetAllObjects(bool pWithShaded, bool pWithGroups)
        {
            if (pWithShaded || Shade.ShadeType != ShadeType.ShadeAtStart)
                return new ObjectWithProperties[] { this };
            else
                return new ObjectWithProperties[0];
        }

        public ObjectWithProperties[] GetAllObjects(bool pWithShaded)
        {
            return GetAllObjects(pWithShaded, false);
        }

        public AbstractRectangle GetBounds()
        {
            return GetBounds(this.TypeLineWeight);
        }

        public AbstractRectangle GetSelectionBounds()
        {
            return GetBounds(TypeLineWeightWithBounds);
        }

        public virtual bool IsOnlyPensInObject()
        {
            return false;
        }

        public virtual bool IsObjectContainsPens()
        {
            return false;
        }

        /// <summary>
        /// Places the icon at the negative-X, positive-Y corner of the frame, pushed out by half
        /// the selection weight in world units. Dividing by the total world scale keeps that offset
        /// the same at any nesting depth. Example: width 100, height 40, weight 3 (selection weight
        /// 32), total scale 2 gives (-58, 28) before transformation.
        /// </summary>
        public virtual PointF GetLinkIconWorldPosition(Matrix transformMatrix, float pIconSize)
        {
            PointF totalScale = GetTotalScale();
            float lineWeight = TypeLineWeightWithBounds;

            PointF localPosition = new PointF(
                -(Frame.Width + (lineWeight / Math.Abs(totalScale.X))) / 2,
                (Frame.Height + (lineWeight / Math.Abs(totalScale.Y))) / 2);

            // local point for flipped objects (in RTL and LTR too)
            if (Locale.IsRightToLeft)
            {
                if (FlippedH == false)
                    localPosition.X = -localPosition.X;
            }
            else
            {
                if (FlippedH == true)
                    localPosition.X = -localPosition.X;
            }

            if (FlippedV == true)
                localPosition.Y = -localPosition.Y;


            // получем мировые координаты точки
            PointF[] points = { localPosition };
            transformMatrix.TransformPoints(points);
            PointF worldPosition = points[0];

            return worldPosition;
        }

        /// <summary>
        /// Centres the icon horizontally on the negative-Y edge, using the same margin rule as the
        /// link icon but only the Y scale. A vertical flip moves it to the opposite edge, and the
        /// locale is not considered.
        /// </summary>
        public virtual PointF GetShadeIconWorldPosition(Matrix transformMatrix, float pIconSize)
        {
            float lineWeight = TypeLineWeightWithBounds;

            PointF localPosition = new PointF(
                0, 
                -(Frame.Height + (lineWeight / Math.Abs(GetTotalScale().Y))) / 2);

            if (FlippedV == true)
                localPosition.Y = -localPosition.Y;

            // получем мировые координаты точки
            PointF[] points = { localPosition };
            transformMatrix.TransformPoints(points);
            PointF worldPosition = points[0];

            return worldPosition;
        }

        /// <summary>
        /// Decomposes the cached global matrix and keeps only the scale part. Callers take Math.Abs
        /// of the result, so its sign has no effect there.
        /// </summary>
        protected PointF GetTotalScale()
        {
            PointF worldTranslate;
            PointF worldScale;
            float worldRotate;

            Matrix worldMatrix = GetGlobalTransformMatrix();
            MathHelper.DecomposeMatrix(worldMatrix, out worldTranslate, out worldScale, out worldRotate);

            return worldScale;
        }

        /// <summary>
        /// Returns the corners of a rectangle symmetric about the local origin: the frame widened
        /// on each side by half the selection weight, converted into local units through the total
        /// world scale.
        /// </summary>
        public virtual PointF[] GetShadeRegionLocalPoints()
        {
            PointF totalScale = GetTotalScale();

            // учитываем масштаб и толщину линии
            float offsetX = TypeLineWeightWithBounds / 2 / Math.Abs(totalScale.X);
            float offsetY = TypeLineWeightWithBounds / 2 / Math.Abs(totalScale.Y);

            float leftBorder = -Frame.Width / 2 - offsetX;
            float topBorder = -Frame.Height / 2 - offsetY;
            float rightBorder = -leftBorder;
            float bottomBorder = -topBorder;

            AbstractRectangle boundingRect = new AbstractRectangle(new PointF(leftBorder, topBorder), new PointF(rightBorder, bottomBorder));

            PointF[] boundingPoints = AbstractRectangle.GetPoints(boundingRect);

            return boundingPoints;
        }

        /// <summary>
        /// Попадает ли точка в иконку линка или маскировки
        /// </summary>
        public virtual ObjectWithProperties IsPointOnLinkOrShade(ref string pStrIconType, PointF pGlobalPoint, float pIconSize)
        {
            float halfIconSize = pIconSize / 2;

            if (Link.LinkType != LinkType.None && Shade.ShadeType != ShadeType.ShadeAtStart)
            {
                PointF linkIconWP = GetLinkIconWorldPosition(GetGlobalTransformMatrix(), pIconSize);

                RectangleF linkIconRectangle = new RectangleF(linkIconWP.X - halfIconSize, linkIconWP.Y - halfIconSize, pIconSize, pIconSize);

                if (linkIconRectangle.Contains(pGlobalPoint))
                {
                    pStrIconType = "link";
                    return this;
                }
            }

            if (Shade.ShadeType != ShadeType.None)
            {
                PointF shadeIconWP = GetShadeIconWorldPosition(GetGlobalTransformMatrix(), pIconSize);

                RectangleF shadeIconRectangle = new RectangleF(shadeIconWP.X - halfIconSize, shadeIconWP.Y - halfIconSize, pIconSize, pIconSize);

                if (shadeIconRectangle.Contains(pGlobalPoint))
                {
                    pStrIconType = "shade";
                    return this;
                }
            }

            pStrIconType = "";
            return null;
        }

        /// <summary>
        /// Обновить регион для видео и флеш-объектов.
        /// </summary>
        public virtual void RenewMediaRegion()
        {
        }

        #region Visitor
        /// <summary>
        /// Double dispatch: the visitor receives this object through its
        /// ObjectWithProperties-specific method.
        /// </summary>
        public override void VisitObject(EldeVel.Model.Visitors.IVisitor pVisitor)
        {
            pVisitor.VisitObjectWithProperties(this);
        }
        #endregion Visitor

        #region Protected
        protected void CopyTo(ObjectWithProperties pObjectWithProperties)
        {
            CopyTo(pObjectWithProperties, false);
        }

        /// <summary>
        /// Copies this object's state onto an existing target and clones Properties, Link, Shade
        /// and Frame, so the two objects share no mutable instances; Parent is not copied. The ID
        /// goes through the target's ID setter, so the target's audio alias is rebuilt only if its
        /// ID was empty, and otherwise it keeps its own MCI device.
        /// </summary>
        protected void CopyTo(ObjectWithProperties pObjectWithProperties, bool pCopyObjectsIds)
        {
            base.CopyTo(pObjectWithProperties);

            pObjectWithProperties.Visible= this.Visible;
            pObjectWithProperties.ID= this.ID;
            pObjectWithProperties.IDClip= this.IDClip;
            pObjectWithProperties.FlippedH= this.FlippedH;
            pObjectWithProperties.FlippedV= this.FlippedV;
            pObjectWithProperties.Properties= this.Properties.Clone();
            pObjectWithProperties.Link = this.Link.Clone();
            pObjectWithProperties.Shade = this.Shade.Clone();
            // If this object is currently playing, the copy is marked AudioInRecord, the same
            // state that pausing or closing sets, while this object keeps its own link type.
            if (pObjectWithProperties.Link.LinkType == LinkType.AudioInRecord || pObjectWithProperties.Link.LinkType == LinkType.AudioOut)
            {
                if (AudioDeviceStatus == "playing")
                {
                    pObjectWithProperties.Link.LinkType = LinkType.AudioInRecord;
                }
            }
            
            // A null frame is skipped, and the target keeps whatever frame it had.
            if (Frame != null)
                pObjectWithProperties.Frame = Frame.Clone();
            pObjectWithProperties.LockMode = LockMode;
            // These assignments go through the target's setters, so its cached matrices are
            // invalidated and Scale is clamped again.
            pObjectWithProperties.Position = Position;
            pObjectWithProperties.Scale = Scale;
            pObjectWithProperties.Angle = Angle;
            pObjectWithProperties.IsDrawGifFrontMedia = IsDrawGifFrontMedia;
        }

        /// <summary>
        /// With pWithChildren set, recurses into the members of a Page or Group first. Then, if
        /// this alias has a file open, pauses and closes it and sets the link back to
        /// AudioInRecord. Returns true when this object or any descendant closed a device.
        /// </summary>
        public virtual bool CloseAudioDevice(bool pWithChildren)
        {
            bool pResult = false;
            if (this is Page)
            {
                if (pWithChildren)
                {
                    foreach (ObjectWithProperties obj in (Page)this)
                    {
                        pResult |= obj.CloseAudioDevice(true);
                    }
                }
            }

            if (this is EldeVel.Model.Drawn.Group)
            {
                if (pWithChildren)
                {
                    foreach (ObjectWithProperties obj in (EldeVel.Model.Drawn.Group)this)
                    {
                        pResult |= obj.CloseAudioDevice(true);
                    }
                }
            }

            if (AudioDeviceStatus != "no file")
            {
                Win32Functions.mciSendString("pause " + this.AudioDeviceName, null, 0, IntPtr.Zero);
                Win32Functions.mciSendString("close " + this.AudioDeviceName, null, 0, IntPtr.Zero);
                this.Link.LinkType = LinkType.AudioInRecord;
                pResult = true;
            }

            return pResult;
        }

        /// <summary>
        /// Tries to play the file through MCI under this object's alias. If MCI reports no open
        /// file afterwards, hands the path to the shell instead.
        /// </summary>
        public void OpenAudioFileInDevice(string pStrPath)
        {
            if (this.Link != null)
            {
                // The first call with a null buffer returns the buffer size the short path needs,
                // and the second call fills it. For a path that cannot be resolved, the length is
                // 0, the command carries an empty path, and the open fails into the shell branch.
                int bufferLenth = Kernel32.GetShortPathName(pStrPath, null, 0);
                StringBuilder ShortBuffer = new StringBuilder(bufferLenth);
                Kernel32.GetShortPathName(pStrPath, ShortBuffer, (uint)bufferLenth);

                string cmd = "open \"" + ShortBuffer + "\" type mpegvideo alias " + this.AudioDeviceName;

                Win32Functions.mciSendString(cmd, null, 0, IntPtr.Zero);
                Win32Functions.mciSendString("play " + this.AudioDeviceName, null, 0, IntPtr.Zero);

                StringBuilder szOpenResult = new StringBuilder(256);
                Win32Functions.mciSendString("info " + this.AudioDeviceName + " file", szOpenResult, 256, IntPtr.Zero);
                string szFileName = szOpenResult.ToString();

                // A non-empty file name confirms the MCI open, so the link is marked as playing.
                if (szFileName != "")
                {
                    this.Link.LinkType = LinkType.AudioOut;
                }
                else
                {
                    // Start the child process.
                    try
                    {
                        // Disposing the Process object releases only its handle; the launched
                        // program keeps running. A failed launch raises Win32Exception, which is
                        // logged below and not rethrown.
                        using (Process p = new Process())
                        {
                        ProcessStartInfo startinfo = new ProcessStartInfo();
                        startinfo.ErrorDialog = true;
                        startinfo.FileName = pStrPath;
                        startinfo.UseShellExecute = true;
                        p.StartInfo = startinfo;
                        p.Start();
                        }
                        

                        Thread.Sleep(100);
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        EldeVelLogManager.Logger.LogInfo("Can't start link in external program.");
                    }
                }
            }
        }

        /// <summary>
        /// Only a playing device is paused, and its link goes back to AudioInRecord. The link type
        /// thus follows the playback state: AudioOut while playing, AudioInRecord otherwise.
        /// </summary>
        public void PauseAudioDevice()
        {
            if (AudioDeviceStatus == "playing")
            {
                Win32Functions.mciSendString("pause " + this.AudioDeviceName, null, 0, IntPtr.Zero);
                this.Link.LinkType = LinkType.AudioInRecord;
            }
        }

        /// <summary>
        /// Resumes only from the paused state and marks the link as playing again.
        /// </summary>
        public void ResumeAudioDevice()
        {
            if (AudioDeviceStatus == "paused")
            {
                Win32Functions.mciSendString("play " + this.AudioDeviceName, null, 0, IntPtr.Zero);
                this.Link.LinkType = LinkType.AudioOut;
            }
        }
        #endregion

        #endregion Methods

        #region Cached matrix transform.

        /// <summary>
        /// Clears all four validity flags but keeps the matrix objects for reuse. This base version
        /// touches only this object's own flags.
        /// </summary>
        internal virtual void InvalidateCachedTransforms()
        {
            m_isTransformMatrixValid = false;
            m_isInvertedTransformMatrixValid = false;

            m_isGlobalTransformMatrixValid = false;
            m_isInvertedGlobalTransformMatrixValid = false;
        }

        /// <summary>
        /// Clones the local matrix and appends the parent's global matrix, so points go through
        /// this object's transform first and then through every ancestor's, recursively up to the
        /// root. Example: child Position (5,0) under a parent at (100,0) with no rotation maps
        /// local (0,0) to (105,0). The previous instance is disposed on rebuild, so callers must
        /// not hold a returned matrix across an invalidation.
        /// </summary>
        public Matrix GetGlobalTransformMatrix()
        {
            if (!m_isGlobalTransformMatrixValid)
            {
                // Clean old matrix.
                if (m_globalTransformMatrix != null)
                    m_globalTransformMatrix.Dispose();

                // New global matrix.
                m_globalTransformMatrix = TransformMatrix.Clone();

                if (Parent != null)
                    m_globalTransformMatrix.Multiply(Parent.GetGlobalTransformMatrix(), MatrixOrder.Append);

                m_isGlobalTransformMatrixValid = true;
            }

            return m_globalTransformMatrix;
        }

        /// <summary>
        /// Inverts a clone of the global matrix. The Scale clamp keeps each object's scale
        /// non-zero, which keeps this inverse defined.
        /// </summary>
        public Matrix GetInvertedGlobalTransformMatrix()
        {
            if (!m_isInvertedGlobalTransformMatrixValid)
            {
                // Clean old matrix.
                if (m_invertedGlobalTransformMatrix != null)
                    m_invertedGlobalTransformMatrix.Dispose();

                // Invert global matrix.
                m_invertedGlobalTransformMatrix = GetGlobalTransformMatrix().Clone();
                m_invertedGlobalTransformMatrix.Invert();

                m_isInvertedGlobalTransformMatrixValid = true;
            }

            return m_invertedGlobalTransformMatrix;
        }

        /// <summary>
        /// Transform point from object local space to object's parents scene space.
        /// </summary>
        /// <param name="pLocalPoint">Point in local space.</param>
        /// <returns>Point in world space.</returns>
        public PointF TransformLocalToGlobal(PointF pLocalPoint)
        {
            // The cached global matrix covers every ancestor, so the result is in the coordinate
            // space of the topmost parent.
            PointF[] points = { pLocalPoint };

            GetGlobalTransformMatrix().TransformPoints(points);

            return points[0];
        }

        /// <summary>
        /// Transform point from object's scene space to object local space.
        /// </summary>
        /// <param name="pGlobalPoint">Point in world space.</param>
        /// <returns>Point in local space.</returns>
        public PointF TransformGlobalToLocal(PointF pGlobalPoint)
        {
            PointF[] points = { pGlobalPoint };

            GetInvertedGlobalTransformMatrix().TransformPoints(points);

            return points[0];
        }
        #endregion Cached matrix transform.

        /// <summary>
        /// With pForward, maps this object from the group's parent space into the group's local
        /// space; without it, maps back. Example: group at (100,50) with Angle 0 and Scale (2,2),
        /// child at (120,70) with Scale (2,2). Forward gives Scale (1,1) and Position (10,10);
        /// backward restores the original values. Flips toggle in both directions, so a forward
        /// call followed by a backward call restores them.
        /// </summary>
        public void TransformRelativeToGroup(Drawn.Group pGroup, bool pForward)
        {
            TransformFlip(pGroup);
            TransformAngle(pGroup, pForward);
            TransformScale(pGroup, pForward);
            TransformPosition(pGroup, pForward);
        }

        /// <summary>
        /// Rotations about the same origin add, so subtracting the group angle undoes it and adding
        /// it back restores it.
        /// </summary>
        protected virtual void TransformAngle(Drawn.Group pGroup, bool pForward)
        {
            if (pForward)
                Angle -= pGroup.Angle;
            else
                Angle += pGroup.Angle;
        }

        private void TransformFlip(Drawn.Group pGroup)
        {
            if (pGroup.FlippedH)
                FlippedH = !FlippedH;

            if (pGroup.FlippedV)
                FlippedV = !FlippedV;
        }

        /// <summary>
        /// Only the group's local matrix is used, so the result does not depend on this object's
        /// own angle or scale, which the earlier steps change.
        /// </summary>
        protected virtual void TransformPosition(Drawn.Group pGroup, bool pForward)
        {
            PointF[] pos = {new PointF(Position.X, Position.Y)};

            Matrix transformScene = pForward ? pGroup.InvertedTransformMatrix : pGroup.TransformMatrix;

            transformScene.TransformPoints(pos);
            Position = pos[0];
        }

        /// <summary>
        /// The group's scale is never below 1e-05 in magnitude because of the clamp, so the
        /// division stays finite; the new value then goes through the clamp again.
        /// </summary>
        protected virtual void TransformScale(Drawn.Group pGroup, bool pForward)
        {
            float scaleX;
            float scaleY;
            
            if (pForward == true)
            {
                scaleX = Scale.X / pGroup.Scale.X;
                scaleY = Scale.Y / pGroup.Scale.Y;
            }
            else
            {
                scaleX = Scale.X * pGroup.Scale.X;
                scaleY = Scale.Y * pGroup.Scale.Y;
            }

            Scale = new PointF(scaleX, scaleY);
        }

        #region Equals, GetHash

        /// <summary>
        /// Visible, the audio alias, IsDrawGifFrontMedia, IsCaptured and the render flag are left
        /// out, so objects that differ only in those compare equal.
        /// </summary>
        public bool Equals(ObjectWithProperties other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // The parent is compared by ID only, to avoid a deep recursive comparison of the
            // parent. IDClip is compared as well, matching GetHashCode.
            return base.Equals(other) && other.m_Angle == m_Angle && other.m_FlippedH.Equals(m_FlippedH) && other.m_FlippedV.Equals(m_FlippedV) && Equals(other.m_Frame, m_Frame) && other.m_ID.Equals(m_ID) && other.m_IDClip.Equals(m_IDClip) && Equals(other.m_Link, m_Link) && Equals(other.m_LockMode, m_LockMode) && (other.m_Parent == null && m_Parent == null || other.m_Parent != null && m_Parent != null && Equals(other.m_Parent.ID, m_Parent.ID)) && other.m_Position.Equals(m_Position) && Equals(other.m_Properties, m_Properties) && other.m_Scale.Equals(m_Scale) && Equals(other.m_Shade, m_Shade);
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
            // The as cast turns any object of another type into null, which the typed Equals
            // answers with false.
            return Equals(obj as ObjectWithProperties);
        }

        /// <summary>
        /// Mixes the same fields as Equals by multiplying by 397 and XOR-ing, so equal objects hash
        /// alike, and null references contribute 0. Because the mix includes mutable state, the
        /// value changes whenever any of these fields changes.
        /// </summary>
        public override int GetHashCode()
        {
            int result = base.GetHashCode();
            result = result * 397 ^ m_Angle.GetHashCode();
            result = result * 397 ^ m_FlippedH.GetHashCode();
            result = result * 397 ^ m_FlippedV.GetHashCode();
            result = result * 397 ^ (m_Frame != null ? m_Frame.GetHashCode() : 0);
            result = result * 397 ^ m_ID.GetHashCode();
            result = result * 397 ^ m_IDClip.GetHashCode();
            result = result * 397 ^ (m_Link != null ? m_Link.GetHashCode() : 0);
            result = result * 397 ^ m_LockMode.GetHashCode();
            result = result * 397 ^ (m_Parent != null ? m_Parent.ID.GetHashCode() : 0);
            result = result * 397 ^ m_Position.GetHashCode();
            result = result * 397 ^ (m_Properties != null ? m_Properties.GetHashCode() : 0);
            result = result * 397 ^ m_Scale.GetHashCode();
            result = result * 397 ^ (m_Shade != null ? m_Shade.GetHashCode() : 0);
            return result;
        }
        #endregion Equals, GetHash

        /// <summary>
        /// At this level only the object's own ID can match.
        /// </summary>
        public virtual ObjectWithProperties FindObject(Guid pID)
        {
            return ID == pID ? this : null;
        }
            
        /// <summary>
        /// У объекта может быть 3 состояния линка:
        ///  0 - линка нет вообще
        ///  1 - линк полностью корректный - ведёт на существующий объект данной страницы
        ///  2 - линк испорченный:
        ///         - линк на объект последней страницы и последняя страница находится в процессе удаления.
        ///         - линк на страницу, заблокированную ЛО, находящуюся в состоянии "секундной" разблокировки
        /// 
        /// </summary>
        public virtual void CorrectLink(Document doc)
        {
            // A link that cannot be corrected is replaced at once with an empty Link.
            if (!Link.TryToCorrectLink(doc))
            {
                //битый линк удалим сразу
                this.Link = new Link();
            }
        }

        public virtual bool HasLinksToPage(Guid pageGuid)
        {
            return Link.IsLinkToPage(pageGuid);
        }

        /// <summary>
        /// Unlike DeleteLinksToAttachment, no audio device is closed here.
        /// </summary>
        public virtual void DeleteLinksToPage(Guid pageGuid)
        {
            if (Link.IsLinkToPage(pageGuid))
                Link = new Link();
        }

        public virtual bool HasLinksToAttachment(Attachment attachment)
        {
            return Link.IsLinkToAttachment(attachment);
        }

        public virtual void DeleteLinksToAttachment(Attachment attachment)
        {
            if (Link.IsLinkToAttachment(attachment))
            {
                // Only this object's own device is closed (pWithChildren false) before the link is
                // dropped, so no open MCI alias is left behind without a link.
                if (AudioDeviceStatus != "no file")
                    CloseAudioDevice(false);
                Link = new Link();
            }
        }

        /// <summary>
        /// These four media queries all report false at this level; plain objects hold no media.
        /// </summary>
        public virtual bool ContainsMediaObjects()
        {
            return false;
        }

        public virtual bool ContainsFlashMedia()
        {
            return false;
        }

        public virtual bool ContainsMediaObjectWithoutLoop()
        {
            return false;
        }

        public virtual bool ContainsMediaObjectsOnly()
        {
            return false;
        }
    }
}
