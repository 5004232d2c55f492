/*
 * A dialog, usable modal or modeless, that lists strings and returns the chosen one through
 * SelectedString, with DialogResult true on OK and null on Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using EldeVel.Localization;

namespace EldeVel.InteractionControls
{
  public partial class InteractionRecognizerForm
  {
    private bool? m_dialogResult;

    /// <summary>
    /// When this window is shown as a modal dialog, the value goes to Window.DialogResult; otherwise it is
    /// stored here and the window is closed.
    /// </summary>
    public new bool? DialogResult
    {
      private set
      {
        if (ComponentDispatcher.IsThreadModal)
        {
          try
          {
            base.DialogResult = value;
            return;
          }
          catch (InvalidOperationException)
          {
          }
        }

        m_dialogResult = value;
        Close();
      }
      get
      {
        if (ComponentDispatcher.IsThreadModal)
        {
          return base.DialogResult ?? m_dialogResult;
        }
        return m_dialogResult;
      }
    }

    private string m_selectedString;

    public string SelectedString
    {
      get { return m_selectedString; }
    }

    private InteractionRecognizerForm(string[] strList)
    {
      InitializeComponent();

      if (Locale.IsRightToLeft)
      {
        FlowDirection = FlowDirection.RightToLeft;
      }

      m_optionsListBox.FontSize *= 2;

      foreach (string item in strList)
      {
        m_optionsListBox.Items.Add(item);
      }

      // Preselecting the first item means OK returns it unless another is picked; with an empty
      // list, SelectedItem stays null and so does SelectedString.
      if (m_optionsListBox.Items.Count > 0)
        m_optionsListBox.SelectedIndex = 0;

      SetLocalization();
    }

    private void SetLocalization()
    {
      if (!DesignerProperties.GetIsInDesignMode(this))
      {
        Title = Locale.FixWPFAccelerationKeys(Locale.Recognize);

        m_okButton.Content = Locale.FixWPFAccelerationKeys(Locale.Ok);
        m_cancelButton.Content = Locale.FixWPFAccelerationKeys(Locale.Cancel);
      }
    }

    /// <summary>
    /// The constructor is private, so instances come only from here.
    /// </summary>
    public static InteractionRecognizerForm Create(string[] strList)
    {
      InteractionRecognizerForm form = new InteractionRecognizerForm(strList);
      form.Icon = null;

      return form;
    }

    private void m_okButton_Click(object sender, RoutedEventArgs e)
    {
      m_selectedString = (string)m_optionsListBox.SelectedItem;
      DialogResult = true;
      Close();
    }

    private void m_cancelButton_Click(object sender, RoutedEventArgs e)
    {
      m_selectedString = @"";
      DialogResult = null;
      Close();
    }
  }
}
