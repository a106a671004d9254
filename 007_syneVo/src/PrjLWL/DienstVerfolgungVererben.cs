using syneVo;

namespace PrjLWL
{
    /// <summary>
    /// vererbt die Dienstverfolgung (T_LWL_DIENSTE_VERFOLGEN) eines Dienstes auf seine untergeordneten
    /// Dienste (T_LWL_DIENSTE_UNTERGEORDNET): jede Faser eines untergeordneten Dienstes, die noch keinen
    /// Verlauf hat, erhält den Verlauf der Dienstfaser gleicher Nummer des übergeordneten Dienstes
    /// </summary>
    public class DienstVerfolgungVererben
    {
        private FormHaupt m_FormHaupt;

        public DienstVerfolgungVererben(FormHaupt frmHauptEin)
        {
            m_FormHaupt = frmHauptEin;
        }

        public bool Ausfuehren(DiensteVerfolgen.TKNetz NetzArtEin)
        {
            string mySQL = @"
INSERT INTO T_LWL_DIENSTE_VERFOLGEN
 ( ID_KABEL_FASER, ID_DIENST_FASER, VERLAUF_IN_KABELRICHTUNG, SCHRITT, IST_ENDE )
SELECT
 v.ID_KABEL_FASER,
 dfUnter.ID_GUID,
 v.VERLAUF_IN_KABELRICHTUNG,
 v.SCHRITT,
 v.IST_ENDE
FROM
 T_LWL_DIENSTE_UNTERGEORDNET du
  JOIN T_LWL_DIENSTE_FASERN df
   ON df.ID_DIENST = du.ID_DIENST
  JOIN T_LWL_DIENSTE_FASERN dfUnter
   ON dfUnter.ID_DIENST = du.ID_DIENST_UNTERGEORDNET
    AND dfUnter.NUMMER = df.NUMMER
  JOIN T_LWL_DIENSTE_VERFOLGEN v
   ON v.ID_DIENST_FASER = df.ID_GUID
WHERE
 NOT EXISTS
 (
   SELECT 1
   FROM T_LWL_DIENSTE_VERFOLGEN vUnter
   WHERE vUnter.ID_DIENST_FASER = dfUnter.ID_GUID
 )";
            if (NetzArtEin == DiensteVerfolgen.TKNetz.Kupfer)
            {
                mySQL = mySQL.Replace("_LWL_", "_CU_");
            }
            return m_FormHaupt.m_DB.SQLAktion(mySQL);
        }
    }
}
