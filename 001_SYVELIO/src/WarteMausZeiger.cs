using System;
using System.Windows.Forms;

namespace SYVELIO
{
	/// <summary>
	/// Simplifies the use of wait cursors.
	/// <para>Usage is :</para>
	/// <code>
	/// using (new WarteMausZeiger(this))
	/// {
	/// 	// Long running operation
	/// }
	/// </code>
	/// </summary>
    public class WarteMausZeiger : IDisposable
	{
		private Cursor m_CursorAlt;
		private Form m_Form;
        private bool _disposed;

        /// <summary>
		/// Creates a wait cursor.
		/// </summary>
		public WarteMausZeiger(Form form)
		{
            m_Form = form;
            // The old cursor must be read before the wait cursor is set; otherwise Dispose would
            // restore the wait cursor.
            m_CursorAlt = m_Form.Cursor;
			m_Form.Cursor = Cursors.WaitCursor;
		}

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls restore the cursor only once.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Restore the cursor.
                    m_Form.Cursor = m_CursorAlt;
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
	}
}
