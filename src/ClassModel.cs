/*
 * Maps a CarClass table row: an id key and a name.
 */
using Dapper.Contrib.Extensions;

namespace DP900Library
{
    [Table("CarClass")]
    public class ClassModel
    {
        [Key]
        public long id { get; set; }

        public string Name { get; set; }
    }
}
