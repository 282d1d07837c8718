/*
 * Defines the database initializer for SQLiteContext. When the SQLite schema is dropped and
 * recreated because the model changed, Seed fills the SubjectRF table with a fixed reference list
 * of Russian Federation subjects, each with a numeric Code and a Russian name.
 * SQLiteContext.OnModelCreating creates this initializer with the model builder it is configuring
 * and registers it, so the initializer only exists once the entity types are being declared there.
 * Seed itself never calls SaveChanges; it only stages the rows on the context it is given.
 */
using Evderio.ZALLELIO.Perfection.RGO.Entities;
using SQLite.CodeFirst;
using System.Data.Entity;
using System.Linq;
namespace Evderio.ZALLELIO.Perfection.RGO.DataContext.SQLite
{
    /// <summary>
    /// Derives from the SQLite.CodeFirst initializer that drops and recreates the database file
    /// when the Code First model no longer matches the one the database was built with. Any change
    /// to the entities therefore discards existing data, and the seed rows are added again to the
    /// new, empty database.
    /// </summary>
    public class RGODbContextInitializer : SqliteDropCreateDatabaseWhenModelChanges<SQLiteContext>
    {
        /// <summary>
        /// The model builder must be the one being configured in OnModelCreating, because the base
        /// class builds the SQLite tables from it; this constructor adds nothing of its own.
        /// </summary>
        public RGODbContextInitializer(DbModelBuilder modelBuilder) : base(modelBuilder)
        {

        }
        /// <summary>
        /// Runs against a freshly created database, so the SubjectRF table is empty here and the
        /// rows are added without checking for existing ones.
        /// </summary>
        protected override void Seed(SQLiteContext context)
        {
            // Holds 85 subjects: codes 1 through 79 in an unbroken run, then 83, 86, 87, 89, 91
            // and 92, with no entries for the numbers between them. Code is therefore not a
            // position in the list; for example, Code 83 is the 80th entry.
            var subjects = new System.Collections.Generic.List<SubjectRF> { 
                    new SubjectRF { Code = 1 , Name = "Республика Адыгея" }
                    , new SubjectRF { Code = 2 , Name = "Республика Башкортостан" }
                    , new  SubjectRF { Code = 3 , Name = "Республика Бурятия" }
                    , new  SubjectRF { Code = 4 , Name = "Республика Алтай" }
                    , new  SubjectRF { Code = 5 , Name = "Республика Дагестан" }
                    , new  SubjectRF { Code = 6 , Name = "Республика Ингушетия" }
                    , new  SubjectRF { Code = 7 , Name = "Кабардино-Балкарская Республика" }
                    , new  SubjectRF { Code = 8 , Name = "Республика Калмыкия" }
                    , new  SubjectRF { Code = 9 , Name = "Карачаево-Черкесская Республика" }
                    , new  SubjectRF { Code = 10 , Name = "Республика Карелия" }
                    , new  SubjectRF { Code = 11 , Name = "Республика Коми" }
                    , new  SubjectRF { Code = 12 , Name = "Республика Марий Эл" }
                    , new  SubjectRF { Code = 13 , Name = "Республика Мордовия" }
                    , new  SubjectRF { Code = 14 , Name = "Республика Саха (Якутия)" }
                    , new  SubjectRF { Code = 15 , Name = "Республика Северная Осетия - Алания" }
                    , new  SubjectRF { Code = 16 , Name = "Республика Татарстан (Татарстан)" }
                    , new  SubjectRF { Code = 17 , Name = "Республика Тыва" }
                    , new  SubjectRF { Code = 18 , Name = "Удмуртская Республика" }
                    , new  SubjectRF { Code = 19 , Name = "Республика Хакасия" }
                    , new  SubjectRF { Code = 20 , Name = "Чеченская Республика" }
                    , new  SubjectRF { Code = 21 , Name = "Чувашская Республика - Чувашия" }
                    , new  SubjectRF { Code = 22 , Name = "Алтайский край" }
                    , new  SubjectRF { Code = 23 , Name = "Краснодарский край" }
                    , new  SubjectRF { Code = 24 , Name = "Красноярский край" }
                    , new  SubjectRF { Code = 25 , Name = "Приморский край" }
                    , new  SubjectRF { Code = 26 , Name = "Ставропольский край" }
                    , new  SubjectRF { Code = 27 , Name = "Хабаровский край" }
                    , new  SubjectRF { Code = 28 , Name = "Амурская область" }
                    , new  SubjectRF { Code = 29 , Name = "Архангельская область" }
                    , new  SubjectRF { Code = 30 , Name = "Астраханская область" }
                    , new  SubjectRF { Code = 31 , Name = "Белгородская область" }
                    , new  SubjectRF { Code = 32 , Name = "Брянская область" }
                    , new  SubjectRF { Code = 33 , Name = "Владимирская область" }
                    , new  SubjectRF { Code = 34 , Name = "Волгоградская область" }
                    , new  SubjectRF { Code = 35 , Name = "Вологодская область" }
                    , new  SubjectRF { Code = 36 , Name = "Воронежская область" }
                    , new  SubjectRF { Code = 37 , Name = "Ивановская область" }
                    , new  SubjectRF { Code = 38 , Name = "Иркутская область" }
                    , new  SubjectRF { Code = 39 , Name = "Калининградская область" }
                    , new  SubjectRF { Code = 40 , Name = "Калужская область" }
                    , new  SubjectRF { Code = 41 , Name = "Камчатский край" }
                    , new  SubjectRF { Code = 42 , Name = "Кемеровская область - Кузбасс" }
                    , new  SubjectRF { Code = 43 , Name = "Кировская область" }
                    , new  SubjectRF { Code = 44 , Name = "Костромская область" }
                    , new  SubjectRF { Code = 45 , Name = "Курганская область" }
                    , new  SubjectRF { Code = 46 , Name = "Курская область" }
                    , new  SubjectRF { Code = 47 , Name = "Ленинградская область" }
                    , new  SubjectRF { Code = 48 , Name = "Липецкая область" }
                    , new  SubjectRF { Code = 49 , Name = "Магаданская область" }
                    , new  SubjectRF { Code = 50 , Name = "Московская область" }
                    , new  SubjectRF { Code = 51 , Name = "Мурманская область" }
                    , new  SubjectRF { Code = 52 , Name = "Нижегородская область" }
                    , new  SubjectRF { Code = 53 , Name = "Новгородская область" }
                    , new  SubjectRF { Code = 54 , Name = "Новосибирская область" }
                    , new  SubjectRF { Code = 55 , Name = "Омская область" }
                    , new  SubjectRF { Code = 56 , Name = "Оренбургская область" }
                    , new  SubjectRF { Code = 57 , Name = "Орловская область" }
                    , new  SubjectRF { Code = 58 , Name = "Пензенская область" }
                    , new  SubjectRF { Code = 59 , Name = "Пермский край" }
                    , new  SubjectRF { Code = 60 , Name = "Псковская область" }
                    , new  SubjectRF { Code = 61 , Name = "Ростовская область" }
                    , new  SubjectRF { Code = 62 , Name = "Рязанская область" }
                    , new  SubjectRF { Code = 63 , Name = "Самарская область" }
                    , new  SubjectRF { Code = 64 , Name = "Саратовская область" }
                    , new  SubjectRF { Code = 65 , Name = "Сахалинская область" }
                    , new  SubjectRF { Code = 66 , Name = "Свердловская область" }
                    , new  SubjectRF { Code = 67 , Name = "Смоленская область" }
                    , new  SubjectRF { Code = 68 , Name = "Тамбовская область" }
                    , new  SubjectRF { Code = 69 , Name = "Тверская область" }
                    , new  SubjectRF { Code = 70 , Name = "Томская область" }
                    , new  SubjectRF { Code = 71 , Name = "Тульская область" }
                    , new  SubjectRF { Code = 72 , Name = "Тюменская область" }
                    , new  SubjectRF { Code = 73 , Name = "Ульяновская область" }
                    , new  SubjectRF { Code = 74 , Name = "Челябинская область" }
                    , new  SubjectRF { Code = 75 , Name = "Забайкальский край" }
                    , new  SubjectRF { Code = 76 , Name = "Ярославская область" }
                    , new  SubjectRF { Code = 77 , Name = "г. Москва" }
                    , new  SubjectRF { Code = 78 , Name = "г. Санкт-Петербург" }
                    , new  SubjectRF { Code = 79 , Name = "Еврейская автономная область" }
                    , new  SubjectRF { Code = 83 , Name = "Ненецкий автономный округ" }
                    , new  SubjectRF { Code = 86 , Name = "Ханты-Мансийский автономный округ - Югра" }
                    , new  SubjectRF { Code = 87 , Name = "Чукотский автономный округ" }
                    , new  SubjectRF { Code = 89 , Name = "Ямало-Ненецкий автономный округ" }
                    , new  SubjectRF { Code = 91, Name = "Республика Крым" }
                    , new  SubjectRF { Code = 92, Name = "г. Севастополь" }
             };
            // OrderBy is a stable ascending sort on Code, so rows are added in code order even if
            // a new entry is written out of place above. For example, an entry with Code 80
            // appended at the end would still be added after 79 and before 83. ToList replaces the
            // list with the sorted copy.
            subjects = subjects.OrderBy(x => x.Code).ToList();
            // AddRange only marks each subject as Added on this context; nothing reaches the
            // database until the context is saved.
            context.Set<SubjectRF>().AddRange(subjects);
        }
    }

}
