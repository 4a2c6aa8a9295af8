/*
 * Maps one row of the Car table through Dapper.Contrib, tying a car to a racer through Racerid.
 */
using Dapper.Contrib.Extensions;

namespace DP900Library
{
    [Table("Car")]
    public class CarModel
    {
        [Key]
        public long id { get; set; }

        public long Racerid { get; set; }

        public string Num { get; set; }
        public string Name { get; set; }
        public decimal Dialin { get; set; }
        public bool IsBracket { get; set; }
    }
}
