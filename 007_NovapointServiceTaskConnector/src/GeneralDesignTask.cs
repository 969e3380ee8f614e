/*
 * Represents a general design task, adding nothing to the base Task except its fixed GENERALDESIGN
 * category.
 */
using Cyvovo.Novapoint.NDAPI;
using Cyvovo.Novapoint.Service;


namespace Novapoint.Service.TaskConnector
{
    public class GeneralDesignTask : Task
    {
        internal GeneralDesignTask(TaskType type) : base(type) { }
        
        public override DCM_NDAPI.TaskCategories Category
        {
            get { return DCM_NDAPI.TaskCategories.DCM_TASKCATEGORY_GENERALDESIGN; }
        }
    }
}
