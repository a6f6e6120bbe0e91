using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Timers;

namespace ValriVia
{
    /// <summary>
    /// Members take implicit values 0, 1 and 2 in declaration order. Inserting or reordering
    /// members changes the number each device type maps to wherever the value is stored or compared
    /// as an integer.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Value 0, so a DeviceType field that was never assigned reads as this type rather than
        /// showing that no type is known.
        /// </summary>
        TH1XD_EMR00,
        T1XD_EMR00,
        TP1XD_EMR00
    }

    /// <summary>
    /// Values are implicit and start at 0 in declaration order. Keep the order fixed if the number
    /// is read from or written to the device.
    /// </summary>
    public enum DeviceStatus
    {
        /// <summary>
        /// Value 0, and therefore default(DeviceStatus). A status that was never filled in looks
        /// the same as a stopped device. ModifyData in both service interfaces is documented as
        /// usable only in this state.
        /// </summary>
        STOP,
        RECORDING,
        /// <summary>
        /// Value 2. A delayed start is its own state, so code that checks only for RECORDING treats
        /// a device waiting to start as not recording.
        /// </summary>
        DELAY_START
    }

    /// <summary>
    /// Generic service interface for PC connection
    /// </summary>
    public interface ICDCService
    {
        /// <summary>
        /// Search the local machine serial PC, get the first occured connected device
        /// </summary>
        /// <returns></returns>
        bool GetTargetDevice();

        /// <summary>
        /// Synchoronizely get the device current running status
        /// </summary>
        /// <returns></returns>
        DeviceStatusModel GetDeviceStatus();

        /// <summary>
        /// Get the device information synchoronizely
        /// </summary>
        /// <returns></returns>
        DeviceInformationModel GetDeviceInformation();

        /// <summary>
        /// Set device information synchoronizely
        /// </summary>
        /// <param name="deviceInformationModel"></param>
        /// <returns></returns>
        bool SetDeviceInformation(DeviceInformationModel deviceInformationModel);

        /// <summary>
        /// Get device running information synchoronizely
        /// </summary>
        /// <returns></returns>
        RunningInformationModel GetRunningInformation();

        /// <summary>
        /// Get device configuration synchoronizely
        /// </summary>
        /// <returns></returns>
        ConfigurationModel GetConfiguration();

        /// <summary>
        /// Set device configuration synchoronizely
        /// </summary>
        /// <param name="configurationModel"></param>
        /// <returns></returns>
        bool SetConfiguration(ConfigurationModel configurationModel);

        /// <summary>
        /// Get device remark synchoronizely
        /// </summary>
        /// <returns></returns>
        string GetRemark();

        /// <summary>
        /// Set device remark synchoronizely
        /// </summary>
        /// <param name="remark"></param>
        /// <returns></returns>
        bool SetRemark(string remark);

        /// <summary>
        /// Get the recorded data, used for draw the graph
        /// </summary>
        /// <param name="offset">Offset to start, counted from the beginning of the available data,
        /// should between 0 to (availableData - value)</param>
        /// <param name="size">Amount of data to get, should between 0 to (deviceInformationModel.availableData - value).
        /// and no greater than maximum wireless packet(within GOPusableCongig.dll there is a value available,</param>
        /// <returns></returns>
        List<DataModel> GetData(int offset, int size);

        /// <summary>
        /// Clear all the data in the flash within blocking mode
        /// </summary>
        /// <returns></returns>
        bool ClearData(out byte ProgressRate);

        /// <summary>
        /// Modify the recorded data, only available when device is stop recording.
        /// </summary>
        /// <param name="offset">address to modify, start from the begining of the data</param>
        /// <param name="data">DateModel containing the modified value.</param>
        /// <returns></returns>
        bool ModifyData(int offset, DataModel data);

        /// <summary>
        /// Before setting the configration, check whether the values are legal
        /// </summary>
        /// <param name="configurationModel"></param>
        /// <returns></returns>
        bool CheckConfiguration(ConfigurationModel configurationModel);

        /// <summary>
        /// Before setting the device information, check whether the values are legal
        /// </summary>
        /// <param name="deviceInformationModel"></param>
        /// <returns></returns>
        bool CheckDeviceInformation(DeviceInformationModel deviceInformationModel);

        /// <summary>
        /// Make the device stop recording within blocking mode. It is only useful when the Recorder Mode is Continuous_FIFO
        /// </summary>
        /// <returns></returns>
        bool StopRecording();
    }



    /// <summary>
    /// Generic async service interface for PC connection
    /// This interface needs HID connection initialized correctly,
    /// use HIDService.FlushDevice() to initialize HID connection
    /// </summary>
    public interface IHIDService
    {
        /// <summary>
        ///  Async mode: Receives the queried device configuration
        /// </summary>
        event ConfigurationArrivedEventHandler OnConfigurationArrived;

        /// <summary>
        /// Async mode: Receives the queried device information
        /// </summary>
        event DeviceInformationArrivedEventHandler OnDeviceInformationArrived;

        /// <summary>
        /// Async mode : Receives the queried data
        /// </summary>
        event DeviceDataArrivedEventHandler OnDeviceDataArrived;

        /// <summary>
        /// Async mode: Receives the queried running status
        /// </summary>
        event DeviceStatusArrivedEventHandler OnDeviceStatusArrived;

        /// <summary>
        /// Async mode: Receives the queried remark
        /// </summary>
        event DeviceRemarkArrivedEventHandler OnDeviceRemarkArrived;

        /// <summary>
        /// Async mode: Receives the queried running information
        /// </summary>
        event RunningInformationArrivedEventHandler OnRunningInformationArrived;

        /// <summary>
        /// Async mode: Receives the command status
        /// </summary>
        event ReplyOnCommandArrivedEventHandler OnReplyOnCommandArrived;

        /// <summary>
        /// Async mode : Receives the device connection status, once detected USB connection, call this
        /// </summary>
        event DeviceDetectedStatusEventHandler OnDeviceDetectedStatusArrived;

        /// <summary>
        /// Async mode:  Receive the status of setting configration
        /// </summary>
        event SetConfigurationSuccessEventHandler OnSetConfigurationSuccessArrived;

        /// <summary>
        /// Initialize the HID library
        /// </summary>
        void FlushDevice();

        /// <summary>
        /// Get the run status of sigle device, async mode
        /// </summary>
        void GetDeviceStatus();

        /// <summary>
        /// Get the device information, async mode
        /// </summary>
        void GetDeviceInformation();

        /// <summary>
        /// Set the device information, async mode
        /// </summary>
        /// <param name="deviceInformationModel"></param>
        void SetDeviceInformation(DeviceInformationModel deviceInformationModel);

        /// <summary>
        /// Get the device running information, async mode
        /// </summary>
        void GetRunningInformation();

        /// <summary>
        /// Get device configuration, async mode
        /// </summary>
        void GetConfiguration();

        /// <summary>
        /// Set device configuration, async mode
        /// </summary>
        /// <param name="configurationModel"></param>
        void SetConfiguration(ConfigurationModel configurationModel);

        /// <summary>
        /// Get the device remark information, async mode
        /// </summary>
        void GetRemark();

        /// <summary>
        /// Set the device remark information, async mode
        /// </summary>
        /// <param name="remark"></param>
        void SetRemark(string remark);

        /// <summary>
        /// Get the device data, async mode
        /// </summary>
        /// <param name="offset">Offset to start, counted from the beginning of the available data,
        /// should between 0 to (availableData - value)</param>
        /// <param name="size">Amount of data to get, should between 0 to (deviceInformationModel.availableData - value).
        /// and no greater than maximum wireless packet(within GOPusableCongig.dll there is a value available,</param>
        void GetData(int offset, int size);

        /// <summary>
        /// Quit the device monitoring and erase the device data. Note that it will block the async calling thread
        /// </summary>
        void ClearData();

        /// <summary>
        /// Modify the data will in the Flash memory of the device, only useful when the device stopping recording
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="data">DateModel containing the modified value.</param>
        void ModifyData(int offset, DataModel data);

        /// <summary>
        /// Stop recording, only useful when device's Recorder Mode is Continuous_FIFO
        /// </summary>
        void StopRecording();
    }

    /// <summary>
    /// Seven options with implicit values 0 to 6. Add new languages at the end so the numbers of
    /// existing ones stay the same.
    /// </summary>
    public enum LanguageOption
    {
        /// <summary>
        /// Value 0, so an unassigned LanguageOption field falls back to English.
        /// </summary>
        English,
        Chinese,
        French,
        Spanish,
        Korean,
        Japanese,
        Portuguese
    }

    /// <summary>
    /// Implicit values 0 and 1 in declaration order. Reordering them swaps which mode a stored
    /// number selects.
    /// </summary>
    public enum RecordMode
    {
        /// <summary>
        /// Value 0, and so the default mode. StopRecording in both service interfaces is documented
        /// as useful only in this mode.
        /// </summary>
        Continuous_FIFO,
        Stop_Recording
    }
}
