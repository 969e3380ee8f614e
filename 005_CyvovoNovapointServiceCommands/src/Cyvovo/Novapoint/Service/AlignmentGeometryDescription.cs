/*
 * Streams an alignment as two count-prefixed lists, horizontal elements first and then vertical
 * elements, with each element writing and reading its own fields. Elements carry no type tag, so
 * Decode knows each element's class only from its position in the stream. Encode and Decode must
 * keep the same list order, and Decode builds new lists instead of appending to the current ones.
 */
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service
{
    /// <summary>
    /// An alignment given by its elements instead of a stored task: horizontal elements then
    /// vertical elements, each list as a count followed by the elements.
    /// </summary>
    public class AlignmentGeometryDescription : IStreaming
    {
        public List<HorizontalAlignmentElement> Horizontal { get; set; } = new List<HorizontalAlignmentElement>();

        public List<VerticalAlignmentElement> Vertical { get; set; } = new List<VerticalAlignmentElement>();

        public void Encode(BinaryStream stream)
        {
            stream.Write(Horizontal.Count);
            foreach (var h in Horizontal)
            {
                h.Encode(stream);
            }
            stream.Write(Vertical.Count);
            foreach (var v in Vertical)
            {
                v.Encode(stream);
            }
        }

        public void Decode(BinaryStream stream)
        {
            // A count of zero or less skips the loop and leaves an empty list. The same int
            // variable is reused for the vertical count further down.
            stream.Read(out int count);
            Horizontal = new List<HorizontalAlignmentElement>();
            for (int i = 0; i < count; i++)
            {
                var h = new HorizontalAlignmentElement();
                h.Decode(stream);
                Horizontal.Add(h);
            }
            stream.Read(out count);
            Vertical = new List<VerticalAlignmentElement>();
            for (int i = 0; i < count; i++)
            {
                var v = new VerticalAlignmentElement();
                v.Decode(stream);
                Vertical.Add(v);
            }
        }
    }
}
