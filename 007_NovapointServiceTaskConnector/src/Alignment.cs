/*
 * Holds an alignment's identity and element lists, and asks the native API for its polyline
 * geometry and its link sequence id. The three public geometry methods differ only in the result
 * type they pass to one shared private call. That call returns the points on success; otherwise it
 * maps the native return code to an ErrorCode and throws. Start and end stations come from the
 * first and last horizontal elements. Two conversion methods map between a station and a
 * normalised position in [0, 1] along that range.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Cyvovo.Novapoint.NDAPI;
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Commands;

namespace Novapoint.Service.TaskConnector
{
    public class Alignment
    {
        #region public enums

        /// <summary>
        /// Tells the polyline call how to read optionValue; the value itself is passed through
        /// unchanged.
        /// </summary>
        public enum CalcOption
        {
            UsingStep,
            UsingChordHeight
        }
        #endregion

        #region public properties
        /// <summary>
        /// Sent with every native call on this alignment. If it is never set, the default
        /// Guid.Empty is encoded and sent as it is.
        /// </summary>
        public Guid TaskGUID { get; set; } = Guid.Empty;

        public string Name { get; set; } = string.Empty;

        public long ID { get; set; }

        public AlignmentType AlignmentType { get; set; } = AlignmentType.Other;

        /// <summary>
        /// StartStation reads the first element's FromStation and EndStation reads the last
        /// element's ToStation, so the order of this list sets the station range. An empty list
        /// makes both stations 0.0.
        /// </summary>
        public List<HorizontalAlignmentElement> HorizontalAlignmentElementList { get; internal set; } = new List<HorizontalAlignmentElement>();

        public List<VerticalAlignmentElement> VerticalAlignmentElementList { get; internal set; } = new List<VerticalAlignmentElement>();

        public List<VerticalAlignmentPIElement> VerticalAlignmentPIElementList { get; internal set; } = new List<VerticalAlignmentPIElement>();

        public List<KeyValuePair<double, Point>> GetHorizontalGeometry(CalcOption option, double optionValue)
        {
            return GetPolyline(option, optionValue, GetAlignmentPolylineCommand.GeomertryResultType.HorizontalGeomerty);
        }
        public List<KeyValuePair<double, Point>> GetVerticalGeometry(CalcOption option, double optionValue)
		{
            return GetPolyline(option, optionValue, GetAlignmentPolylineCommand.GeomertryResultType.VerticalGeometry);
        }
        public List<KeyValuePair<double, Point>> GetFullGeometry(CalcOption option, double optionValue)
		{
            return GetPolyline(option, optionValue, GetAlignmentPolylineCommand.GeomertryResultType.FullGeomertry);
        }

        /// <summary>
        /// Encodes TaskGUID in base64 form and returns the native list of double-to-Point pairs
        /// when the call returns 0. Any other code is mapped to an ErrorCode: -2, -3, -4 and 103
        /// each have their own value, and everything else becomes UnknownError. An Exception
        /// carrying that code is then thrown.
        /// </summary>
        private List<KeyValuePair<double, Point>> GetPolyline(CalcOption option, double optionValue, GetAlignmentPolylineCommand.GeomertryResultType resultType)
		{
            List<KeyValuePair<double, Point>> polyline = null;
            var res = DCM_NDAPI.Instance.GetAlignmentPolyline(DCM_NDAPI.EncodeBase64GUID(this.TaskGUID.ToString()), option, optionValue, resultType, out polyline);
            if (res == 0)
            {
                return polyline;
            }
            else
            {
                ErrorCode err = ErrorCode.UnknownError;
                const int DCM_E_QuadriNotRunning = -2;
                const int DCM_E_NoCurrentBinder = -3;
                const int DCM_E_NoActiveModel = -4;
                const int DCM_E_FeatureNotFound = 103;

                switch (res)
                {
                    case DCM_E_QuadriNotRunning: err = ErrorCode.QuadriIsNotRunning; break;
                    case DCM_E_NoCurrentBinder: err = ErrorCode.NoCurrentBinder; break;
                    case DCM_E_NoActiveModel: err = ErrorCode.NoActiveModel; break;
                    case DCM_E_FeatureNotFound: err = ErrorCode.FeatureNotFound; break;
                    default: err = ErrorCode.UnknownError; break;
                }
                throw new Exception(err);
            }

        }

        /// <summary>
        /// Queried from the native API on every read, with no caching. The GUID is encoded with
        /// Utilities.GuidToString here, not the base64 encoding that GetPolyline uses. Non-zero
        /// codes from -2 to -10 map to specific ErrorCode values, and any other non-zero code maps
        /// to UnknownError, before an Exception is thrown.
        /// </summary>
        public int LinkSequenceId
        {
            get
            {
                int linkSequenceId;
                var res = DCM_NDAPI.Instance.GetReflinkFromAlignment(Utilities.GuidToString(this.TaskGUID), out linkSequenceId);
                if (res == 0)
                {
                    return linkSequenceId;
                }
                else
                {
                    ErrorCode err = ErrorCode.UnknownError;
                    const int DCM_E_QuadriNotRunning = -2;
                    const int DCM_E_NoCurrentBinder = -3;
                    const int DCM_E_NoActiveModel = -4;
                    const int DCM_E_NoProject = -5;
                    const int DCM_E_TaskNotFound = -6;
                    const int DCM_E_TemplateFolderDoesNotExist = -7;
                    const int DCM_E_NoTemplate = -8;

                    switch (res)
                    {
                        case DCM_E_QuadriNotRunning: err = ErrorCode.QuadriIsNotRunning; break;
                        case DCM_E_NoCurrentBinder: err = ErrorCode.NoCurrentBinder; break;
                        case DCM_E_NoActiveModel: err = ErrorCode.NoActiveModel; break;
                        case DCM_E_NoProject: err = ErrorCode.NoProject; break;
                        case DCM_E_TaskNotFound: err = ErrorCode.TaskNotFound; break;
                        case DCM_E_TemplateFolderDoesNotExist: err = ErrorCode.TaskNotFound; break;
                        case DCM_E_NoTemplate: err = ErrorCode.FeatureNotFound; break;
                        case -9: err = ErrorCode.FeatureNotFound; break;
                        case -10: err = ErrorCode.FeatureNotFound; break;
                        default: err = ErrorCode.UnknownError; break;
                    }
                    throw new Exception(err);
                }

            }
        }
        #endregion

        #region public functions
        public double StartStation
        {
            get
            {
                if (this.HorizontalAlignmentElementList.Count != 0) return this.HorizontalAlignmentElementList[0].FromStation;
                return 0.0;
            }
        }

        public double EndStation
        {
            get
            {
                if (this.HorizontalAlignmentElementList.Count != 0) return this.HorizontalAlignmentElementList[this.HorizontalAlignmentElementList.Count - 1].ToStation;
                return 0.0;
            }
        }

        /// <summary>
        /// Converts a station to a fraction of the start-to-end range, clamped by NomalisePosition.
        /// With start 100 and end 600, station 350 gives 250 / 500 = 0.5, and station 700 gives
        /// 1.2, which is clamped to 1.0. A range shorter than 1e-12, including the empty-list case,
        /// returns 0.0 instead of dividing by zero.
        /// </summary>
        public double ComputePositionFromStation(double station)
        {
            double startStation = this.StartStation;
            double endStation = this.EndStation;
            if (!(Math.Abs(startStation - endStation) < 0.000000000001))
                return NomalisePosition((station - startStation) / (endStation - startStation));
            return 0.0;
        }

        /// <summary>
        /// Works as the inverse of ComputePositionFromStation but is strict: a position outside [0,
        /// 1] throws instead of being clamped. With start 100 and end 600, position 0.25 gives 100
        /// + 0.25 * 500 = 225. A degenerate range returns 0.0 rather than the start station.
        /// </summary>
        public double ComputeStationFromPosition(double position)
        {
            if (position > 1.0 || position < 0.0)
                throw new ArgumentException("the position must be inside the interval [0.0 ; 1.0].");
            double startStation = this.StartStation;
            double endStation = this.EndStation;
            if (Math.Abs(startStation - endStation) < 0.000000000001)
                return 0.0;
            return startStation + (position * (endStation - startStation));
        }

        /// <summary>
        /// Clamps to [0, 1]. A NaN input passes through unchanged because both comparisons are
        /// false for NaN.
        /// </summary>
        private static double NomalisePosition(double position)
        {
            if (position < 0.0)
                position = 0.0;
            if (position > 1.0)
                position = 1.0;
            return position;
        }
        #endregion
    }
}
