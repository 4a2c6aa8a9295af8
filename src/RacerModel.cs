/*
 * Maps a Racer table row with a bib, name, email and bracket flag.
 */
using Dapper.Contrib.Extensions;

namespace DP900Library
{
    [Table("Racer")]
    public class RacerModel
    {
        [Key]
        public long id { get; set; }

        public string Bib { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public bool IsBracket { get; set; }

        /// <summary>
        /// Marked Computed, so Dapper.Contrib leaves it out of inserts and updates.
        /// </summary>
        [Computed]
        public int CarsInBracket { get; set; }
    }
}
