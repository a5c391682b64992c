namespace TALVEVEX {
    /// <summary>
    /// Each code here is its BaseInput code plus 0x80.
    /// </summary>
    public enum BaseOutput:int { BIT=0x81, Ping, GetDeviceCommands, DeviceReset, GetDeviceModel, GetDeviceSN, GetDeviceFW, GetDeviceCal}
}
