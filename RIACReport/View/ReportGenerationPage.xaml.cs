/*
 * Builds the Unity container from a connection string pointing at a per-user parameters database,
 * then uses it as the report view model source and passes it to the directory page. The date
 * pickers are turned into year pickers. While the popup is open, picking a year selects January 1
 * of that year and closes the popup.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Practices.Unity;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.IoC;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel.Interfaces;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.View
{
  /// <summary>
  /// Логика взаимодействия для ReportGenerationPage.xaml
  /// </summary>
  public partial class ReportGenerationPage : Page
  {
    private readonly IUnityContainer mContainer;
    private const string cDBName = "parameters.db";
    private const string cSubFolder = "TalnebexRGO";
    
    public ReportGenerationPage()
    {
      InitializeComponent();

      string lPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
      // Gives LocalApplicationData\TalnebexRGO\parameters.db. Every occurrence of the bare file
      // name in the configured connection string is replaced by this full path.
      lPath = System.IO.Path.Combine(lPath, cSubFolder, cDBName);
      string lConnectString = Properties.Settings.Default.ConnectString.Replace(cDBName, lPath);
      this.mContainer = ContainerCreator.CreateContainer(lConnectString);
      DataContext = mContainer.Resolve<IReportGenerationViewModel>();
    }

    private void ToDirectory_Click(object sender, RoutedEventArgs e)
    {
      var viewModel = DataContext as IReportGenerationViewModel;
      // A region code of 0 blocks navigation, so the directory page always gets a nonzero code.
      if (viewModel == null || viewModel.RegionCode == 0)
        return;
      NavigationService.Navigate(new OrganizationsDirectoryPage(mContainer, viewModel.RegionCode)); 
    }

    private void DatePicker_OnCalendarOpen(object sender, RoutedEventArgs e)
    {
      var picker = sender as DatePicker;
      var popup = picker.Template.FindName("PART_Popup", picker) as Popup;
      var calendar = (Calendar)popup.Child;
      calendar.DisplayMode = CalendarMode.Decade;
      // These handlers are detached in DatePicker_OnCalendarClose; otherwise each opening would
      // add another subscription.
      calendar.DisplayModeChanged += ChooseYear;
      picker.SelectedDateChanged += ClosePopup;
    }

    private void DatePicker_OnCalendarClose(object sender, RoutedEventArgs e)
    {
      var picker = sender as DatePicker;
      var popup = picker.Template.FindName("PART_Popup", picker) as Popup;
      var calendar = (Calendar)popup.Child;
      calendar.DisplayModeChanged -= ChooseYear;
      picker.SelectedDateChanged -= ClosePopup;
    }

    private void ChooseYear(object sender, EventArgs e)
    {
      var calendar = sender as Calendar;
      var args = e as CalendarModeChangedEventArgs;
      // Clicking a year in Decade mode moves the calendar to Year mode. That switch is taken as
      // the year choice, and the view is forced back to Decade.
      if (args.NewMode == CalendarMode.Year)
      {
        calendar.SelectedDate = new DateTime(calendar.DisplayDate.Year, 1, 1);
      }
      calendar.DisplayMode = CalendarMode.Decade;
    }

    private void ClosePopup(object sender, EventArgs e)
    {
      var picker = sender as DatePicker;
      var popup = picker.Template.FindName("PART_Popup", picker) as Popup;
      // Triggered by SelectedDateChanged, so the popup closes as soon as a year is chosen.
      popup.IsOpen = false;
    }
  }
}
