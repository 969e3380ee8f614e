/*
 * Tests the binary wire format and the client that uses it. Values and commands are written into a
 * BinaryStream, rewound, and read back. Commands go through the server's Decode and results
 * through their own Decode. Chunked sends are reassembled over a loopback socket, and a connected
 * client reads a version set on StandInService. ThroughWire and ResultThroughWire hold the shared
 * encode, rewind and decode sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Client;
using Cyvovo.Novapoint.Service.Commands;
using Cyvovo.Novapoint.Service.Commands.WMS;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service.Streaming;
using Xunit;
using Server = CommandServer.CommandServer;

namespace Tests
{
    /// <summary>005's wire format and 006's client against the stand-in command service.</summary>
    [Collection("CommandService")]
    public class ServiceTests
    {
        /// <summary>
        /// Each Write and Read returns the stream, so the calls chain. The reads must follow the
        /// write order exactly, because the stream is consumed in sequence from wherever it was
        /// rewound to.
        /// </summary>
        [Fact]
        public void BinaryStream_RoundTripsEachPrimitiveAndString()
        {
            var guid = Guid.NewGuid();
            // The value with non-ASCII letters and the empty value check that multibyte and
            // zero-length strings survive inside a pair list.
            var pairs = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("Name", "Vei æøå"), new KeyValuePair<string, string>("Empty", "") };
            var s = new BinaryStream();
            // The values sit at range edges. 4000000000u exceeds int.MaxValue, -1L << 40 is
            // -1099511627776 and needs more than 32 bits, and ulong.MaxValue has every bit set, so
            // any narrowing in the encoding would show.
            s.Write(true).Write('Ø').Write((byte)200).Write((short)-3).Write((ushort)65000).Write(-7).Write(4000000000u)
             .Write(-1L << 40).Write(ulong.MaxValue).Write(1.5f).Write(Math.PI).Write("Brøyt").Write("").Write(pairs).Write(guid).Write(new IntPtr(42));
            // Without this rewind, reading would begin at the end of the written data.
            s.Seek(0, System.IO.SeekOrigin.Begin);
            s.Read(out bool b).Read(out char c).Read(out byte by).Read(out short sh).Read(out ushort us).Read(out int i).Read(out uint ui)
             .Read(out long l).Read(out ulong ul).Read(out float f).Read(out double d).Read(out string text).Read(out string empty);
            // A ref argument must be definitely assigned, hence the null. The later assert shows
            // that Read fills a list from null.
            List<KeyValuePair<string, string>> readPairs = null;
            s.Read(ref readPairs).Read(out Guid g).Read(out IntPtr p);
            Assert.Equal((true, 'Ø', (byte)200, (short)-3, (ushort)65000, -7, 4000000000u), (b, c, by, sh, us, i, ui));
            Assert.Equal((-1L << 40, ulong.MaxValue, 1.5f, Math.PI, "Brøyt", ""), (l, ul, f, d, text, empty));
            Assert.Equal(pairs, readPairs);
            // CurrentPosition equal to TotalSize proves every written byte was consumed and
            // nothing was left over.
            Assert.Equal((guid, new IntPtr(42), s.TotalSize), (g, p, s.CurrentPosition));
        }

        [Fact]
        public void StreamHelper_ReadsAMessageSentInChunksBackWhole()
        {
            // Port 0 lets the operating system choose a free port, which is read back from
            // LocalEndpoint when connecting.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using (var sender = new TcpClient())
            {
                sender.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                using (var receiver = listener.AcceptSocket())
                {
                    var first = new BinaryStream().Write(1).Write("first chunk");
                    var second = new BinaryStream().Write(2.5).Write("second chunk");
                    // The flag is false for the first chunk and true for the second. The receiver
                    // must still return both chunks as one stream.
                    Assert.True(StreamHelper.SendStream(sender.Client, first, false));
                    Assert.True(StreamHelper.SendStream(sender.Client, second, true));
                    var read = new BinaryStream();
                    Assert.True(StreamHelper.ReadCompleteStream(receiver, read));
                    read.Read(out int i).Read(out string a).Read(out double d).Read(out string b);
                    // The reassembled size must equal the two chunk sizes added together, so no
                    // framing bytes remain in the read stream.
                    Assert.Equal((first.TotalSize + second.TotalSize, 1, "first chunk", 2.5, "second chunk"), (read.TotalSize, i, a, d, b));
                }
            }
            listener.Stop();
        }

        /// <summary>
        /// Encodes on the client side, rewinds, and decodes with a Server. Assert.IsType fails if
        /// the decoded command is not of the same type T.
        /// </summary>
        private static T ThroughWire<T>(T command) where T : NovapointCommandBase
        {
            var request = new BinaryStream();
            command.Encode(request);
            request.Seek(0, System.IO.SeekOrigin.Begin);
            return Assert.IsType<T>(new Server(0).Decode(request));
        }

        [Fact]
        public void Commands_EncodedByTheClientDecodeOnTheServiceToTheSameFields()
        {
            // ObjectId is 1L << 33, which is 8589934592, so a value cut to 32 bits would fail the
            // comparison.
            var info = ThroughWire(new ProcessInfoCommand { Message = "Kryss", DetailedText = "detalj", InfoType = ProcessInfoCommand.ProcessInfoType.Warn, MarkerType = ProcessInfoCommand.MarkerTypeType.Diamond, ErrorCode = 12, ObjectId = 1L << 33, Location = new Point(1, 2, 3) });
            Assert.Equal(("Kryss", "detalj", ProcessInfoCommand.ProcessInfoType.Warn, ProcessInfoCommand.MarkerTypeType.Diamond, 12, 1L << 33), (info.Message, info.DetailedText, info.InfoType, info.MarkerType, info.ErrorCode, info.ObjectId));
            Assert.Equal((1.0, 2.0, 3.0), (info.Location.X, info.Location.Y, info.Location.Z));

            var task = Guid.NewGuid();
            // A collection initializer calls Add on the list the property already returns.
            // ObjectIdList and TaskIdList must therefore be non-null on a new command.
            var ids = ThroughWire(new SetQueryObjectIdsCommand { TaskGUID = task, QueryName = "Q1", ObjectIdList = { "10", "11" }, TaskIdList = { "t" } });
            Assert.Equal((task, "Q1", "10,11", "t"), (ids.TaskGUID, ids.QueryName, string.Join(",", ids.ObjectIdList), string.Join(",", ids.TaskIdList)));

            // A closed three-point ring. Its coordinates are later compared flattened as X, Y, Z
            // per point, in order.
            var ring = new NDAPI_LineString { IsClosed = true, Points = { new NDAPI_Point(0, 0, 1), new NDAPI_Point(4, 0, 2), new NDAPI_Point(4, 3, 3) } };
            var surface = ThroughWire(new TriangulateBoundedSurfaceCommand { Surface = new NDAPI_BoundedSurface { OuterBoundary = ring } }).Surface;
            // OuterBoundary is checked with IsType to confirm that the decoded boundary is again a
            // line string.
            var outer = Assert.IsType<NDAPI_LineString>(surface.OuterBoundary);
            Assert.True(outer.IsClosed);
            Assert.Equal(new[] { 0.0, 0, 1, 4, 0, 2, 4, 3, 3 }, outer.Points.SelectMany(q => new[] { q.X, q.Y, q.Z }));

            var solid = ThroughWire(new CompositeSolidFeatureCommand { Mode = 1, TaskGUID = task, ObjectId = 5, Attributes = { new KeyValuePair<string, string>("Name", "Wall") }, SolidIDs = { "s1", "s2" } });
            Assert.Equal((1, task, 5L, "Name=Wall", "s1,s2"), (solid.Mode, solid.TaskGUID, solid.ObjectId, string.Join(",", solid.Attributes.Select(a => a.Key + "=" + a.Value)), string.Join(",", solid.SolidIDs)));

            Assert.Equal(@"C:\roads\model.icm", ThroughWire(new SetRoadModelCommand { RoadModelPath = @"C:\roads\model.icm" }).RoadModelPath);
            // GetCapabilitiesCommand carries no fields here, so only its command id is compared.
            Assert.Equal(CommandIds.WMS_GET_CAPABILITIES, ThroughWire(new GetCapabilitiesCommand()).CommandId);
        }

        /// <summary>
        /// StreamSize must match the bytes that Encode actually writes, here for two default
        /// horizontal elements and one vertical element.
        /// </summary>
        [Fact]
        public void AlignmentDesignCurve_StreamSizeIsWhatEncodeWrites()
        {
            var curve = new NDAPI_AlignmentDesignCurve
            {
                HorizontalSegments = new List<HorizontalAlignmentElement> { new HorizontalAlignmentElement(), new HorizontalAlignmentElement() },
                VerticalSegments = new List<VerticalAlignmentPIElement> { new VerticalAlignmentPIElement(1, 0, 10, 0) },
            };
            var stream = new BinaryStream();
            curve.Encode(stream);
            Assert.Equal(stream.TotalSize, curve.StreamSize);
        }

        /// <summary>
        /// The new() constraint lets the helper decode into a fresh instance, so nothing is shared
        /// with the encoded object.
        /// </summary>
        private static T ResultThroughWire<T>(T result) where T : ICommandResult, new()
        {
            var reply = new BinaryStream();
            result.Encode(reply);
            reply.Seek(0, System.IO.SeekOrigin.Begin);
            var read = new T();
            read.Decode(reply);
            return read;
        }

        [Fact]
        public void Results_KeepWhatFollowsTheirErrorCode()
        {
            // GetTempFileName creates an empty file on disk and returns its path.
            var file = System.IO.Path.GetTempFileName();
            var ids = new List<KeyValuePair<string, List<int>>> { new KeyValuePair<string, List<int>>("7", new List<int> { 0, 2 }) };
            var features = ResultThroughWire(new GetFeatureCommandResult { FileResult = file, FeatureIds = ids });
            // The one entry, key "7" with indices 0 and 2, must come back formatted as "7:0,2".
            Assert.Equal("7:0,2", string.Join(";", features.FeatureIds.Select(p => p.Key + ":" + string.Join(",", p.Value))));

            var map = new GetMapCommandResult { ErrorCode = 0 };
            map.CreateImage(3, 2).SetPixel(1, 1, System.Drawing.Color.Red);
            var image = ResultThroughWire(map).Image;
            // Colours are compared with ToArgb because Color equality also compares whether a
            // colour is named, and a colour read from a pixel is not named.
            Assert.Equal((3, 2, System.Drawing.Color.Red.ToArgb()), (image.Width, image.Height, image.GetPixel(1, 1).ToArgb()));
        }

        [Fact]
        public void Client_GetsTheVersionTheStandInHolds()
        {
            // Disposing the service at the end of the block releases it before the next test runs.
            using (var service = new StandInService())
            {
                // The version is set on the server's model before connecting, so the reply must
                // carry exactly this value.
                service.Server.Model.MainApplicationVersion = new Version(3, 1, 4, 15);
                Assert.True(NovapointClient.Instance.Connect());
                var command = new VersionNumberCommand();
                NovapointClient.Instance.ProcessCommand(command);
                var result = (VersionNumberCommandResult)command.Result;
                // ErrorCode 0 together with the expected version shows that the command
                // round-tripped through the service.
                Assert.Equal((0, new Version(3, 1, 4, 15)), (result.ErrorCode, result.MainApplicationVersion));
            }
        }
    }
}
