// Ersatz für DevExpress.XtraSplashScreen und DevExpress.XtraWaitForm: das Wartefenster wird im Oberflächen-Thread
// als nicht modales Fenster gezeigt, Überschrift und Beschreibung werden sofort neu gezeichnet.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraWaitForm
{
    /// <summary>Grundlage eines Wartefensters: Überschrift und Beschreibung.</summary>
    public class WaitForm : Form
    {
        private readonly Label _ueberschrift = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(Control.DefaultFont, FontStyle.Bold), Text = "Bitte warten" };
        private readonly Label _beschreibung = new Label { Dock = DockStyle.Fill, Text = "Lädt ..." };

        public WaitForm()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(260, 80);
            Padding = new Padding(8);
            Controls.Add(_beschreibung);
            Controls.Add(_ueberschrift);
        }

        public bool ShowOnTopMode { get; set; }

        public virtual void SetCaption(string caption)
        {
            _ueberschrift.Text = caption;
            _ueberschrift.Refresh();
        }

        public virtual void SetDescription(string description)
        {
            _beschreibung.Text = description;
            _beschreibung.Refresh();
        }

        public virtual void ProcessCommand(Enum cmd, object arg) { }
    }

    /// <summary>
    /// Draws nothing and shows none of its caption, description or appearance settings, whereas the
    /// DevExpress ProgressPanel paints an animated indicator with its caption and description.
    /// </summary>
    public class ProgressPanel : Control
    {
        public string Caption { get; set; }
        public string Description { get; set; }
        public bool ShowCaption { get; set; } = true;
        public bool ShowDescription { get; set; } = true;
        public DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();
        public DevExpress.Utils.AppearanceObject AppearanceCaption { get; } = new DevExpress.Utils.AppearanceObject();
        public DevExpress.Utils.AppearanceObject AppearanceDescription { get; } = new DevExpress.Utils.AppearanceObject();
    }
}

namespace DevExpress.XtraSplashScreen
{
    public class SplashScreenManagerProperties
    {
        /// <summary>
        /// This value is only stored, and CloseWaitForm closes the form at once, whereas DevExpress
        /// waits this many milliseconds before closing the splash form.
        /// </summary>
        public int ClosingDelay { get; set; }
        public bool UseFadeInEffect { get; set; } = true;
        public bool UseFadeOutEffect { get; set; } = true;
    }

    public enum ParentFormState
    {
        Locked,
        Unlocked
    }

    /// <summary>Zeigt und schließt das Wartefenster der Anwendung.</summary>
    public class SplashScreenManager : Component
    {
        private readonly Form _eltern;
        private readonly Type _fensterTyp;
        private Form _fenster;

        public SplashScreenManager() : this(null, typeof(DevExpress.XtraWaitForm.WaitForm), true, true) { }

        public SplashScreenManager(Form parentForm, Type splashFormType, bool useFadeIn, bool useFadeOut)
        {
            _eltern = parentForm;
            _fensterTyp = splashFormType ?? typeof(DevExpress.XtraWaitForm.WaitForm);
            Properties.UseFadeInEffect = useFadeIn;
            Properties.UseFadeOutEffect = useFadeOut;
        }

        public SplashScreenManager(Form parentForm, Type splashFormType, bool useFadeIn, bool useFadeOut, bool allowGlowEffect)
            : this(parentForm, splashFormType, useFadeIn, useFadeOut)
        {
        }

        public SplashScreenManager(Form parentForm, Type splashFormType, bool useFadeIn, bool useFadeOut, int closingDelay)
            : this(parentForm, splashFormType, useFadeIn, useFadeOut)
        {
            Properties.ClosingDelay = closingDelay;
        }

        public static SplashScreenManager Default { get; private set; }

        public SplashScreenManagerProperties Properties { get; } = new SplashScreenManagerProperties();

        public int ClosingDelay
        {
            get { return Properties.ClosingDelay; }
            set { Properties.ClosingDelay = value; }
        }

        public bool IsSplashFormVisible => _fenster != null && !_fenster.IsDisposed && _fenster.Visible;
        public Type ActiveSplashFormTypeInfo => _fensterTyp;

        /// <summary>
        /// The form is created and shown on the calling thread without any fade, so it repaints
        /// only when that thread processes messages or calls Refresh; DevExpress runs its splash
        /// form on a thread of its own and fades it in and out.
        /// </summary>
        public void ShowWaitForm()
        {
            if (IsSplashFormVisible)
                throw new InvalidOperationException("Splash Form has already been displayed");
            _fenster = (Form)Activator.CreateInstance(_fensterTyp);
            if (_eltern != null && !_eltern.IsDisposed && _eltern.Visible)
            {
                _fenster.StartPosition = FormStartPosition.Manual;
                _fenster.Location = new Point(_eltern.Left + (_eltern.Width - _fenster.Width) / 2, _eltern.Top + (_eltern.Height - _fenster.Height) / 2);
                _fenster.Show(_eltern);
            }
            else
            {
                _fenster.StartPosition = FormStartPosition.CenterScreen;
                _fenster.Show();
            }
            _fenster.Refresh();
            Default = this;
        }

        public void CloseWaitForm()
        {
            if (!IsSplashFormVisible)
                throw new InvalidOperationException("Splash Form has not been displayed");
            _fenster.Close();
            _fenster.Dispose();
            _fenster = null;
            if (Default == this)
                Default = null;
        }

        public void SetWaitFormCaption(string caption)
        {
            if (_fenster is DevExpress.XtraWaitForm.WaitForm warten)
                warten.SetCaption(caption);
            else if (_fenster != null)
                _fenster.Text = caption;
        }

        public void SetWaitFormDescription(string description)
        {
            if (_fenster is DevExpress.XtraWaitForm.WaitForm warten)
                warten.SetDescription(description);
        }

        public void SendCommand(Enum cmd, object arg)
        {
            (_fenster as DevExpress.XtraWaitForm.WaitForm)?.ProcessCommand(cmd, arg);
        }

        /// <summary>Zeigt ein Fenster des Typs als Wartefenster (eigener Manager als Default).</summary>
        public static void ShowForm(Type type)
        {
            ShowForm(null, type);
        }

        public static void ShowForm(Form parentForm, Type type)
        {
            if (Default != null && Default.IsSplashFormVisible)
                return;
            var manager = new SplashScreenManager(parentForm, type, true, true);
            manager.ShowWaitForm();
        }

        public static void ShowForm(Form parentForm, Type type, bool useFadeIn, bool useFadeOut)
        {
            ShowForm(parentForm, type);
        }

        public static void ShowForm(Form parentForm, Type type, bool useFadeIn, bool useFadeOut, bool throwExceptionIfAlreadyOpened)
        {
            if (throwExceptionIfAlreadyOpened && Default != null && Default.IsSplashFormVisible)
                throw new InvalidOperationException("Splash Form has already been displayed");
            ShowForm(parentForm, type);
        }

        public static void CloseForm()
        {
            CloseForm(false);
        }

        public static void CloseForm(bool throwExceptionIfAlreadyClosed)
        {
            if (Default == null || !Default.IsSplashFormVisible)
            {
                if (throwExceptionIfAlreadyClosed)
                    throw new InvalidOperationException("Splash Form has not been displayed");
                return;
            }
            Default.CloseWaitForm();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _fenster != null && !_fenster.IsDisposed)
                _fenster.Dispose();
            base.Dispose(disposing);
        }
    }
}
