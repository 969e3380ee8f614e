/*
 * Supplies the host's audit-trail hooks to DesignSync. It keeps primary schema names and a
 * transform handler set by callers. When a source object set is built, it attaches the
 * connection's change-set preprocessor to it.
 */
using Bentley.ECObjects.Schema;
using Bentley.DesignSync.Differencing.ObjectSets;
using Bentley.ECExchange.Utils;
using Bentley.DesignSync;
using Bentley.ECObjects;
using Bentley.DesignSync.DesignViewer;
using Bentley.DesignSync.Interfaces;

namespace CivilDifferencingNavigator
{
    public class HostManagerDSAuditTrail : IHostAppAuditTrail
    {
        ITransformHandler m_transformationHandler;
        string[] m_primarySchemasName;

        public override ITransformHandler GetSchemaTransformHandler()
        {
            return null;
        }

        public override string[] GetPrimarySchemasName()
        {
            // Returns the array passed to SetPrimarySchemasName, or null if that method has not
            // been called.
            return m_primarySchemasName;
        }

        public void SetTransformationHandler(ITransformHandler transformHandler)
        {
            m_transformationHandler = transformHandler;
        }

        public void SetPrimarySchemasName(string[] schemasName)
        {
            m_primarySchemasName = schemasName;
        }

        public override ISourceObjectSet GetSourceObjectSet(string recentRevision, string pastRevision,
                                                            DesignSyncConnection designSyncConnection,
                                                            IHostAppDifferencingControl hostAppDifferencingControl)
        {
            // The base implementation builds the set. This override only adds the preprocessor
            // afterwards, so the set's other contents come from the base.
            ISourceObjectSet sourceObjectSet = base.GetSourceObjectSet(recentRevision, pastRevision, designSyncConnection, hostAppDifferencingControl);
            // The `as` cast gives null when the connection's callback is not a
            // ChangeSetPreprocessor. In that case the set's preprocess handler is set to null.
            ChangeSetPreprocessor preProcessingHandler = designSyncConnection.GetChangeSetPreprocessorCallback() as ChangeSetPreprocessor; 
            sourceObjectSet.ChangeSetPreprocessHandler = preProcessingHandler;
            return sourceObjectSet;
        }
    }
}
