// Stand-in for the members of the CAD platform's DgnPlatformNET library that the differencing navigator
// (001) uses: a model's master unit, standard units and their conversion factors.
using System;
using Bentley.ECSystem.Repository;

namespace Bentley.DgnPlatformNET
{
    public enum StatusInt
    {
        Success = 0,
        Error = 32768,
    }

    public enum StandardUnit
    {
        MetricMeters,
        MetricMillimeters,
        EnglishFeet,
        EnglishSurveyFeet,
    }

    /// <summary>A length unit: its label and its size in metres.</summary>
    public class UnitDefinition
    {
        private readonly string m_label;
        private readonly double m_meters;

        private UnitDefinition(string label, double meters) { m_label = label; m_meters = meters; }

        public static UnitDefinition GetStandardUnit(StandardUnit unit)
        {
            switch (unit)
            {
                case StandardUnit.MetricMillimeters: return new UnitDefinition("mm", 0.001);
                case StandardUnit.EnglishFeet: return new UnitDefinition("ft", 0.3048);
                case StandardUnit.EnglishSurveyFeet: return new UnitDefinition("usft", 1200.0 / 3937.0);
                default: return new UnitDefinition("m", 1.0);
            }
        }

        /// <summary>The unit of that label (m, mm, ft, usft), or null.</summary>
        public static UnitDefinition FromLabel(string label)
        {
            foreach (StandardUnit u in Enum.GetValues(typeof(StandardUnit)))
                if (GetStandardUnit(u).m_label == label) return GetStandardUnit(u);
            return null;
        }

        public string GetLabel() { return m_label; }

        public bool IsEqualDefinition(UnitDefinition other) { return other != null && other.m_meters == m_meters; }

        /// <summary>How many of this unit make one <paramref name="from"/> unit.</summary>
        public StatusInt GetConversionFactorFrom(out double factor, UnitDefinition from)
        {
            factor = 0;
            if (from == null || m_meters <= 0) return StatusInt.Error;
            factor = from.m_meters / m_meters;
            return StatusInt.Success;
        }
    }

    public class ModelInfo
    {
        private readonly UnitDefinition m_master;

        internal ModelInfo(UnitDefinition master) { m_master = master; }

        public UnitDefinition GetMasterUnit() { return m_master; }
    }

    public partial class DgnModel
    {
        private readonly RepositoryFile m_file;

        public DgnModel(RepositoryFile file) { m_file = file; }

        public ModelInfo GetModelInfo()
        {
            return new ModelInfo(UnitDefinition.FromLabel(m_file.MasterUnit) ?? UnitDefinition.GetStandardUnit(StandardUnit.MetricMeters));
        }
    }
}

namespace Bentley.DgnPlatformNET.Plugins
{
    /// <summary>Placeholder: the namespace is imported by the navigator, which uses none of its members.</summary>
    internal static class NavigatorPluginsNamespace { }
}
