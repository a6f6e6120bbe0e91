/*
 * Declares the callback signatures that the asynchronous device service's events use to deliver
 * replies. Each one pairs the sender with a single payload: a model, a list of data records, a
 * remark string or a flag.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using UsbLibrary;


namespace ValriVia
{
    public delegate void ConfigurationArrivedEventHandler(object sender, ConfigurationModel args);
    /// <summary>
    /// A single callback carries a whole batch of records, so one data request reports through one
    /// list.
    /// </summary>
    public delegate void DeviceDataArrivedEventHandler(object sender, List<DataModel> args);
    public delegate void DeviceDetectedStatusEventHandler(object sender, Boolean args);
    public delegate void DeviceInformationArrivedEventHandler(object sender, DeviceInformationModel args);
    public delegate void DeviceStatusArrivedEventHandler(object sender, DeviceStatusModel args);
    public delegate void DeviceRemarkArrivedEventHandler(object sender, string args);
    public delegate void RunningInformationArrivedEventHandler(object sender, RunningInformationModel args);
    public delegate void ReplyOnCommandArrivedEventHandler(object sender, bool args);
    public delegate void SetConfigurationSuccessEventHandler(object sender, bool args);
}
