/*
 * Pairs an integer Code with a Name as plain auto-properties.
 */
namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos
{
    public class SubjectRFDto
    {
        public int Code { get; set; }
        public string Name { get; set; }
    }
}
