namespace CivilDifferencingNavigator
{
    /// <summary>The per-instance errors of the differencing dialog's preview writes, shown as a list.</summary>
    public class DesignSyncCommitErrorLog : ErrorListForm
    {
        public DesignSyncCommitErrorLog() : base("DesignSync Commit Error Log") { }

        public void AddItem(string error)
        {
            Add(error);
        }
    }
}
