using System.Windows;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop
{
  /// <summary>
  /// Interaction logic for App.xaml
  /// </summary>
  public partial class App : System.Windows.Application
  {
  }
}
