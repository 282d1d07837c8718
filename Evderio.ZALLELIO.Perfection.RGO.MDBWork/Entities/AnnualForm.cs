/*
 * Plain data holder pairing an annual form Id with an OrgId.
 */
namespace Evderio.ZALLELIO.Perfection.RGO.MDBWork.Entities
{
    public class AnnualForm
    {
        public int Id { get; set; }
        public int OrgId { get; set; }
	}
}
