namespace DP900Library
{
    public class RaceContoller
    {
        public decimal SpeedTrapInInches
        {
            get;
            set;
        }

        /// <summary>
        /// True gives speed in miles per hour; false converts it to kilometres per hour.
        /// </summary>
        public bool MPH { get; set; } = true;

        /// <summary>
        /// True compares raw reaction times when both lanes red light; false first subtracts the
        /// dial-ins.
        /// </summary>
        public bool TrueStart = false;



        public RaceContoller()
        {

        }

        /// <summary>
        /// Speed comes from the time spent crossing the trap. For example, 792 inches over 0.05 s
        /// gives 792*3600/5280/12/0.05 = 900 mph.
        /// </summary>
        public decimal CalculateSpeed(decimal SpeedTimeStamp, decimal TotalTimeStamp)
        {
            System.Diagnostics.Debug.WriteLine("speedtrap" + SpeedTrapInInches.ToString());

            decimal SpeedInSec = TotalTimeStamp - SpeedTimeStamp;

            // A zero trap time returns 0 and avoids a division by zero.
            if (SpeedInSec == 0)
                return 0;

            decimal Speed = SpeedTrapInInches * 3600 / 5280 / 12 / SpeedInSec;

            if (MPH)

                return Speed;
            else
                return Speed * 1.60934m;
        }

        public void LogRace(RunModel runLeft, RunModel runRight)
        {
            DataAccess.SaveRun(runLeft);
            DataAccess.SaveRun(runRight);

            RaceModel race = new RaceModel();
            race.RaceNum = DataAccess.GetLastRaceNum(race) + 1;
            race.Runid = runLeft.id;
            DataAccess.SaveRace(race);
        }

        //Sets Position 1 on the winning run and 2 on the losing run
        public void ComputeRaceWinner(RunModel runLeft, RunModel runRight)
        {
            decimal runLeftDI = runLeft.Dialin;
            decimal runRightDI = runRight.Dialin;

            // WM is the margin of win after dial-in handicap. For example, left TT 10.10 dial
            // 10.00 and right TT 10.30 dial 10.10 gives left WM 0.10 and right WM -0.10.
            runLeft.WM = runRight.TT - runLeft.TT + runLeftDI - runRightDI;
            runRight.WM = runLeft.TT - runRight.TT + runRightDI - runLeftDI;
            runLeft.ET_DI = runLeft.ET - runLeft.Dialin;
            runRight.ET_DI = runRight.ET - runRight.Dialin;

            // Both start as losers, so each branch below only needs to set the winner.
            runRight.Position =  2;  
            runLeft.Position = 2;
             
            if (runLeft.DNF && runRight.DNF)                   //both cars did not finish 
            {
                System.Diagnostics.Debug.WriteLine("DNF");

                if (runLeft.RT < 0 && runRight.RT >= 0)
                {
                    runRight.Position = 1;      //if left red lighted but right did not, right wins false start
                    runLeft.Position = 2;
                }
                else if (runLeft.RT >= 0 && runRight.RT < 0)
                {
                    runRight.Position =  2;    //if right red lighted but left did not, left wins false start
                    runLeft.Position = 1;
                }

                else                                     //both cars did not get to finish line, both or neither red lighted
                {
                    // When both lanes red lit, the RT closer to zero left later and wins; a tie
                    // goes to left.
                    if ((runLeft.RT < 0) && (runRight.RT < 0))
                        if (runLeft.RT > runRight.RT)        //did left actually redlighted later
                        {
                            runLeft.Position = 1;
                            runRight.Position = 2;
                            return;
                        }
                        else if (runRight.RT > runLeft.RT)   //did right actually redlighted later
                        {
                            runLeft.Position = 2;
                            runRight.Position = 1;
                            return;
                        }

                    runLeft.Position  = 1;    //otherwise give it to LEFT
                    runRight.Position = 2;
                }
            }
            else if (runLeft.DNF) //one car did not finish
            {
                runRight.Position =  1;
                runLeft.Position = 2;
            }
            else if (runRight.DNF) //one car did not finish
            {

                runLeft.Position = 1;
                runRight.Position = 2;
            }
            else //both cars finished compare red light time
            {
                // Both lanes finished, so the checks run in order: red light, breakout, margin,
                // then speed.
                if ((runLeft.RT < 0) && (runRight.RT < 0))             //both cars red lighted
                {
                    if (TrueStart ) //compare raw reaction times
                    {
                        System.Diagnostics.Debug.WriteLine("True Start");
                        if ((runLeft.RT < 0) && (runRight.RT < 0))
                            if (runLeft.RT != runRight.RT)
                            {
                                if (runLeft.RT < runRight.RT)       //did right actually redlight later
                                {
                                    runRight.Position = 1;
                                    return;
                                }
                                else                                //did left actually redlight later
                                {
                                    runLeft.Position = 1;
                                    return;
                                }
                            }
                    }
                    if (!TrueStart)  //reaction times are compared after subtracting the dial-ins
                    {
                        System.Diagnostics.Debug.WriteLine("true Start = false");
                        if ((runLeft.RT < 0) && (runRight.RT < 0))
                            if (runLeft.RT - runLeftDI != runRight.RT - runRightDI)
                                if (runLeft.RT - runLeftDI < runRight.RT - runRightDI)       //both RT are negative, so we're looking for the largest value, the least number of milliseconds
                                {
                                    runRight.Position = 1;
                                    return;
                                }
                                else if (runLeft.RT - runLeftDI > runRight.RT - runRightDI)                               //did left actually redlight later
                                {
                                    runLeft.Position = 1;
                                    return;
                                }
                    }
                }
                // Equal RTs skip this step; otherwise a single red light decides the race.
                if (runLeft.RT != runRight.RT)                                           //if both not false start, compare lights
                {
                    System.Diagnostics.Debug.WriteLine("Only one Lane red lighted");
                    if (runLeft.RT < 0)                                                  //did Left redlight,  then Right Wins
                    {
                        runRight.Position = 1;
                        return;        //left false start
                    }
                    else if (runRight.RT < 0)                                        //did Right redlight,  then Left Wins
                    {
                        runLeft.Position =  1;       //right false start
                        return;
                    }

                    //compare ET_DI  but only if dialins not 0
                }

                // Breakout rules apply only when both dial-ins are set.
                if ((runLeftDI != 0) && (runRightDI != 0))
                {
                    if ((runLeft.ET_DI < 0) && (runRight.ET_DI < 0))
                    {
                        // When both broke out, the run further under its dial-in loses; an equal
                        // breakout falls through to WM.
                        if (runLeft.ET_DI < runRight.ET_DI)       //both broke out, the greater breakout loses
                        {
                            runRight.Position = 1;

                            return;
                        }
                        else if (runLeft.ET_DI > runRight.ET_DI)
                        {
                            runLeft.Position = 1;

                            return;
                        }
                    }
                    else
                    {
                        if (runLeft.ET_DI < 0)
                        {
                            runRight.Position = 1;
                            return;
                        }
                        else if (runRight.ET_DI < 0)
                        {
                            runLeft.Position = 1;
                            return;
                        }

                    }
                }

                // The larger WM wins; with equal margins the higher trap speed wins, and right
                // wins a tie.
                if (runLeft.WM > runRight.WM)  //time win
                {
                    runLeft.Position = 1;
                }
                else if (runLeft.WM < runRight.WM)
                {
                    runRight.Position = 1;
                }
                else if (runLeft.WM == runRight.WM)
                {
                    if (runLeft.Speed > runRight.Speed)       // both cars have same elapse time
                    {                                     //i.e. no cone hits and exact same finish        
                        runLeft.Position = 1;
                    
                     }
                    else
                    {
                        runRight.Position =  1;
                     }

                }

            }
        }
    }
}
