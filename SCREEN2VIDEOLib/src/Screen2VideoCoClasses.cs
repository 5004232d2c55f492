/*
 * The coclass interfaces and the event interfaces of the same type library that the classes in
 * Screen2VideoInterop.cs implement. Each coclass interface carries the GUID of its default
 * interface and names its class, so new on the interface creates that class.
 */
using System.Runtime.InteropServices;

namespace SCREEN2VIDEOLib {
    [ComImport, Guid("D183F4A3-D072-4E3E-A100-003136D6840F"), CoClass(typeof(VideoCompressorsClass))]
    public interface VideoCompressors : IVideoCompressors {
    }

    [ComImport, Guid("E731F993-3E5D-4667-8D77-0B0FA05A2ED7"), CoClass(typeof(AudioCompressorsClass))]
    public interface AudioCompressors : IAudioCompressors {
    }

    [ComImport, Guid("5960AD91-6764-4C7E-9E56-C867434D44A3"), CoClass(typeof(WMVProfilesClass))]
    public interface WMVProfiles : IWMVProfiles {
    }

    [ComImport, Guid("3F32BC4C-D728-4F25-9678-35A0E74FA96C"), CoClass(typeof(AudioInputPinsClass))]
    public interface AudioInputPins : IAudioInputPins {
    }

    [ComImport, Guid("5288FC41-5762-443F-8FC9-9E3FB38E3C46"), CoClass(typeof(AudioDevicesClass))]
    public interface AudioDevices : IAudioDevices {
    }

    [ComImport, Guid("F3D1AE81-4CFD-4BD4-9E08-53745AD6F97B"), CoClass(typeof(Screen2VideoClass))]
    public interface Screen2Video : _DScreen2Video, _DScreen2VideoEvents_Event {
    }

    /// <summary>
    /// The recorder's event dispinterface; its GUID is the one the event provider looks up.
    /// </summary>
    [ComImport, Guid("E8887A62-E2C2-4CB7-AA82-5985A7EA5B11"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _DScreen2VideoEvents {
    }

    [ComVisible(false), ComEventInterface(typeof(_DScreen2VideoEvents), typeof(_DScreen2VideoEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _DScreen2VideoEvents_Event {
    }
}
