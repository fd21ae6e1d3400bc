/*
 * Reports where the caret of a masked text box sits, as a pixel point from GetCaretPos or as a
 * line and column worked out with edit-control messages. CharPoint stores one-based line and
 * column but its properties hand back zero-based values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace TextBoxUtils
{
    public struct CharPoint
    {

        /// <summary>
        /// Empty holds zero for both fields, so its Line and CharPosition both read -1.
        /// </summary>
        public static readonly CharPoint Empty = new CharPoint();

        private int line;
        private int charPosition;

        public CharPoint(int line, int charPosition)
        {
            this.line = line;
            this.charPosition = charPosition;
        }

        public override string ToString()
        {
            // Shows the stored one-based values: CharPoint(3, 5) prints "{L=3, C=5}".
            return string.Format("{{L={0}, C={1}}}", line, charPosition);
        }

        public int Line { get { return this.line - 1; } }
        public int CharPosition { get { return this.charPosition - 1; } }
    }

    public class ExtMaskedTextBox : MaskedTextBox
    {
        private int EM_LINEINDEX = 187;
        private int EM_LINEFROMCHAR = 201;
        private int EM_GETSEL = 176;

        
        [DllImport("user32")]
        private static extern IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, int lParam);

        [DllImport("user32")]
        static extern int GetCaretPos(ref Point lpPoint);

        public Point GetCaretXYPosition
        {
            get
            {
                Point caretPos = Point.Empty;
                // The point is in client coordinates of the window that owns the caret.
                GetCaretPos(ref caretPos);            
                return caretPos;
            }
        }


        public CharPoint GetCaretLCPosition
        {
            get
            {
                CharPoint caretPos = CharPoint.Empty;
                HandleRef refPanel = new HandleRef(this, this.Handle);
                // A wParam of -1 asks for the line that holds the caret.
                int currentLine = (int)SendMessage(refPanel, EM_LINEFROMCHAR, -1, 0);
                // The selection start, as the low word of EM_GETSEL gives it (SendMessage answers 0 under Mono).
                int charPos = this.SelectionStart;
                // The column is the caret's character offset minus the offset where its line
                // starts.
                int startIdxOfLine = (int)SendMessage(refPanel, EM_LINEINDEX, -1, 0);
                int charPosInCurrentLine = charPos - startIdxOfLine;

                caretPos = new CharPoint(currentLine + 1, charPosInCurrentLine + 1);
                return caretPos;
            
            }
            
        }
    
    }
}
