using Dapper.Contrib.Extensions;

namespace DP900Library
{
    //This table is a list of races and the runpair id.  Run pair is lin to left and right run  

    [Table("Race")]
    public class RaceModel
    {
        [Key]
        public long id { get; set; }
        public long RaceNum { get; set; }
        public long Runid { get; set; }
    }


}
