using System;
using System.Drawing;


namespace EldeVel.Model.Recognition
{
    /// <summary>
    /// Синтезированный объект.
    /// Содержит в себе данные, заполняемые при распознавании объектов
    /// </summary>
    public class RecognizedObject
    {

        #region Private Fields

        /// <summary>
        /// Имя объекта.
        /// </summary>
        protected string m_name;

        /// <summary>
        /// "Центр масс".
        /// См панель инструментов Recognizer Test
        /// </summary>
        protected Point m_centroid;

        /// <summary>
        /// "Центр"
        /// См панель инструментов Recognizer Test
        /// </summary>
        protected Point m_centerPoint;

        /// <summary>
        /// Угол наклона.
        /// </summary>
        protected float m_angle;

        /// <summary>
        /// "Горячие точки"<br/>
        /// См панель инструментов Recognizer Test<br/>
        /// См. <seealso cref="BoundingBox">BoundingBox</seealso>
        /// </summary>
        protected Point[] m_hotPoints;

        /// <summary>
        /// "Граничный прямоугольник"<br/>
        /// См панель инструментов Recognizer Test<br/>
        /// См. <seealso cref="HotPoints">HotPoints</seealso>
        /// </summary>
        protected Point[] m_boundingBox;

        #endregion

        #region Public FLDs <-> [HACK]

        public bool FlippedH;

        /// <summary>
        /// Индекс самой левой точки
        /// </summary>
        protected int leftPoint;

        /// <summary>
        /// Количество точек найденного объекта
        /// </summary>
        protected int pointCount;

        /// <summary>
        /// Минимальная X координата объекта.
        /// </summary>
        public float minX;

        /// <summary>
        /// Минимальная Y координата объекта.
        /// </summary>
        public float minY;

        /// <summary>
        /// Максимальная X координата объекта.
        /// </summary>
        public float maxX;

        /// <summary>
        /// Максимальная Y координата объекта.
        /// </summary>
        public float maxY;

        /// <summary>
        /// Ширина объекта(maxX-minX).
        /// </summary>
        public float width;

        /// <summary>
        /// Высота объекта(maxY-minY).
        /// </summary>
        public float height;

        /// <summary>
        /// Индекс самой левой горячей точки
        /// </summary>
        protected int leftHotPoint;

        /// <summary>
        /// Количество горячих точек найденного объекта
        /// </summary>
        protected int hotPointCount;

        /// <summary>
        /// Минимальная X координата горячих точек объекта.
        /// </summary>
        public float minHotX;

        /// <summary>
        /// Минимальная Y координата горячих точек объекта.
        /// </summary>
        public float minHotY;

        /// <summary>
        /// Максимальная X координата горячих точек объекта.
        /// </summary>
        public float maxHotX;

        /// <summary>
        /// Максимальная Y координата горячих точек объекта.
        /// </summary>
        public float maxHotY;

        #endregion

        #region Constructors

        /// <summary>
        /// Создает экземпляр <code>RecognizedObject</code> с задаными параметрами.
        /// </summary>
        /// <param name="name">Объект</param>
        /// <param name="centroid">"Центр масс" объекта</param>
        /// <param name="angle">Угол наклона объекта</param>
        /// <param name="hotPoints">Индексы "горячих" точек</param>
        /// <param name="boundingBox">Индексы точек ограничивающего бокса</param>
        public RecognizedObject(string name, Point centroid, float angle, Point[] hotPoints, Point[] boundingBox)
        {
            Name = name;
            Centroid = centroid;
            Angle = angle;
            HotPoints = hotPoints;
            BoundingBox = boundingBox;
        }


        /// <summary>
        /// Создает пустой экземпляр <code>RecognizedObject</code>
        /// </summary>
        protected RecognizedObject()
        {
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Get/set имя объекта
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Get/set "центр масс" объекта.
        /// </summary>
        public Point Centroid
        {
            get { return m_centroid; }
            set { m_centroid = value; }
        }

        /// <summary>
        /// Get/set "центральное" объекта.
        /// </summary>
        public Point CenterPoint
        {
            get { return m_centerPoint; }
            set { m_centerPoint = value; }
        }

        /// <summary>
        /// Get/set угол наклона объекта.
        /// </summary>
        public float Angle
        {
            get { return m_angle; }
            set { m_angle = value; }
        }

        /// <summary>
        /// Get/set "горячие точки" объекта.<br/>
        /// Точки на пересечении начерченной фигуры с теоретическими осями<br/>
        /// </summary>
        public Point[] HotPoints
        {
            get { return m_hotPoints; }
            set { m_hotPoints = value; }
        }

        /// <summary>
        /// Get/set "граничный прямоугольник"<br/>
        /// Четыре точки, максимально удаленные от "центра масс"<br/>
        /// </summary>
        public Point[] BoundingBox
        {
            get { return m_boundingBox; }
            set { m_boundingBox = value; }
        }

        #endregion

        #region Checkers

        /// <summary>
        /// расчет угла поворота фигуры для квадрата и треугольника<br/>
        /// <remarks>
        /// <h1><a name="алгоритм_расчета_угла_поворота_фигуры_для_квадрата_и_треугольника">Алгоритм расчета угла поворота фигуры для квадрата и треугольника</a> 
        /// </h1> Расчет производится по следующей схеме: <ol>
        /// <li>Выбирается самая левая точка среди т.н. "горячих точек" {См. <seealso cref="HotPoints">HotPoints</seealso>}; </li>
        /// <li><p>Определяется угол наклона относительно самой левой точки</p></li>
        /// </ol>
        /// </remarks>
        /// </summary>
        /// <returns>Значение угла разворота</returns>
        public virtual float AngleFromBox()
        {
            Angle = 0.0f;
            return 0.0f;
        }

        /// <summary>
        /// расчет угла поворота фигуры для линий и стрелок<br/>
        /// <remarks>
        /// {см. <seealso cref="AngleFromBox">AngleFromBox()</seealso>}
        /// </remarks>
        /// </summary>
        /// <returns>Значение угла разворота</returns>
        public virtual float AngleFromHotPoints()
        {
            Angle = 0.0f;
            return 0.0f;
        }

        public virtual bool IsLikeEquilateralTriangle()
        {
            return false;
        }
        #endregion

        #region Mathematic and Utilities

        public static float Distance(Point p1, Point p2)
        {
            double xs = p2.X - p1.X;
            double ys = p2.Y - p1.Y;
            return (float)(System.Math.Sqrt(xs * xs + ys * ys));
        }

        public static double DotProduct(Point center, Point p1, Point p2)
        {
            double A1, A2, B1, B2;
            A1 = p1.X - center.X;
            B1 = p1.Y - center.Y;
            A2 = p2.X - center.X;
            B2 = p2.Y - center.Y;
            return (A1 * A2 + B1 * B2);
        }

        protected bool IsAcuteAngle(int point)
        {
            int firstPoint = point + 1, secondPoint = point - 1;
            if (firstPoint >= hotPointCount)
                firstPoint -= hotPointCount;
            else if (firstPoint < 0)
                firstPoint += hotPointCount;
            if (secondPoint >= hotPointCount)
                secondPoint -= hotPointCount;
            else if (secondPoint < 0)
                secondPoint += hotPointCount;

            double cos = DotProduct(m_hotPoints[point], m_hotPoints[firstPoint], m_hotPoints[secondPoint]);
            if (cos < 0)
            {
                return false;
            }
            return true;
        }

        /// Аккуратно отфильтровывает следующую и предыдущую точку
        protected void GeneratePoints(int startPoint, out int firstPoint, out int secondPoint)
        {
            firstPoint = startPoint + 1;
            secondPoint = startPoint - 1;
            if (firstPoint >= hotPointCount)
                firstPoint = firstPoint - hotPointCount;
            else if (firstPoint < 0)
                firstPoint = firstPoint + hotPointCount;
            if (secondPoint >= hotPointCount)
                secondPoint = secondPoint - hotPointCount;
            else if (secondPoint < 0)
                secondPoint = secondPoint + hotPointCount;
        }
        #endregion
    }
}
