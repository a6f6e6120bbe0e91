// Stand-in for the third-party USB HID library's port: instead of a USB device it finds and talks
// to the stand-in logger in StandInLogger.cs. On a PC with a logger the real UsbLibrary.dll takes
// its place.
using System;
using System.Collections.Generic;

namespace UsbLibrary
{
    public delegate void DataRecievedEventHandler(object sender, DataRecievedEventArgs args);

    /// <summary>
    /// One input report: the report id at index 0, then the device's bytes.
    /// </summary>
    public class DataRecievedEventArgs : EventArgs
    {
        public byte[] data;

        public DataRecievedEventArgs(byte[] data)
        {
            this.data = data;
        }
    }

    public class UsbHidPort
    {
        // The vendor and product id that the stand-in logger reports.
        private const int LoggerVendorId = 0x1fc9;
        private const int LoggerProductId = 0xc8;
        // WM_DEVICECHANGE event codes.
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        private readonly Queue<byte[]> replies = new Queue<byte[]>();
        private bool delivering;

        public int VendorId { get; set; }
        public int ProductId { get; set; }
        public HidDevice SpecifiedDevice { get; private set; }

        public event EventHandler OnSpecifiedDeviceArrived;
        public event EventHandler OnSpecifiedDeviceRemoved;
        public event EventHandler OnDeviceArrived;
        public event EventHandler OnDeviceRemoved;
        public event DataRecievedEventHandler OnDataRecieved;

        /// <summary>
        /// Looks for an attached logger with this port's VendorId and ProductId.
        /// </summary>
        public void CheckDevicePresent()
        {
            if (StandInLogger.Attached && VendorId == LoggerVendorId && ProductId == LoggerProductId)
            {
                SpecifiedDevice = new HidDevice(this);
                Raise(OnSpecifiedDeviceArrived);
            }
            else
            {
                SpecifiedDevice = null;
                Raise(OnSpecifiedDeviceRemoved);
            }
        }

        /// <summary>
        /// Takes the event code of a WM_DEVICECHANGE message.
        /// </summary>
        public void MyParseMessages(IntPtr wParam)
        {
            if (wParam.ToInt64() == DBT_DEVICEARRIVAL)
            {
                Raise(OnDeviceArrived);
            }
            else if (wParam.ToInt64() == DBT_DEVICEREMOVECOMPLETE)
            {
                Raise(OnDeviceRemoved);
            }
        }

        /// <summary>
        /// Hands one output report to the logger. Its answer arrives as one 65-byte input report,
        /// and only after the handlers of the report before it have returned, as a device's reports
        /// come one after another: a request sent from a handler is answered once it is done.
        /// </summary>
        internal void Transfer(byte[] report)
        {
            byte[] request = new byte[report.Length - 1];
            Array.Copy(report, 1, request, 0, request.Length);
            byte[] reply = StandInLogger.Answer(request, false);
            if (reply == null)
            {
                return;
            }
            byte[] input = new byte[65];
            Array.Copy(reply, 0, input, 1, 64);
            replies.Enqueue(input);
            if (delivering)
            {
                return;
            }
            delivering = true;
            try
            {
                while (replies.Count > 0)
                {
                    DataRecievedEventArgs args = new DataRecievedEventArgs(replies.Dequeue());
                    if (OnDataRecieved != null)
                    {
                        OnDataRecieved(this, args);
                    }
                }
            }
            finally
            {
                delivering = false;
            }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// The logger found by CheckDevicePresent.
    /// </summary>
    public class HidDevice
    {
        private readonly UsbHidPort port;

        internal HidDevice(UsbHidPort port)
        {
            this.port = port;
        }

        /// <summary>
        /// A report id and 64 bytes.
        /// </summary>
        public int OutputReportLength
        {
            get { return 65; }
        }

        public void SendData(byte[] report)
        {
            port.Transfer(report);
        }
    }
}
