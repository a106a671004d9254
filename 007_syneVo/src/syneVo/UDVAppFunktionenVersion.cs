using System.Reflection;

namespace syneVo
{
    /// <summary>
    /// Versionen für den Datenaustausch mit den UDV-Apps: Build-Nummer des Programms und Version der Parameter-Datenbank
    /// </summary>
    public static class UDVAppFunktionenVersion
    {
        public static int GibVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.Build;
        }

        public static string GibDBVersion()
        {
            return FormHaupt.m_ParameterVersionProgramm.ToString();
        }
    }
}
