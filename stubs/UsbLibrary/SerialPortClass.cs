// Stand-in for the third-party library's CDC serial port: instead of a serial port it lists and
// talks to the stand-in logger in StandInLogger.cs. On a PC with a logger the real UsbLibrary.dll
// takes its place.
using System;
using System.Collections.Generic;

namespace UsbLibrary
{
    public class SerialPortClass
    {
        // The port name under which the stand-in logger appears.
        private const string LoggerPortName = "COM3";

        private bool isOpen;

        public string PortName { get; private set; }

        public SerialPortClass(string portName)
        {
            PortName = portName;
        }

        /// <summary>
        /// The port names of the attached loggers.
        /// </summary>
        public static List<string> GetTargetDevice()
        {
            List<string> ports = new List<string>();
            if (StandInLogger.Attached)
            {
                ports.Add(LoggerPortName);
            }
            return ports;
        }

        public void openPort()
        {
            isOpen = true;
        }

        public void closePort()
        {
            isOpen = false;
        }

        /// <summary>
        /// Copies the logger's answer into reply, as far as reply reaches. When nothing answers,
        /// reply stays as it is.
        /// </summary>
        public void SendCommand(byte[] request, ref byte[] reply, int timeout)
        {
            if (!isOpen || PortName != LoggerPortName)
            {
                return;
            }
            byte[] answer = StandInLogger.Answer(request, true);
            if (answer != null)
            {
                Array.Copy(answer, reply, Math.Min(answer.Length, reply.Length));
            }
        }
    }
}
