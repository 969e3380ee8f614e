/*
 * Defines a command that sends a solid made only of shell surfaces, each a TinSurface, and the
 * reply that returns the stored feature's ids, version and surfaces. The command writes the base
 * header, mode, task id as a string, integer feature id, a count-prefixed list of surfaces and
 * then its result, and Decode reads the same order. This command reaches its result through the
 * Result property, which returns the public m_result property.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Helper;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class ShellOnlySolidFeatureCommand : NovapointCommandBase
    {
        public ShellOnlySolidFeatureCommand()
        {
            ShellSurfaces = new List<TinSurface>();
            m_result = new ShellOnlySolidFeatureCommandResult();
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }


        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.SHELL_ONLY_SOLID_FEATURE; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(Mode);
            // TaskId is written as a plain string and is not parsed as a GUID, so any text passes
            // through.
            stream.Write(TaskId);
            stream.Write(FeatureId);

            stream.Write(ShellSurfaces.Count);
            foreach(var surf in ShellSurfaces)
            {
                surf.Encode(stream);
            }

            Result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            int nMode;
            stream.Read(out nMode);
            Mode = nMode;

            string taskId;
            stream.Read(out taskId);
            TaskId = taskId;

            int featureId;
            stream.Read(out featureId);
            FeatureId = featureId;

            int nNumSurfaces;
            stream.Read(out nNumSurfaces);

            // Surfaces are replaced with newly decoded objects. For example, a count of 2 yields
            // two fresh TinSurface instances.
            ShellSurfaces.Clear();
            for (int k = 0; k < nNumSurfaces;++k)
            {
                var surf = new TinSurface();
                surf.Decode(stream);
                ShellSurfaces.Add(surf);
            }
            Result.Decode(stream);
        }

        public int Mode { get; set; }
        public string TaskId { get; set; }
        public int FeatureId { get; set; }
        public List<TinSurface> ShellSurfaces { get; set; }

        /// <summary>
        /// The constructor assigns this property. The Result property returns it, and Encode and
        /// Decode reach it through Result.
        /// </summary>
        public ShellOnlySolidFeatureCommandResult m_result { get; set; }
    }


   
    /// <summary>
    /// Reply with an error code, feature id, type id and version, all 32-bit, followed by the
    /// surface list.
    /// </summary>
    public class ShellOnlySolidFeatureCommandResult : ICommandResult, IStreaming
    {
        /// <summary>
        /// Only the list is initialized; the integer members, ErrorCode included, start at 0.
        /// </summary>
        public ShellOnlySolidFeatureCommandResult()
        {
            ShellSurfaces = new List<TinSurface>();
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(FeatureId);
            stream.Write(FeatureTypeId);
            stream.Write(FeatureVersion);
            stream.Write(ShellSurfaces.Count);
            foreach (var surf in ShellSurfaces)
            {
                surf.Encode(stream);
            }

        }

        /// <summary>
        /// Reads in the same sequence Encode writes: error code, feature id, type id, version, then
        /// the count and the surfaces.
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            int nErrorCode;
            stream.Read(out nErrorCode);
            ErrorCode = nErrorCode;

            int nFeatureId;
            stream.Read(out nFeatureId);
            FeatureId = nFeatureId;

            int nTypeId;
            stream.Read(out nTypeId);
            FeatureTypeId = nTypeId;

            int nVersion;
            stream.Read(out nVersion);
            FeatureVersion = nVersion;

            int nNumSurfaces;
            stream.Read(out nNumSurfaces);

            // Previous surfaces are discarded before the new ones are added.
            ShellSurfaces.Clear();
            for (int k = 0; k < nNumSurfaces; ++k)
            {
                var surf = new TinSurface();
                surf.Decode(stream);
                ShellSurfaces.Add(surf);
            }

        }

        public int FeatureId { get; set; }
        public int FeatureTypeId { get; set; }
        public int FeatureVersion { get; set; }
        public List<TinSurface> ShellSurfaces { get; set; }
        public int ErrorCode { get; set; }
    }
}
