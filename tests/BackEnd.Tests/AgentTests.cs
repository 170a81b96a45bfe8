/*
 * Runs the background agent through ScheduledTaskAgent.Invoke on files seeded in the store and
 * checks what it leaves behind. Toasts and tile updates are printed to Console.Out, so Run
 * captures that output for the assertions. The cases cover due reminders and their localised
 * title, the backup zip of the database and pictures, cleanup of leftover and same-day automatic
 * zips, and the limit of five automatic backups.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using Data.BusinessObjects;
using ErinnerungenTaskAgent;
using Microsoft.Phone.Scheduler;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Runs ScheduledAgent as the phone's background host does, on files in the isolated store.
    /// </summary>
    public class AgentTests
    {
        /// <summary>
        /// Matches only automatic backup names as Zip builds them, with no zero padding: 2020-01-01
        /// 08:00:00 gives wp_banking_auto_local_2020-1-1_8-0-0.zip. A suffix such as _x, or the
        /// type man, fails the match.
        /// </summary>
        private const string AutoZip = @"^wp_banking_auto_local_\d{4}-\d{1,2}-\d{1,2}_\d{1,2}-\d{1,2}-\d{1,2}\.zip$";

        /// <summary>
        /// xUnit builds a new instance per test, so each test starts with a cleared store.
        /// </summary>
        public AgentTests()
        {
            Store.Clear();
        }

        /// <summary>
        /// Swaps in a StringWriter and the given UI culture, which sets the language of the toast
        /// title. Both are restored in finally, so a failed assertion cannot leak them into later
        /// tests.
        /// </summary>
        private static string Run(string uiCulture = "de-DE")
        {
            TextWriter console = Console.Out;
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiCulture);
            try
            {
                // Invoke returns true only if the agent called NotifyComplete.
                Assert.True(new ScheduledAgent().Invoke(new PeriodicTask("ErinnerungenTaskAgent")));
            }
            finally
            {
                Console.SetOut(console);
                Thread.CurrentThread.CurrentUICulture = culture;
            }
            return output.ToString();
        }

        private static string Zip(DateTime d, string typ = "auto", string suffix = "")
        {
            return "wp_banking_" + typ + "_local_" + d.Year + "-" + d.Month + "-" + d.Day + "_" + d.Hour + "-" + d.Minute + "-" + d.Second + suffix + ".zip";
        }

        [Fact]
        public void Reminders_DueOnesShowToastAndTile_OthersAreWrittenBack()
        {
            Store.Write("remind.dat", "2020-01-01 10:00;Miete zahlen\n2099-01-01 10:00;Steuer\n2020-02-01 10:00;Pay rent\n");

            string shown = Run("en-US");

            // Under en-US the toast reads Reminder; the past entries are shown and the future one
            // is not.
            Assert.Contains("Toast: Reminder: Miete zahlen", shown);
            Assert.Contains("Tile: Pay rent, BackgroundImage Resources\\Images\\tile_erinnerung.png", shown);
            Assert.DoesNotContain("Steuer", shown);
            // Only the future entry is written back to remind.dat.
            Assert.Equal("2099-01-01 10:00;Steuer", Encoding.UTF8.GetString(Store.Read("remind.dat")).Trim());
            Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", "Images", "tile_erinnerung.png")));

            Store.Write("remind.dat", "2020-01-01 10:00;Miete zahlen\n");
            // fr-FR gets the German title, as the default de-DE does.
            Assert.Contains("Toast: Erinnerung: Miete zahlen", Run("fr-FR"));
        }

        [Fact]
        public void Backup_ZipsDatabasePicturesAndImages_AndDeletesBackupDat()
        {
            Store.Write("database.sdf", "db");
            Store.Write("branding.png", "b");
            Store.Write("banner2.png", "b2");
            Store.Write("images/img0.jpg", "i0");
            Store.Write("images/img1.jpg", "i1");
            Store.Write("backup.dat", "");

            Run();

            string zip = Assert.Single(Store.Files("*.zip"));
            Assert.Matches(AutoZip, zip);
            using (ZipArchive archive = new ZipArchive(new MemoryStream(Store.Read(zip))))
            {
                // Sorted ordinally because the order of entries in the archive is not asserted.
                Assert.Equal(new[] { "banner2.png", "branding.png", "database.sdf", "images/img0.jpg", "images/img1.jpg" },
                    archive.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal));
                using (StreamReader reader = new StreamReader(archive.GetEntry("images/img1.jpg").Open()))
                    Assert.Equal("i1", reader.ReadToEnd());
            }
            Assert.False(Store.Exists("backup.dat"));
        }

        [Fact]
        public void WithoutDatabase_NoBackupIsMade_ButRemindersAreShown()
        {
            Store.Write("backup.dat", "");
            Store.Write("remind.dat", "2020-01-01 10:00;Miete zahlen\n");

            Assert.Contains("Toast: Erinnerung: Miete zahlen", Run());

            // Without database.sdf no zip is made and backup.dat stays in place.
            Assert.Empty(Store.Files("*.zip"));
            Assert.True(Store.Exists("backup.dat"));
        }

        [Fact]
        public void Backup_RemovesLeftoverPartialZips_AndReplacesSameDayAutomaticBackup()
        {
            DateTime today = DateTime.Today;
            // A three-day-old name ending in _x is a leftover partial zip, today's auto name is
            // the same-day backup, and the man name is a manual backup that must survive.
            string partial = Zip(today.AddDays(-3), suffix: "_x");
            string sameDay = Zip(today);
            string manual = Zip(today, "man");
            Store.Write("database.sdf", "db");
            Store.Write("backup.dat", "");
            Store.Write(partial, "");
            Store.Write(sameDay, "");
            Store.Write(manual, "");

            Run();

            string[] zips = Store.Files("*.zip");
            Assert.DoesNotContain(partial, zips);
            Assert.DoesNotContain(sameDay, zips);
            Assert.Contains(manual, zips);
            Assert.Single(zips, z => System.Text.RegularExpressions.Regex.IsMatch(z, AutoZip));

            // A name with an hour-minute time, as in the parser's own example.
            Sicherung example = Sicherung.ParseSicherungFilename("CashMaster_Sicherung_man_V0.1_2011-12-15_16-23_Lokale_Sicherung.cmb");
            Assert.Equal(SicherungTyp.ManuelleSicherung, example.SicherungTyp);
            Assert.Equal(new DateTime(2011, 12, 15, 16, 23, 0), example.TimeStamp);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Backup_KeepsFiveAutomaticBackups(bool oneFromToday)
        {
            DateTime oldest = new DateTime(2020, 1, 1, 8, 0, 0);
            string[] earlier = Enumerable.Range(0, 5).Select(i => Zip(oneFromToday && i == 4 ? DateTime.Today : oldest.AddDays(i))).ToArray();
            foreach (string zip in earlier)
                Store.Write(zip, "");
            Store.Write("database.sdf", "db");
            Store.Write("backup.dat", "");

            Run();

            string[] zips = Store.Files("*.zip");
            Assert.Equal(5, zips.Length);
            // Without a same-day name the new backup makes six and the oldest is removed. With
            // one, today's name is replaced, the count stays five and the oldest survives.
            Assert.Equal(oneFromToday, zips.Contains(earlier[0]));
            // The fifth name is not checked because in the true case it is the replaced same-day
            // name.
            Assert.All(earlier.Skip(1).Take(3), z => Assert.Contains(z, zips));
        }
    }
}
