/*
 * Controls the kunoichi actor on the home screen. It shows and hides the actor's object, resets
 * the follow behaviour on one child bone, and keeps the first material of the shadow mesh so the
 * shadow's alpha can be changed later. createShadow must run before ChangeShadowAlpha. Until a
 * shadow child with a material has been found, the stored material stays null and alpha changes
 * are ignored. Only one fade coroutine runs at a time, because starting a new fade stops the old
 * one.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Home
{
	/// <summary>
	/// ホームシーンで呼びだされる「くのいち」アクターのコントローラ。
	/// </summary>
	[AddComponentMenu("Samurai/Actor Controller/Editor")]
	public class cMbActorControllerHomeKunoichi : aMbActorController
	{
		/// <summary>
		/// 表示します。
		/// </summary>
		public override void Show()
		{
			if (Object != null) {
				CSTransform.SetSafeActive(Object, true);
			}
		}

		/// <summary>
		/// 表示を解除します。
		/// </summary>
		public override void Hide()
		{
			if (Object != null) {
				CSTransform.SetSafeActive(Object, false);
			}
		}

		/// <summary>
		/// Auto_Boneの座標を変更する機能をリセットします。
		/// </summary>
		public void ResetAutoBone()
		{
			// Transform.Find looks only for a direct child with this name under the actor root.
			// When there is no such child, nothing is reset.
			Transform headBone = Object.transform.Find("Dummy001");
			if (headBone != null) {
				cAutoBoneManager auto_bone_manager = headBone.gameObject.GetComponent<cAutoBoneManager>();
				if (auto_bone_manager != null) {
					// Auto_Boneで自動的に追従している座標を固定する
					auto_bone_manager.Reset();
				}
			}
		}

		Material m_ShadowMaterial;
		Coroutine m_FadeCoroutine;

		public override GameObject createShadow(cAssetBundle shadow_ab)
		{
			GameObject shadow = base.createShadow(shadow_ab);
			for (int i = 0; i < shadow.transform.childCount; i++) {
				Transform child = shadow.transform.GetChild(i);
				// Only children named LABEL_SHADOW_OBJECT are considered. The loop stops at the
				// first one whose MeshRenderer has at least one material.
				if (child.name != LABEL_SHADOW_OBJECT) {
					continue;
				}
				MeshRenderer mesh = child.GetComponent<MeshRenderer>();
				if (mesh == null) {
					continue;
				}
				if (mesh.materials.Length == 0) {
					continue;
				}
				// Renderer.materials returns per-renderer material instances, so alpha changes
				// made through this reference affect only this shadow.
				m_ShadowMaterial = mesh.materials[0];
				break;
			}
			return shadow;
		}

		public void ChangeShadowAlpha(float alpha, float time = 0.3f)
		{
			if (m_ShadowMaterial != null) {
				if (m_FadeCoroutine != null) {
					StopCoroutine(m_FadeCoroutine);
					m_FadeCoroutine = null;
				}

				// A time of zero sets the alpha at once. A negative time starts a coroutine whose
				// loop never runs, so the alpha stays unchanged.
				if (time == 0f) {
					Color color = m_ShadowMaterial.color;
					m_ShadowMaterial.color = new Color(color.r, color.g, color.b, alpha);
				} else {
					m_FadeCoroutine = StartCoroutine(FadeAlpha(alpha, time));
				}
			}
		}

		private IEnumerator FadeAlpha(float alpha, float duration)
		{
			float currentTime = 0f;

			// The RGB values are read once at the start, so the fade changes only alpha. Example:
			// start 1, target 0, duration 0.3; after 0.15 s the alpha is 0.5. Lerp clamps t to 1,
			// so the last frame lands exactly on the target.
			Color color = m_ShadowMaterial.color;
			float start_value = color.a;
			float target_value = alpha;

			while (duration > currentTime)
			{
				currentTime += Time.deltaTime;

				float color_a = Mathf.Lerp(start_value, target_value, currentTime / duration);
				m_ShadowMaterial.color = new Color(color.r, color.g, color.b, color_a);

				yield return null;
			}
		}
	}
}
