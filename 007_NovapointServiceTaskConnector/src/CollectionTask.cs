/*
 * Represents a collection task whose selection text is stored under the SELECTION property key.
 * The same selection is also exposed as a Query bound to this task and that key.
 */
using Cyvovo.Novapoint.NDAPI;
using Cyvovo.Novapoint.Service;

namespace Novapoint.Service.TaskConnector
{
    public class CollectionTask : Task
    {
        private const string PROPERTY_NAME_CODE_SELECTION = "SELECTION";
        internal CollectionTask(TaskType type) : base(type) { }

        public string CodeSelection
        {
            get
            {
                return GetProperty(PROPERTY_NAME_CODE_SELECTION);
            }
            set
            {
                SetProperty(PROPERTY_NAME_CODE_SELECTION, value);
            }
        }
        public override DCM_NDAPI.TaskCategories Category
        {
            get { return DCM_NDAPI.TaskCategories.DCM_TASKCATEGORY_COLLECTION; }
        }

        /// <summary>
        /// Returns a new Query object on each read, built from this task and the SELECTION key.
        /// </summary>
        public Query SelectionQuery
        {
            get { return new Query(this, PROPERTY_NAME_CODE_SELECTION); }
        }
    }
}
