using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Evderio.ZALLELIO.Perfection.RGO.Entities
{
    /// <summary>
    /// Субъект РФ
    /// </summary>
    [Table("SubjectRF")]
    public class SubjectRF
    {
        /// <summary>
        /// Код субъекта РФ
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Code { get; set; }

        /// <summary>
        /// Наименование субъекта РФ
        /// </summary>
        [StringLength(200)]
        public string Name { get; set; }
    }
}
