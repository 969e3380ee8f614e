/*
 * Lists the result codes this connector reports: NoError is zero and every failure is negative.
 * Exception turns a code into its message, and Utilities translates native NDAPI return codes into
 * these members before throwing.
 */
namespace Novapoint.Service.TaskConnector
{
    public enum ErrorCode
    {
        NoError = 0,
        QuadriIsNotRunning = -1,
        NvdbError = -2,
        NoCurrentBinder = -3,
        NoActiveModel = -4,
        NoProject = -5,
        NoTemplate = -6,
        TaskCouldNotBeCreated = -7,
        TaskParentNotFound = -8,
        TaskParentCouldNotBeCreated = -9,
        TaskNotFound = -10,
        InvalidParam = -11,
        TemplateFolderDoesNotExist = -12,
        TaskIsReadOnly = -13,
        TaskCouldNotBeDeleted = -14,
        TaskCouldNotBeUnDeleted = -15,
        FeatureNotFound = -16,
        InvalidSession = -17,
        ConversionFilenameIsEmpty = -18,
        CouldNotFindSuitableFeatureType = -19,
        QueryIsNotValid = -20,
        CannotDeleteTaskWithSuccessors = -21,
        IncompatibleMajorVersions = -22,
        IncompatibleMinorVersions = -23,
        NDAPINotActive = -24,
        ConnectionToQuadriFailed = -25,
        TextureFileNotFound = -26,
        DuplicateFilename = -27,
        TaskIsNotTextureTask = -28,
        /// <summary>
        /// Values are not contiguous. Exception's message switch has a case per member, so a new
        /// member without its own case gets the unknown-error text.
        /// </summary>
        CommandDidNotRun = -100,
        UnknownError = -1000
    }
}
