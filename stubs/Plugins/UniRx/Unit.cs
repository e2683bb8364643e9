// Stand-in for UniRx: Unit, the value of a stream that carries no value.
namespace UniRx
{
	public struct Unit
	{
	}
}
