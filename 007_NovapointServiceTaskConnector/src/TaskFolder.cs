namespace Novapoint.Service.TaskConnector
{
    public class TaskFolder
    {
        /// <summary>
        /// The object id of the folder
        /// </summary>
        public int Id { get; internal set; }
        
        /// <summary>
        /// The name of the folder
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Leaves Id at 0 and Name null. The setters are internal, so callers outside the assembly
        /// cannot fill them.
        /// </summary>
        public TaskFolder()
        { }
        
        //For mocking
        internal TaskFolder(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
