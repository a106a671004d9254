/*
 * Dialog that asks for one project number to apply to all objects. The text box is copied into
 * eingegebene_Projektnummer on each change, and the caller reads that field and Abbruch after the
 * dialog closes.
 */
using SYVELIO;
using MelleLor;
using System;
using System.Windows.Forms;

namespace PrjDALRARIX
{
    public partial class FormPrjDALRARIX_SetzeProjektnummerObjekte : Form
    {
        public string eingegebene_Projektnummer;
        public FormPrjDALRARIX_SetzeProjektnummerObjekte()
        {
            InitializeComponent();
        }
        #region Form


        private void Form_EingabeProjektnummerFuerAlleObjekte_Load(object sender, EventArgs e)
        {
            UseWaitCursor = false;
            Activate();
        }

        private void Form_EingabeProjektnummerFuerAlleObjekte_TextChanged(object sender, EventArgs e)
        {
            eingegebene_Projektnummer = TextBox_Projektnummer.Text;
        }


        #endregion

        #region Buttons


        private void Abbruch_Btn_Click(object sender, EventArgs e)
        {
            Abbruch = true;
            MeldungsFenster.Zeigen("Vorgang wird abgebrochen");
            Close();
        }

        /// <summary>
        /// NVL turns a never-typed null into "", so both an untouched box and an emptied box end
        /// here. Both are reported and flagged as Abbruch, so the caller treats them like a cancel.
        /// </summary>
        private void OK_Btn_Click(object sender, EventArgs e)
        {
            if (Allgemein.NVL(eingegebene_Projektnummer, "") == "")
            {
                MeldungsFenster.Zeigen("Projektnummer ist leer." +
                    "\r\nVorgang wird abgebrochen");
                Abbruch = true;
            }
            Close();
        }



        #endregion

        public bool Abbruch
        {
            get;
            set;
        }


    }







}
