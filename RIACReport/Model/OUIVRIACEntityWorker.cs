/*
 * Reads, saves and checks the stored profile of a region, keyed by region code. Each method opens
 * its own context from the factory and disposes it before returning, so a returned profile
 * outlives the context that loaded it. SaveProfile inserts or updates, and IsValidAsForm30 judges
 * only what is stored, not unsaved edits.
 */
using System.Linq;
using Evderio.ZALLELIO.Perfection.RGO.DataContext.Interfaces;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Model.Interfaces;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Services;
using Evderio.ZALLELIO.Perfection.RGO.Entities;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Model
{
    public class OUIVRIACEntityWorker : IOUIVRIACEntityWorker
    {
        private readonly IContextFactory mContextFactory;

        public OUIVRIACEntityWorker(IContextFactory contextFactory)
        {
            mContextFactory = contextFactory;
        }

        /// <summary>
        /// Сохраненный профиль региона, либо новый пустой профиль этого региона.
        /// </summary>
        public RGORegionProfile GetProfile(int region)
        {
            using (var lContext = mContextFactory.GetContext())
            {
                // Find looks up by primary key; for an unsaved region a new profile with only
                // RegionCode set is returned, which SaveProfile will later add.
                return lContext.Set<RGORegionProfile>().Find(region) ?? new RGORegionProfile { RegionCode = region };
            }
        }

        public void SaveProfile(RGORegionProfile profile)
        {
            using (var lContext = mContextFactory.GetContext())
            {
                // An unknown code adds the passed object itself; a known one has every readable
                // and writable property copied onto the tracked entity, so SaveChanges writes an
                // update.
                var lStored = lContext.Set<RGORegionProfile>().Find(profile.RegionCode);
                if (lStored == null)
                    lContext.Set<RGORegionProfile>().Add(profile);
                else
                    profile.CloneTo(lStored);
                lContext.SaveChanges();
            }
        }

        /// <summary>
        /// Профиль региона сохранен, обязательные поля заполнены и все поля проходят проверку длины.
        /// </summary>
        public bool IsValidAsForm30(int region)
        {
            using (var lContext = mContextFactory.GetContext())
            {
                var lProfile = lContext.Set<RGORegionProfile>().Find(region);
                if (lProfile == null)
                    return false;

                // Eight fields must be filled; a null or empty value in any of them makes the
                // check false.
                var lRequired = new[]
                {
                    lProfile.OUIVName, lProfile.OUIVActualAddress, lProfile.OUIVHeadPosition, lProfile.OUIVHeadFullname,
                    lProfile.RIACName, lProfile.RIACActualAddress, lProfile.RIACHeadPosition, lProfile.RIACHeadFullname
                };
                // Beyond the required fields, every string property must pass its [StringLength]
                // limit through StringLengthCheck; nulls pass, and one over-long value fails the
                // whole profile.
                return !lRequired.Any(string.IsNullOrEmpty) &&
                       typeof(RGORegionProfile).GetProperties().Where(x => x.PropertyType == typeof(string))
                           .All(x => ((string)x.GetValue(lProfile)).StringLengthCheck(lProfile, x.Name));
            }
        }
    }
}
