/*
 * Sends a long-section definition for a task and carries back a section description in the same
 * shape. LongSectionInfo holds a vertex list, a name, left and right depths and a drawing rule
 * name. The command and its result each own a separate instance and stream it with the same
 * layout: vertex count, each point, name, left depth, right depth, rule name. The command puts the
 * mode and the task GUID text before that block and appends its result after it. Each Decode
 * clears the vertex list, adds freshly decoded points and then reads the scalars, so all four
 * Encode and Decode bodies must change together.
 */
using System;
using System.Collections.Generic;

using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class LongSectionPresentationTaskCommand : NovapointCommandBase
    {

        private LongSectionPresentationTaskCommandResult m_result;

        public LongSectionPresentationTaskCommand() : base()
        {
            this.m_result = new LongSectionPresentationTaskCommandResult();
            // A fresh info object, so Encode can read Vertexes and Decode can clear it without a
            // null check.
            SectionInfo = new LongSectionInfo();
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
            get{return CommandIds.LONGSECTION_PRESENTATION_TASK;}
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(Mode);
            stream.Write(TaskGUID.ToString());
            // The count tells Decode how many points to read; with two vertices the stream holds
            // 2, then the two encoded points, then the name.
            stream.Write(SectionInfo.Vertexes.Count);
            foreach (Point p in SectionInfo.Vertexes)
            {
                p.Encode(stream);  
            }
            stream.Write(SectionInfo.Name);
            stream.Write(SectionInfo.SectionDepthLeft);
            stream.Write(SectionInfo.SectionDepthRight);
            stream.Write(SectionInfo.DrawingRuleName);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            int iMode;
            stream.Read(out iMode);
            Mode = iMode;

            Int32 num;
            Point p;
            string siteGuid;
            stream.Read(out siteGuid);
            this.TaskGUID = new System.Guid(siteGuid);

            // Clearing first means a decoded command holds only the streamed vertices, not ones
            // left from earlier use.
            SectionInfo.Vertexes.Clear();
            stream.Read(out num);
            for (int i=0;i<num;i++)
            {
                // A new Point for each vertex, so every list entry is a distinct object.
                p = new Point();
                p.Decode(stream);
                SectionInfo.Vertexes.Add(p);
            }
            string name;
            stream.Read(out name);
            SectionInfo.Name = name;
            double dVal;
            stream.Read(out dVal);
            SectionInfo.SectionDepthLeft = dVal;
            stream.Read(out dVal);
            SectionInfo.SectionDepthRight = dVal;
            string decodedString;
            stream.Read(out decodedString);
            SectionInfo.DrawingRuleName = decodedString;

            m_result.Decode(stream);
        }

        public int Mode { get; set; }
        public System.Guid TaskGUID { get; set; }
        public LongSectionInfo SectionInfo { get; set; }
    }

    /// <summary>
    /// A plain container. The depths start at 0.0 and the list and strings start empty, so a new
    /// instance encodes as a zero count, an empty name, 0.0, 0.0 and an empty rule name.
    /// </summary>
    public class LongSectionInfo
    {
        public LongSectionInfo()
        {
            Vertexes = new List<Point>();
            Name = System.String.Empty;
            DrawingRuleName = string.Empty;
        }
        public  List<Point> Vertexes { get; set; }
        public string   Name { get; set; }
        public double   SectionDepthLeft { get; set; }
        public double   SectionDepthRight { get; set; }
        public string   DrawingRuleName { get; set; }
    }

    public class LongSectionPresentationTaskCommandResult : ICommandResult, IStreaming
    {
        public LongSectionPresentationTaskCommandResult() : base()
        {
            ErrorCode = -100;
            // Separate from the command's SectionInfo, so the reply does not share the request's
            // object.
            SectionInfo = new LongSectionInfo();
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            // Same layout as the command's block, without the mode and the GUID.
            stream.Write(SectionInfo.Vertexes.Count);
            foreach (Point p in SectionInfo.Vertexes)
            {
                p.Encode(stream);
            }
            stream.Write(SectionInfo.Name);
            stream.Write(SectionInfo.SectionDepthLeft);
            stream.Write(SectionInfo.SectionDepthRight);
            stream.Write(SectionInfo.DrawingRuleName);
        }

        public void Decode(BinaryStream stream)
        {
            Int32 iCode;
            stream.Read(out iCode);
            ErrorCode = iCode;

            int num;
            // Cleared before reading so a reused result holds only the decoded vertices.
            SectionInfo.Vertexes.Clear();
            stream.Read(out num);
            Point p;
            for (int i=0;i<num;i++)
            {
                p = new Point();
                p.Decode(stream);
                SectionInfo.Vertexes.Add(p);
            }
            string decooedString;
            stream.Read(out decooedString);
            SectionInfo.Name = decooedString;
            double dVal;
            stream.Read(out dVal);
            SectionInfo.SectionDepthLeft = dVal;
            stream.Read(out dVal);
            SectionInfo.SectionDepthRight = dVal;
            stream.Read(out decooedString);
            SectionInfo.DrawingRuleName = decooedString;
        }

        public int ErrorCode { get; set; }
        public LongSectionInfo SectionInfo { get; set; }
    }
}
