/*
 * Wraps an ErrorCode in an exception whose message is picked from ErrorMessages by that code. Code
 * outside this assembly can read Code but cannot construct one, since the constructor is internal;
 * helpers such as those in Utilities build it after translating a native failure code. Because the
 * class shares the name of System.Exception, code inside this namespace that writes Exception
 * resolves to this type, not the base.
 */
using System;

namespace Novapoint.Service.TaskConnector
{
    public class Exception : System.Exception
    {
        /// <summary>
        /// Kept alongside the message so callers can branch on the code rather than parse the text.
        /// </summary>
        public ErrorCode Code { get; }

        /// <summary>
        /// The message is computed in the base-constructor call, before Code is assigned, so
        /// GetMessageFromErrorCode must stay static and must not read instance state.
        /// </summary>
        internal Exception(ErrorCode errorCode) : base(GetMessageFromErrorCode(errorCode))
        {
            Code = errorCode;
        }

        /// <summary>
        /// Returns the ErrorMessages text for each named member, while NoError yields an empty
        /// string rather than a message. UnknownError has no case of its own and, like any integer
        /// cast to ErrorCode that matches no member, falls to the default; for example
        /// (ErrorCode)(-50) gives the unknown-error text.
        /// </summary>
        internal static string GetMessageFromErrorCode(ErrorCode errorCode)
        {
            switch (errorCode)
            {
                case ErrorCode.TaskIsNotTextureTask:
                    return ErrorMessages.TaskIsNotTextureTask;
                case ErrorCode.DuplicateFilename:
                    return ErrorMessages.DuplicateFilename;
                case ErrorCode.TextureFileNotFound:
                    return ErrorMessages.TextureFileNotFound;
                case ErrorCode.ConnectionToQuadriFailed:
                    return ErrorMessages.ConnectionToQuadriFailed;
                case ErrorCode.NDAPINotActive:
                    return ErrorMessages.NDAPINotActive;
                case ErrorCode.IncompatibleMinorVersions:
                    return ErrorMessages.IncompatibleMinorVersions;
                case ErrorCode.IncompatibleMajorVersions:
                    return ErrorMessages.IncompatibleMajorVersions;
                case ErrorCode.CannotDeleteTaskWithSuccessors:
                    return ErrorMessages.CannotDeleteTaskWithSuccessors;
                case ErrorCode.QueryIsNotValid:
                    return ErrorMessages.QueryIsNotValid;
                case ErrorCode.CouldNotFindSuitableFeatureType:
                    return ErrorMessages.CouldNotFindSuitableFeatureType;
                case ErrorCode.ConversionFilenameIsEmpty:
                    return ErrorMessages.ConversionFilenameIsEmpty;
                case ErrorCode.InvalidParam:
                    return ErrorMessages.InvalidParam;
                case ErrorCode.NoError:
                    return String.Empty;
                case ErrorCode.QuadriIsNotRunning:
                    return ErrorMessages.QuadriIsNotRunning;
                case ErrorCode.NvdbError:
                    return ErrorMessages.NvdbError;
                case ErrorCode.NoCurrentBinder:
                    return ErrorMessages.NoCurrentBinder;
                case ErrorCode.NoActiveModel:
                    return ErrorMessages.NoActiveModel;
                case ErrorCode.NoProject:
                    return ErrorMessages.NoProject;
                case ErrorCode.TaskCouldNotBeCreated:
                    return ErrorMessages.TaskCouldNotBeCreated;
                case ErrorCode.NoTemplate:
                    return ErrorMessages.NoTemplate;
                case ErrorCode.TaskParentNotFound:
                    return ErrorMessages.TaskParentNotFound;
                case ErrorCode.TaskParentCouldNotBeCreated:
                    return ErrorMessages.TaskParentCouldNotBeCreated;
                case ErrorCode.TaskNotFound:
                    return ErrorMessages.TaskNotFound;
                case ErrorCode.TemplateFolderDoesNotExist:
                    return ErrorMessages.TemplateFolderDoesNotExist;
                case ErrorCode.TaskIsReadOnly:
                    return ErrorMessages.TaskIsReadOnly;
                case ErrorCode.TaskCouldNotBeDeleted:
                    return ErrorMessages.TaskCouldNotBeDeleted;
                // The enum member and the resource name differ in casing (UnDeleted versus
                // Undeleted); both names are used as they stand.
                case ErrorCode.TaskCouldNotBeUnDeleted:
                    return ErrorMessages.TaskCouldNotBeUndeleted;
                case ErrorCode.FeatureNotFound:
                    return ErrorMessages.FeatureNotFound;
                case ErrorCode.InvalidSession:
                    return ErrorMessages.InvalidSession;
                case ErrorCode.CommandDidNotRun:
                    return ErrorMessages.CommandDidNotRun;
                default:
                    return ErrorMessages.UnknownError;
            }
        }
    }
}
