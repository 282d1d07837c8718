/*
 * Organization fields shared by the entities; DeregistrationDate is nullable so that a missing
 * date can stay unset.
 */
using System;

namespace Evderio.ZALLELIO.Perfection.RGO.MDBWork.Entities
{
    public class OrganizationBase
    {
        public string RegistrationNumber { get; set; }
        public string OKPO { get; set; }
        public string INN { get; set; }
        public string Name { get; set; }
        public DateTime? DeregistrationDate { get; set; }
    }
}
