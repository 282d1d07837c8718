/*
 * Shows the organizations directory for one subject code and guards against leaving it with
 * unsaved changes. The constructor resolves a worker from the Unity container and wraps it in an
 * OUIVRIAC view model. On load the page fits its height to the screen and hooks window closing and
 * navigation. Those hooks are removed only once a navigation is allowed to proceed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Navigation;
using Microsoft.Practices.Unity;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Model.Interfaces;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.View
{
  /// <summary>
  /// Логика взаимодействия для OrganizationsDirectoryPage.xaml
  /// </summary>
  public partial class OrganizationsDirectoryPage : Page
  {
    private IUnityContainer mContainer;

    public OrganizationsDirectoryPage(IUnityContainer container, int subjectCode)
    {
      InitializeComponent();
      var profileWorker = container.Resolve<IOUIVRIACEntityWorker>();
      if (profileWorker != null)
      {
        // Without a resolved worker no DataContext is set.
        DataContext = new OUIVRIAC(profileWorker, subjectCode);
      }
    }

    private void Cancel_Click(object sender, EventArgs e)
    {
      NavigationService.GoBack();
    }

    private void Page_Loaded(object sender, EventArgs e)
    {
      var wih = new WindowInteropHelper(Application.Current.MainWindow);
      // Uses the working area of the monitor showing the main window. For example, WindowHeight
      // 900, working area 860 and ActualHeight 880 give Height 840.
      double height = System.Windows.Forms.Screen.FromHandle(wih.Handle).WorkingArea.Height;
      if (this.WindowHeight > height)
        this.Height = this.ActualHeight - (this.WindowHeight - height);

      var win = Window.GetWindow(this);
      win.Closing += Window_Closing;
      NavigationService.Navigating += NavigationService_Navigating;
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs args)
    {
      // Closing the window is turned into a back navigation, which passes through the
      // unsaved-changes check in NavigationService_Navigating.
      args.Cancel = true;
      NavigationService.GoBack();
    }

    private void NavigationService_Navigating(object sender, NavigatingCancelEventArgs e)
    {
      if (IsCanceledForKeepChanges())
      {
        e.Cancel = true;
      }
      else
      {
        // Unhooking here lets later window closes and navigations outside this page proceed
        // normally.
        Window win = Window.GetWindow(this);
        win.Closing -= Window_Closing;
        NavigationService.Navigating -= NavigationService_Navigating;
      }
    }

    private bool IsCanceledForKeepChanges()
    {
      var model = DataContext as OUIVRIAC;
      // A false IsNotAllowedToSave is read as pending changes, so the user is asked. Answering No
      // keeps the page.
      if (!model.IsNotAllowedToSave)
      {
        var res = MessageBox.Show("Имеются несохраненные изменения, которые могут быть утеряны. \nВы уверены, что хотите продолжить без сохранения?", "Внимание!", MessageBoxButton.YesNo, MessageBoxImage.Warning);
        if (res == MessageBoxResult.No)
          return true;
        else
          return false;
      }
      else
        return false;
    }
  }
}
