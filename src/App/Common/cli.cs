namespace Samurai.App.Common
{
	/// <summary>
	/// A pair of values (first, second).
	/// </summary>
	public class cli<T1, T2>
	{
		public T1 first;
		public T2 second;

		public cli( T1 first, T2 second )
		{
			this.first = first;
			this.second = second;
		}
	}
}
