/*
 * Declares an internal demo contract: coroutine init, root name, index and disposal.
 */
using UnityEngine;
using Collection = System.Collections;

namespace Samurai.App.Demo {
internal interface ILoad {
#region Method
	Collection.IEnumerator init();
	string rootName();
	int index();
	void dispose();
#endregion // Method
}
}
