/*
 * Reads the whole subject directory, ordered by code.
 */
using System.Collections.Generic;
using System.Linq;
using Evderio.ZALLELIO.Perfection.RGO.DataContext.Interfaces;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Model.Interfaces;
using Evderio.ZALLELIO.Perfection.RGO.Entities;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Model
{
    public class SubjectsWorker : ISubjectsWorker
    {
        private readonly IContextFactory mContextFactory;

        public SubjectsWorker(IContextFactory contextFactory)
        {
            mContextFactory = contextFactory;
        }

        public IEnumerable<SubjectRF> GetAllSubjects()
        {
            using (var lContext = mContextFactory.GetContext())
            {
                // ToList runs the query before the context is disposed, so callers get a filled
                // list rather than a query bound to a closed context.
                return lContext.Set<SubjectRF>().OrderBy(x => x.Code).ToList();
            }
        }
    }
}
