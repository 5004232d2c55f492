using System.Windows.Forms;
using CommonConfiguration;
using EldeVel.Localization;
using EldeVel.Model;

namespace EldeVel
{
    /// <summary>
    /// Recovery settings of the configuration: whether a recovery file is made and how many
    /// minutes lie between two saves of it. OK stores them; the caller then restarts the timer.
    /// </summary>
    public sealed class FileSettings : EldeVelDialog
    {
        private readonly CheckBox m_CreateRecovery = new CheckBox { AutoSize = true };
        private readonly NumericUpDown m_SaveTimer = new NumericUpDown { Minimum = 1, Maximum = 120 };

        public FileSettings()
        {
            Text = Locale.RemoveAmps(Locale.FileSettings);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            var properties = EBConfigManager.Instance().GetProperties();
            m_CreateRecovery.Checked = properties.CreateRecovery;
            m_SaveTimer.Value = System.Math.Max(1, System.Math.Min(120, properties.SaveTimer));
            DialogLayout.Build(this, new Control[] { m_CreateRecovery, m_SaveTimer },
                               new[] { Locale.CreateRecoveryFile, Locale.SaveRecoveryInformationAutomaticallyEvery }, OK);
        }

        protected override void OK()
        {
            var properties = EBConfigManager.Instance().GetProperties();
            properties.CreateRecovery = m_CreateRecovery.Checked;
            properties.SaveTimer = (int)m_SaveTimer.Value;
            EBConfigManager.Instance().SaveConfig();
            base.OK();
        }
    }
}
