namespace TALVEVEX {
    /// <summary>
    /// Each code here is its BaseInput code plus 0x80.
    /// The data field codes after GetDeviceCal take DataType's code where DataType names the same
    /// quantity, and the next free codes after 0x8C otherwise.
    /// </summary>
    public enum BaseOutput:int { BIT=0x81, Ping, GetDeviceCommands, DeviceReset, GetDeviceModel, GetDeviceSN, GetDeviceFW, GetDeviceCal,
        ACCEL=0x81, GYRO=0x82, MAGNETOMETER=0x83, DELTA_ANGLE=0x84, DELTA_VELOCITY=0x85, AUX_ACCEL=0x89,
        DELTA_ORIENTATION=0x8D, COARSE_ORIENTATION=0x8E, INSOLUTION=0x8F, AUX_MAGNETOMETER=0x90, AUX_GYRO=0x91}
}
