/*
 * Empty abstract ScriptableObject base with no members of its own.
 */
using UnityEngine;

namespace Samurai
{
	[System.Serializable]
	public abstract class aSo : ScriptableObject
	{

	}
}
