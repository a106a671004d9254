/*
 * Containers for the results of a data capture run. SQLStatements holds five pairs of insert and
 * delete statement lists, Datenerfassungsfehler holds three error flags, and
 * Datenerfassungsergebnis bundles one of each so that both can be passed around as a single value.
 * Importfehlerdatum pairs a BaumNr with a Fehlerdatum. The classes only store what they are given
 * and do not run or check any SQL.
 */
using System;
using System.Collections.Generic;

namespace BeldaVik
{
    /// <summary>
    /// The lists are numbered 1 to 5, each number with one insert list and one delete list. Nothing
    /// in this class ties a number to a table or to an order of execution.
    /// </summary>
    public class SQLStatements
    {
        private List<string> _InsertSQLs1;
        private List<string> _DeleteSQLs1;
        private List<string> _InsertSQLs2;
        private List<string> _DeleteSQLs2;
        private List<string> _InsertSQLs3;
        private List<string> _DeleteSQLs3;
        private List<string> _InsertSQLs4;
        private List<string> _DeleteSQLs4;
        private List<string> _InsertSQLs5;
        private List<string> _DeleteSQLs5;

        public List<string> m_InsertSQLs1
        {
            get { return _InsertSQLs1; }
            set { _InsertSQLs1 = value; }
        }
        public List<string> m_DeleteSQLs1
        {
            get { return _DeleteSQLs1; }
            set { _DeleteSQLs1 = value; }
        }
        public List<string> m_InsertSQLs2
        {
            get { return _InsertSQLs2; }
            set { _InsertSQLs2 = value; }
        }
        public List<string> m_DeleteSQLs2
        {
            get { return _DeleteSQLs2; }
            set { _DeleteSQLs2 = value; }
        }
        public List<string> m_InsertSQLs3
        {
            get { return _InsertSQLs3; }
            set { _InsertSQLs3 = value; }
        }
        public List<string> m_DeleteSQLs3
        {
            get { return _DeleteSQLs3; }
            set { _DeleteSQLs3 = value; }
        }
        public List<string> m_InsertSQLs4
        {
            get { return _InsertSQLs4; }
            set { _InsertSQLs4 = value; }
        }
        public List<string> m_DeleteSQLs4
        {
            get { return _DeleteSQLs4; }
            set { _DeleteSQLs4 = value; }
        }
        public List<string> m_InsertSQLs5
        {
            get { return _InsertSQLs5; }
            set { _InsertSQLs5 = value; }
        }
        public List<string> m_DeleteSQLs5
        {
            get { return _DeleteSQLs5; }
            set { _DeleteSQLs5 = value; }
        }
        // public Konstruktor
        public SQLStatements(List<string> InsertSQLs1, List<string> DeleteSQLs1, List<string> InsertSQLs2, List<string> DeleteSQLs2,
            List<string> InsertSQLs3, List<string> DeleteSQLs3, List<string> InsertSQLs4, List<string> DeleteSQLs4, List<string> InsertSQLs5, List<string> DeleteSQLs5)
        {
            // Each list is stored by reference, so later changes to a caller's list show up here.
            // Null arguments are accepted and stored as null.
            m_InsertSQLs1 = InsertSQLs1;
            m_DeleteSQLs1 = DeleteSQLs1;
            m_InsertSQLs2 = InsertSQLs2;
            m_DeleteSQLs2 = DeleteSQLs2;
            m_InsertSQLs3 = InsertSQLs3;
            m_DeleteSQLs3 = DeleteSQLs3;
            m_InsertSQLs4 = InsertSQLs4;
            m_DeleteSQLs4 = DeleteSQLs4;
            m_InsertSQLs5 = InsertSQLs5;
            m_DeleteSQLs5 = DeleteSQLs5;
        }
    }

    /// <summary>
    /// Three independent flags with no meaning attached here; any combination, including all false,
    /// can be stored.
    /// </summary>
    public class Datenerfassungsfehler
    {
        private bool _Fehler1;
        private bool _Fehler2;
        private bool _Fehler3;

        public bool m_Fehler1
        {
            get { return _Fehler1; }
            set { _Fehler1 = value; }
        }
        public bool m_Fehler2
        {
            get { return _Fehler2; }
            set { _Fehler2 = value; }
        }
        public bool m_Fehler3
        {
            get { return _Fehler3; }
            set { _Fehler3 = value; }
        }
        public Datenerfassungsfehler(bool Fehler1, bool Fehler2, bool Fehler3)
        {
            m_Fehler1 = Fehler1;
            m_Fehler2 = Fehler2;
            m_Fehler3 = Fehler3;
        }
    }

    public class Datenerfassungsergebnis
    {
        private SQLStatements _SQLs;
        private Datenerfassungsfehler _Fehler;

        public SQLStatements m_SQLs
        {
            get { return _SQLs; }
            set { _SQLs = value; }
        }

        public Datenerfassungsfehler m_Fehler
        {
            get { return _Fehler; }
            set { _Fehler = value; }
        }
        /// <summary>
        /// Both parts are stored as given, and nothing here prevents either from being null before
        /// m_SQLs or m_Fehler is dereferenced.
        /// </summary>
        public Datenerfassungsergebnis(SQLStatements SQLs, Datenerfassungsfehler Fehler)
        {
            m_SQLs = SQLs;
            m_Fehler = Fehler;
        }
    }

    public class Importfehlerdatum
    {
        private int _BaumNr;
        private DateTime _Fehlerdatum;
        public int m_BaumNr
        {
            get { return _BaumNr; }
            set { _BaumNr = value;}
        }
        public DateTime m_Fehlerdatum
        {
            get { return _Fehlerdatum; }
            set { _Fehlerdatum = value; }
        }
        /// <summary>
        /// Both values are taken as given, with no range check on BaumNr.
        /// </summary>
        public Importfehlerdatum(int BaumNr, DateTime Fehlerdatum)
        {
            m_BaumNr = BaumNr;
            m_Fehlerdatum = Fehlerdatum;
        }
    }
}
