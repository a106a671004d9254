/*
 * Saves and restores which camera a DevExpress CameraControl uses, keyed by this class's name in
 * the parameter store of the FormHaupt it is given. SaveCameraDevice writes the device moniker,
 * name and resolution, then stops the control. RestoreCameraDevice reads those four values back to
 * rebuild the device before starting it. Any exception in either method ends it without being
 * rethrown.
 */
namespace syneVo
{
    using global::DevExpress.XtraEditors.Camera;
    using System.Drawing;

    internal class CameraDeviceHelper
    {
        /// <summary>
        /// Supplies m_DBParaKunde, the store that every read and write in this class uses.
        /// </summary>
        private FormHaupt _formHaupt;

        public CameraDeviceHelper(FormHaupt formHaupt)
        {
            _formHaupt = formHaupt;
        }

        public void SaveCameraDevice(CameraControl cameraControl)
        {
            try
            {
                // With no device, nothing is written and earlier stored values stay, but the
                // control is still stopped.
                if (cameraControl.Device != null) { 
                    DiensteAllgemein.FormParaSchreiben(GetType().Name, _formHaupt.m_DBParaKunde, "deviceMoniker", cameraControl.Device.DeviceMoniker);
                    DiensteAllgemein.FormParaSchreiben(GetType().Name, _formHaupt.m_DBParaKunde, "deviceName", cameraControl.Device.Name);
                    DiensteAllgemein.FormParaSchreiben(GetType().Name, _formHaupt.m_DBParaKunde, "deviceResolutionWidth", cameraControl.Device.Resolution.Width.ToString());
                    DiensteAllgemein.FormParaSchreiben(GetType().Name, _formHaupt.m_DBParaKunde, "deviceResolutionHeight", cameraControl.Device.Resolution.Height.ToString());
                }
                cameraControl.Stop();
            }
            catch { }
        }

        public void RestoreCameraDevice(CameraControl cameraControl)
        {
            try
            {
                var moniker = DiensteAllgemein.FormParaLesen(GetType().Name, _formHaupt.m_DBParaKunde, "deviceMoniker");
                var name = DiensteAllgemein.FormParaLesen(GetType().Name, _formHaupt.m_DBParaKunde, "deviceName");
                var resultion_width = DiensteAllgemein.FormParaLesen(GetType().Name, _formHaupt.m_DBParaKunde, "deviceResolutionWidth");
                var resultion_height = DiensteAllgemein.FormParaLesen(GetType().Name, _formHaupt.m_DBParaKunde, "deviceResolutionHeight");
                // With no stored moniker, such as before any save, the control starts without a
                // device being assigned here.
                if (string.IsNullOrEmpty(moniker))
                {
                    cameraControl.Start();
                    return;
                }

                var cameraDeviceInfo = new DevExpress.Data.Camera.CameraDeviceInfo(moniker, name);
                cameraControl.Device = new DevExpress.XtraEditors.Camera.CameraDevice(cameraDeviceInfo);
                var width = 0;
                var height = 0;
                // TryParse sets the out value to 0 on failure, so a missing or non-numeric value
                // gives 0.
                int.TryParse(resultion_width, out width);
                int.TryParse(resultion_height, out height);
                var targetResolusion = new Size(width, height);
                // Resolution is set before Start; stored "1280" and "720" give Size(1280, 720).
                cameraControl.Device.Resolution = targetResolusion;
                cameraControl.Start();
            }
            catch { }

        }
    }

}
