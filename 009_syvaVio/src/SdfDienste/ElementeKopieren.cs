using System;
using System.Windows.Forms;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Filter;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Commands.Feature;
using syvaVio.SdfDienste;


// hier kommen die Klassen für den Daten-Kopiervorgang zwischen SDF-Dateien innerhalb eines Basispaketes
// wie auch für das Einspielen von Daten in ein bestehendes Basispaket
namespace syvaVio.SdfDienste
{
    /// <summary>
    /// Holds only the chosen FDO provider. Dispose and the finalizer release nothing.
    /// </summary>
    public class ElementeKopieren: IDisposable
    {
        public string AusStatus { get; set; }
        private SYVELIO.FdoDienste.FdoDienste.FdoProvider m_FdoProvider;

        /// <summary>
        /// Without an argument the provider stays Undefiniert.
        /// </summary>
        public ElementeKopieren(SYVELIO.FdoDienste.FdoDienste.FdoProvider FdoProviderEin = SYVELIO.FdoDienste.FdoDienste.FdoProvider.Undefiniert)
        {
            m_FdoProvider = FdoProviderEin;
        }

        private void Schliessen()
        {
        }

        public void Dispose()
        {
            Schliessen();
        }

        ~ElementeKopieren()
        {
            Dispose();
        }



    }
}
