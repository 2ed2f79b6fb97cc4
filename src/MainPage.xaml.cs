/*
 * Shows the five highest scores from the local database each time the page is shown, and trims
 * stored scores below fifth place. The button navigates to the name entry form. CreateDb opens a
 * fresh context, creates the database if it is missing and adds the ScoreItem table through a
 * schema updater. The context is disposed at the end of OnNavigatedTo.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Data.Linq;
using CarRacing.engine;

namespace CarRacing
{
    public partial class MainPage : PhoneApplicationPage
    {
        private ScoreDataContext db;

        // Constructor
        public MainPage()
        {
            InitializeComponent();

            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/NameForm.xaml", UriKind.Relative));
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            CreateDb();

            // Scores are sorted highest first, so index 0 is first place; each place label is
            // filled only if that many rows exist.
            var results = (from s in db.Scores
                           orderby s.Score descending
                           select s).ToList();

            if (results.Count > 0)
            {
                Place1Name.Text = results[0].Name;
                Place1Score.Text = results[0].Score.ToString();
            }

            if (results.Count > 1)
            {
                Place2Name.Text = results[1].Name;
                Place2Score.Text = results[1].Score.ToString();
            }
            if (results.Count > 2)
            {
                Place3Name.Text = results[2].Name;
                Place3Score.Text = results[2].Score.ToString();
            }
            if (results.Count > 3)
            {
                Place4Name.Text = results[3].Name;
                Place4Score.Text = results[3].Score.ToString();
            }
            if (results.Count > 4)
            {
                Place5Name.Text = results[4].Name;
                Place5Score.Text = results[4].Score.ToString();
            }
            // With more than five rows, deletes every row scoring strictly below fifth place, so
            // ties with fifth are kept. For example, with scores 9, 7, 7, 5, 5, 5 and 2, fifth is
            // 5, only the 2 is deleted, and six rows remain.
            if (results.Count > 5)
            {
                int lastOnTheList = results[4].Score;
                var last = (from s in db.Scores
                               where s.Score < lastOnTheList
                               select s).ToList();
                db.Scores.DeleteAllOnSubmit(last);
                db.SubmitChanges();
            }
            db.Dispose();


        }

        private void CreateDb()
        {
            db = new ScoreDataContext(ScoreDataContext.DBCOnnectionString);
            if (!db.DatabaseExists())
            {
                db.CreateDatabase();
            }
            DatabaseSchemaUpdater dbUp = db.CreateDatabaseSchemaUpdater();
            dbUp.AddTable<ScoreItem>();
            try
            {
                dbUp.Execute();
            }
            catch (Exception)
            {

            }
        }
    }
}
