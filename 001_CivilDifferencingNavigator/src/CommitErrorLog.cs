namespace CivilDifferencingNavigator
{
    /// <summary>The per-instance errors of the program's commits, shown as a list.</summary>
    public class CommitErrorLog : ErrorListForm
    {
        public CommitErrorLog() : base("Commit Error Log") { }

        public void AddErrorItem(string error)
        {
            Add(error);
        }
    }
}
