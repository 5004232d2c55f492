/*
 * Holds one captured piece of rich text: its start and length, its RTF and a DoType tag, all fixed
 * at construction, plus a character offset and an alignment that callers may change later.
 */
using EldeVel.Utility;
using System.Windows.Forms;

namespace EldeVel.Model.Dialogs
{
    public class DoHolder
    {
        private int _charOffset;
        private DoType _type;
        /// <summary>
        /// The -1 and empty-string defaults are always overwritten, since the only constructor sets
        /// all four of these fields.
        /// </summary>
        private int _start = -1;
        private int _length = -1;
        private string _rtf = "";
        private HorizontalAlignment _alignment;

        public int CharOffset
        {
            get => this._charOffset;
            set => this._charOffset = value;
        }

        public HorizontalAlignment Alignment
        {
            get => this._alignment;
            set => this._alignment = value;
        }

        public DoHolder(int start, int length, string selectedRft, DoType type)
        {
            this._start = start;
            this._length = length;
            this._rtf = selectedRft;
            this._type = type;
        }

        public int Start => this._start;

        public int Length => this._length;

        public DoType HoldType => this._type;

        public string Rtf => this._rtf;
    }
}
