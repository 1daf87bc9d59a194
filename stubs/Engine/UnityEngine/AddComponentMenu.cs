// Stand-in for UnityEngine.AddComponentMenu (where a script appears in the editor's component menu; no effect here).
using System;

namespace UnityEngine
{
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { componentMenu = menuName; }
		public AddComponentMenu(string menuName, int order) { componentMenu = menuName; componentOrder = order; }

		public string componentMenu { get; private set; }
		public int componentOrder { get; private set; }
	}
}
