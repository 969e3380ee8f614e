/*
 * Internal contract that reads a section's vertical point as a station and elevation pair.
 */
using Integrator5Lib;

namespace iModelImportExport
{
    internal interface IMyQtmSection
    {
        // Methods
        void GetVertPoint(out double station, out double elevation);
    }
}
