using System.Windows;

using EldeVel.Model.Interface;

namespace EldeVel.Controller
{
    /// <summary>
    /// Control-Repository, lädt den Controller und den PersonManager
    /// </summary>
    public abstract class ControllerRepository
    {
        #region|   Functions   |

        /// <summary>
        /// Get den zu verwendenden Controller.
        /// </summary>
        public abstract IController GetController();

        /// <summary>
        /// Get den zu verwendenden Personen-Manager.
        /// </summary>
        public abstract IPersonManager GetPersonManager();
        #endregion
    }
}
