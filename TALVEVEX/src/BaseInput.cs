/*
 * Command codes for base device requests, numbered in sequence from 0x01 to 0x09.
 */
namespace TALVEVEX {
    public enum BaseInput:int { BIT = 0x01, Ping, GetDeviceCommands, DeviceReset, GetDeviceModel, GetDeviceSN, 
        GetDeviceFW, GetDeviceCal, GPSCorrelationTime}
}
