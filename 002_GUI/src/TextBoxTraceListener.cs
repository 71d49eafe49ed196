using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace GUI
{
    /// <summary>
    /// A trace listener that appends every trace message to a TextBox, switching to the UI thread
    /// when needed.
    /// </summary>
    public class TextBoxTraceListener : TraceListener
    {
        #region Attributes.
        /// <summary>
        /// TextBox owner
        /// </summary>
        private TextBox _target = null;

        /// <summary>
        /// Delegate for string send
        /// </summary>
        /// <param name="msg"></param>
        private delegate void StringSendDelegate(string msg);
        /// <summary>
        /// The delegate is created once and reused for every Invoke instead of being built per
        /// message.
        /// </summary>
        private StringSendDelegate _invokeWrite = null;
        #endregion

        #region Constructor/Destructor.
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tb">The TextBox where to send the flow of data</param>
        public TextBoxTraceListener(TextBox tb)
        {
            _target = tb;
            _invokeWrite = new StringSendDelegate(SendString);

        }
        #endregion

        #region Methods.
        /// <summary>
        /// Write a message to the TextBox
        /// </summary>
        /// <param name="message"></param>
        public override void Write(string message)
        {
            if (_target != null)
            {
                // Invoke is synchronous, so the tracing thread waits until the text is appended.
                // It throws if the TextBox handle does not exist yet or has been destroyed.
                _target.Invoke(_invokeWrite, new object[] { message });
            }
        }

        /// <summary>
        /// Write with `EndLine`
        /// </summary>
        /// <param name="message"></param>
        public override void WriteLine(string message)
        {
            if (_target != null)
            {
                _target.Invoke(_invokeWrite, new object[] { message + Environment.NewLine });
            }
        }

        /// <summary>
        /// Append the message
        /// </summary>
        /// <param name="msg"></param>
        private void SendString(string msg)
        {
            if (_target != null)
            {
                // Appending rebuilds the whole text, so each call costs more as the log grows.
                _target.Text += msg;

                // Selects the last character and scrolls to it so the newest output stays visible;
                // an empty box selects from its start.
                _target.SelectionStart = Math.Max(0, _target.Text.Length - 1);
                _target.SelectionLength = 1;
                _target.ScrollToCaret();
            }
        }
        #endregion
    }
}
