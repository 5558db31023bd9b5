/*
 * Start page showing one tile per exercise plus a new-program entry, bound to the shared
 * ExercisesCollection held by the App. Tapping a tile opens that exercise's page, while the add
 * button and the new-program panel open the exercise list. On arrival the back stack is emptied.
 * On first load a one-time notice may be shown, after which SystemData records that the check has
 * run.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MyPower.Model;
using System.Windows.Navigation;

namespace MyPower
{
    public partial class MainPage : PhoneApplicationPage
    {
        public ObservableCollection<Exercise> Exercises { get { return ExercisesData.Exercises; } }
        public SystemData SystemData { get { return app.SystemData; } }
        private App app = Application.Current as App;
        public ExercisesCollection ExercisesData { get { return app.ExercisesData; } }

        public MainPage()
        {
            InitializeComponent();
            DataContext = this;

            // init Exercises
            foreach (Exercise Ex in Exercises)
            {
                // Index Ex.ID picks the tile, so ExList child order must follow exercise IDs; any
                // child that is not a Button is treated as a Border.
                if (ExList.Children[Ex.ID] is Button)
                    (ExList.Children[Ex.ID] as Button).DataContext = Ex;
                else
                    (ExList.Children[Ex.ID] as Border).DataContext = Ex;
            }
            // The new-program panel and the title bind to the collection itself rather than to a
            // single exercise.
            NewProgram.DataContext = ExercisesData;
            TitlePanel.DataContext = ExercisesData;
        }

        // Обработчик элементов ApplicationBar
        private void ApplicationBarAddButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/ExercisesList.xaml", UriKind.Relative));
        }

        private void StackPanel_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Press feedback: raises text and outline opacity to 200 of 255, and the release
            // handler sets them back to 40.
            NewProgramText.Foreground = new SolidColorBrush(Color.FromArgb(200, 255, 255, 255));
            NewProgramBorder.Stroke = new SolidColorBrush(Color.FromArgb(200, 255, 255, 255));
        }

        private void StackPanel_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            NavigationService.Navigate(new Uri("/ExercisesList.xaml", UriKind.Relative));
            NewProgramText.Foreground = new SolidColorBrush(Color.FromArgb(40, 255, 255, 255));
            NewProgramBorder.Stroke = new SolidColorBrush(Color.FromArgb(40, 255, 255, 255));

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ExRun_Click(object sender, RoutedEventArgs e)
        {
            Exercise ex = (Exercise)(sender as Button).DataContext;
            string exName = "";
            // Maps the exercise ID to a page of matching name; any ID outside 0 to 4 falls back to
            // the exercise list.
            switch (ex.ID)
            {
                case 0: exName = "ExRun"; break;
                case 1: exName = "ExPush"; break;
                case 2: exName = "ExSitup"; break;
                case 3: exName = "ExPress"; break;
                case 4: exName = "ExPullUp"; break;

                default: exName = "ExercisesList"; break;
            }
            string page = String.Format("/" + exName + ".xaml");
            NavigationService.Navigate(new Uri(page, UriKind.Relative));
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Emptying the back stack makes this page the root, so Back from here leaves the app
            // instead of returning to an earlier page.
            while (NavigationService.CanGoBack)
                NavigationService.RemoveBackEntry();
        }

        private void PhoneApplicationPage_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Version 0 marks data that has not yet been through this check, and setting 1 then
            // saving stops the notice from appearing again. The notice itself shows only when the
            // summed level of active exercises exceeds 2.
            if (SystemData.Version == 0)
            {
                if (ExercisesData.TotalLevel > 2)
                {
                    MessageBox.Show(Registry.V1StartInfo);
                }
                SystemData.Version = 1;
                SystemData.Save();
            }

        }
    }
}
