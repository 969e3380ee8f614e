namespace Cyvovo.Novapoint.Service
{
    /// <summary>
    /// Metode til bestemmelse af højde
    /// </summary>
    public enum HeightExtendMedthod
    {
        /// <summary>
        /// Use model height
        /// </summary>
        Model = 0,

        /// <summary>
        /// Use window data height
        /// </summary>
        WindowData = 1,

        /// <summary>
        /// Use surface height
        /// </summary>
        Surface = 2,

        /// <summary>
        /// Use custom height
        /// </summary>
        Custom = 3
    }
}
