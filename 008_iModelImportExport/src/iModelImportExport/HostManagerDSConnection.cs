// The DesignSync host connection that the importer and exporter open repositories with is the navigator's
// (001_CivilDifferencingNavigator/src/HostManagerDSConnection.cs), shared rather than copied.
global using HostManagerDSConnection = CivilDifferencingNavigator.HostManagerDSConnection;
