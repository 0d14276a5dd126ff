namespace ObroTra.Converters
{
    /// <summary>
    /// True when a sales document carries a registration number (non-blank text).
    /// </summary>
    public class RegistrationIsVisibleConverter : FinanceIsVisibleConverter
    {
    }
}
