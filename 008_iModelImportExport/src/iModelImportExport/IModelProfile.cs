/*
 * Holds one profile instance and the alignment set on it after construction.
 */
using Bentley.ECObjects.Instance;

namespace iModelImportExport
{
    class IModelProfile
    {
        public IECInstance instance;

        public IModelProfile(IECInstance inst)
        {
            instance = inst;
        }

        public IModelAlignment Alignment { get; set; }
    }
}
