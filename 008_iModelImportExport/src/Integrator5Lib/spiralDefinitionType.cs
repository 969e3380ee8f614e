namespace Integrator5Lib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Implicit values from zero; order must follow the native library.
    /// </summary>
    [Guid("29620257-152A-453C-8928-C5124AC6E909"), TypeIdentifier("CE29C721-C83A-4BE8-B984-A387C591F8C8", "Integrator5Lib.spiralDefinitionType")]
    public enum spiralDefinitionType
    {
        clothoid,
        bloss,
        cubic,
        cubicparabola
    }
}
