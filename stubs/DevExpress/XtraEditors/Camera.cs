// Ersatz für DevExpress.XtraEditors.Camera und DevExpress.Data.Camera: Kamerabild. Ein Gerät hier gibt es nicht;
// das Steuerelement merkt Gerät und Auflösung und zeigt eine leere Fläche.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Data.Camera
{
    public class CameraDeviceInfo
    {
        public CameraDeviceInfo(string monikerString, string name)
        {
            MonikerString = monikerString;
            Name = name;
        }

        public string MonikerString { get; }
        public string Name { get; }
        public override string ToString() => Name;
    }
}

namespace DevExpress.XtraEditors.Camera
{
    public class CameraDevice : IDisposable
    {
        public CameraDevice(DevExpress.Data.Camera.CameraDeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
        }

        public DevExpress.Data.Camera.CameraDeviceInfo DeviceInfo { get; }
        public string DeviceMoniker => DeviceInfo?.MonikerString;
        public string Name => DeviceInfo?.Name;
        public Size Resolution { get; set; }
        public bool IsRunning { get; private set; }

        public IEnumerable<Size> GetAvailableResolutions() => Resolution.IsEmpty ? new Size[0] : new[] { Resolution };
        public void Start() => IsRunning = true;
        public void Stop() => IsRunning = false;
        public void Dispose() => Stop();
    }

    /// <summary>Kamerabild; ohne Kamera eine leere Fläche.</summary>
    public class CameraControl : Control
    {
        public CameraDevice Device { get; set; }
        public bool ShowSettingsButton { get; set; } = true;
        public bool AutoStartDefaultDevice { get; set; } = true;
        public bool IsRunning => Device?.IsRunning ?? false;

        /// <summary>Sucht ein Gerät; hier ist keines, dann bleibt das Bild leer.</summary>
        public void Start()
        {
            Device?.Start();
            Invalidate();
        }

        public void Start(CameraDevice device)
        {
            Device = device;
            Start();
        }

        public void Stop()
        {
            Device?.Stop();
            Invalidate();
        }

        /// <summary>Das aktuelle Bild: ohne Kamera ein leeres Bild in der Größe des Steuerelements.</summary>
        public Bitmap TakeSnapshot()
        {
            var bild = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
            using (var g = Graphics.FromImage(bild))
                g.Clear(BackColor);
            return bild;
        }

        public static List<DevExpress.Data.Camera.CameraDeviceInfo> GetDevices() => new List<DevExpress.Data.Camera.CameraDeviceInfo>();
    }
}
