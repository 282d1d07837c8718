using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Evderio.ZALLELIO.Perfection.RGO.Entities
{
    /// <summary>
    /// Сессия с данными
    /// </summary>
    [Table("Session")]
    public class Session
    {
        /// <summary>
        /// Идентификатор сессии
        /// </summary>
        [Key]
        public long Id { get; set; }

        /// <summary>
        /// Код субъекта РФ
        /// </summary>
        public int SubjectCode { get; set; }

        /// <summary>
        /// Период отчётности в формате yyyy01 для ежеквартальной отчётности или yyyy00 для годовой отчётности
        /// </summary>
        public int Period { get; set; }

        /// <summary>
        /// Тип документа
        /// </summary>
        public int DocumentType { get; set; }

        /// <summary>
        /// Источник данных по итогам отчётного периода
        /// </summary>
        [StringLength(255)]
        public string OperationalSource { get; set; }

        /// <summary>
        /// Источник данных за год
        /// </summary>
        [StringLength(255)]
        public string AnnualSource { get; set; }
    }
}
