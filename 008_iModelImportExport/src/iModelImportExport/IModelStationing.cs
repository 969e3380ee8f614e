/*
 * Holds a stationing instance and its station equations, each wrapping its own instance. The list
 * starts empty and callers fill it.
 */
using System.Collections.Generic;
using Bentley.ECObjects.Instance;

namespace iModelImportExport
{
    class IModelStationEquation
    {
        public IECInstance instance;

        public IModelStationEquation (IECInstance inst)
        {
            instance = inst;
        }
    }

    class IModelStationing
    {
        public IECInstance instance;

        public List<IModelStationEquation> StationEquations = new List<IModelStationEquation>();

        public IModelStationing (IECInstance inst)
        {
            instance = inst;
        }
    }
}
