/*
 * Holds five strings about the client device; Clear sets each to an empty string, which the
 * constructor relies on so no field starts null, and CopyMember takes all five from another
 * instance.
 */
using System;

public class ClientSystemInfo {
    public String _DeviceModel;
    public String _DeviceName;
    public String _GraphicsDeviceVendor;    // GPU
    public String _OperatingSystem;         // OS
    public String _ProcessorType;           // CPU

    public ClientSystemInfo() {
        Clear();
    }
    public void Clear() {
        _DeviceModel = String.Empty;
        _DeviceName = String.Empty;
        _GraphicsDeviceVendor = String.Empty;
        _OperatingSystem = String.Empty;
        _ProcessorType = String.Empty;
    }
    public void CopyMember(ClientSystemInfo o) {
        _DeviceModel = o._DeviceModel;
        _DeviceName = o._DeviceName;
        _GraphicsDeviceVendor = o._GraphicsDeviceVendor;
        _OperatingSystem = o._OperatingSystem;
        _ProcessorType = o._ProcessorType;
    }
}
