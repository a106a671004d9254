/*
 * Shows the navigation CSV export form modally and returns its Ergebnis; the form is built in the
 * constructor and disposed after the dialog.
 */
using System.Windows.Forms;

namespace TelbeNia
{
    public class NaviCsvExport
    {
        #region ATTRIBUTE
        FormTelbeNiaNaviCsvExport _form;
        #endregion
        #region METHODEN
        public NaviCsvExport(syneVo.FormHaupt formHaupt, bool alsLogiballExport)
        {
            _form = new FormTelbeNiaNaviCsvExport(formHaupt, alsLogiballExport);
        }

        public bool Ausfuehren()
        {
            // The finally block disposes the form even if ShowDialog throws.
            try
            {
                _form.ShowDialog();
                return _form.Ergebnis;
            }
            finally { _form.Dispose(); }
        }
        #endregion
    }
}
