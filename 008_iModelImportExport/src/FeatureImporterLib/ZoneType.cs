/*
 * Zone categories from IQtmZone.GetZoneType, numbered implicitly from UndefinedZone at 0 to
 * BorrowSiteZone at 9, so inserting or reordering members shifts every later value.
 */
namespace FeatureImporterLib
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("9A16F345-8874-48FC-84FA-68ED70286413")]
    public enum ZoneType
    {
        UndefinedZone,
        AvoidZone,
        CrossingZone,
        WaterZone,
        LocalDefaultsZone,
        EarthworksLimitZone,
        AreaCostZone,
        LinearCostZone,
        DumpSiteZone,
        BorrowSiteZone
    }
}
