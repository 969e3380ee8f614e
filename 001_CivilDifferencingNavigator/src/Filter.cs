using Bentley.DesignSync.Interfaces;
using Bentley.ECExchange.Differencing;
using Bentley.ECObjects.Instance;

namespace CivilDifferencingNavigator
{
    /// <summary>
    /// One item of the differencing dialog's filter tree: the item's key and instance, and the accept state,
    /// read-only flag and display filter to give it. An always-rejected (ignored) item starts rejected.
    /// </summary>
    public class Filter
    {
        public Filter(ECKey key, IECInstance instance, DiffStatus status)
        {
            ECKey = key;
            ECInstance = instance;
            Status = status;
            State = (DiffStatus.Ignored == status) ? AcceptState.Rejected : AcceptState.Accepted;
        }

        public ECKey ECKey { get; private set; }
        public IECInstance ECInstance { get; private set; }
        public DiffStatus Status { get; private set; }
        public AcceptState State { get; set; }
        public bool ReadOnly { get; set; }
        public bool FilterDisplay { get; set; }
    }
}
