/*
 * Holds a list of per-organization report rows, each pairing identifying strings with an optional
 * deregistration date and three optional counts.
 */
using System;
using System.Collections.Generic;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos
{
    public class Form3_1Dto
    {
        public List<OrganizationReport> OrganizationReports { get; set; }
    }

    public class OrganizationReport
    {
        public string Key { get; set; }

        public string RegistrationNumber { get; set; }

        public string OKPO { get; set; }

        public string Name { get; set; }

        public DateTime? DeregistrationDate { get; set; }

        public string Documents { get; set; }

        /// <summary>
        /// Nullable counts keep an unset value, null, apart from a real count of 0.
        /// </summary>
        public int? InventarisationCount { get; set; }

        public int? OperationalFormCount { get; set; }

        public int? AnnualFormCount { get; set; }
    }
}
