/*
 * Gives implementers a read-only ITranslateService for looking up translated strings by key.
 */
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.ViewModels.Interfaces
{
    public interface ITranslateAware
    {
        ITranslateService TranslateService { get; }
    }
}
