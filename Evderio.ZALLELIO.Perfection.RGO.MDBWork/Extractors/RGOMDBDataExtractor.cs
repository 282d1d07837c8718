/*
 * Builds one combined list of organization reports from an operational database file and an annual
 * one. ExtractData runs the operational and annual extractors on two thread-pool tasks, waits for
 * both, and then merge-joins their lists by Key in Glue. Both extractors get the same step
 * notifier and log keeper. StepInit, StepDrop and Dispose are forwarded to both of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos;
using System.Threading.Tasks;

namespace Evderio.ZALLELIO.Perfection.RGO.MDBWork.Extractors
{
    public class RGOMDBDataExtractor : IStepNotificator, IDisposable, IRGOSourceDataExtractor
    {
        private OperationalDataExtrator mOperationalExtractor;
        private AnnualDataExtrator mAnnualExtractor;
        private IStepNotifier mStepNotifier;
        private ILogKeeper mLogKeeper;

        /// <summary>
        /// Both parameters are optional and are passed unchanged to both extractors.
        /// </summary>
        public RGOMDBDataExtractor(IStepNotifier stepNotifier = null, ILogKeeper logKeeper = null)
        {
            mStepNotifier = stepNotifier;
            mLogKeeper = logKeeper;
            mOperationalExtractor = new OperationalDataExtrator(mStepNotifier, mLogKeeper);
            mAnnualExtractor = new AnnualDataExtrator(mStepNotifier, mLogKeeper);
        }

        /// <summary>
        /// The two reads run in parallel and share no state beyond the notifier and log keeper.
        /// Wait rethrows a task's exception wrapped in an AggregateException.
        /// </summary>
        public List<OrganizationReport> ExtractData(string operativeMDBPath, string annualMDBPath, int region, int year)
        {
            List<OrganizationReport> operational = null;
            List<OrganizationReport> annual = null;

            var taskOperational = Task.Run(() => operational = mOperationalExtractor.GetData(operativeMDBPath, region, year));
            var taskAnnual = Task.Run(() => annual = mAnnualExtractor.GetData(annualMDBPath, region, year));

            // Both waits must finish before Glue, because the lambdas write the operational and
            // annual locals only when they complete.
            taskOperational.Wait();
            taskAnnual.Wait();

            return Glue(operational, annual);
        }

        /// <summary>
        /// Sorts both lists by Key and walks them once, as in a merge join. For example,
        /// operational keys 1,3 and annual keys 2,3 give 1 (operational only), 2 (annual only),
        /// then a merged 3. Duplicate keys pair up in order: operational 5,5 with annual 5 gives
        /// one merged 5 and one operational-only 5.
        /// </summary>
        private List<OrganizationReport> Glue(List<OrganizationReport> operational, List<OrganizationReport> annual)
        {
            operational = operational.OrderBy(x => x.Key).ToList();
            annual= annual.OrderBy(x => x.Key).ToList();
            List<OrganizationReport> res = new List<OrganizationReport>();
            int i = 0, j = 0;
            
            while (i < operational.Count && j < annual.Count)
            {
                // On a match, every field comes from the operational entry except AnnualFormCount.
                // DeregistrationDate falls back to the annual value when the operational one is
                // null.
                if (operational[i].Key == annual[j].Key)
                {
                    res.Add(new OrganizationReport()
                    {
                        AnnualFormCount = annual[j].AnnualFormCount,
                        DeregistrationDate = operational[i].DeregistrationDate ?? annual[j].DeregistrationDate,
                        Documents = operational[i].Documents,
                        InventarisationCount = operational[i].InventarisationCount,
                        Key = operational[i].Key,
                        Name = operational[i].Name,
                        OKPO = operational[i].OKPO,
                        OperationalFormCount = operational[i].OperationalFormCount,
                        RegistrationNumber = operational[i].RegistrationNumber
                    });
                    i++;
                    j++;
                }
                else if (operational[i].Key.CompareTo(annual[j].Key) < 0)
                {
                    add(operational[i], res);
                    i++;
                }
                else
                {
                    add(annual[j], res);
                    j++;
                }
            }
            // At most one of these two tail loops adds anything; it appends the keys left over in
            // the list that was not used up.
            while (i < operational.Count)
            {
                add(operational[i], res);
                i++;
            }
            while (j < annual.Count)
            {
                add(annual[j], res);
                j++;
            }
            return res;
        }

        /// <summary>
        /// Clears the fields before disposing, so StepInit and StepDrop cannot be used after
        /// Dispose. Each Dispose call is guarded on its own, so a failure in the first extractor
        /// does not stop the second from being disposed.
        /// </summary>
        public void Dispose()
        {
            var operational = mOperationalExtractor;
            var annual = mAnnualExtractor;
            mOperationalExtractor = null;
            mAnnualExtractor = null;
            if (operational != null)
            {
                try
                {
                    operational.Dispose();
                }
                catch (Exception) { }
            }
            if(annual != null)
            {
                try
                {
                    annual.Dispose();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Forwards to both extractors in a fixed order: operational first, then annual.
        /// </summary>
        public void StepInit()
        {
            mOperationalExtractor.StepInit();
            mAnnualExtractor.StepInit();
        }

        public void StepDrop()
        {
            mOperationalExtractor.StepDrop();
            mAnnualExtractor.StepDrop();
        }

        /// <summary>
        /// Adds a new OrganizationReport with the same field values, so the result list does not
        /// hold the input report objects themselves.
        /// </summary>
        private static void add(OrganizationReport data, List<OrganizationReport> res)
        {
            res.Add(new OrganizationReport()
            {
                AnnualFormCount = data.AnnualFormCount,
                DeregistrationDate = data.DeregistrationDate,
                Documents = data.Documents,
                InventarisationCount = data.InventarisationCount,
                Key = data.Key,
                Name = data.Name,
                OKPO = data.OKPO,
                OperationalFormCount = data.OperationalFormCount,
                RegistrationNumber = data.RegistrationNumber,
            });
        }
    }
}
