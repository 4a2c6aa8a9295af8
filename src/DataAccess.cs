/*
 * Static data-access layer for a SQLite database whose connection string is read from the
 * application configuration. Most methods open their own connection in a using block, run one
 * Dapper query or one Dapper.Contrib GetAll, Insert, Update or Delete against tables such as
 * Bracket, Run, Racer, Car, Race and CarClass, and dispose the connection, so no connection or
 * transaction is kept between calls. Several lookups build on each other: the car finders first
 * resolve a racer, then filter that racer's cars in memory, and orphan cleanup loads every car and
 * checks its racer one by one. Some save methods also write the new row id back into the model and
 * add the model to a caller's BindingList, so a bound grid shows the row at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using Dapper;
using Dapper.Contrib.Extensions;

namespace DP900Library
{
   
 
    /// <summary>
    /// Holds no instance state; every member is static and gets its database settings through
    /// LoadConnectionString.
    /// </summary>
    public class DataAccess
    {
        /// <summary>
        /// one time schema fix
        /// </summary>
        public static void AddTimeFieldToRunTable()
        {
            // The ALTER is not guarded, so if the column already exists SQLite raises an error and
            // it reaches the caller, unlike the two bracket fixes below, which return false.
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                var sql = "ALTER TABLE run ADD COLUMN time TEXT";
                connection.Execute(sql);
            }
        }
        /// <summary>
        /// one time schema fix
        /// </summary>
        /// <returns></returns>
        public static bool AddRTFieldToBracketTable()
        {
            // Any exception, such as the RT column already existing or a missing connection
            // string, ends up as false, so a second call after a successful one returns false
            // instead of throwing.
            try
            {
                using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
                {
                    var sql = "ALTER TABLE bracket ADD COLUMN RT TEXT";
                    connection.Execute(sql);
                }
                return true;
            }
            catch
            {
                return(false);
            }
        }
        /// <summary>
        /// one time schema fix
        /// </summary>
        /// <returns></returns>
        public static bool AddETFieldToBracketTable()
        {
            // Same pattern as the RT fix: true after the column is added, false for any exception,
            // including a repeat call once ET exists.
            try
            {
                using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
                {
                    var sql = "ALTER TABLE bracket ADD COLUMN ET TEXT";
                    connection.Execute(sql);
                }
                return true;
            }
            catch
            {
                return (false);
            }
        }

        public static List<BracketModel> LoadBracketsList()
        {
            Debug.WriteLine("LoadBracketsList");
            // Dapper opens the closed connection for the query and closes it again, so no explicit
            // Open is needed here.
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                var x = connection.GetAll<BracketModel>().ToList();
                return x;
            }
        }

        public static List<BracketModel> LoadBracketsList_test()
        {
            Debug.WriteLine("LoadBracketsList");
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // Only brackets whose TournementId is 1 are returned; the id is fixed in the SQL
                // text and no parameter is passed.
                var output = connection.Query<BracketModel>($"SELECT * From bracket WHERE TournementId= 1");
                List<BracketModel> x = output.ToList();
                 
                return x;

            }
        }

        /// <summary>
        /// Bulk insert of brackets inside a single transaction.
        /// </summary>
        /// <param name="bracket"></param>
        public static void SaveBrackets(List<BracketModel> bracket)
        {
            // The first line printed comes right after the stopwatch starts, so it shows about 0
            // ms; the second one, after the insert, shows the real time taken.
            Stopwatch sw = Stopwatch.StartNew();
            Console.WriteLine(string.Format("SaveBrackets Execution Time: {0} ms", sw.ElapsedMilliseconds));

            Debug.WriteLine("SaveBrackets(List<BracketModel)");
            using (SQLiteConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // The connection is opened explicitly so that begin, the inserts and end all run
                // on the same open session; Dapper leaves an already open connection open between
                // these commands.
                connection.Open();
                // The "begin" command starts one SQLite transaction around every row insert, and
                // "end" commits them together, which avoids a separate commit for each row. If
                // Insert throws, the end command is skipped and the exception leaves the method.
                SQLiteCommand command = new SQLiteCommand("begin", connection);
                command.ExecuteNonQuery();

                // Given a list, Dapper.Contrib inserts each element as its own row.
                connection.Insert(bracket);

                command = new SQLiteCommand("end", connection);
                command.ExecuteNonQuery();
                connection.Close();
            }
            sw.Stop();
            Console.WriteLine(string.Format("SaveBrackets Execution Time: {0} ms", sw.ElapsedMilliseconds));

        }


        public static void UpdateBrackets(List<BracketModel> bracket)
        {
            Debug.WriteLine("UpdateBrackets(List<BracketModel)");

            // Each bracket is updated as a separate statement with no transaction, so if one
            // update throws, the earlier brackets in the list stay updated and the later ones are
            // never sent.
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                foreach (BracketModel bracket1 in bracket)
                {
                    connection.Update(bracket1);
                }
            }
        }


        /// <summary>
        /// Update bracket table
        /// </summary>
        /// <param name="bracket"></param>

        public static void UpdateBracket(BracketModel bracket)
        {
            Debug.WriteLine("Update Bracket");
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // Dapper.Contrib finds the row by the model's key property and overwrites all of
                // its mapped columns.
                connection.Update(bracket);
            }
        }
        public static void DeleteAllBrackets()
        {
            Debug.WriteLine("DeleteAllBrackets");
            using (IDbConnection cnn = new SQLiteConnection(LoadConnectionString()))
            {
                // Removes every bracket row in one statement; nothing else is touched.
                cnn.Execute("DELETE FROM Bracket");
            }
        }

        public static RunModel GetLastRunByCarid(long mycarid)

        {
            try
            {
                using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
                {
                    // Loads every run for the car, then keeps the one with the highest id as the
                    // latest. Example: runs with ids 4, 9 and 7 give idFound 9 and that run is
                    // returned. With no runs, Max on the empty list throws and the catch returns
                    // null; database errors also give null.
                    var x = connection.Query<RunModel>($"SELECT * From run WHERE Carid=@carid", new {carid = mycarid}).ToList();
                    long idFound = x.Max(m => m.id);
                    RunModel r = x.First(m => m.id == idFound);
                    return r;
                }

            }
            catch
            {
                return null;
            }
        }
        public static void UpdateBracketByCarid(BracketModel bracket)
        {
            BracketModel b  = new BracketModel();

            var carid = bracket.CarId;

            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // Finds the first stored bracket with the same CarId. Its Id is copied onto the
                // passed bracket so the update overwrites that row with every field of the passed
                // model. If no row has that CarId, b is null and the Id assignment throws
                // NullReferenceException.
                b = connection.Query<BracketModel>($"SELECT * FROM Bracket WHERE carid=@carid", new { carid = carid }).FirstOrDefault();
            }
            //update to previous Id
            bracket.Id = b.Id;
            UpdateBracket(bracket);
        }


        /// <summary>
        /// Update Brakent by record Id
        /// </summary>
        /// <param name="bracket"></param>
         public static void UpdateBracketByRecord(BracketModel bracket)
        {
            BracketModel b = new BracketModel();

            var Id = bracket.Id;

            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // The lookup uses the bracket's own Id, so the Id written back has the same value.
                // The lookup only checks that the row exists: a missing id leaves b null and the
                // next line throws NullReferenceException.
                b = connection.Query<BracketModel>($"SELECT * FROM Bracket WHERE id=@id", new { id = Id }).FirstOrDefault();
            }
            //update to previous Id
            bracket.Id = b.Id;
            UpdateBracket(bracket);
        }

    

        public static void DeleteAllRacers()
        {
            Debug.WriteLine("DeleteAllRacers");
            using (IDbConnection cnn = new SQLiteConnection(LoadConnectionString()))
            {
                cnn.Execute("DELETE FROM Racer");
            }
        }

        public static List<RacerModel> LoadRacers()
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // Opened explicitly here, though GetAll would also open a closed connection on its
                // own.
                connection.Open();
                var x = connection.GetAll<RacerModel>().ToList();
                return x;
            }
        }

        /// <summary>
        /// Returns the new row id, or -1 when a racer with exactly the same name already exists;
        /// the name check runs through GetRacerByName on its own connection.
        /// </summary>
        public static long SaveRacer(RacerModel racer)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                //only add the racer if it is new, this stops the creation of double records in the database
                RacerModel r = GetRacerByName(racer.Name);
                if (r != null)
                {
                    return -1; //user already exixts
                }
                long id = connection.Insert(racer);
                return id;
            }
        }


        /// <summary>
        /// New merge function that inserts or updates the row in the database.
        /// </summary>
        /// <param name="racer"></param>

        public static void MergeRacer(RacerModel racer)
        {
            Debug.WriteLine("MergeRacer(RacerModel racer) by Jordan Blake");
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // An id of 0 marks a model that was never saved. The insert writes the generated
                // id back, so calling this again with the same object takes the update path.
                if (racer.id == 0) // Is it a new Record Or Update
                {
                    try
                    {
                        Debug.WriteLine("Insert Racer");
                        // Errors from the insert or update are passed on to the caller.
                        racer.id = connection.Insert(racer);
                    }
                    catch { throw; }
                }
                else
                {
                    try
                    {
                        Debug.WriteLine("Update Racer");
                        connection.Update(racer);
                    }
                    catch { throw; }
                }
            }
        }
        public static void UpdateRacer(RacerModel racer)
        {
            // Overwrites the row that has the racer's key; no name or duplicate check is made.
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                connection.Update(racer);
            }
        }
        public static long SaveRacer(RacerModel racer, BindingList<RacerModel> racerModels)
        {
            // A null racer returns 0 without touching the database or the list. Unlike the other
            // SaveRacer overload, there is no duplicate-name check before the insert.
            if (racer == null) return 0;
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                long id = connection.Insert(racer);
                racer.id = id;
                // Adding to the BindingList raises ListChanged, so a grid bound to it shows the
                // new racer with its id already set.
                racerModels.Add(racer);
                return id;
            }
        }
        public static bool DeleteRacerById(long id2)
        {
            bool deleted = false;
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                deleted = connection.Delete(new RacerModel { id = id2 });
            }
            return deleted;
        }
        public static RacerModel GetRacerById(long id)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // SQLite matches table and column names without regard to case, so RACER and Id
                // address the same table and column as the other racer queries. Returns null when
                // no row matches.
                return connection.Query<RacerModel>($"SELECT * FROM RACER WHERE Id=@Id", new { Id = id }).FirstOrDefault();
            }
        }
        public static RacerModel GetRacerByBib(string bib)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // The bib is compared as stored text with =, and the first row is returned if
                // several racers share a bib.
                return connection.Query<RacerModel>($"SELECT * FROM RACER WHERE Bib=@bib", new { bib = bib }).FirstOrDefault();
            }
        }
        /// <summary>
        /// Return a list matching racer names to the string provided.
        /// This is used for doing post race runs to add a car to the RACE view
        /// Example:  User types S into the text box then all the racer that begin with S will be provided in the list. 
        /// User kees typing in the textbox the list will be reduced on every keypress to the matching racer names
        ///
        /// Used by Post Race code to build a seaching list.
        ///
        /// This code depends on SQLite existing
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static List<RacerModel> FindRacer(string s)
        {
            //wildcard matching
            s = s + '%';

            // The '%' added above turns LIKE into a prefix match: "S" becomes "S%" and matches
            // every name starting with S. SQLite's LIKE ignores case for ASCII letters by default.
            // A null s becomes "%" and matches every racer.
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                //Execute Query (SQLite) to match name and return all racers fields
                var output = connection.Query<RacerModel>("select (NAME) from Racer WHERE name like @name", new { name = s });
                return output.ToList();

            }
        }

        public static RacerModel GetRacerByName(string name)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // SQLite compares text with = case-sensitively by default, so "ann" does not find
                // "Ann"; only the first match is returned.
                return connection.Query<RacerModel>($"SELECT * FROM RACER WHERE Name=@name", new { name = name }).FirstOrDefault();
            }
        }
        public static RacerModel GetRacerByLikeName(string name)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // The pattern is used exactly as passed, with no wildcard added. Without % or _ it
                // works as a case-insensitive equality for ASCII letters. The first matching row
                // is returned.
                return connection.Query<RacerModel>($"SELECT * FROM RACER WHERE Name LIKE @name", new { name = name }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns how many cars were deleted because their Racerid points at no racer row.
        /// </summary>
        public static int DeleteOrphanCars()
        {
            List<CarModel> cars = LoadCars();
            int count = cars.Count;
            int orphando = 0;
            // Walks backwards so that RemoveAt does not shift the indexes still to be visited.
            // Example: three cars where only the middle one's racer is gone gives one delete and a
            // return of 1. Each car costs one racer query.
            for (int i = count - 1; i >= 0; i--)
            {
                RacerModel racer = GetRacerById(cars[i].Racerid);
                if (racer == null)
                {
                    DeleteCarById(cars[i].id);
                    cars.RemoveAt(i);
                    orphando++;
                }
            }
            return orphando;
        }

        public static List<CarModel> LoadCars()
        {
            Debug.WriteLine("dataaccess.LoadCars");
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                var x = connection.GetAll<CarModel>().ToList();
                return x;
            }
        }


        public static CarModel GetCarByCarNameAndRacerId(string name, long racerid)
        {
            // A racer id of -1 returns null without any query; -1 is the value SaveRacer returns
            // when it skips an insert.
            if (racerid == -1)
                return null;
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // The name is matched in SQL and the racer in memory, so every car with that name
                // is read first; the first one whose Racerid matches is returned.
                IEnumerable<CarModel> query = connection.Query<CarModel>($"SELECT * FROM CAR WHERE Name=@name", new { name = name });
                try
                {
                    // Any exception raised while filtering is swallowed and the method returns
                    // null, the same result as no match.
                    return query.FirstOrDefault(x => x.Racerid == racerid);
                    
                }
                catch
                {
                }
                return null;            
                    
            }
        }

        public static CarModel GetCarByLikeCarNameAndRacerId(string name, long racerid)
        {
            if (racerid == -1)
                return null;
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // The name is passed to LIKE as given, so the caller can include % or _ wildcards;
                // apart from that it works like the exact-name finder above.
                IEnumerable<CarModel> query = connection.Query<CarModel>($"SELECT * FROM CAR WHERE Name LIKE @name", new { name = name });
                try
                {
                    return query.FirstOrDefault(x => x.Racerid == racerid);
                }
                catch
                {
                }
                return null;
            }
        }

        public static CarModel GetCarByCarNameAndRacerBib(string carName, string bib)
        {
            // An empty car name returns null without a query; a null name passes this check and
            // then matches no car in the in-memory comparison.
            if (carName == "")
                return null;
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // When no racer has that bib, m?.id is null and the next query compares racerid
                // with NULL, which is never true in SQL, so it returns no cars.
                RacerModel m = connection.Query<RacerModel>($"SELECT * FROM Racer WHERE Bib=@bib", new { bib = bib }).FirstOrDefault();
                // A missing racer or a missing car by that name gives null.
                IEnumerable<CarModel> query = connection.Query<CarModel>($"SELECT * FROM Car WHERE racerid=@racerid", new { racerid = m?.id });
                CarModel retCar = query.FirstOrDefault(x => x.Name == carName);
                return retCar;
            }
        }
        public static CarModel GetCarByCarNameAndRacerName(string carName, string racerName)
        {
            if (carName == "")
                return null;
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
             {
                // The racer name must match exactly; if several racers share it, the first row
                // returned is used.
                RacerModel m = connection.Query<RacerModel>("SELECT * FROM RACER WHERE name=@name ", new { name = racerName }).FirstOrDefault();
                IEnumerable<CarModel> query = connection.Query<CarModel>($"SELECT * FROM Car WHERE racerid=@racerid", new { racerid = m?.id });
                // A missing racer or a missing car by that name gives null.
                CarModel retCar = query.FirstOrDefault(x => x.Name == carName);
                return retCar;
            }
        }


        public static CarModel GetCarByCarNumAndRacerBib(string carNum, string racerBib)
        {
            // There is no empty-value guard here, unlike the name-based finders; an empty car
            // number only matches a car whose Num is also empty.
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                RacerModel m = connection.Query<RacerModel>($"SELECT * FROM Racer WHERE Bib=@racerBib", new { racerBib = racerBib }).FirstOrDefault();
                IEnumerable<CarModel> query = connection.Query<CarModel>($"SELECT * FROM Car WHERE racerid=@racerid", new { racerid = m?.id });
                // The match on car number is exact and case-sensitive, done in memory. It gives
                // null when the bib or the number matches nothing.
                CarModel retCar = query.FirstOrDefault(x => x.Num == carNum);
                return retCar;
            }
        }

        public static long SaveCar(CarModel car)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // Returns the new row id but does not write it into car.id, unlike SaveRace and
                // SaveClass.
                long id = connection.Insert(car);
                return id;
            }
        }
        public static long MergeCar(CarModel car)
        {
            Debug.WriteLine("MergeCar(RacerModel car) ");
            long id =  0;
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // A car with id 0 is inserted only when no stored car in any racer already uses
                // the same Num. The result is the new id, or 0 when the insert was skipped. The id
                // is not written back into the model.
                if (car.id == 0) 
                {
           
                    Debug.WriteLine("INSERT CAR");
                    Debug.WriteLine("Carid: "+car.id.ToString()+" racerid: "+car.Racerid.ToString()+"  Num: "+car.Num+"  Name: "+car.Name);
                    string num = car.Num;
                    // ExecuteScalar converts the count to bool: 0 gives false and any higher count
                    // gives true. Example: a stored car with Num "42" makes the count 1, so a new
                    // car numbered "42" is not inserted and 0 is returned.
                    bool rowExists = connection.ExecuteScalar<bool>("select count(1) from car where Num=@num",new { num = num });
                    if (rowExists == false)
                        id = connection.Insert(car);
                    return id;

                }
                else
                {
                    Debug.WriteLine("UPDATE CAR");
                    Debug.WriteLine("Carid: " + car.id.ToString() + " racerid: " + car.Racerid.ToString() + " Num: " + car.Num + "  Name: " + car.Name);
                    // Updates always return 0, so callers cannot tell an update apart from a
                    // skipped insert by the return value alone.
                    connection.Update(car);
                    return 0;
                }

            }

        }

        public static List<CarModel> GetCarsByRacerid(long id)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // ToList materialises the rows, so an empty list rather than null is returned when
                // the racer has no cars.
                IEnumerable<CarModel> query = connection.Query<CarModel>($"SELECT * FROM CAR WHERE Racerid=@id", new { id = id });
                return query.ToList();
            }
        }
        public static List<CarModel> GetCarsBindingByRacerid(long id)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // Runs the same query and returns the same plain List as GetCarsByRacerid.
                IEnumerable<CarModel> query = connection.Query<CarModel>($"SELECT * FROM CAR WHERE Racerid=@id", new { id = id });
                return query.ToList();
            }
        }
        public static int DeleteCarsByRacerid(long id)
        {
            int cnt = 0;
            // The cars are counted before the delete, and that count is returned. Dapper.Contrib
            // then deletes every car in the list by key, on a separate connection from the one
            // used to load them.
            List<CarModel> x = GetCarsByRacerid(id);
            if (x != null)
            {
                cnt = x.Count;              
                using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
                {
                    connection.Delete(x);
                }
            }
            return cnt;
        }
        public static void DeleteCarById(long id2)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // A model holding only the key is enough for Dapper.Contrib to find and delete the
                // row; a missing id deletes nothing and raises no error.
                CarModel x = new CarModel();
                x.id = id2;
                connection.Delete(x);
            }
        }
        public static void DeleteAllCars()
        {
            using (IDbConnection cnn = new SQLiteConnection(LoadConnectionString()))
            {
                // Removes every car row without looking at racers or runs.
                cnn.Execute("DELETE FROM Car");
            }
        }
        public static CarModel GetCarById(long id)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // Returns null when no car has that id.
                return connection.Query<CarModel>($"SELECT * FROM CAR WHERE Id=@id", new { id = id }).FirstOrDefault();
            }
        }

        public static void UpdateCar(CarModel car)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // Overwrites every mapped column of the row with the car's key.
                connection.Update(car);
            }
        }

        public static long GetLastRaceNum(RaceModel race)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // The highest race number, 0 when there is none; the argument is ignored.
                var count = connection.ExecuteScalar<long>("SELECT IFNULL(MAX(RaceNum), 0) FROM Race");
                // Example: races numbered 1, 2 and 5 give 5; an empty Race table gives 0 through
                // IFNULL.
                return count;
            }
        }

        public static long SaveRace(RaceModel race)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // The generated id is written back so the caller's race object can be used for
                // updates or links straight away.
                long id = connection.Insert(race);
                race.id = id;
                return id;
            }
        }

     

        public static BindingList<ClassModel> LoadClasses()
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // Wrapping the list in a BindingList lets a bound grid receive change notices when
                // items are added or removed later.
                var x = connection.GetAll<ClassModel>().ToList();
                BindingList<ClassModel> b = new BindingList<ClassModel>(x);
                return b;
            }
        }

        public static List<ClassModel> LoadClassesList()
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
               // Same rows as LoadClasses, but as a plain List without change notices.
               var x = connection.GetAll<ClassModel>().ToList();
                return x;
            }
        }

        /// <summary>
        /// Insert a single row into the repsitory, then add it to DataGridView Binding.
        /// Return the ID of the database row is the Insert worked.
        /// </summary>
        /// <param name="carClass"></param>
        /// <param name="classModels"></param>
        /// <returns></returns>

        public static long SaveClassBinding(ClassModel carClass, BindingList<ClassModel> classModels)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // The id is set before the model is added to the list, so the grid shows the
                // stored id, and the model can later be deleted by DeleteClass.
                long id = connection.Insert(carClass);
                carClass.id = id;
                classModels.Add(carClass);
                return id;
            }
        }

        /// <summary>
        /// Insert Row in SQLite
        /// </summary>
        /// <param name="carClass"></param>
        /// <returns></returns>
        /// 
        public static long SaveClass(ClassModel carClass)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // Same insert as SaveClassBinding without the list update; the id is still written
                // back into carClass.
                long id = connection.Insert(carClass);
                carClass.id = id;
                return id;
            }
        }


        /// <summary>
        /// New merge function that inserts or updates the row in the database.
        /// </summary>
        /// <param name="carClass"></param>
      
        public static void MergeClass(ClassModel carClass)
        {
            Debug.WriteLine("MergeRacer(RacerModel racer) by Jordan Blake");
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // Same insert-or-update rule as MergeRacer: id 0 inserts and writes back the new
                // id, and any other id overwrites the existing row.
                if (carClass.id == 0) // Is it a new Record Or Update
                {
                    try
                    {
                        Debug.WriteLine("Insert Racer");
                        carClass.id = connection.Insert(carClass);
                    }
                    catch { throw; }
                }
                else
                {
                    try 
                    {
                        Debug.WriteLine("Update Racer");
                        connection.Update(carClass);
                    }
                    catch { throw; }
                }
            }
        }

        public static ClassModel GetClassById(long id)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // This lookup names the CarClass table directly, while GetAll, Insert and Delete
                // rely on Dapper.Contrib's table mapping for ClassModel.
                return connection.Query<ClassModel>($"SELECT * FROM CarClass WHERE Id=@id", new { id = id }).FirstOrDefault();
            }
        }
        /// <summary>
        /// Delete row in sqlite and bindingList/dgv
        /// </summary>
        /// <param name="deleteid"></param>
        /// <param name="classModels"></param>
        public static void DeleteClass(long deleteid, BindingList<ClassModel> classModels)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // The database row is deleted first, whether or not the list holds a matching
                // item.
                connection.Delete(new ClassModel { id = deleteid });
                try
                {
                    // First throws when no item in the list has that id; the empty catch ignores
                    // it, so the database delete still stands and the list stays unchanged.
                    classModels.Remove(classModels.Where(classModel => classModel.id == deleteid).First());
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Delete row in sqlite
        /// </summary>
        /// <param name="deleteid"></param>
        /// 
        public static void DeleteClassById(long deleteid)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // Deletes by key only; a missing id deletes nothing and raises no error.
                connection.Delete(new ClassModel { id = deleteid });
            }
        }



        public static long SaveRun(RunModel Run , BindingList<RunModel> RunModels = null)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // The generated id is written into the run before it is added to the list, so the
                // bound row shows its id.
                long id = connection.Insert(Run);
                Run.id = id;

                // The list is optional; null only skips the binding update, and the insert still
                // happens.
                if (RunModels != null ) RunModels.Add(Run);
           
                     
                return id;
            }
        }

        public static RunModel GetRunById(int id)
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                // Takes an int id while the other lookups take long; returns null when no run
                // matches.
                return connection.Query<RunModel>($"SELECT * FROM Run WHERE Id=@Id", new { Id = id }).FirstOrDefault();
            }
        }

        public static List<RunModel> LoadRuns()
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                var x = connection.GetAll<RunModel>().ToList();
                return x;
            }
        }
        public static void DeleteAllRuns()
        {        
            using (IDbConnection cnn = new SQLiteConnection(LoadConnectionString()))
            {
                // Removes every run row in one statement.
                cnn.Execute("DELETE FROM Run");
            }
        }

        public static BindingList<RunModel> LoadRunsBinding()
        {
            using (IDbConnection connection = new SQLiteConnection(LoadConnectionString()))
            {
                var x = connection.GetAll<RunModel>().ToList();
                // The BindingList wraps the loaded list so that later additions, such as those
                // from SaveRun, raise change notices for a bound grid.
                BindingList<RunModel> b = new BindingList<RunModel>(x);
                return b;
            }
        }


        private static string LoadConnectionString(string id = "Default")
        {
            // ConfigurationManager returns null for a missing entry name, so a missing "Default"
            // connection string makes this line throw NullReferenceException, and every method
            // that opens a connection fails the same way.
            return ConfigurationManager.ConnectionStrings[id].ConnectionString;
        }
    }
}
