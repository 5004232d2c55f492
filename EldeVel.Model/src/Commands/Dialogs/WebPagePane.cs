/*
 * Windows Forms pane where the user types a web address. It shows a localized label and hint,
 * moves focus to the address box on the Address shortcut, and converts the box text to a web Link
 * and back. The Link setter only copies in links of web type, and IsUrlValid checks the typed text
 * before it is used.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;

using EldeVel.Localization;
using EldeVel.Model.Abstractions;
using EldeVel.Utility;

#endregion

namespace EldeVel.Model.Commands.Dialogs
{
  class WebPagePane : EldeVelControl
  {
    #region Variable Declarations

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    private Panel m_Panel;
    private TextBox m_TxtURL;
    private Label m_LblAddress;
    private Label m_LblHint;

    #endregion

    #region Override Protected Methods

    /// <see cref="EldeVelControl.ProcessShortcutsKey(Keys)"/>
    protected override void ProcessShortcutsKey(Keys key)
    {
      // Keys matching the localized Address shortcut move focus to the address box.
      if (IsKeyEqualsToShortcut(key, Locale.Address))
      {
        m_TxtURL.Focus();
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    private void ApplyLocalization()
    {
      this.m_LblAddress.Text = Locale.Address;
      this.m_LblHint.Text = Locale.Nwebhint;
    }

    #region Constructor

    /// <summary>
    /// Default constructor, creates a pane with an edit control and a
    /// location control.
    /// </summary>
    public WebPagePane()
    {
      InitializeComponent();

      // Localization runs after InitializeComponent so it replaces the designer's default label
      // text.
      ApplyLocalization();
    }

    #endregion

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.m_Panel = new Panel();
      this.m_TxtURL = new TextBox();
      this.m_LblAddress = new Label();
      this.m_LblHint = new Label();
      this.SuspendLayout();
      this.m_Panel.SuspendLayout();
      // 
      // m_Panel
      // 
      this.m_Panel.Controls.Add(this.m_TxtURL);
      this.m_Panel.Controls.Add(this.m_LblAddress);
      this.m_Panel.Controls.Add(this.m_LblHint);
      this.m_Panel.Dock = DockStyle.Fill;
      this.m_Panel.Location = new Point(0, 0);
      this.m_Panel.Name = "panel1";
      this.m_Panel.Size = new Size(328, 216);
      this.m_Panel.TabIndex = 0;
      // 
      // m_TxtURL
      // 
      this.m_TxtURL.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.m_TxtURL.BorderStyle = BorderStyle.FixedSingle;
      this.m_TxtURL.Location = new Point(8, 24);
      this.m_TxtURL.Name = "txtURL";
      this.m_TxtURL.Size = new Size(312, 20);
      this.m_TxtURL.TabIndex = 2;
      this.m_TxtURL.Text = "http://";
      // 
      // m_LblAddress
      // 
      this.m_LblAddress.Location = new Point(8, 4);
      this.m_LblAddress.Name = "lblAddress";
      this.m_LblAddress.Size = new Size(312, 16);
      this.m_LblAddress.TabIndex = 1;
      this.m_LblAddress.Text = "Address:";
      // 
      // m_LblHint
      // 
      this.m_LblHint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.m_LblHint.Location = new Point(8, 56);
      this.m_LblHint.Name = "lblHint";
      this.m_LblHint.Size = new Size(312, 104);
      this.m_LblHint.TabIndex = 2;
      // 
      // WebPagePane
      // 
      this.Controls.Add(this.m_Panel);
      this.m_Panel.ResumeLayout(false);
      this.Name = "WebPagePane";
      this.Size = new Size(328, 216);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    /// <summary>
    /// Gets the link from the pane.
    /// </summary>
    [System.ComponentModel.DesignerSerializationVisibility(
       System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    [System.ComponentModel.Browsable(false)]
    public Link Link
    {
      get
      {
        // The getter does not validate: it wraps whatever text is in the box, including the bare
        // default prefix.
        return new Link(EldeVel.Utility.LinkType.Web, m_TxtURL.Text);
      }
      set
      {
        // Null links and links of other types leave the box unchanged.
        if (CanEditLink(value))
        {
          m_TxtURL.Text = value.LinkObject.ToString();
        }
      }
    }

    #region Link Members

    /// <summary>
    /// Returns true if the link is a type that can be edited by the
    /// pane.
    /// </summary>
    public bool CanEditLink(Link link)
    {
      if (link == (Link)null) return false;

      return (link.LinkType == LinkType.Web);
    }

    public bool IsUrlValid()
    {
      if ((m_TxtURL.Text.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase) ||
              m_TxtURL.Text.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase)))
      {
        if (!m_TxtURL.Text.Equals("http://", StringComparison.InvariantCultureIgnoreCase) &&
              !m_TxtURL.Text.Equals("https://", StringComparison.InvariantCultureIgnoreCase) &&
              !m_TxtURL.Text.Replace(" ",string.Empty).Equals("http://", StringComparison.InvariantCultureIgnoreCase) &&
              !m_TxtURL.Text.Replace(" ", string.Empty).Equals("https://", StringComparison.InvariantCultureIgnoreCase) 
              )
        {
          return !m_TxtURL.Text.EndsWith(".");
        }
        else // It's just an empty url
        {
          return false;
        }
      }

      return false;
    }
    #endregion
  }
}
