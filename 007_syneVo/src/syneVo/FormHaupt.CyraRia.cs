namespace syneVo
{
    public partial class FormHaupt
    {
        /// <summary>
        /// Aufruf aus dem AutoCAD-Zusatz CyraRia (006_CyraRia/src/CyraRiaApp.cs): Parameter-Datenbank und die Aufrufschalter,
        /// die beim Start als Programm sonst Program.ErzeugeHauptfenster setzt (Sprache Deutsch, ohne Mastertabelle und
        /// Kommunikationsport). Die übrigen Einstellungen kommen wie dort aus der syneVo.exe.config neben syneVo.exe.
        /// </summary>
        public FormHaupt(string parameterDB, bool fgUdvMobil, string aufrufTabelle, bool fgAKSRechteVwg, string aufrufDatensatz, string aufrufSpaltenkonfig, bool fgBasisVersion)
            : this(parameterDB, "Deutsch", null, null)
        {
            if (string.IsNullOrEmpty(Program.ParameterMdb))
                Program.ParameterMdb = parameterDB;
            Program.EinstellungenSetzen(this);
            m_fgUdvMobil = fgUdvMobil;
            m_AufrufTabelle = aufrufTabelle;
            m_fgAKSRechteVwg = fgAKSRechteVwg;
            m_AufrufDatensatz = aufrufDatensatz;
            m_AufrufSpaltenkonfig = aufrufSpaltenkonfig;
            m_fgBasisVersion = fgBasisVersion;
        }
    }
}
