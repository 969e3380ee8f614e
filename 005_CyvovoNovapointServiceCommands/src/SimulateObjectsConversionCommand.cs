using System.Collections.Generic;
using System.Drawing;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command to simulate the objects conversion without modifying the data (the objects
    /// are not committed).
    /// </summary>
    /// <example language="csharp" title="Code to simulate the conversion of a curve to a roadmark">
    /// Session s = new Session();
    /// CommandInvokerStrategy invokerStrategy = new CommandInvokerStrategy(s);
    /// SimulateObjectsConversionCommand cmdSimulateObjectsConversion = new SimulateObjectsConversionCommand();
    /// cmdSimulateObjectsConversion.TaskGUID = result.TaskGUID;
    /// 
    /// ObjectToConvert inputObj = new ObjectToConvert();
    /// inputObj.ObjectType = "ROADMARKING";
    /// inputObj.InputGeometryType = GeometryTypes.Polyline;
    /// List&lt;Point&gt; pointCollection = new List&lt;Point&gt;();
    /// pointCollection.Add(new Point(529863.83300000022, 3951119.8029999994, 0.0));
    /// pointCollection.Add(new Point(529863.37399999984, 3951121.0079999948, 0.0));
    /// pointCollection.Add(new Point(529887.03299999924, 3951125.8429999966, 0.0));
    /// inputObj.InputGeometry = pointCollection;
    /// cmdSimulateObjectsConversion.ObjectsToConvert.Add(inputObj);
    /// invokerStrategy.Invoke(cmdSimulateObjectsConversion);
    /// </example>
    public class SimulateObjectsConversionCommand : NovapointCommandBase
    {
        /// <summary>
        /// The result is readonly and created once, so Decode always fills the instance that Result
        /// returns.
        /// </summary>
        private readonly SimulateObjectsConversionCommandResult m_result = new SimulateObjectsConversionCommandResult();

        #region Ctor

        /// <inheritdoc />
        public SimulateObjectsConversionCommand()
        {
            ObjectsToConvert = new List<ObjectToConvert>();
        }

        #endregion Ctor

        #region Command implementation

        /// <inheritdoc />
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <inheritdoc />
        public override ICommandResult Result => m_result;

        /// <inheritdoc />
        public override CommandIds CommandId => CommandIds.SIMULATE_OBJECTS_CONVERSION;
        #endregion Command implementation

        #region Streaming

        /// <inheritdoc />
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // TaskGUID is written with the Guid overload; Decode reads it back with the same
            // overload.
            stream.Write(TaskGUID);
            stream.Write(ObjectsToConvert.Count);

            // The check is redundant, since the loop does nothing on an empty list; the count is
            // written either way.
            if (ObjectsToConvert.Count > 0)
            {
                foreach (var o in ObjectsToConvert)
                {
                    // Each object streams itself, so its layout must match ObjectToConvert.Decode.
                    o.Encode(stream);
                }
            }
            m_result.Encode(stream);
        }

        /// <inheritdoc />
        public override void Decode(BinaryStream stream) 
        {
            base.Decode(stream);
            stream.Read(out System.Guid tmpGuid);
            TaskGUID = tmpGuid;
            // Clearing first means a count of zero or less leaves the list empty.
            ObjectsToConvert.Clear();
            {
                stream.Read(out int n);
                // A negative count is treated like zero and reads no objects.
                if (n > 0)
                {
                    for (int i = 0; i < n; ++i)
                    {
                        ObjectToConvert oc = new ObjectToConvert();
                        oc.Decode(stream);
                        ObjectsToConvert.Add(oc);
                    }
                }
            }
            m_result.Decode(stream);
        }
        #endregion Streaming

        #region Properties

        /// <summary>Task GUID.</summary>
        public System.Guid TaskGUID { get; set; }

        /// <summary>List of objects to be converted.</summary>
        public List<ObjectToConvert> ObjectsToConvert { get; set; }
        #endregion Properties
    }
}
