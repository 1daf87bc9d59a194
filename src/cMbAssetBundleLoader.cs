using UnityEngine;

namespace Samurai
{
	/// <summary>
	/// The object that runs the asset loading coroutines ("Asset bundle loader", kept across
	/// scenes). The resource async loaders are made its children.
	/// </summary>
	[AddComponentMenu("Samurai/Resource/Asset Bundle Loader")]
	public class cMbAssetBundleLoader : aMb
	{
	}
}
