namespace Cyvovo.Novapoint.NDAPI
{
    /// <summary>
    /// Return codes of the DCM_NDAPI calls that callers switch on by name.
    /// </summary>
    public static class NDAPIConstants
    {
        public const int NDAPI_OK = 0;
        public const int NDAPI_ERR_NO_QUADRI = -2;
        public const int NDAPI_ERR_NO_BINDER = -3;
        public const int NDAPI_ERR_NO_TASK_ACTIVE = -4;
        public const int NDAPI_ERR_NOT_FOUND = -5;
        public const int NDAPI_ERR_INVALID_FEATURE_ID = -6;
        public const int NDAPI_ERR_INVALID_QUERY_NAME = -7;
        public const int NDAPI_ERR_NO_QUADRI_WAITING = -8;
        public const int NDAPI_ERR_NVDB = 101;
    }
}
