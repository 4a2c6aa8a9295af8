using Dapper.Contrib.Extensions;

namespace DP900Library
{
    /// <summary>
    /// Maps to the Bracket table; TournementId and CarId link the row to its tournament and car.
    /// </summary>
    [Table("Bracket")]
    public class BracketModel
    {
        [Key]
        public long Id { get; set; }

        public long TournementId { get; set; }
        public long CarId { get; set; }

        public decimal RT { get; set; }
        public decimal ET { get; set; }
    }
}
