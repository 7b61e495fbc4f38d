namespace Essbase
{
    /// <summary>
    /// Информация об ошибке
    /// </summary>
    public sealed class EssbaseErrorInfo
    {
        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="errorMessage">Сообщение об ошибке</param>
        public EssbaseErrorInfo(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        public string ErrorMessage { get; }

        /// <summary>
        /// Пустая информация об ошибке
        /// </summary>
        public static EssbaseErrorInfo Empty { get; } = new EssbaseErrorInfo(string.Empty);
    }
}
