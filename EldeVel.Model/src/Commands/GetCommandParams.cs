/*
 * Bundles the inputs of a command (type, style, target object, argument, view, engine, controller,
 * person and a shape-recognition flag) into an object whose values can only be read. Every
 * constructor chains down to the seven-argument one, which stores the fields. Overloads taking a
 * controller use its ActiveView as the view, and the view overload takes the engine from
 * pView.Engine. Person stays null and ShapeRecognition false unless an overload supplies them.
 */
using System;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    public sealed class GetCommandParams
    {
        /// <summary>
        /// The chained constructor runs first and sets m_Person to null, so this body's assignments
        /// override it; pController must not be null because ActiveView is read before any body
        /// runs.
        /// </summary>
        public GetCommandParams(CommandType pType, CommandStyle pStyle, object pObject, object pArg,
            IController pController, IPerson Person, bool shapeRecognition)
            : this(pType, pStyle, pObject, pArg, pController.ActiveView, pController)
        {
            m_Person = Person;
            m_shapeRecognition = shapeRecognition;
        }

        public GetCommandParams(CommandType pType, CommandStyle pStyle, object pObject, object pArg,
            IController pController, IPerson Person)
            : this(pType, pStyle, pObject, pArg, pController.ActiveView, pController)
        {
            m_Person = Person;
        }

        public GetCommandParams(CommandType pType, CommandStyle pStyle, object pObject, object pArg,
            IController pController)
            : this(pType, pStyle, pObject, pArg, pController.ActiveView, pController)
        {
        }

        public GetCommandParams(CommandType pType, CommandStyle pStyle, object pObject, object pArg,
            IController pController, bool shapeRecognition)
            : this(pType, pStyle, pObject, pArg, pController.ActiveView, pController)
        {
            m_shapeRecognition = shapeRecognition;
        }

        /// <summary>
        /// pView must not be null, since its Engine is read to fill the engine argument.
        /// </summary>
        public GetCommandParams(CommandType pType, CommandStyle pStyle, object pObject, object pArg, IView pView,
            IController pController)
            : this(pType, pStyle, pObject, pArg, pView, pView.Engine, pController)
        {
        }

        /// <summary>
        /// The only constructor that writes fields directly; m_shapeRecognition is not assigned
        /// here and keeps its default of false.
        /// </summary>
        public GetCommandParams(CommandType pType, CommandStyle pStyle, object pObject, object pArg,
            IView pView, IEngine pEngine, IController pController)
        {
            m_Type = pType;
            m_Style = pStyle;
            m_Object = pObject;
            m_Arg = pArg;
            m_View = pView;
            m_Engine = pEngine;
            m_Controller = pController;
            m_Person = null;
        }

        public CommandType Type
        {
            get { return m_Type; }
        }

        public CommandStyle Style
        {
            get { return m_Style; }
        }

        public object Object
        {
            get { return m_Object; }
        }

        public object Arg
        {
            get { return m_Arg; }
        }

        public IView View
        {
            get { return m_View; }
        }

        public IEngine Engine
        {
            get { return m_Engine; }
        }

        public IController Controller
        {
            get { return m_Controller; }
        }

        public bool ShapeRecognition
        {
            get { return m_shapeRecognition; }
        }

        public IPerson Person
        {
            get { return m_Person; }
        }

        private CommandType m_Type;
        private CommandStyle m_Style;
        private object m_Object;
        private object m_Arg;
        private IView m_View;
        private IEngine m_Engine;
        private IController m_Controller;
        private IPerson m_Person;
        /// <summary>
        /// Set only by the two overloads that take a shapeRecognition argument.
        /// </summary>
        private bool m_shapeRecognition;
    }
}
