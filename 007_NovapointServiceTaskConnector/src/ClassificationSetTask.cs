/*
 * Represents a classification set task whose children are read as classification tasks. It exposes
 * its STANDARD property and reloads its child task types through a lookup by GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.NDAPI;
using Cyvovo.Novapoint.Service;


namespace Novapoint.Service.TaskConnector
{
    public class ClassificationSetTask : Task
    {
        private const string PROPERTY_NAME_STANDARD = "STANDARD";

        internal ClassificationSetTask(TaskType type) : base(type) { }

        /// <summary>
        /// Builds a new list on every read by casting each base child. Cast throws
        /// InvalidCastException if any child is not a ClassificationTask.
        /// </summary>
        public List<ClassificationTask> ChildTasks
        {
            get { return base.ChildTasks.Cast<ClassificationTask>().ToList(); }
        }

        /// <summary>
        /// Looks this task up again by GUID and adds classification-category children with a filter
        /// that accepts every child. It then replaces the stored child task types with the ones
        /// just fetched.
        /// </summary>
        public void RetrieveClassificationTasks()
        {
            TaskType type = TaskConnectionManager.GetTaskTypeByGUID(this.GUID, true); //overschrijf alle childtasks met de childtasks van klassifikationslagret.
            AddTaskTypeChildren(type, DCM_NDAPI.TaskCategories.DCM_TASKCATEGORY_CLASSIFICATION, (x) => { return true; });
            m_taskType.ChildTaskTypes = type.ChildTaskTypes;
        }

        public string Standard
        {
            get { return GetProperty(PROPERTY_NAME_STANDARD); }
            set { SetProperty(PROPERTY_NAME_STANDARD, value); }
        }

        public override DCM_NDAPI.TaskCategories Category
        {
            get { return DCM_NDAPI.TaskCategories.DCM_TASKCATEGORY_CLASSIFICATIONSET; }
        }

        public ClassificationTask CreateClassificationTask(String name)
        {
            ClassificationTask childItem = ClassificationTask.CreateClassificationTask(name, this);
            this.ChildTasks.Add(childItem);
            return childItem;
        }
    }
}
