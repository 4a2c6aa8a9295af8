/*
 * Exercises the static DataAccess store against a real SQLite file: schema upgrades, then create,
 * read, update, merge and delete for racers, cars, classes, runs and brackets. The constructor
 * rebuilds the database before each test, so ids and row counts start fresh and each test sets up
 * its own rows. Assertions read back through DataAccess itself and through TestDatabase's raw SQL
 * to confirm what was stored.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DP900Library.Tests
{
    public class DataAccessTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so this runs before each one and no rows
        /// carry over between tests.
        /// </summary>
        public DataAccessTests()
        {
            TestDatabase.Create();
        }

        [Fact]
        public void SchemaFixesUpgradeAnOlderDatabaseOnce()
        {
            // Drops the three columns that the calls below add, so those calls find them missing.
            TestDatabase.Execute("ALTER TABLE Run DROP COLUMN Time; ALTER TABLE Bracket DROP COLUMN RT; ALTER TABLE Bracket DROP COLUMN ET");

            // The first call's result is not checked; only how the repeat call behaves is tested
            // for this column.
            DataAccess.AddTimeFieldToRunTable();
            Assert.True(DataAccess.AddRTFieldToBracketTable());
            Assert.True(DataAccess.AddETFieldToBracketTable());

            // Once the columns exist, the second round behaves differently: the Time call is
            // expected to throw, while the RT and ET calls return false instead of throwing.
            Assert.ThrowsAny<Exception>(() => DataAccess.AddTimeFieldToRunTable());
            Assert.False(DataAccess.AddRTFieldToBracketTable());
            Assert.False(DataAccess.AddETFieldToBracketTable());
        }

        [Fact]
        public void Racers()
        {
            long id = DataAccess.SaveRacer(new RacerModel { Bib = "7", Name = "Sam Lee", Email = "sam@example.com" });
            Assert.True(id > 0);
            // A second racer with a name already stored is expected to be refused with -1 and not
            // inserted; the count of 3 further down depends on this.
            Assert.Equal(-1, DataAccess.SaveRacer(new RacerModel { Name = "Sam Lee" }));

            var racers = new BindingList<RacerModel>();
            var ann = new RacerModel { Bib = "8", Name = "Ann Lee" };
            // The overload that takes a list is expected to write the new id into the model and to
            // add that same instance to the list.
            long annId = DataAccess.SaveRacer(ann, racers);
            Assert.Equal(annId, ann.id);
            Assert.Same(ann, racers.Single());

            // The first MergeRacer inserts and sets the id; the second, with the id now set,
            // updates that row, so the table holds 3 rows, not 4.
            var merged = new RacerModel { Bib = "9", Name = "Bo" };
            DataAccess.MergeRacer(merged);
            merged.Name = "Bo Diaz";
            DataAccess.MergeRacer(merged);
            Assert.Equal("Bo Diaz", DataAccess.GetRacerById(merged.id).Name);
            Assert.Equal(3, TestDatabase.Count("Racer"));

            RacerModel sam = DataAccess.GetRacerByBib("7");
            sam.Email = "lee@example.com";
            DataAccess.UpdateRacer(sam);
            Assert.Equal("lee@example.com", DataAccess.GetRacerById(id).Email);
            Assert.Equal(id, DataAccess.GetRacerByName("Sam Lee").id);
            // The pattern is lower case yet still matches, because SQLite's LIKE ignores case for
            // ASCII letters.
            Assert.Equal(id, DataAccess.GetRacerByLikeName("sam%").id);
            // Of the three stored names, only one is expected to match "Sa".
            Assert.Equal(new[] { "Sam Lee" }, DataAccess.FindRacer("Sa").Select(r => r.Name));
            Assert.Equal(3, DataAccess.LoadRacers().Count);

            // Delete reports whether a row was removed, so repeating it on the same id gives
            // false.
            Assert.True(DataAccess.DeleteRacerById(id));
            Assert.False(DataAccess.DeleteRacerById(id));
            DataAccess.DeleteAllRacers();
            Assert.Empty(DataAccess.LoadRacers());
        }

        [Fact]
        public void Cars()
        {
            DataAccess.SaveRacer(new RacerModel { Bib = "7", Name = "Sam Lee" });
            long racerId = DataAccess.GetRacerByBib("7").id;
            long carId = DataAccess.SaveCar(new CarModel { Racerid = racerId, Num = "101", Name = "Nova", Dialin = 10.5m });
            long mergedId = DataAccess.MergeCar(new CarModel { Racerid = racerId, Num = "102", Name = "Vega" });
            Assert.True(mergedId > 0);
            // This car has the same racer and car number as an existing car, so MergeCar is
            // expected to return 0 and insert nothing, which keeps the count at 2.
            Assert.Equal(0, DataAccess.MergeCar(new CarModel { Racerid = racerId, Num = "102", Name = "Copy" }));
            Assert.Equal(2, TestDatabase.Count("Car"));

            CarModel nova = DataAccess.GetCarById(carId);
            Assert.Equal(10.5m, nova.Dialin);
            nova.IsBracket = true;
            DataAccess.UpdateCar(nova);
            Assert.True(DataAccess.GetCarById(carId).IsBracket);

            // Each lookup below pairs a car name or number with the racer's id, bib or name, and
            // each is expected to return one of the two cars saved above.
            Assert.Equal(2, DataAccess.GetCarsByRacerid(racerId).Count);
            Assert.Equal(carId, DataAccess.GetCarByCarNameAndRacerId("Nova", racerId).id);
            Assert.Equal(mergedId, DataAccess.GetCarByLikeCarNameAndRacerId("V%", racerId).id);
            Assert.Equal(carId, DataAccess.GetCarByCarNameAndRacerBib("Nova", "7").id);
            Assert.Equal(mergedId, DataAccess.GetCarByCarNameAndRacerName("Vega", "Sam Lee").id);
            Assert.Equal(mergedId, DataAccess.GetCarByCarNumAndRacerBib("102", "7").id);
            Assert.Equal(2, DataAccess.LoadCars().Count);

            // After one car is deleted by id, DeleteCarsByRacerid is expected to report the 1 car
            // still left for that racer.
            DataAccess.DeleteCarById(carId);
            Assert.Null(DataAccess.GetCarById(carId));
            Assert.Equal(1, DataAccess.DeleteCarsByRacerid(racerId));

            DataAccess.SaveCar(new CarModel { Racerid = racerId, Num = "103" });
            // racerId + 50 matches no Racer row, so only the "104" car counts as an orphan and is
            // removed.
            DataAccess.SaveCar(new CarModel { Racerid = racerId + 50, Num = "104" });
            Assert.Equal(1, DataAccess.DeleteOrphanCars());
            Assert.Equal("103", DataAccess.LoadCars().Single().Num);
            DataAccess.DeleteAllCars();
            Assert.Empty(DataAccess.LoadCars());
        }

        [Fact]
        public void Classes()
        {
            // A car row with the same id shows that GetClassById reads CarClass, not Car.
            DataAccess.SaveCar(new CarModel { Name = "Nova" });
            var stock = new ClassModel { Name = "Stock" };
            // SaveClass is expected both to return the new id and to write it into the model.
            long stockId = DataAccess.SaveClass(stock);
            Assert.Equal(stockId, stock.id);
            Assert.Equal("Stock", DataAccess.GetClassById(stockId).Name);

            BindingList<ClassModel> classes = DataAccess.LoadClasses();
            // Adds to the list that LoadClasses returned, so the list is expected to show both
            // classes in the order they were inserted.
            long proId = DataAccess.SaveClassBinding(new ClassModel { Name = "Pro" }, classes);
            Assert.Equal(new[] { stockId, proId }, classes.Select(c => c.id));

            var street = new ClassModel { Name = "Street" };
            // The first call inserts and the second updates the same row, so the renamed class is
            // expected to appear only once.
            DataAccess.MergeClass(street);
            street.Name = "Street ET";
            DataAccess.MergeClass(street);
            Assert.Equal(new[] { "Stock", "Pro", "Street ET" }, DataAccess.LoadClassesList().Select(c => c.Name));

            // DeleteClass is expected to remove both the row and the matching entry in the list
            // passed in.
            DataAccess.DeleteClass(proId, classes);
            Assert.Equal(new[] { stockId }, classes.Select(c => c.id));
            DataAccess.DeleteClassById(stockId);
            Assert.Equal(new[] { street.id }, DataAccess.LoadClassesList().Select(c => c.id));
        }

        [Fact]
        public void Runs()
        {
            // A fixed value lets the read-back tuple compare exactly.
            var time = new DateTime(2026, 5, 1, 14, 30, 15);
            var first = new RunModel { CarId = 5, LaneNum = 1, Dialin = 10.5m, RT = 0.512m, ET = 10.625m, TT = 11.137m, Speed = 123.45m, Time = time };
            long firstId = DataAccess.SaveRun(first);
            Assert.Equal(firstId, first.id);
            var runs = new BindingList<RunModel>();
            // A TT of 1000 is the value this suite uses for a run that did not finish;
            // GetLastRunByCarid is expected to report this run as DNF.
            var second = new RunModel { CarId = 5, LaneNum = 2, TT = 1000m };
            DataAccess.SaveRun(second, runs);
            Assert.Same(second, runs.Single());

            // GetRunById takes an int, which is why the long id is cast.
            RunModel read = DataAccess.GetRunById((int)firstId);
            // Compares every stored measurement at once, which checks that the decimals and the
            // time come back unchanged after the write and read.
            Assert.Equal((10.5m, 0.512m, 10.625m, 11.137m, 123.45m, time), (read.Dialin, read.RT, read.ET, read.TT, read.Speed, read.Time));
            // The later run for car 5 is expected to come back, and car 6 has no runs, so it gets
            // null.
            Assert.Equal(second.id, DataAccess.GetLastRunByCarid(5).id);
            Assert.True(DataAccess.GetLastRunByCarid(5).DNF);
            Assert.Null(DataAccess.GetLastRunByCarid(6));
            Assert.Equal(2, DataAccess.LoadRuns().Count);
            Assert.Equal(2, DataAccess.LoadRunsBinding().Count);

            DataAccess.DeleteAllRuns();
            Assert.Empty(DataAccess.LoadRuns());
        }

        [Fact]
        public void Brackets()
        {
            DataAccess.SaveBrackets(new List<BracketModel>
            {
                new BracketModel { TournementId = 1, CarId = 11, RT = 0.5m, ET = 10.1m },
                new BracketModel { TournementId = 1, CarId = 12 },
                new BracketModel { TournementId = 2, CarId = 13 },
            });
            List<BracketModel> all = DataAccess.LoadBracketsList();
            Assert.Equal(3, all.Count);
            // Expected to return only the tournament 1 rows, cars 11 and 12, and to leave out car
            // 13.
            Assert.Equal(new long[] { 11, 12 }, DataAccess.LoadBracketsList_test().Select(b => b.CarId));

            all[0].ET = 9.9m;
            DataAccess.UpdateBracket(all[0]);
            all[1].RT = 0.4m;
            all[2].RT = 0.3m;
            // Updates the last two rows; the RT values 0.4 and 0.3 set here are overwritten below.
            DataAccess.UpdateBrackets(all.Skip(1).ToList());
            // Matches on CarId 13 and writes the whole model, so that row's RT goes back to 0 and
            // its ET becomes 8.8.
            DataAccess.UpdateBracketByCarid(new BracketModel { TournementId = 2, CarId = 13, ET = 8.8m });
            // Matches on Id, so all[1] also ends with RT 0 and ET 7.7, and only all[0] keeps its
            // RT of 0.5.
            DataAccess.UpdateBracketByRecord(new BracketModel { Id = all[1].Id, TournementId = 1, CarId = 12, ET = 7.7m });

            var stored = DataAccess.LoadBracketsList().Select(b => (b.Id, b.RT, b.ET));
            Assert.Equal(new[] { (all[0].Id, 0.5m, 9.9m), (all[1].Id, 0m, 7.7m), (all[2].Id, 0m, 8.8m) }, stored);

            DataAccess.DeleteAllBrackets();
            Assert.Empty(DataAccess.LoadBracketsList());
        }
    }
}
