/*
 * Looks up a translated string by its key.
 */
namespace CybeTra.Core.Services.Interfaces
{
    public interface ITranslateService
    {
        string GetTranslatedString(string key);
    }
}
