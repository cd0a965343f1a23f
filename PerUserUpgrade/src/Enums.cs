/*
 * Declares progress command priorities and the language codes that select message tables.
 */
namespace PerUserUpgrade
{
    public enum CommandPriority
    {
        Low = 0,
        High = 1
    }

    public enum LanguageCode
    {
        English = 1033,
        CanadianFrench = 3084
    }
}
