/*
 * Wraps a classification task whose descriptive fields are all strings. Each field is read and
 * written through the base GetProperty and SetProperty under a fixed property key. New tasks are
 * created natively under a parent task's GUID, then loaded again by the returned id and wrapped.
 * If either step fails, an Exception carrying an ErrorCode is thrown. The same static creator
 * serves both nested classifications and ClassificationSetTask.
 */
using System;
using Cyvovo.Novapoint.NDAPI;
using Cyvovo.Novapoint.Service;


namespace Novapoint.Service.TaskConnector
{
    public class ClassificationTask : Task
    {
        /// <summary>
        /// These are the keys passed to GetProperty and SetProperty; changing one reads and writes
        /// a different stored property. SELECTION is also the key CollectionTask uses for its
        /// selection.
        /// </summary>
        private const string PROPERTY_NAME_CODE = "CODE";
        private const string PROPERTY_NAME_QUANTITY_TYPE = "QUANTITYTYPE";
        private const string PROPERTY_NAME_SCOPE = "SCOPE";
        private const string PROPERTY_NAME_MATERIALS = "MATERIALS";
        private const string PROPERTY_NAME_EXECUTION = "EXECUTION";
        private const string PROPERTY_NAME_TESTING = "TESTING";
        private const string PROPERTY_NAME_TOLERANCE = "TOLERANCE";
        private const string PROPERTY_NAME_QUANTITY_UNIT = "QUANTITYUNIT";
        private const string PROPERTY_NAME_CODE_DESCRIPTION = "CODEDESCRIPTION";
        private const string PROPERTY_NAME_CODE_SELECTION = "SELECTION";

        /// <summary>
        /// Passes the classification category and a filter that accepts every child to the base
        /// constructor.
        /// </summary>
        internal ClassificationTask(TaskType type) : base(type, DCM_NDAPI.TaskCategories.DCM_TASKCATEGORY_CLASSIFICATION, (x) => { return true; }) { }
        
        /// <summary>
        /// Creates the child under this task's GUID through the static helper and returns it; the
        /// helper throws on failure.
        /// </summary>
        public ClassificationTask CreateClassificationTask(String name)
        {
            ClassificationTask childItem = ClassificationTask.CreateClassificationTask(name, this);
            this.ChildTasks.Add(childItem);
            return childItem;
        }

        /// <summary>
        /// Two native steps share retCode. CreateTask yields the new task's id string, then
        /// GetTaskFromId loads its TaskType. If both return 0, the type is wrapped and returned.
        /// Otherwise the code of whichever call failed falls through: 101 maps to NvdbError and
        /// anything else to UnknownError.
        /// </summary>
        internal static ClassificationTask CreateClassificationTask(string name, Task parentTask)
        {
            String guid;
            int retCode = DCM_NDAPI.Instance.CreateTask(DCM_NDAPI.TaskCategories.DCM_TASKCATEGORY_CLASSIFICATION, name, out guid, DCM_NDAPI.EncodeBase64GUID(parentTask.GUID.ToString()));

            if (retCode == 0)
            {
                TaskType type;
                retCode = DCM_NDAPI.Instance.GetTaskFromId(guid, out type, true);
                if (retCode == 0)
                {
                    return new ClassificationTask(type);
                }
            }

            ErrorCode err = ErrorCode.UnknownError;
            const int DCM_E_NVDBERROR = 101;
            switch (retCode)
            {
                case DCM_E_NVDBERROR: err = ErrorCode.NvdbError; break;
                default: err = ErrorCode.UnknownError; break;
            }
            throw new Exception(err);
        }

        public string Code
        {
            get { return GetProperty(PROPERTY_NAME_CODE); }
            set { SetProperty(PROPERTY_NAME_CODE, value); }
        }

        public string CodeDescription
        {
            get { return GetProperty(PROPERTY_NAME_CODE_DESCRIPTION); }
            set { SetProperty(PROPERTY_NAME_CODE_DESCRIPTION, value); }
        }

        public string QuantityType
        {
            get { return GetProperty(PROPERTY_NAME_QUANTITY_TYPE); }
            set { SetProperty(PROPERTY_NAME_QUANTITY_TYPE, value); }
        }

        public string Scope
        {
            get { return GetProperty(PROPERTY_NAME_SCOPE); }
            set { SetProperty(PROPERTY_NAME_SCOPE, value); }
        }

        /// <summary>
        /// Like the other string properties here, it has no local state: each read and write goes
        /// through the base property store under its key.
        /// </summary>
        public string Materials   // property
        {
            get 
            {
                return GetProperty(PROPERTY_NAME_MATERIALS);
            }
            set 
            {
                SetProperty(PROPERTY_NAME_MATERIALS, value);
            }
        }
        public string Execution   // property
        {
            get
            {
                return GetProperty(PROPERTY_NAME_EXECUTION);
            }
            set
            {
                SetProperty(PROPERTY_NAME_EXECUTION, value);
            }
        }
        public string Testing   // property
        {
            get
            {
                return GetProperty(PROPERTY_NAME_TESTING);
            }
            set
            {
                SetProperty(PROPERTY_NAME_TESTING, value);
            }
        }

        public string Tolerance
        {
            get
            {
                return GetProperty(PROPERTY_NAME_TOLERANCE);
            }
            set
            {
                SetProperty(PROPERTY_NAME_TOLERANCE, value);
            }
        }

        public string QuantityUnit
        {
            get
            {
                return GetProperty(PROPERTY_NAME_QUANTITY_UNIT);
            }
            set
            {
                SetProperty(PROPERTY_NAME_QUANTITY_UNIT, value);
            }
        }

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

        /// <summary>
        /// Reports a fixed category for every instance, matching the category given to the base
        /// constructor.
        /// </summary>
        public override DCM_NDAPI.TaskCategories Category
        {
            get { return DCM_NDAPI.TaskCategories.DCM_TASKCATEGORY_CLASSIFICATION; }
        }
    }
}
