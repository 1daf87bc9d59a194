/*
 * Builds the shadow for the kunoichi actor in the hot-spring scene. It instantiates the shadow
 * asset, names it and parents it under the actor, and switches every renderer in its hierarchy to
 * an alpha-blended particle shader. It then scales the shadow uniformly and attaches a helper that
 * points back to the actor.
 */
using UnityEngine;

namespace Samurai.App.Home
{
	/// <summary>
	/// 温泉シーンで呼びだされる「くのいち」アクターのコントローラ。
	/// </summary>
	[AddComponentMenu("Samurai/Actor Controller/Editor")]
	public class cMbActorControllerOnsenKunoichi : aMbActorController
	{
		/// <summary>
		/// 「くのいち」の影となるアクターのモデルを作成します。
		/// </summary>
		/// <returns>くのいちアクターのモデル</returns>
		public override GameObject createShadow(cAssetBundle shadow_ab)
		{
			GameObject shadow = Instantiate(shadow_ab.Object) as GameObject;

			shadow.name = LABEL_SHADOW_OBJECT;
			CSTransform.SetParentNoChangeLocalTransform(shadow, gameObject, true);

			// シャドー専用のシェーダーに変更する
			cUtility.GameObjectRecursiveProcessFromParent(shadow, delegate (GameObject o) {
				Renderer renderer = o.GetComponent<Renderer>();
				if (renderer != null) {
					// Renderer.material returns a per-renderer instance, so changing its shader
					// leaves the shared asset untouched.
					Material mat = renderer.material;
					mat.shader = Shader.Find("Mobile/Particles/Alpha Blended");
				}
			});

			Vector3 scale = Vector3.one * c_ShadowSizeRate;
			shadow.transform.localScale = scale;

			cMbActorShadow helper = shadow.AddComponent<cMbActorShadow>();
			helper.Actor = gameObject;

			return shadow;
		}
	}
}
