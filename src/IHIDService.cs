using System;
using System.Collections.Generic;

namespace ValriVia
{
    /// <summary>
    /// Event signatures for the HID service; args holds the parsed device reply.
    /// </summary>
    public delegate void ConfigurationArrivedEventHandler(object sender, ConfigurationModel args);
    public delegate void DeviceDataArrivedEventHandler(object sender, List<DataModel> args);
    public delegate void DeviceDetectedStatusEventHandler(object sender, Boolean args);
}
