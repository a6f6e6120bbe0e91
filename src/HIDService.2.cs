using System.Timers;
using UsbLibrary;


namespace ValriVia
{
    #region HEAD
    public delegate void DeviceInformationArrivedEventHandler(object sender, DeviceInformationModel args);
    public delegate void DeviceStatusArrivedEventHandler(object sender, DeviceStatusModel args);
    public delegate void DeviceRemarkArrivedEventHandler(object sender, string args);
    public delegate void RunningInformationArrivedEventHandler(object sender, RunningInformationModel args);
    /// <summary>
    /// The bool is the only payload, so a handler cannot tell which command the status belongs to.
    /// </summary>
    public delegate void ReplyOnCommandArrivedEventHandler(object sender, bool args);
    public delegate void SetConfigurationSuccessEventHandler(object sender, bool args);
    #endregion
}
