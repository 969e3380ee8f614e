// Stand-in for the part of the host program's FeatureImporterLib type library that 008's own copy lacks:
// the coclass interfaces its classes implement, the point-cloud interface and the feature type (IIDs and
// values here are the stand-in's own). Compiled into 008's assembly.
using System.Runtime.InteropServices;

namespace FeatureImporterLib
{
    [ComImport, Guid("B5432FE0-582E-468C-85C8-85A84BE74D8A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface QtmLine : IQtmLine
    {
    }

    [ComImport, Guid("20808626-56DF-4852-9220-3FFE28A85047"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface QtmFeature : IQtmFeature
    {
    }

    [ComImport, Guid("405E06A0-3C3C-47B7-9C81-8A2AE9C54E74"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface QtmZone : IQtmZone
    {
    }

    [ComImport, Guid("65586486-806D-4C67-AFE6-A6B92090EC0C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface QtmObjectLayer : IQtmObjectLayer
    {
    }

    [ComImport, Guid("5B0E3C61-6A7D-4F0B-9C1E-2D8A4E7F1A41"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmPointCloud
    {
    }

    [ComImport, Guid("5B0E3C61-6A7D-4F0B-9C1E-2D8A4E7F1A42"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface QtmPointCloud : IQtmPointCloud
    {
    }

    public enum FeatureType
    {
    }
}
