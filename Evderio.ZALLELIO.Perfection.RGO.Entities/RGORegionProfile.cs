using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Evderio.ZALLELIO.Perfection.RGO.Entities
{
    /// <summary>
    /// Профиль региона для передачи данных БУГУ -ОУ ОУИВ РОИВ ВВ
    /// </summary>
    [Table("RGORegionProfile")]
    public class RGORegionProfile
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int RegionCode { get; set; }

        /*
         *  Ф.И.О. и должность подписантов докладов
         */

        /// <summary>
        /// Должность подписанта
        /// </summary>
        [StringLength(200)]
        public string SignatoryPosition { get; set; }

        /// <summary>
        /// ФИО подписанта
        /// </summary>
        [StringLength(400)]
        public string SignatoryFullname { get; set; }

        /*
         * Данные ОУИВ
         */

        /// <summary>
        /// Наименование ОУИВ 
        /// </summary>
        [StringLength(500)]
        public string OUIVName { get; set; }

        /// <summary>
        /// Полное наименование ОУИВ 
        /// </summary>
        [StringLength(200)]
        public string OUIVOUSUCName { get; set; }

        /// <summary>
        /// Адрес нахождения по факту в соответствии с уставом
        /// </summary>
        [StringLength(1000)]
        public string OUIVActualAddress { get; set; }

        /// <summary>
        /// Должность руководителя
        /// </summary>
        [StringLength(200)]
        public string OUIVHeadPosition { get; set; }

        /// <summary>
        /// ФИО руководителя
        /// </summary>
        [StringLength(400)]
        public string OUIVHeadFullname { get; set; }

        /// <summary>
        /// Должность ответственного
        /// </summary>
        [StringLength(200)]
        public string OUIVExecutorPosition { get; set; }

        /// <summary>
        /// ФИО ответственного
        /// </summary>
        [StringLength(400)]
        public string OUIVExecutorFullname { get; set; }


        /// <summary>
        /// Номер телефона
        /// </summary>
        [StringLength(100)]
        public string OUIVPhoneNumber { get; set; }

        /// <summary>
        /// Номер факса
        /// </summary>
        [StringLength(100)]
        public string OUIVFaxNumber { get; set; }

        /// <summary>
        /// Адрес электронной почты
        /// </summary>
        [StringLength(100)]
        public string OUIVEmail { get; set; }

        /*
         * Данные РИАЦ
         */

        /// <summary>
        /// Полное наименование РИАЦ
        /// </summary>
        [StringLength(500)]
        public string RIACName { get; set; }
        
        /// <summary>
        /// Сокращенное наименование РИАЦ
        /// </summary>
        [StringLength(200)]
        public string RIACShortName { get; set; }

        /// <summary>
        /// Адрес нахождения по факту в соответствии с уставом
        /// </summary>
        [StringLength(1000)]
        public string RIACActualAddress { get; set; }

        /// <summary>
        /// Должность руководителя
        /// </summary>
        [StringLength(200)]
        public string RIACHeadPosition { get; set; }

        /// <summary>
        /// ФИО руководителя
        /// </summary>
        [StringLength(400)]
        public string RIACHeadFullname { get; set; }

        /// <summary>
        /// Должность ответственного
        /// </summary>
        [StringLength(200)]
        public string RIACExecutorPosition { get; set; }

        /// <summary>
        /// ФИО ответственного
        /// </summary>
        [StringLength(400)]
        public string RIACExecutorFullname { get; set; }

        /// <summary>
        /// Номер телефона ответственного
        /// </summary>
        [StringLength(100)]
        public string RIACExecutorPhoneNumber { get; set; }

        /// <summary>
        /// Адрес электронной почты ответственного
        /// </summary>
        [StringLength(100)]
        public string RIACExecutorEmail { get; set; }

        /// <summary>
        /// Номер телефона
        /// </summary>
        [StringLength(100)]
        public string RIACPhoneNumber { get; set; }

        /// <summary>
        /// Номер факса
        /// </summary>
        [StringLength(100)]
        public string RIACFaxNumber { get; set; }

        /// <summary>
        /// Адрес электронной почты
        /// </summary>
        [StringLength(100)]
        public string RIACEmail { get; set; }
    }
}
