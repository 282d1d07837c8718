/*
 * Loads and saves the settings session, opening a short-lived context from the factory for each
 * call.
 */
using System;
using System.Linq;
using Evderio.ZALLELIO.Perfection.RGO.DataContext.Interfaces;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Model.Interfaces;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Services;
using Evderio.ZALLELIO.Perfection.RGO.Entities;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Model
{
    public class SessionWorker : ISessionWorker
    {
        private readonly IContextFactory mContextFactory;

        public SessionWorker(IContextFactory contextFactory)
        {
            mContextFactory = contextFactory;
        }

        /// <summary>
        /// Сохраненная сессия, либо новая за текущий год.
        /// </summary>
        public Session GetSession()
        {
            using (var lContext = mContextFactory.GetContext())
            {
                // Only the first stored row is read; with none, an unsaved session for the current
                // year comes back with Id 0.
                return lContext.Set<Session>().FirstOrDefault() ?? new Session { Period = DateTime.Now.Year };
            }
        }

        public void SaveSession(Session session)
        {
            using (var lContext = mContextFactory.GetContext())
            {
                // Id 0 marks a session never saved, so it is added without a lookup; otherwise the
                // stored row receives the passed values through CloneTo.
                var lStored = session.Id == 0 ? null : lContext.Set<Session>().Find(session.Id);
                if (lStored == null)
                    lContext.Set<Session>().Add(session);
                else
                    session.CloneTo(lStored);
                lContext.SaveChanges();
            }
        }
    }
}
