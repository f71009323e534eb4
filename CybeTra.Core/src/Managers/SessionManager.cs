/*
 * Holds a session id that stays empty until GenerateSessionId replaces it with a new GUID, an
 * underscore and the current UTC tick count.
 */
using System;
using CybeTra.Core.Managers.Interfaces;

namespace CybeTra.Core.Managers
{
    public class SessionManager : ISessionManager
    {
        public string sessionId = string.Empty;

        public string SessionId
        {
            get { return sessionId; }
        }

        public void GenerateSessionId()
        {
            string guid = Guid.NewGuid().ToString();
            long timestamp = DateTime.UtcNow.Ticks;
            sessionId = $"{guid}_{timestamp}";
        }
    }
}
