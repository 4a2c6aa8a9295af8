/*
 * Checks RaceContoller's speed calculation, how it chooses a winner between two RunModels, and how
 * LogRace stores runs and numbers races. The helpers build a finished run with TT set to RT plus
 * ET, or a did-not-finish run with TT 1000. Winner calls ComputeRaceWinner and reads the winning
 * lane from Position. The database is rebuilt before each test because LogRace writes to it.
 */
using System.Linq;
using Xunit;

namespace DP900Library.Tests
{
    public class RaceContollerTests
    {
        public RaceContollerTests()
        {
            TestDatabase.Create();
        }

        private static RunModel Run(decimal rt, decimal et, decimal dialin = 0, decimal speed = 0)
        {
            return new RunModel { RT = rt, ET = et, TT = rt + et, Dialin = dialin, Speed = speed };
        }

        private static RunModel Dnf(decimal rt)
        {
            return new RunModel { RT = rt, TT = 1000m };
        }

        private static string Winner(RunModel left, RunModel right, bool trueStart = false)
        {
            new RaceContoller { TrueStart = trueStart }.ComputeRaceWinner(left, right);
            // The positions must add to 3, as 1 and 2 do; the lane with position 1 is the winner.
            Assert.Equal(3, left.Position + right.Position);
            return left.Position == 1 ? "left" : "right";
        }

        [Fact]
        public void CalculateSpeedFromTrapTime()
        {
            var controller = new RaceContoller { SpeedTrapInInches = 792m };
            // 792 inches is 66 feet; crossing that in 0.05 seconds is 1320 feet per second, which
            // is 900 mph.
            Assert.Equal(900m, controller.CalculateSpeed(10.00m, 10.05m));
            // Equal start and end times are expected to give 0 rather than a division by zero.
            Assert.Equal(0m, controller.CalculateSpeed(10.05m, 10.05m));
            controller.MPH = false;
            // With MPH off, the result is the same speed times 1.60934, which converts it to km/h.
            Assert.Equal(900m * 1.60934m, controller.CalculateSpeed(10.00m, 10.05m));
        }

        [Fact]
        public void ComputeRaceWinnerSetsMarginsAndDialinDifference()
        {
            var left = new RunModel { TT = 10.10m, ET = 9.60m, Dialin = 10.00m };
            var right = new RunModel { TT = 10.30m, ET = 9.80m, Dialin = 10.10m };
            new RaceContoller().ComputeRaceWinner(left, right);
            // Each lane's TT minus dial-in is 0.10 on the left and 0.20 on the right, which puts
            // the left lane 0.10 ahead; ET_DI is ET minus dial-in, so 9.60 − 10.00 = −0.40 and
            // 9.80 − 10.10 = −0.30.
            Assert.Equal((0.10m, -0.10m), (left.WM, right.WM));
            Assert.Equal((-0.40m, -0.30m), (left.ET_DI, right.ET_DI));
        }

        [Fact]
        public void BothDidNotFinish()
        {
            // When neither lane finishes, a red light (a negative RT) loses to a green one, and
            // between two red lights the smaller foul wins.
            Assert.Equal("right", Winner(Dnf(-0.10m), Dnf(0.20m)));
            Assert.Equal("left", Winner(Dnf(0.20m), Dnf(-0.10m)));
            Assert.Equal("left", Winner(Dnf(-0.05m), Dnf(-0.20m)));
            Assert.Equal("right", Winner(Dnf(-0.20m), Dnf(-0.05m)));
            Assert.Equal("left", Winner(Dnf(0.30m), Dnf(0.10m)));
        }

        [Fact]
        public void OneDidNotFinish()
        {
            // A lane that finishes beats one that does not, even when the lane that did not finish
            // reacted faster.
            Assert.Equal("right", Winner(Dnf(0.10m), Run(0.50m, 12.00m)));
            Assert.Equal("left", Winner(Run(0.50m, 12.00m), Dnf(0.10m)));
        }

        [Fact]
        public void RedLights()
        {
            // Raw reaction times favour left; after the dial-ins right left later.
            Assert.Equal("left", Winner(Run(-0.10m, 10.50m, 10.00m), Run(-0.20m, 9.50m, 9.00m), trueStart: true));
            Assert.Equal("right", Winner(Run(-0.10m, 10.50m, 10.00m), Run(-0.20m, 9.50m, 9.00m), trueStart: false));
            // Even a red light of only 0.01 loses to a slow start that is legal.
            Assert.Equal("right", Winner(Run(-0.01m, 10.00m), Run(0.50m, 11.00m)));
        }

        [Fact]
        public void BreakoutsThenMarginThenSpeed()
        {
            // Both lanes break out of the 10.00 dial-in; right breaks out by less (0.10 against
            // 0.20) and wins.
            Assert.Equal("right", Winner(Run(0.50m, 9.80m, 10.00m), Run(0.50m, 9.90m, 10.00m)));
            // Only the left lane breaks out, so the right lane wins even though its total time is
            // slower.
            Assert.Equal("right", Winner(Run(0.50m, 9.90m, 10.00m), Run(0.60m, 10.50m, 10.00m)));
            // Neither lane breaks out; TT minus dial-in is 0.90 on the left and 0.50 on the right,
            // so the closer lane, right, wins.
            Assert.Equal("right", Winner(Run(0.50m, 10.40m, 10.00m), Run(0.40m, 10.10m, 10.00m)));
            // With identical times, the choice falls through to speed, and the faster lane wins.
            Assert.Equal("left", Winner(Run(0.50m, 10.10m, 10.00m, 125m), Run(0.50m, 10.10m, 10.00m, 120m)));
        }

        [Fact]
        public void LogRaceStoresRunsAndNumbersRaces()
        {
            var controller = new RaceContoller();
            RunModel[] runs = { Run(0.5m, 10.1m), Run(0.4m, 10.2m), Run(0.6m, 10.3m), Run(0.3m, 10.4m) };
            controller.LogRace(runs[0], runs[1]);
            controller.LogRace(runs[2], runs[3]);

            Assert.Equal(new[] { 10.1m, 10.2m, 10.3m, 10.4m }, runs.Select(r => DataAccess.GetRunById((int)r.id).ET));
            var races = TestDatabase.Query<RaceModel>("SELECT * FROM Race ORDER BY id");
            // Each LogRace adds one Race row, numbered one past the last, whose Runid is the id of
            // the left run.
            Assert.Equal(new[] { (1L, runs[0].id), (2L, runs[2].id) }, races.Select(r => (r.RaceNum, r.Runid)));

            DataAccess.SaveRace(new RaceModel { RaceNum = 7 });
            // After a race numbered 7 is stored, the next race is numbered 8, so numbering
            // continues from the last stored number rather than from a count of rows.
            Assert.Equal(7, DataAccess.GetLastRaceNum(null));
            controller.LogRace(Run(0.5m, 10.1m), Run(0.4m, 10.2m));
            Assert.Equal(8, DataAccess.GetLastRaceNum(null));
        }
    }
}
