/*
 * Supplies a Text object for creation: the Text passed in or, when none was given, a new one
 * created on first request; GetNewInstance keeps returning that same instance in a one-item list.
 */
using EldeVel.Model.Abstractions;
using System.Collections.Generic;
using EldeVel.Model.Drawn;

namespace EldeVel.Model.Factory
{
    public sealed class TextCreationFactory : CreationFactory
    {
        private Text m_Text;

        public TextCreationFactory(Text pText)
        {
            this.m_Text = pText;
        }

        public override System.Type GetInstanceType()
        {
            return this.m_Text != null ? this.m_Text.GetType() : typeof(Text);
        }

        public override List<ObjectWithProperties> GetNewInstance()
        {
            if (this.m_Text == null)
            {
                this.m_Text = new Text();
            }

            return new List<ObjectWithProperties>() { this.m_Text };
        }
    }
}
