using UnityEngine;

namespace Samurai.App.Field
{
	public class cActorRelatedResource
	{
	}
}
