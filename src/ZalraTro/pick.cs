/*
 * Public fields pair an object id with a pick weight and type.
 */
namespace ZalraTro
{
	public class pick
	{
		public int ObjectId;
		public int weight;
		public int PickType;
		public pick() : base()
		{
		}
	}
}
