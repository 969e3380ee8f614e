/*
 * Describes one network-element operation, chosen by SubCommand from the SUBCMD_ constants,
 * together with every argument any sub command might need: a task id, a geometry, a topology
 * level, a length and two element/port pairs. Encode writes all of these after the base header in
 * one fixed order, whichever sub command is set, and Decode reads them back in that same order, so
 * the two methods must change together. The command owns its result object, but Encode and Decode
 * do not put that result into the stream.
 */
using System;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service.Streaming;


namespace Cyvovo.Novapoint.Service.Commands
{
    public class NetElementCommand : NovapointCommandBase 
    {
        //----------------------------------------------------------------------------
        #region sub commands
        //----------------------------------------------------------------------------
        public const uint SUBCMD_START_SESSION = 0;
        /// <summary>
        /// Sub command codes travel as the raw uint in SubCommand; values 0 to 10 are defined here,
        /// and nothing in this class checks that a set value is one of them.
        /// </summary>
        public const uint SUBCMD_COMMIT_SESSION = 1;
        public const uint SUBCMD_DISMISS_SESSION = 2;
        public const uint SUBCMD_CREATE_REFLINK = 3;
        public const uint SUBCMD_CREATE_NODE = 4;
        public const uint SUBCMD_CONNECT_NETELEMENT = 5;
        public const uint SUBCMD_CREATE_PORT = 6;
        public const uint SUBCMD_CREATE_NODE_WITH_DEF_PORT = 7;
        public const uint SUBCMD_GET_NETELEMENT_LIST = 8;
        public const uint SUBCMD_GET_NETELEMENT_SPATIAL = 9;
        public const uint SUBCMD_DELETE_NETELEMENT = 10;
        
        //----------------------------------------------------------------------------
        #endregion
        //----------------------------------------------------------------------------
        //----------------------------------------------------------------------------
        #region fields.
        //----------------------------------------------------------------------------
        private uint m_subCmd;
        /// <summary>
        /// Created once with the command, so Result returns the same instance for the command's
        /// whole life.
        /// </summary>
        private readonly NetElementCommandResult m_result = new NetElementCommandResult();
        /// <summary>
        /// Stays Guid.Empty until a caller sets TaskGuid.
        /// </summary>
        private Guid m_taskGuid = Guid.Empty;
        private Geometry.Geometry m_geo;
        private int m_topologyLevel;
        /// <summary>
        /// Backs both RefLinkLen and PortRefLen and starts at 1.0.
        /// </summary>
        private double m_len = 1.0;
        /// <summary>
        /// The two element/port pairs are encoded whether or not the chosen sub command uses them.
        /// </summary>
        private int m_netElement1;
        private int m_portNumber1;
        private int m_netElement2;
        private int m_portNumber2;
        //----------------------------------------------------------------------------
        #endregion
        //----------------------------------------------------------------------------
        //----------------------------------------------------------------------------
        #region properties...
        //----------------------------------------------------------------------------
        public int NetElement1
        {
            get { return m_netElement1;}
            set { m_netElement1 = value;}
        }
        //----------------------------------------------------------------------------
        public int PortNumber1
        {
            get { return m_portNumber1; }
            set { m_portNumber1 = value; }
        }
        //----------------------------------------------------------------------------
        public int NetElement2
        {
            get { return m_netElement2; }
            set { m_netElement2 = value; }
        }
        //----------------------------------------------------------------------------
        public int PortNumber2
        {
            get { return m_portNumber2; }
            set { m_portNumber2 = value; }
        }
        //----------------------------------------------------------------------------
        public uint SubCommand
        {
            get { return m_subCmd; }
            set { m_subCmd = value; }
        }
        //----------------------------------------------------------------------------
        public Guid TaskGuid
        {
            get { return m_taskGuid; }
            set { m_taskGuid = value; }
        }
        //----------------------------------------------------------------------------
        public Geometry.Geometry Spatial
        {
            get { return m_geo; }
            set { m_geo = value; }
        }
        //----------------------------------------------------------------------------
        public int TopologyLevel
        {
            get { return m_topologyLevel; }
            set { m_topologyLevel = value; }
        }
        //----------------------------------------------------------------------------
        public double RefLinkLen
        {
            get { return m_len; }
            set { m_len = value; }
        }
        //----------------------------------------------------------------------------
        public double PortRefLen
        {
            // PortRefLen and RefLinkLen share m_len, so setting PortRefLen to 2.5 also makes
            // RefLinkLen return 2.5.
            get { return m_len; }
            set { m_len = value; }
        }
        //----------------------------------------------------------------------------
        #endregion
        //----------------------------------------------------------------------------
        //----------------------------------------------------------------------------
        #region INovapointCommand implementation
        //----------------------------------------------------------------------------
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        //----------------------------------------------------------------------------
        public override ICommandResult Result
        {
            get { return m_result; }

        }
        //----------------------------------------------------------------------------
        public override CommandIds CommandId
        {
            get { return CommandIds.NETELEMENT_COMMAND; }
        }
        //----------------------------------------------------------------------------
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(m_subCmd);
            stream.Write(m_taskGuid);
            // The geometry is written through the static SaveToStream helper and Decode rebuilds
            // it with the matching CreateFromStream, so the geometry's part of the stream is
            // defined by those two helpers.
            Geometry.Geometry.SaveToStream(stream, m_geo);

            stream.Write(m_topologyLevel);
            // A single double follows the topology level; it is the length shared by RefLinkLen
            // and PortRefLen.
            stream.Write(m_len);

            // The element/port pairs close the record in the order element 1, port 1, element 2,
            // port 2.
            stream.Write(m_netElement1);
            stream.Write(m_portNumber1);
            stream.Write(m_netElement2);
            stream.Write(m_portNumber2);
        }
        //----------------------------------------------------------------------------
        public override void Decode(BinaryStream stream)
        {
            // The base Decode reads nothing, so the stream must already be past the command id and
            // version numbers that Encode writes first.
            base.Decode(stream);

            // Values are read straight into the backing fields in exactly the order Encode wrote
            // them; reordering either method shifts every later value.
            stream.Read(out m_subCmd);
            stream.Read(out m_taskGuid);
            // Replaces any geometry set on the command before.
            m_geo = Geometry.Geometry.CreateFromStream(stream);
            stream.Read(out m_topologyLevel);
            stream.Read(out m_len);

            stream.Read(out m_netElement1);
            stream.Read(out m_portNumber1);
            stream.Read(out m_netElement2);
            stream.Read(out m_portNumber2);
        }
        //----------------------------------------------------------------------------
        #endregion
        //----------------------------------------------------------------------------
    }
}
