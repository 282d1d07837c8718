/*
 * Reflection helpers that copy, compare and length-check entities, plus the mapping from a region
 * profile to the form 3.0 report header. CloneTo is how the workers push edited values onto stored
 * entities, and DClone builds a copy on top of it. StringLengthCheck reads the [StringLength]
 * attribute by property name. The header mapping copies profile fields one to one and fills
 * combined fields through ComplexName and Person.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos;
using Evderio.ZALLELIO.Perfection.RGO.Entities;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Services
{
    /// <summary>
    /// Копирование, сравнение и проверка сущностей, форма 3.0 из профиля региона.
    /// </summary>
    public static class ProfileExtensions
    {
        /// <summary>
        /// Копия сущности.
        /// </summary>
        public static T DClone<T>(this T source) where T : new()
        {
            // The copy is shallow: property values, references included, are assigned as they
            // stand.
            var lClone = new T();
            source.CloneTo(lClone);
            return lClone;
        }

        /// <summary>
        /// Копирует значения всех свойств в указанную сущность.
        /// </summary>
        public static void CloneTo<T>(this T source, T target)
        {
            // Properties come from the static type T, not the runtime type, and any that cannot be
            // both read and written are skipped.
            foreach (var lProperty in typeof(T).GetProperties().Where(x => x.CanRead && x.CanWrite))
                lProperty.SetValue(target, lProperty.GetValue(source));
        }

        /// <summary>
        /// Значения всех свойств равны.
        /// </summary>
        public static bool EqualWith<T>(this T source, T other)
        {
            // Equals on the boxed values compares strings and numbers by value, treats two nulls
            // as equal and leaves other objects to their own Equals.
            return typeof(T).GetProperties().All(x => Equals(x.GetValue(source), x.GetValue(other)));
        }

        /// <summary>
        /// Значение проходит ограничение длины [StringLength] свойства propertyName сущности owner (null проходит).
        /// </summary>
        public static bool StringLengthCheck(this string value, object owner, string propertyName)
        {
            // The attribute is found on the runtime type of owner by property name; a missing
            // property or no attribute means no limit applies.
            var lAttribute = owner.GetType().GetProperty(propertyName)?
                .GetCustomAttributes(typeof(StringLengthAttribute), true).OfType<StringLengthAttribute>().FirstOrDefault();
            // StringLengthAttribute.IsValid checks the maximum and any MinimumLength; for example
            // a 201-character value against a limit of 200 fails.
            return value == null || lAttribute == null || lAttribute.IsValid(value);
        }

        /// <summary>
        /// Шапка отчета (форма 3.0) из профиля региона; субъект и год задает процессор.
        /// </summary>
        public static Form3_0Dto Form30FromTheSubject(this RGORegionProfile profile)
        {
            // Fields built by Person and ComplexName join two profile fields each, so they follow
            // any change to either part.
            return new Form3_0Dto
            {
                Region = profile.RegionCode,
                SignatoryPosition = profile.SignatoryPosition,
                SignatoryName = profile.SignatoryFullname,
                OUIVFullName = profile.OUIVName,
                OUIVOUSUCName = profile.OUIVOUSUCName,
                OUIVComplexName = ComplexName(profile.OUIVName, profile.OUIVOUSUCName),
                OUIVAddress = profile.OUIVActualAddress,
                OUIVHeaderPosition = profile.OUIVHeadPosition,
                OUIVHeaderFullName = profile.OUIVHeadFullname,
                OUIVHead = Person(profile.OUIVHeadPosition, profile.OUIVHeadFullname),
                OUIVOperatorPosition = profile.OUIVExecutorPosition,
                OUIVOperatorFullName = profile.OUIVExecutorFullname,
                OUIVOperator = Person(profile.OUIVExecutorPosition, profile.OUIVExecutorFullname),
                OUIVPhone = profile.OUIVPhoneNumber,
                OUIVFax = profile.OUIVFaxNumber,
                OUIVEmail = profile.OUIVEmail,
                RIACFullName = profile.RIACName,
                RIACShortName = profile.RIACShortName,
                RIACComplexName = ComplexName(profile.RIACName, profile.RIACShortName),
                RIACAddress = profile.RIACActualAddress,
                RIACHeaderPosition = profile.RIACHeadPosition,
                RIACHeaderFullName = profile.RIACHeadFullname,
                RIACHead = Person(profile.RIACHeadPosition, profile.RIACHeadFullname),
                RIACOperator = Person(profile.RIACExecutorPosition, profile.RIACExecutorFullname),
                RIACPhone = profile.RIACPhoneNumber,
                RIACFax = profile.RIACFaxNumber,
                RIACEmail = profile.RIACEmail,
                ExecutorPosition = profile.RIACExecutorPosition,
                ExecutorName = profile.RIACExecutorFullname,
                ExecutorPhone = profile.RIACExecutorPhoneNumber,
                ExecutorEmail = profile.RIACExecutorEmail
            };
        }

        // Наименование с сокращенным в скобках, как у организаций источников: " ()" отбрасывается
        private static string ComplexName(string name, string shortName)
        {
            // Example: ("Центр", "ЦР") gives "Центр (ЦР)"; with a null or empty short name the
            // text "Центр ()" loses " ()" and becomes "Центр".
            return (name + " (" + shortName + ")").Replace(" ()", "");
        }

        // Должность и ФИО
        private static string Person(string position, string fullname)
        {
            // Null parts concatenate as empty text and Trim removes the separator left over, so
            // ("Министр", null) gives "Министр".
            return (position + " " + fullname).Trim();
        }
    }
}
