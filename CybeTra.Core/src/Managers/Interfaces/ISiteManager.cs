/*
 * Retrieves sites as an observable SitesModel, taking no arguments.
 */
using System;
using CybeTra.Core.Models.API.ResponseData.Sites;

namespace CybeTra.Core.Managers.Interfaces
{
    public interface ISiteManager
    {
        IObservable<SitesModel> RetrieveSites();
    }
}
