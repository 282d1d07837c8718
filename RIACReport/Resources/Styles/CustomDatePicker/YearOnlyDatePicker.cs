using System.Windows.Controls;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Resources.Styles.CustomDatePicker
{
  /// <summary>
  /// Выбор года: календарь страницы открывается на десятилетии и закрывается по выбору года.
  /// </summary>
  public class YearOnlyDatePicker : DatePicker
  {
  }
}
