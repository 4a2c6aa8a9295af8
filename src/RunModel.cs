/*
 * Maps one lane's run in the Run table, with reaction, interval, elapsed and total times, the
 * dial-in, speeds and the result fields. Breakout, RedLight and the IT*_rt values are worked out
 * from the stored times each time they are read.
 */
using Dapper.Contrib.Extensions;
using System;

namespace DP900Library
{
    [Table("Run")]
    public class RunModel
    {
        [Key]
        public long id { get; set; }

        public long RacerId { get; set; }

        public int LaneNum { get; set; }
        public long CarId { get; set; }

        public decimal Dialin { get; set; }

        public decimal RT { get; set; }
        public decimal IT1 { get; set; }
        public decimal IT2 { get; set; }
        public decimal IT3 { get; set; }
        public decimal IT4 { get; set; }

        /// <summary>
        /// Subtracts the reaction time from an interval time, so IT1 1.250 with RT 0.050 gives
        /// 1.200.
        /// </summary>
        [Computed]
        public decimal IT1_rt => IT1 - RT;

        [Computed]
        public decimal IT2_rt => IT2 - RT;

        [Computed]
        public decimal IT3_rt => IT3 - RT;

        [Computed]
        public decimal IT4_rt => IT4 - RT;

        public DateTime Time { get; set; }
        public decimal ITspeed { get; set; }
        public decimal Speed { get; set; }
        public decimal ET { get; set; }
        public decimal ET_DI { get; set; } //Determined later, calculated   
        public decimal TT { get; set; }

        [Computed]
        public bool Breakout
        {
            get
            {
                // ET 9.95 against a Dialin of 10.00 is a breakout, but an equal ET is not.
                if (ET < Dialin)
                    return true;
                else
                    return false;
            }

        }

        [Computed]
        public bool RedLight
        {
            get
            {
                // Any negative RT counts as a red light, and zero does not.
                if (RT < 0)
                    return true;
                else
                    return false;
            }

        }

        static public decimal notValid = new decimal(99999);
        public bool DNF
        {
            get
            {
                // A TT above 999 marks the run as not finished, and 999 itself does not.
                if (TT > 999)
                    return true;
                else
                    return false;
            }

            // Values assigned here are dropped, so DNF always follows TT.
            set { }

        }

        

        public decimal WM { get; set; }
        public int Position { get; set; }

        public string WinNotes { get; set; }

        public bool Bye { get; set; }

        /// <summary>
        /// MemberwiseClone copies every field one level deep, and each field here is a value or a
        /// string, so changing the copy leaves the original alone.
        /// </summary>
        public RunModel ShallowCopy()
        {
            return (RunModel)MemberwiseClone();
        }
    }
}
