// Stand-in for the part of the host program's FeatureImporterLib type library that 008's own copy lacks:
// the coclass interfaces its classes implement, the point-cloud interface and the feature type (IIDs and
// values here are the stand-in's own). Compiled into 008's assembly.
using System.Runtime.InteropServices;

namespace FeatureImporterLib
{
    [ComImport, Guid("3850AD58-23D1-47C2-8B02-B629BDA1B2E7"), CoClass(typeof(object)), TypeIdentifier]
    public interface QtmLine : IQtmLine
    {
    }

    [ComImport, Guid("E5E47AC9-D9E9-4E25-AD3A-96AE88FFF853"), CoClass(typeof(object)), TypeIdentifier]
    public interface QtmFeature : IQtmFeature
    {
    }

    [ComImport, Guid("7EB1A750-A4D8-4D7B-93AE-6430AD456A13"), CoClass(typeof(object)), TypeIdentifier]
    public interface QtmZone : IQtmZone
    {
    }

    [ComImport, Guid("94F07CB2-C166-432A-91BA-0526DE02D8E2"), CoClass(typeof(object)), TypeIdentifier]
    public interface QtmObjectLayer : IQtmObjectLayer
    {
    }

    [ComImport, Guid("5B0E3C61-6A7D-4F0B-9C1E-2D8A4E7F1A41"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IQtmPointCloud
    {
    }

    [ComImport, Guid("5B0E3C61-6A7D-4F0B-9C1E-2D8A4E7F1A41"), CoClass(typeof(object)), TypeIdentifier]
    public interface QtmPointCloud : IQtmPointCloud
    {
    }

    public enum FeatureType
    {
    }
}
