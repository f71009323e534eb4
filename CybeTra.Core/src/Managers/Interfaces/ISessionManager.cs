/*
 * Exposes a read-only SessionId and a method that generates a new one.
 */
using System;

namespace CybeTra.Core.Managers.Interfaces
{
    public interface ISessionManager
    {
        String SessionId { get; }
        void GenerateSessionId();
    }
}
