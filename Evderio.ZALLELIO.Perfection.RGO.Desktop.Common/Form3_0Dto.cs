/*
 * Carries one form's header data as plain auto-properties with no logic: a SubjectRF string,
 * integer Region and Year, two parallel contact groups prefixed OUIV and RIAC, and signatory and
 * executor details.
 */
namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos
{
    /// <summary>
    /// Nothing is validated or initialized here, so any string left unset stays null and Region and
    /// Year stay 0.
    /// </summary>
    public class Form3_0Dto
    {
        public string SubjectRF { get; set; }

        public int Region { get; set; }

        public int Year { get; set; }

        public string OUIVComplexName { get; set; }

        public string OUIVAddress { get; set; }

        public string OUIVHead { get; set; }

        public string OUIVOperator { get; set; }

        public string OUIVPhone { get; set; }

        public string OUIVFax { get; set; }

        public string OUIVEmail { get; set; }

        public string RIACComplexName { get; set; }

        public string RIACAddress { get; set; }

        public string RIACHead { get; set; }

        public string RIACOperator { get; set; }

        public string RIACPhone { get; set; }

        public string RIACFax { get; set; }

        public string RIACEmail { get; set; }

        public string SignatoryPosition { get; set; }

        public string SignatoryName { get; set; }

        public string ExecutorPosition { get; set; }

        public string ExecutorName { get; set; }

        public string ExecutorPhone { get; set; }

        public string ExecutorEmail { get; set; }

        public string OUIVOUSUCName { get; set; }

        public string RIACShortName { get; set; }

        public string RIACFullName { get; set; }

        public string OUIVFullName { get; set; }

        /// <summary>
        /// These header and operator properties are independent of OUIVHead and OUIVOperator (and
        /// the RIAC ones of RIACHead), so setting one never changes the other.
        /// </summary>
        public string OUIVHeaderPosition { get; set; }

        public string OUIVHeaderFullName { get; set; }

        public string OUIVOperatorPosition { get; set; }

        public string OUIVOperatorFullName { get; set; }

        public string RIACHeaderPosition { get; set; }

        public string RIACHeaderFullName { get; set; }
    }
}
