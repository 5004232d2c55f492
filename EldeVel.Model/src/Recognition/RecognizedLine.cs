using System.Drawing;

namespace EldeVel.Model.Recognition
{
    /// <summary>
    /// Наследованный класс линий и сложных линий(стрелок).
    /// </summary>
    public class RecognizedLine : RecognizedObject
    {
        #region Private Fields
        /// <summary>
        /// Типы начала и конца линии
        /// </summary>
        private ArrowTypes[] _ArrowTypes = new ArrowTypes[2];

        #endregion

        #region Constructors

        /// <summary>
        /// Создает экземпляр <code>RecognizedLine</code> с задаными параметрами.
        /// </summary>
        /// <param name="name">Объект</param>
        /// <param name="centroid">"Центр масс" объекта</param>
        /// <param name="angle">Угол наклона объекта</param>
        /// <param name="hotPoints">Индексы "горячих" точек</param>
        /// <param name="boundingBox">Индексы точек ограничивающего бокса</param>
        public RecognizedLine(string name, Point centroid, float angle, Point[] hotPoints, Point[] boundingBox)
            : base("Line", centroid, angle, hotPoints, boundingBox)
        {
        }

        #endregion

        public enum ArrowTypes
        {
            None,
            SimpleArrow,
            TriangleArrow
        }

        /// <summary>
        /// Добавляет/получает тип начала линии.
        /// </summary>                                          
        public ArrowTypes LineStartType
        {
            get
            {
                return _ArrowTypes[0];
            }
            set
            {
                _ArrowTypes[0]=value;
            }
        }

        /// <summary>
        /// Добавляет/получает тип конца линии.
        /// </summary>
        public ArrowTypes LineEndType
        {
            get
            {
                return _ArrowTypes[1];
            }
            set
            {
                _ArrowTypes[1] = value;
            }
        }
    }
}
