/*
 * Plain record holding a name, score, five time slots and medals.
 */
namespace TordeNo
{
	internal class RecordEntry
	{
		public string name;
		public int score;
		public int[] time = new int[5];
		public float medals;
	}
}
