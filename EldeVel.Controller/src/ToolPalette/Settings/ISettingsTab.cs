/*
 * Contract for a settings tab that reads its values from a person, resets them, applies its
 * controls' changes, and reports WasInit.
 */
using EldeVel.Model.Interface;

namespace EldeVel.Controller.ToolPalette.Settings
{
    internal interface ISettingsTab
    {
        bool WasInit { get; }
        void ReadSettings(IPerson person);
        void ResetSettings();
        /// <summary>
        /// Применяет изменения во всех контролах вкладки
        /// </summary>
        void ApplySettings();
    }
}
