using System;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using Dapper;
using DP900Library;

namespace DP900Example
{
    /// <summary>
    /// Runs one race the way the timer program does: a new database, a class, two racers with
    /// their cars, a run for each lane, then the winner, the speeds and the race log.
    /// </summary>
    class Program
    {
        static void Main()
        {
            string connectionString = ConfigurationManager.ConnectionStrings["Default"].ConnectionString;
            File.Delete(new SQLiteConnectionStringBuilder(connectionString).DataSource);
            using (var connection = new SQLiteConnection(connectionString))
            {
                connection.Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql")));
            }

            DataAccess.SaveClass(new ClassModel { Name = "Super Street" });

            RaceContoller controller = new RaceContoller();
            controller.SpeedTrapInInches = 792;

            // Each lane: reaction time, elapsed time, and the time spent crossing the speed trap.
            RunModel left = MakeRun(controller, 1, "11", "Sam Lee", "101", 10.50m, 0.512m, 10.625m, 0.355m);
            RunModel right = MakeRun(controller, 2, "12", "Ann Diaz", "202", 11.20m, 0.487m, 11.298m, 0.390m);

            controller.ComputeRaceWinner(left, right);
            controller.LogRace(left, right);

            foreach (RunModel run in new[] { left, right })
            {
                Console.WriteLine("Lane {0}  {1,-9} position {2}  WM {3,6:0.000}  speed {4:0.00} mph",
                    run.LaneNum, DataAccess.GetRacerById(run.RacerId).Name, run.Position, run.WM, run.Speed);
            }
            Console.WriteLine("Race number {0}", DataAccess.GetLastRaceNum(null));
        }

        static RunModel MakeRun(RaceContoller controller, int lane, string bib, string name, string carNum,
            decimal dialin, decimal rt, decimal et, decimal trapTime)
        {
            long racerId = DataAccess.SaveRacer(new RacerModel { Bib = bib, Name = name, IsBracket = true });
            CarModel car = new CarModel { Racerid = racerId, Num = carNum, Name = name + "'s car", Dialin = dialin, IsBracket = true };
            car.id = DataAccess.SaveCar(car);

            RunModel run = new RunModel { LaneNum = lane, RacerId = car.Racerid, CarId = car.id, Dialin = car.Dialin };
            run.RT = rt;
            run.ET = et;
            run.TT = rt + et;
            run.Time = DateTime.Now;
            run.Speed = controller.CalculateSpeed(run.TT - trapTime, run.TT);
            return run;
        }
    }
}
