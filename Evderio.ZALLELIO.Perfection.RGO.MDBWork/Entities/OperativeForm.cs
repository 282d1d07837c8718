/*
 * Plain data holder for an operative form: its Id, OrgId, PeriodEnd date and FormType text.
 */
using System;

namespace Evderio.ZALLELIO.Perfection.RGO.MDBWork.Entities
{
    public class OperativeForm
    {
        public int Id { get; set; }
        public int OrgId { get; set; }
        public DateTime PeriodEnd { get; set; }
        public string FormType { get; set; }
    }
}
