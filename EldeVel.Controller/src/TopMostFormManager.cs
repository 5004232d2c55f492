/*
 * Keeps tool windows owned by whichever main window is current, the normal main form or the
 * full-screen form, so they stay above it and move with it. RegisterForm adds a form once,
 * attaches it to the current owner, and unregisters it when the form has closed. ChangeViewMode
 * moves every registered form to the new owner and activates the one used last. MainForm and
 * FullScreanForm must be assigned before forms are registered or the mode changes, since both
 * methods call the owner without a null check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using EldeVel.Configuration;

namespace EldeVel.Controller
{
	public class TopMostFormManager
	{
        #region singleton instance
        private static TopMostFormManager instance;

        public static TopMostFormManager Instance
        {
            get
            {
                // The instance is created inside the lock, so two threads reading Instance at once
                // still get one object.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new TopMostFormManager();
                    }
                    return instance;
                }
            }
        }
        #endregion
        /// <summary>
        /// Registered forms in registration order. The last one is the fallback for activation in
        /// ChangeViewMode.
        /// </summary>
        private readonly IList<Form> m_ActiveForms = new List<Form>();
        private Form m_LastActivatedForm;
        private static readonly object padlock = new object();

        /// <summary>
        /// Is given application window has largest normal view window sizes and position
        /// too small to fit interaction controls or wider for comfortable window layout.
        /// Or it's opened in full screan mode. (Teacher default mode).
        /// This mode is used for forms owning.
        /// </summary>
        public enum ApplicationViewMode
        {
            Normal,
            FullScrean
        }

        /// <summary>
        /// Starts as Normal, the enum's first value, so MainForm is the owner until ChangeViewMode
        /// is called with FullScrean.
        /// </summary>
        private ApplicationViewMode currrentViewMode;

        public Form MainForm { get; set; }

        public Form FullScreanForm { get; set; }

        public Form CurrentOwnerForm
        {
            get { return GetOwnerForm(currrentViewMode); }
        }

        public void RegisterForm(Form form)
        {
            // A second registration of the same form is ignored, so the handlers below are
            // attached only once per form.
            if (m_ActiveForms.Contains(form)) 
                return;
            
			m_ActiveForms.Add(form);
            Form ownerForm = GetOwnerForm(currrentViewMode);            
            ownerForm.AddOwnedForm(form);
            form.Owner = ownerForm;
            
            // Windows owning cannot take into account topmost property and also 
            // brings window to front, when owner window is activated. So these 
            //  hooks are required.
            form.Activated += delegate(object sender, EventArgs e)
                {
                    // Remembered so that ChangeViewMode can bring the form the user last worked in
                    // back to the front.
                    m_LastActivatedForm = (Form)sender;
                };
            form.FormClosed += delegate(object sender, FormClosedEventArgs e)
                {
                    UnregisterForm(form);
                };
        }

        /// <summary>
        /// Returns active form of given type.
        /// If no forms of type are registered returns null.
        /// </summary>
        /// <typeparam name="T">Type of form. Must be descendent of <see cref="Form"/>.</typeparam>
        /// <returns>Form of given type.</returns>
        public T GetActiveFromType<T>() where T: Form
        {
            // Returns the first registered form of type T in registration order, which includes
            // subclasses of T.
            foreach(Form f in m_ActiveForms)
            {
                if (f is T)
                {
                    return (T) f;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the form from the registered forms and from its owner window.
        /// </summary>
        private void UnregisterForm(Form form)
        {
            Form ownerForm;
            lock (m_ActiveForms)
            {
                if (m_ActiveForms.Contains(form))
                {
                    m_ActiveForms.Remove(form);
                    // The owner is looked up by the current mode, the same owner ChangeViewMode
                    // gives every registered form.
                    ownerForm = GetOwnerForm(currrentViewMode);
                    ownerForm.RemoveOwnedForm(form);
                }
            }

            lock (padlock)
            {
                // Clears the remembered form, so ChangeViewMode never activates a closed window
                // through it.
                if (form == m_LastActivatedForm)
                {
                    m_LastActivatedForm = null;
                }
            }
        }

        public void ChangeViewMode(ApplicationViewMode mode)
        {
            // Asking for the current mode returns at once, without raising OnViewModeChanging or
            // touching any form.
            if (currrentViewMode == mode)
                return;
            if (OnViewModeChanging != null)
            {
                // Raised with a null sender before the mode field changes.
                OnViewModeChanging(null, EventArgs.Empty);
            }
            currrentViewMode = mode;            
            Form newOwner = GetOwnerForm(mode);

            foreach(Form f in m_ActiveForms)
            {
                if (f != null && !f.IsDisposed)
                {
                    f.Owner.RemoveOwnedForm(f);
                    newOwner.AddOwnedForm(f);
                    f.Owner = newOwner;
                }
            }

            // The new owner is activated first and a tool window after it, which leaves the tool
            // window on top. For example, with no remembered form and three forms registered, the
            // one registered third is activated.
            newOwner.Activate();
            if (m_LastActivatedForm != null &&
                !m_LastActivatedForm.IsDisposed)
            {
                m_LastActivatedForm.Activate();
            }
            else if (m_ActiveForms.Count > 0)
            {
                m_ActiveForms[m_ActiveForms.Count - 1].Activate();
            }
            
        }

        private Form GetOwnerForm(ApplicationViewMode mode)
        {
            switch (mode)
            {
                case ApplicationViewMode.Normal:
                    return MainForm;   
                default:
                    // Any mode other than Normal uses FullScreanForm.
                    return FullScreanForm;                     
            }
        }

        public EventHandler OnViewModeChanging;
	}
}
