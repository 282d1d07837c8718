/*
 * Organization as read from the database, adding the row's integer Id.
 */
namespace Evderio.ZALLELIO.Perfection.RGO.MDBWork.Entities
{
    public class OrganizationDB : OrganizationBase
	{
        public int Id { get; set; }
    }
}
