// Stand-in for UnityEngine.SerializeField (marks a private field as serialized; the placeholder filler reads it).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
