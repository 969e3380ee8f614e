using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.NDAPI;
using NDAPI = Cyvovo.Novapoint.NDAPI.DCM_NDAPI;
using SCriptAPI = Cyvovo.Novapoint.Service;

namespace Novapoint.Service.TaskConnector
{
    /// <summary>
    /// Represents a manager that handles task connection with Novapoint Drill.
    /// </summary>
    public class Session
    {
        #region Fields

        /// <summary>
        /// The task given to StartSession; EndSession and ShowConversionRuleEditor depend on it
        /// being set.
        /// </summary>
        private Task m_Task;

        #endregion Fields

        #region Properties

        internal string TempDbGuid { get; private set; } = "";
        /// <summary>
        /// Features added during the session, keyed by the id reported back in
        /// FeatureIDRealWorldObjectIdPairList; it is cleared when a session starts and after a
        /// successful end.
        /// </summary>
        internal Dictionary<string, Feature> FeatureList { get; } = new Dictionary<string, Feature>();

        #endregion Properties

        /// <summary>
        /// A session is valid only while a temporary database id is held; it is emptied when
        /// opening fails and after every EndSession.
        /// </summary>
        public bool IsValidSession()
        {
            return !string.IsNullOrEmpty(TempDbGuid);
        }

        /// <summary>
        /// Starts a new Drill modeling session.
        /// </summary>
        /// <remarks>
        /// A modeling session consists of a task and multiple modeling operations on it. In each session execution the
        /// changed operations are registered independently. The session can be aborted anytime without applying any changes.
        ///
        /// When the user annuls a session all registered operation changes would not be applied to the project.
        /// On the other hand when the session is ended with <see cref="EndSession"/>, the changes will be saved
        /// onto the project.
        /// </remarks>
        /// <param name="task">The task to start an editing session for.</param>
        public bool StartSession(Task task)
        {
            m_Task = task;
            string tempDbGuid;
            // On failure TempDbGuid is emptied and FeatureList is left as it was.
            var errorCode = NDAPI.Instance.OpenTempQuadri(out tempDbGuid);
            if (errorCode != 0)
            {
                TempDbGuid = string.Empty;
                return false;
            }

            TempDbGuid = tempDbGuid;
            FeatureList.Clear();

            return true;
        }

        /// <summary>
        /// Aborts a modeling session.
        ///
        /// All registered changes on the Task would be annuled in Drill.
        /// </summary>
        public bool Abort()
        {
            // TempDbGuid and FeatureList stay unchanged here, so IsValidSession can still report
            // true after an abort.
            return NDAPI.Instance.CloseTempQuadri(TempDbGuid) == 0;
        }

        /// <summary>
        /// Performs a modeling session.
        ///
        /// The modeling session can be ended and the operation changes saved to the project.
        /// </summary>
        public bool EndSession()
        {
            try
            {
                // new Guid(TempDbGuid) throws if no session is open, since TempDbGuid is then
                // empty; the finally block still clears it.
                var command = new SCriptAPI.Commands.FeatureCommand()
                {
                    Mode = SCriptAPI.Commands.FeatureCommand.MODE_CONVERT,
                    TaskGuid = m_Task.GUID,
                    TempDbGuid = new Guid(TempDbGuid)
                };

                var result = (SCriptAPI.Commands.FeatureCommandResult)NDAPI.Instance.ExecuteCommand(command);
                // The temporary database is closed before the result is checked, so it is released
                // on both the success and the failure path.
                var errorCode = NDAPI.Instance.CloseTempQuadri(TempDbGuid);

                // -100 is treated as the success code of the conversion command; any other value
                // still marks the task updated but returns false.
                if (result.ErrorCode != -100)
                {
                    NDAPI.Instance.MarkTaskAsUpdated(NDAPI.EncodeBase64GUID(m_Task.GUID.ToString()));
                    return false;
                }

                // Ids must be remapped first, because locational attributes are written against
                // the final object ids.
                SetLocationalAttributes(PostProcessConversionResult(result));

                FeatureList.Clear();
                NDAPI.Instance.MarkTaskAsUpdated(NDAPI.EncodeBase64GUID(m_Task.GUID.ToString()));
                // After a successful conversion the result depends only on whether closing the
                // temporary database succeeded.
                return errorCode == 0;
            }
            finally
            {
                // Always clears the session id, even when the command throws, so a session can
                // only be ended once.
                TempDbGuid = "";
            }
        }

        /// <summary>
        /// This method gets all the created feature IDs from the conversion and postprocess them to replace
        /// the Drill Ids with the Real object Ids in Novapoint.
        /// </summary>
        /// <param name="resultCmd">The <see cref="SCriptAPI.Commands.FeatureCommandResult"/> returned by the conversion</param>
        /// <returns>The re-mapped feature ids with their locational attributes.</returns>
        private List<Tuple<SCriptAPI.FeatureId, List<SCriptAPI.LocationalAttributes.LocationalAttributeBase>>> PostProcessConversionResult(SCriptAPI.Commands.FeatureCommandResult resultCmd)
        {
            var result = new List<Tuple<SCriptAPI.FeatureId, List<SCriptAPI.LocationalAttributes.LocationalAttributeBase>>>();
            foreach (var kvp in resultCmd.FeatureIDRealWorldObjectIdPairList ?? new List<KeyValuePair<string, string>>())
            {
                Feature f;
                if (FeatureList.TryGetValue(kvp.Value, out f))
                {
                    // Throws FormatException if the returned object id is not an integer.
                    f.Id = int.Parse(kvp.Key);
                    // Only features that carry locational attributes are returned for the
                    // follow-up update.
                    if (f.LocationalAttributes != null && f.LocationalAttributes.Count > 0)
                    {
                        result.Add(new Tuple<SCriptAPI.FeatureId, List<SCriptAPI.LocationalAttributes.LocationalAttributeBase>>(f.FeatureId, f.LocationalAttributes));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Utiltity method to update position-sensitive (e.g. chainage) attributes to a vector or point feature set.
        /// </summary>
        /// <param name="locationalAttributesList">The feature ids with the locational attributes to set.</param>
        private static void SetLocationalAttributes(List<Tuple<SCriptAPI.FeatureId, List<SCriptAPI.LocationalAttributes.LocationalAttributeBase>>> locationalAttributesList)
        {
            // An empty list skips the transaction entirely.
            if (locationalAttributesList.Count > 0)
            {
                // The attribute update runs inside a transaction that is always ended, even if the
                // update throws.
                TaskConnectionManager.StartTransaction();
                try
                {
                    NDAPI.Instance.SetLocationalAttributes(locationalAttributesList);
                }
                finally
                {
                    TaskConnectionManager.EndTransaction();
                }
            }
        }

        /// <summary>
        /// Displays the Conversion Rule Editor
        /// </summary>
        public void ShowConversionRuleEditor()
        {
            // Does nothing without an active session.
            if (m_Task == null || string.IsNullOrEmpty(TempDbGuid))
            {
                return;
            }
            NDAPI.Instance.ShowConversionRuleEditor(m_Task.GUID, TempDbGuid, false, false);
        }
    }
}
