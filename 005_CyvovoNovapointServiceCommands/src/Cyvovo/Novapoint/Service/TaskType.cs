/*
 * A task type record that can nest child task types and carries a reservation status, a version
 * state and an upgrade flag. Encode writes a fixed sequence: id, GUID as text, name, time as
 * ticks, tool type, kind, an int child count with each child encoded recursively, then status,
 * version state and the flag. Decode reads the same sequence and must stay in step with it. The
 * kind is set by the constructor and afterwards changes only through Decode, since Type has no
 * setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    public class TaskType
    {
        public enum ReservationStatus : uint
        {
            UNDEFINED = 0,
            ADDED = 1,
            RESERVED_AND_MODIFIED = 2,
            LOCKED = 3,
            RESERVED = 4
        }

        public enum TaskType_Type : uint
        {
            COMPOSED = 0,
            SINGLE = 1,
            COMPOSITE = 2,
        }
        public enum TaskVersionState : uint
        {
            UNKNOWN = 0,
            OK = 1,
            OLD = 2,
            UPGRADEREQUIRED = 3,
            TOONEW = 4,
        }

        /// <summary>
        /// Apart from the kind, the constructor starts with status UNDEFINED, version state UNKNOWN
        /// and the flag false. These properties therefore hold known values before any Decode.
        /// </summary>
        public TaskType(TaskType_Type type)
        {
            m_type = type;
            Status = ReservationStatus.UNDEFINED;
            VersionState = TaskVersionState.UNKNOWN;
            AnyPredecessorRequiresUpgrade = false;
        }

        long m_ID;
        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        Guid m_GUID = Guid.Empty;
        public Guid GUID
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }

        string m_name = "";
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        DateTime m_time;
        public DateTime Time
        {
            get { return m_time; }
            set { m_time = value; }
        }

        string m_toolType = "";
        public string ToolType
        {
            get { return m_toolType; }
            set { m_toolType = value; }
        }

        List<TaskType> m_childTaskTypes = new List<TaskType>();
        public List<TaskType> ChildTaskTypes
        {
            get { return m_childTaskTypes; }
            set { m_childTaskTypes = value; }
        }

        /// <summary>
        /// There is no setter for this field's property, so callers choose the kind only through
        /// the constructor.
        /// </summary>
        TaskType_Type m_type;
        public TaskType_Type Type
        {
            get { return m_type; }
        }

        public ReservationStatus Status { get; set; }

        public TaskVersionState VersionState { get; set; }

        public bool AnyPredecessorRequiresUpgrade { get; set; }

        //////////////////////////////
        // Stream helper...
        //////////////////////////////
        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ID);
            // The GUID is written in its string form. Decode parses it back and maps an empty
            // string to Guid.Empty.
            stream.Write(m_GUID.ToString());
            stream.Write(m_name);
            // Only the tick count is written, so the DateTime's Kind is not kept. Decode rebuilds
            // the value with new DateTime(ticks), whose Kind is Unspecified.
            stream.Write(m_time.Ticks);
            stream.Write(m_toolType);
            stream.Write((uint)m_type);
            stream.Write(m_childTaskTypes.Count);
            // Each child is written depth first, between the child count and this task's status. A
            // whole tree therefore forms one contiguous block, and a reader must finish every
            // child before it reaches the parent's status.
            foreach (TaskType childTaskType in m_childTaskTypes)
                childTaskType.Encode(stream);
            stream.Write((uint)this.Status);
            stream.Write((uint)this.VersionState);
            stream.Write(this.AnyPredecessorRequiresUpgrade);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ID);

            string sGuid;
            stream.Read(out sGuid);
            // A non-empty string that does not parse as a GUID makes the Guid constructor throw.
            if (sGuid.Length > 0)
                m_GUID = new Guid(sGuid);
            else
                m_GUID = Guid.Empty;

            stream.Read(out m_name);
            long time = 0;
            stream.Read(out time);
            m_time = new DateTime(time);
            stream.Read(out m_toolType);
            uint type;
            stream.Read(out type);
            m_type = (TaskType_Type)type;

            int childCount;
            stream.Read(out childCount);
            // A new child list replaces the old one, so a list obtained earlier keeps its previous
            // children.
            m_childTaskTypes = new List<TaskType>();
            for (int i = 0; i < childCount; i++)
            {
                // COMPOSED here is only a placeholder. The child's own Decode overwrites it with
                // the kind read from the stream.
                TaskType childTaskType = new TaskType(TaskType_Type.COMPOSED);
                m_childTaskTypes.Add(childTaskType);
                childTaskType.Decode(stream);
            }

            uint status;
            stream.Read(out status);
            // These casts accept any uint, so status or state values outside the named members
            // pass through unchanged.
            this.Status = (ReservationStatus)status;
            uint versionState;
            stream.Read(out versionState);
            this.VersionState = (TaskVersionState)versionState;
            bool anyPredecessorRequiresUpgrade;
            stream.Read(out anyPredecessorRequiresUpgrade);
            AnyPredecessorRequiresUpgrade = anyPredecessorRequiresUpgrade;
        }
    }
}
