/*
 * Pairs a BSON string name with its token value.
 */
namespace Newtonsoft.Json.Bson
{
    class BsonProperty
    {
        public BsonString Name { get; set; }
        public BsonToken Value { get; set; }
    }
}
