// Example for 007: the caller's part against the command service (stubs/CommandServer), whose port is
// the first argument. Creates a task, adds two features in a session, reads them back with their
// quantities, then creates a line-then-arc alignment and prints stations and positions along it.
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Geometry;
using Microsoft.Win32;
using Novapoint.Service.TaskConnector;

namespace TaskConnectorExample
{
    public static class Program
    {
        /// <summary>
        /// The port comes from the first argument, or is 8080 when there is none; a non-numeric
        /// argument makes int.Parse throw FormatException.
        /// </summary>
        public static void Main(string[] args)
        {
            // The client reads the service's port from this registry value.
            using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Brimeto\Novapoint\DCMConnect"))
                key.SetValue("DCMPort", args.Length > 0 ? int.Parse(args[0]) : 8080);

            var folder = TaskConnectionManager.CreateTaskFolder("Example", null);
            var task = TaskConnectionManager.CreateGeneralDesignTask("Road works", "GeneralDesign", folder);
            Console.WriteLine("Task {0} ({1}) in folder {2}", task.Name, task.GUID, folder.Name);

            // An open polyline through (0,0), (30,40) and (30,100): segments of 50 and 60, 110 in
            // all.
            var road = new Feature { Geometry = Line(false, 0, 0, 30, 40, 30, 100) };
            road.Attributes.Add(new KeyValuePair<string, string>("Name", "Centre line"));
            // A closed 20 by 10 rectangle given by four points: perimeter 60, area 200.
            var plot = new Feature { Geometry = Line(true, 0, 0, 20, 0, 20, 10, 0, 10) };
            plot.Attributes.Add(new KeyValuePair<string, string>("Name", "Plot"));
            var session = new Session();
            // Both features are created inside the session, between StartSession and EndSession.
            session.StartSession(task);
            task.CreateFeature(session, road);
            task.CreateFeature(session, plot);
            Console.WriteLine("Session ended: {0}", session.EndSession());

            foreach (var feature in task.GetResultFeatures())
            {
                var q = feature.Quantities;
                Console.WriteLine("Feature {0}: {1}, length {2:F2}, area {3:F2}", feature.Id, feature.Geometry?.GetType().Name, q.length, q.area);
            }

            var alignment = new Alignment { Name = "Line then arc" };
            // A 100-long straight along the x axis, followed by a quarter circle of radius 50 from
            // (100,0) to (150,50). The arc's length of 25π ≈ 78.54 puts the end station at about
            // 178.54.
            alignment.HorizontalAlignmentElementList.Add(new HorizontalAlignmentElement { ElementNo = 1, HorizontalElementType = HorizontalAlignmentElement.ElementType.LINE_HORIZONTAL, FromStation = 0, ToStation = 100, StartX = 0, StartY = 0, EndX = 100, EndY = 0 });
            alignment.HorizontalAlignmentElementList.Add(new HorizontalAlignmentElement { ElementNo = 2, HorizontalElementType = HorizontalAlignmentElement.ElementType.ARC_HORIZONTAL, FromStation = 100, ToStation = 100 + 25 * Math.PI, StartX = 100, StartY = 0, EndX = 150, EndY = 50, FromRadius = 50, ToRadius = 50 });
            var alignmentTask = TaskConnectionManager.CreateReferencedAlignmentTask(task, alignment, AlignmentType.Road, task.GUID);
            var stored = alignmentTask.GetAlignment();
            Console.WriteLine("Alignment {0}: stations {1:F2} to {2:F2}", stored.Name, stored.StartStation, stored.EndStation);
            // Samples the horizontal geometry with a step of 40; each entry's key is a station and
            // its value the point there.
            foreach (var point in stored.GetHorizontalGeometry(Alignment.CalcOption.UsingStep, 40))
                Console.WriteLine("  station {0,7:F2} at ({1:F2}, {2:F2}), position {3:F3}", point.Key, point.Value.X, point.Value.Y, stored.ComputePositionFromStation(point.Key));
            Console.WriteLine("Position 0.5 is station {0:F2}", stored.ComputeStationFromPosition(0.5));
            TaskConnectionManager.Disconnect();
        }

        /// <summary>
        /// Reads xy as x, y pairs with z set to 0; an odd last value has no partner, and the i + 1
        /// &lt; xy.Length test skips it.
        /// </summary>
        private static NDAPI_LineString Line(bool closed, params double[] xy)
        {
            var line = new NDAPI_LineString { IsClosed = closed };
            for (int i = 0; i + 1 < xy.Length; i += 2)
                line.Points.Add(new NDAPI_Point(xy[i], xy[i + 1], 0));
            return line;
        }
    }
}
